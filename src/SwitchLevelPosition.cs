/*
 * Reorders levelNames in the editor's pack loader, then rewrites every pack file. There are two
 * modes. SetLevel1Pos and SetLevel2Pos, in either order, swap two positions. Two ReplaceLevel
 * calls move one level to another index. -1 marks a slot as unset. After either change the editor
 * restarts and resets, all slots return to -1, and levels are regrouped into packs of ten and
 * saved.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public class SwitchLevelPosition
{
    private int level1;
    private int level2;
    private int level1Replace;
    private int level2Replace;

    private LevelEditorManager _lvlEditorManager;

    public SwitchLevelPosition(LevelEditorManager lvlEditorManager)
    {
        _lvlEditorManager = lvlEditorManager;
        level1 = -1;
        level2 = -1;
        level1Replace = -1;
        level2Replace = -1;
    }

    public void SetLevel1Pos(int pos1)
    {
        level1 = pos1;
        // Swap acts only once both positions are set, so the first call only records its slot.
        Swap(_lvlEditorManager.lvlPackLoader.levelNames, level1, level2);
    }

    public void SetLevel2Pos(int pos2)
    {
        level2 = pos2;
        Swap(_lvlEditorManager.lvlPackLoader.levelNames, level1, level2);
    }

    /// <summary>
    /// The first call records the source index and the second records the target.
    /// </summary>
    public void ReplaceLevel(int currentLevel)
    {
        if (level1Replace < 0)
        {
            level1Replace = currentLevel;
        }
        else
        {
            level2Replace = currentLevel;
        }

        if (level1Replace > -1 && level2Replace > -1)
        {
            SwitchPositionOnList(_lvlEditorManager.lvlPackLoader.levelNames, level1Replace, level2Replace);
        }

    }

    public void Swap(List<string> list, int indexA, int indexB)
    {
        if (level1 > -1 && level2 > -1)
        {
            // Resetting first is harmless because the indexes were already passed in. It clears
            // the slots so the next swap starts fresh.
            ResetValues();
            var tmp = list[indexA];
            list[indexA] = list[indexB];
            list[indexB] = tmp;
            LevelEditorManager.GetInstance().RestartLevel();
            LevelEditorManager.GetInstance().ResetValues();
            WriteInJson();
        }
    }

    public void SwitchPositionOnList(List<string> list, int indexA, int indexB)
    {
        ResetValues();

        // This moves one entry rather than swapping two. In [A,B,C,D], moving index 0 to index 2
        // removes A to give [B,C,D], then inserts it to give [B,C,A,D].
        var tmp = list[indexA];
        list.RemoveAt(indexA);
        list.Insert(indexB, tmp);
        LevelEditorManager.GetInstance().RestartLevel();
        LevelEditorManager.GetInstance().ResetValues();
        WriteInJson();
    }

    public void WriteInJson()
    {
        var packId = 0;
        var levelPack = new LevelPack();

        // 25 levels give packs 0, 1 and 2, holding 10, 10 and 5 levels.
        for (int j = 0; j < _lvlEditorManager.lvlPackLoader.levelNames.Count; j++)
        {
            levelPack.packId = packId;
            levelPack.levels.Add(_lvlEditorManager.lvlPackLoader.levelNames[j]);
            // A pack closes at j = 9, 19 and so on, or at the last level for a shorter last pack. Its
            // colours are those of its closing level.
            if ((j + 1) % 10 == 0 || j == _lvlEditorManager.lvlPackLoader.levelNames.Count - 1)
            {
                levelPack.colorPrimaryPack = _lvlEditorManager.lvlPackLoader.colorPrimaryPack[j];
                levelPack.colorSecundaryPack = _lvlEditorManager.lvlPackLoader.colorSecundaryPack[j];
                SaveInTxt(levelPack, packId);
                levelPack = new LevelPack();
                levelPack.levels.Clear();
                packId++;
            }
        }
    }

    public void SaveInTxt(LevelPack lvlPack, int i)
    {
        // Each pack file is overwritten by index, as level_packs_0.json, level_packs_1.json and so
        // on.
        File.WriteAllText(Application.dataPath + "/Resources/level_packs_" + i + ".json", JsonUtility.ToJson(lvlPack));
    }

    public void ResetValues()
    {
        level1 = -1;
        level2 = -1;
        level1Replace = -1;
        level2Replace = -1;
    }
}
