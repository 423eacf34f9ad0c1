using UnityEngine;

/// <summary>
/// The scene's level-editor object: joins the editor buttons to the level tools, reloads the
/// current level after a move and puts the used buttons back.
/// </summary>
public class LevelEditorManager : MonoBehaviour
{
    public LevelPackLoader lvlPackLoader;

    private GameManager _gameManager;
    private LevelEditor _levelEditor;

    public static LevelEditorManager GetInstance()
    {
        return GameObject.Find("LevelEditorManager").GetComponent<LevelEditorManager>();
    }

    void Start()
    {
        _gameManager = GameManager.GetInstance();
        lvlPackLoader = _gameManager.levelPackLoader;
        _levelEditor = new LevelEditor(_gameManager);
        _gameManager.switchLevelPosition = new SwitchLevelPosition(this);
    }

    public void RestartLevel()
    {
        string levelName = lvlPackLoader.levelNames[_gameManager.playerData.CurrentLevel];
        _gameManager.solutionLoader.ReadSolution(levelName);
        _gameManager.StartCoroutine(_gameManager.loadLevelFromJson.LoadFromJson(levelName, _gameManager));
    }

    public void ResetValues()
    {
        _gameManager.level1SwitchBtn.color = Color.white;
        _gameManager.level2SwitchBtn.color = Color.white;
        _gameManager.ReplaceLevel.color = Color.white;
    }

    /// <summary>
    /// The save-level button: writes the current board over the current level's text asset.
    /// </summary>
    public void SaveLevel()
    {
        new SaveLevelChanges().SaveLevel(_gameManager.board, _levelEditor, lvlPackLoader.levelNames[_gameManager.playerData.CurrentLevel]);
    }
}
