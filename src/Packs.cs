using UnityEngine;

/// <summary>
/// Default pack JSON for remote config. Read from the level_packs_N text assets on each access, so
/// the files that the level tools rewrite stay the only copy.
/// </summary>
public class Packs
{
    public static string PACK_0_JSON { get { return Load(0); } }
    public static string PACK_1_JSON { get { return Load(1); } }
    public static string PACK_2_JSON { get { return Load(2); } }
    public static string PACK_3_JSON { get { return Load(3); } }
    public static string PACK_4_JSON { get { return Load(4); } }
    public static string PACK_5_JSON { get { return Load(5); } }
    public static string PACK_6_JSON { get { return Load(6); } }
    public static string PACK_7_JSON { get { return Load(7); } }
    public static string PACK_8_JSON { get { return Load(8); } }
    public static string PACK_9_JSON { get { return Load(9); } }

    private static string Load(int packId)
    {
        return Resources.Load<TextAsset>("level_packs_" + packId).text;
    }
}
