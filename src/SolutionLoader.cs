/*
 * Replays a recorded solution as hints. ReadSolution loads the Resources text asset named after
 * the level plus "Solution" and sets the loaded flag. ReadSolution must run first, or LoadSolution
 * does nothing. LoadSolution finds the piece under each step's position with a physics point query
 * and waits on that piece's ExtendBox coroutine. index records how many steps have been replayed,
 * so each hint continues from the previous one. Both methods do nothing while the game manager is
 * recording solution steps.
 */
using System.Collections;
using UnityEngine;

public class SolutionLoader
{
    public Solution loadedSolution = new Solution();
    public int index;
    /// <summary>
    /// Set only by ReadSolution. It stays false after a failed load, which blocks replay.
    /// </summary>
    private bool loaded;

    private GameManager _gameManager;
    private HintManager _hintManager;

    public SolutionLoader(GameManager gameManager)
    {
        GameManager = gameManager;
        HintManager = new HintManager();
    }

    public GameManager GameManager { get => _gameManager; set => _gameManager = value; }
    public HintManager HintManager { get => _hintManager; set => _hintManager = value; }

    public void ReadSolution(string numberOfLevel)
    {
        // While recording, the loader keeps its previous state and loads nothing.
        if (!_gameManager.SaveSolutionSteps)
        {
            CleanSolutionLoader();

            // Resources.Load takes a path without extension. The asset is loaded once to test for
            // it and again to read it.
            if (Resources.Load<TextAsset>(numberOfLevel + "Solution") != null)
            {
                loaded = true;
                string result = Resources.Load<TextAsset>(numberOfLevel + "Solution").ToString();
                Debug.Log(result);
                loadedSolution = JsonUtility.FromJson<Solution>(result);
                DebugSolution();
            }
            else
            {
                loaded = false;
            }
        }

    }

    public void DebugSolution()
    {
        foreach (SolutionStep solStep in loadedSolution.solution)
        {
            Debug.Log(solStep.direction);
            Debug.Log(solStep.rangeElements.position);
            Debug.Log(solStep.rangeElements.range);
        }
    }

    public void CleanSolutionLoader()
    {
        loadedSolution.solution.Clear();
        index = 0;
    }

    public IEnumerator LoadSolution()
    {
        if (_gameManager.inputHandler.inputEnabled && loaded)
        {
            int nHints = _hintManager.GetHintPersistance(_gameManager.playerData.CurrentLevel);
            Debug.Log(nHints);

            // Steps run from index up to the hint count. With index 2 and nHints 4, steps 2 and 3
            // replay in turn, each waiting for its ExtendBox to finish, and index becomes 4.
            for (int i = index; i < nHints; i++)
            {
                // The Vector2 position widens to a Vector3 with z 0 for the point query.
                var piece = CheckTouch(loadedSolution.solution[i].rangeElements.position);
                yield return _gameManager.StartCoroutine(piece.GetComponent<Box>().ExtendBox(loadedSolution.solution[i].direction));
            }

            index = nHints;
            // One hint is spent per call, however many steps were replayed.
            _gameManager.playerData.Hints--;
            _gameManager.playerData.UsedHints++;
        }
    }

    public Transform CheckTouch(Vector3 touchPosition)
    {
        if (!_gameManager.SaveSolutionSteps)
        {
            Collider2D touchedUnit = Physics2D.OverlapPoint(touchPosition);

            // Goal and block colliders are filtered out, so only movable pieces are returned. An
            // empty point gives null.
            return (touchedUnit != null && touchedUnit.tag != "Finish" && touchedUnit.tag != "Blocks") ? touchedUnit.transform : null;
        }
        return null;
    }
}
