using UnityEngine;

//This class drives the per-frame updates of the game objects that need the Update function

public class UpdateManager : MonoBehaviour {

	GameManager gameManager;
    private ILevelFinishAnimator _levelFinishAnimator;

	public UpdateManager()
	{
	}

    void Start()
	{
		//Get the singleton instance. Note that this may call the constructor, which may call Awake() on other objects, if those objects are instantiated for the first time
		gameManager = GameManager.GetInstance();
	}

	void Update()
	{
            // The background manager can be null, so the check stays; inputHandler has no check
            // and must exist before the first Update.
            if( gameManager.backgroundElementManager != null)
                gameManager.backgroundElementManager.UpdateMe();
            gameManager.inputHandler.ProcessInput();
            // Only one finish animator is held; registering another replaces the last one.
            if(_levelFinishAnimator != null) { _levelFinishAnimator.ProcessInput(); }
	}

    public void registerLevelFinishAnimator(ILevelFinishAnimator levelFinishAnimator) {
        _levelFinishAnimator = levelFinishAnimator;
    }
}
