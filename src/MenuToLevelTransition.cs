using System.Collections;
using UnityEngine;

/// <summary>
/// Takes the player from the menu into a level, with the first- and second-level tutorials while
/// the player has not passed them.
/// </summary>
public class MenuToLevelTransition
{
    private GameManager _gameManager;

    public MenuToLevelTransition(GameManager gameManager)
    {
        _gameManager = gameManager;
    }

    public IEnumerator BeginTransition(MonoBehaviour mono, int level)
    {
        foreach (GameObject levelObject in _gameManager.objectsFromLevel)
        {
            levelObject.SetActive(true);
        }

        string levelName = _gameManager.levelPackLoader.levelNames[level];
        _gameManager.solutionLoader.ReadSolution(levelName);
        yield return mono.StartCoroutine(_gameManager.loadLevelFromJson.LoadFromJson(levelName, mono));

        if (_gameManager.playerData.UnlockedLevel < 2 && level == 0)
        {
            mono.StartCoroutine(_gameManager.tutorialManager.firstLevelTutorial());
        }
        else if (_gameManager.playerData.UnlockedLevel < 2 && level == 1)
        {
            mono.StartCoroutine(_gameManager.tutorialManager.secondLevelTutorial());
        }
        else
        {
            _gameManager.tutorialManager.CancelTutorial();
        }
    }
}
