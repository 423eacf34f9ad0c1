/*
 * LoadFromJson is a coroutine that turns input off, then clears the old board, previews, level
 * objects, selection and undo history before reading the named Puzzle text asset. It instantiates
 * coloured pieces into both the holder and the board array, and goals into the holder only. It
 * compares the level name with backgroundLevelName both to clear and to rebuild the background,
 * and waits for that rebuild before updating colours, arrows and level text, starting the time
 * tracker and turning input back on.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// Builds a level from its Puzzle text asset: pieces and goals under LevelGameObjectsHolder, the
/// board, a fresh undo history and, when the level changes, a new background.
/// </summary>
public class LoadLevelFromJson
{
    /// <summary>
    /// Name of the level whose background is on screen; empty forces a new background.
    /// </summary>
    public string backgroundLevelName = string.Empty;

    /// <summary>
    /// The goals' colour, put back when their blink animation is cancelled.
    /// </summary>
    public Color finishColor;

    private GameManager _gameManager;

    public LoadLevelFromJson(GameManager gameManager)
    {
        _gameManager = gameManager;
    }

    public IEnumerator LoadFromJson(string levelName, MonoBehaviour mono)
    {
        _gameManager.inputHandler.SetInputEnabled(false);
        _gameManager.finishLevel = false;

        // board is null before the first level, so CleanBoard is skipped then.
        if (_gameManager.board != null)
        {
            _gameManager.CleanBoard(_gameManager.widthBoard, _gameManager.heightBoard);
        }
        _gameManager.RemovePreviews();
        _gameManager.CleanLevel();
        _gameManager.SetSelected(null);
        _gameManager.SetSelectingDirection(false);
        // Reloading the same level, as a restart does, keeps the background; the clean here and
        // the rebuild below share this test.
        bool isNewLevel = levelName != backgroundLevelName;
        if (isNewLevel)
        {
            _gameManager.backgroundElementManager.CleanBackgroundPieces();
        }
        _gameManager.undo = new UndoLoader(_gameManager);

        // The level name is the Resources path of its text asset.
        Puzzle puzzle = JsonUtility.FromJson<Puzzle>(Resources.Load<TextAsset>(levelName).text);
        _gameManager.widthBoard = puzzle.width;
        _gameManager.heightBoard = puzzle.height;
        _gameManager.board = new GameObject[puzzle.width, puzzle.height];
        Transform holder = _gameManager.levelGameObjectsHolder.transform;

        foreach (RangeElement rangeElement in puzzle.rangeElements)
        {
            GameObject piece = Object.Instantiate(_gameManager.rangeElementBlock_prefab, rangeElement.position, Quaternion.identity);
            piece.transform.parent = holder;
            Box box = piece.GetComponent<Box>();
            box.Init(rangeElement.range);
            _gameManager.colorManager.SetColorForObjectsOFLevel(piece.GetComponent<SpriteRenderer>());
            box.Initialize();
            // Positions are truncated to int to index the board; goals never enter the board.
            _gameManager.board[(int)rangeElement.position.x, (int)rangeElement.position.y] = piece;
        }

        finishColor = _gameManager.colorManager.PrimaryColor();
        foreach (Goal goal in puzzle.goals)
        {
            GameObject finish = Object.Instantiate(_gameManager.finish_prefab, goal.position, Quaternion.identity);
            finish.transform.parent = holder;
            finish.GetComponent<SpriteRenderer>().color = finishColor;
        }

        _gameManager.solutionRecorder.numberOfLevel = levelName;

        if (isNewLevel)
        {
            backgroundLevelName = levelName;
            // Waits for the background, built on the given MonoBehaviour, before colours and input
            // are restored.
            yield return mono.StartCoroutine(_gameManager.backgroundElementManager.CreateBackground(Mathf.Max(puzzle.width, puzzle.height)));
        }

        _gameManager.colorManager.UpdateColors();
        _gameManager.UpdateArrowsAndLevelText();
        _gameManager._timeTracker.Start();
        _gameManager.inputHandler.SetInputEnabled(true);
    }
}
