/*
 * Converts the level editor's current board to a Puzzle. It writes the Puzzle as JSON to a .txt
 * file, named after the level, in the project's Resources folder.
 */
using System.IO;
using UnityEngine;


public class SaveLevelChanges
{

    public SaveLevelChanges() { }

    public void SaveLevel(GameObject[,] board, LevelEditor levelEditor, string levelName)
    {
        SaveInJson(levelEditor.ConvertBoardToPuzzle(), levelName);
    }

    public void SaveInJson(Puzzle puzzleParsed, string levelName)
    {
        File.WriteAllText(Application.dataPath + "/Resources/" + levelName + ".txt", JsonUtility.ToJson(puzzleParsed));
    }
}
