using UnityEngine;

/// <summary>
/// The end of the last level: the exit plays under the winning screen, and a tap goes back to the
/// menu.
/// </summary>
public class LastLevelFinishAnimator : LevelFinishAnimator
{
    public static LastLevelFinishAnimator Create(GameManager gameManager, BackgroundElementManager backgroundElementManager)
    {
        GameObject gameObject = new GameObject();
        gameObject.name = "LastLevelFinishAnimator";
        LastLevelFinishAnimator lastLevelFinishAnimator = gameObject.AddComponent<LastLevelFinishAnimator>();
        lastLevelFinishAnimator._gameManager = gameManager;
        lastLevelFinishAnimator._backgroundElementManager = backgroundElementManager;
        return lastLevelFinishAnimator;
    }

    public override void Animate()
    {
        _gameManager.SaveState();
        _gameManager.winning.SetActive(true);
        StartCoroutine(PlayExitAnimation());
    }

    protected override void OnTap()
    {
        _gameManager.winning.SetActive(false);
        _gameManager.inputHandler.SetInputEnabled(true);
        _gameManager.StartCoroutine(_gameManager.uiButtons.GoToMenu());
        Destroy(gameObject);
    }
}
