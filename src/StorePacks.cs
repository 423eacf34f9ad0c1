/*
 * Builds a new map from pack name to hint count on every read of Packs, sized by the remote
 * hint-pack count. Keys start at "pack1" while config indexes start at 0. With the defaults, the
 * map is pack1 → 20, pack2 → 50 and pack3 → 100.
 */
using System.Collections.Generic;

public class StorePacks
{

    private RemoteConfig _remoteConfig;

    public StorePacks(RemoteConfig remoteConfig)
    {
        _remoteConfig = remoteConfig;
    }

    public Dictionary<string, int> Packs
    {
        get { return InitializePacks(); }
    }

    private Dictionary<string, int> InitializePacks()
    {
        var packs = new Dictionary<string, int>();

        for (int i = 0; i < _remoteConfig.GetNumberOfHintPacks(); i++)
        {
            packs.Add("pack" + (i+1), _remoteConfig.GetHintAmountPack(i));
        }

        return packs;
    }
}
