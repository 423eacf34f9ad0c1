using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Reads every pack from remote config into one list of level names, with one primary and one
/// secondary colour entry per level (each level takes its pack's colours).
/// </summary>
public class LevelPackLoader
{
    public List<string> levelNames = new List<string>();
    public List<Color> colorPrimaryPack = new List<Color>();
    public List<Color> colorSecundaryPack = new List<Color>();

    public LevelPackLoader(GameManager gameManager, RemoteConfig remoteConfig)
    {
        gameManager.nPacks = remoteConfig.GetNumberOfPacks();

        for (int i = 0; i < gameManager.nPacks; i++)
        {
            LevelPack levelPack = JsonUtility.FromJson<LevelPack>(remoteConfig.GetPackJson(i));
            foreach (string level in levelPack.levels)
            {
                levelNames.Add(level);
                colorPrimaryPack.Add(levelPack.colorPrimaryPack);
                colorSecundaryPack.Add(levelPack.colorSecundaryPack);
            }
        }
    }
}
