using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One pack of levels as stored in level_packs_N: its level names in play order and the two colours
/// its levels are painted with.
/// </summary>
[System.Serializable]
public class LevelPack
{
    public int packId;
    public List<string> levels = new List<string>();
    public Color32 colorPrimaryPack;
    public Color32 colorSecundaryPack;
}
