using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Plays the end of a solved level: unlocks and saves, flies the pieces and blocks away, then waits
/// for the player's tap to open the buy-or-review panel or go on to the next level.
/// </summary>
public class LevelFinishAnimator : MonoBehaviour, ILevelFinishAnimator
{
    private static float EXIT_ANIMATION_SECS = 0.5f;
    private static float ENTRANCE_ANIMATION_SECS = 0.5f;

    protected GameManager _gameManager;
    protected BackgroundElementManager _backgroundElementManager;
    private BuyOrReviewPresenter _buyOrReviewPresenter;
    private bool _isWaitingForTap;

    public static LevelFinishAnimator Create(GameManager gameManager, BackgroundElementManager backgroundElementManager, BuyOrReviewPresenter buyOrReviewPresenter)
    {
        GameObject gameObject = new GameObject();
        gameObject.name = "LevelFinishAnimator";
        LevelFinishAnimator levelFinishAnimator = gameObject.AddComponent<LevelFinishAnimator>();
        levelFinishAnimator._gameManager = gameManager;
        levelFinishAnimator._backgroundElementManager = backgroundElementManager;
        levelFinishAnimator._buyOrReviewPresenter = buyOrReviewPresenter;
        return levelFinishAnimator;
    }

    public virtual void Animate()
    {
        PlayerData playerData = _gameManager.playerData;
        if (playerData.CurrentLevel == playerData.UnlockedLevel)
        {
            playerData.UnlockedLevel += 1;
        }
        _gameManager.SaveState();
        StartCoroutine(PlayExitAnimation());
    }

    public void ProcessInput()
    {
        if (_isWaitingForTap && Input.GetMouseButtonDown(0))
        {
            _isWaitingForTap = false;
            OnTap();
        }
    }

    protected virtual void OnTap()
    {
        if (_buyOrReviewPresenter.ShouldShowPanelForNextLevel(_gameManager.playerData.CurrentLevel + 1))
        {
            _buyOrReviewPresenter.OpenPanel(this);
        }
        else
        {
            LoadNextLevel();
        }
    }

    /// <summary>
    /// Loads the next level as the next arrow does; its pieces then fly in.
    /// </summary>
    public void LoadNextLevel()
    {
        _gameManager.inputHandler.SetInputEnabled(true);
        _gameManager.uiButtons.NextLevel();
        StartCoroutine(PlayEntranceAnimation());
    }

    protected IEnumerator PlayExitAnimation()
    {
        foreach (Transform levelObject in _gameManager.levelGameObjectsHolder.transform)
        {
            if (levelObject.tag == "touchable" || levelObject.tag == "Blocks")
            {
                levelObject.gameObject.AddComponent<FlyAwayExitAnimation>().StartAnimating();
            }
        }
        foreach (BackgroundElement backgroundElement in _backgroundElementManager.backgroundElements)
        {
            backgroundElement.ResetToInitialAlphaAndStopAnimating();
        }
        yield return new WaitForSeconds(EXIT_ANIMATION_SECS);
        _isWaitingForTap = true;
    }

    /// <summary>
    /// The entrance takes the pieces' Animators, so once it has played each piece gets its cell and
    /// an Animator back before input is given back.
    /// </summary>
    private IEnumerator PlayEntranceAnimation()
    {
        while (!_gameManager.inputHandler.inputEnabled)
        {
            yield return null;
        }
        _gameManager.inputHandler.SetInputEnabled(false);

        Dictionary<GameObject, Vector3> cells = new Dictionary<GameObject, Vector3>();
        foreach (GameObject piece in GameObject.FindGameObjectsWithTag("touchable"))
        {
            cells.Add(piece, piece.transform.position);
            piece.AddComponent<FlyInEntranceAnimation>().StartAnimating();
        }
        yield return new WaitForSeconds(ENTRANCE_ANIMATION_SECS);

        foreach (KeyValuePair<GameObject, Vector3> cell in cells)
        {
            Destroy(cell.Key.GetComponent<FlyInEntranceAnimation>());
            cell.Key.transform.position = cell.Value;
            cell.Key.AddComponent<Animator>().runtimeAnimatorController = _gameManager.rangeElementBlock_prefab.GetComponent<Animator>().runtimeAnimatorController;
        }
        _gameManager.inputHandler.SetInputEnabled(true);
        Destroy(gameObject);
    }
}
