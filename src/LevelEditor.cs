/*
 * Width and height come from GameManager; each object under LevelGameObjectsHolder with a Box
 * becomes a range element at its position with its extendBox, and Finish-tagged objects become
 * goals.
 */
using UnityEngine;

/// <summary>
/// Reads the level on screen back into a Puzzle.
/// </summary>
public class LevelEditor
{
    private GameManager _gameManager;

    public LevelEditor(GameManager gameManager)
    {
        _gameManager = gameManager;
    }

    public Puzzle ConvertBoardToPuzzle()
    {
        Puzzle puzzle = new Puzzle();
        puzzle.width = _gameManager.widthBoard;
        puzzle.height = _gameManager.heightBoard;
        foreach (Transform levelObject in _gameManager.levelGameObjectsHolder.transform)
        {
            Box box = levelObject.GetComponent<Box>();
            // The Box test comes first, so other objects such as blocks are skipped.
            if (box != null)
            {
                puzzle.rangeElements.Add(new RangeElement(levelObject.position, box.extendBox));
            }
            else if (levelObject.tag == "Finish")
            {
                puzzle.goals.Add(new Goal(levelObject.position));
            }
        }
        return puzzle;
    }
}
