/*
 * Central hub for the scene. Start builds the helper services in dependency order, hides the level
 * content, shows the menu and fills in the hint and progress UI. The public Button and screen
 * methods are UI entry points that mostly hand off to UIButtons coroutines and then play a touch
 * sound. Level state lives here and is shared with the helpers: the board grid, the selected
 * piece, whether a direction is awaited, preview objects and the current Screens value that
 * InputHandler reads each pass. Finishing a level turns off input, logs the level, starts a finish
 * animator and may show an ad.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class GameManager : MonoBehaviour
{
    //singleton
    public static GameManager instance;
    
    public GameObject winning;
    public GameObject HintAlert;
    
    //levels prefabs
    public GameObject[] objectsFromLevel;
    public GameObject objectFromMenu;
    public GameObject objectFromLevelSelection;
    
    //children of levels
    public GameObject rangeElementBlock_prefab;
    public GameObject warpElementPrefab;
    public GameObject finish_prefab;
    public GameObject extensionBlock_prefab;
    
    //buy
    public GameObject panelBuy;
    public GameObject backgroundPanelBuy;
    
    //all blocks
    [HideInInspector]public GameObject[,] board;
    public GameObject chessBoard;

    //level navigation arrows
    public GameObject backArrow;
    public GameObject nextArrow;
    
    //holders
    public GameObject levelGameObjectsHolder;
    public GameObject backgroundGameObjectsHolder;

    //buttons
    public GameObject info_btn;
    public GameObject board_Btn;
    public GameObject store_Btn;

    public PackSelection packs;

    //level selection
    public Image progressBarFill;
    public Text numberOfLevelMenu;
    public Text levelText; //level text is the level with the level selected (current level) number
    public Text hintText;
    
    //undo
    public UndoLoader undo;

    //Animations
    public Animator restart;
    
    [HideInInspector]public int widthBoard;
    [HideInInspector]public int heightBoard;
    
    
    
    public int nPacks;
    
    //JSON
    [HideInInspector]public LevelPackLoader levelPackLoader;
    
    [HideInInspector]public PlayerData playerData;
    [HideInInspector]public CameraCalculation cameraCalculation;
    [HideInInspector]public BackgroundElementManager backgroundElementManager;
    [HideInInspector]public UpdateManager updateManager;

    /// <summary>
    /// Temporary preview objects. RemovePreviews destroys them all and empties the list at the
    /// start of every element click.
    /// </summary>
    [HideInInspector]public List<GameObject> previewGameObjects;

    public float delay;
    
    [HideInInspector]public InputHandler inputHandler;
    [HideInInspector]public LoadLevelFromJson loadLevelFromJson;
    [HideInInspector]public UIButtons uiButtons;
    [HideInInspector]public MenuToLevelTransition menuToLevelTransition;
    public FadeBetweenModes fadeBetweenModes;

    /// <summary>
    /// Replaced on every CreateLevelFinishAnimator call and registered with updateManager.
    /// </summary>
    private ILevelFinishAnimator _levelFinishAnimator;
    
    /// <summary>
    /// InputHandler handles taps and swipes only in level, and quits on Escape only in menu.
    /// </summary>
    public enum Screens
    {
        menu,
        level,
        store,
        packSelection,
        levelSelection
    }
    
    public GameObject currentLevelText;
    public GameObject[] bottomObjects;

    [HideInInspector] public ColorManager colorManager;
    [HideInInspector] public PlayServices playServices;
    [HideInInspector] public SoundManager soundManager;
    [HideInInspector] public Analytics analytics;
    [HideInInspector] public RemoteConfig _remoteConfig;
    [HideInInspector] public TimeTracker _timeTracker;

    [HideInInspector] public Purchaser purchaser;
    
    //Toggle Sound
    public Sprite soundOn;
    public Sprite soundOff;
    public Image toggleSound;

    private DateTimeManager dateTimeManager;
    
    //Tutorial
    [HideInInspector]public TutorialManager tutorialManager;
    
    //Konami
    [HideInInspector]public KonamiManager konamiManager;

    //save solution
    [HideInInspector]public SolutionRecorder solutionRecorder;
    [HideInInspector]public SolutionLoader solutionLoader;
    
    //Store
    [HideInInspector]public StorePacks storePacks;

    private AdManager _adManager;
    
    //Message
    [HideInInspector]public AlertMessage alertMessage;
    
    //SwitchPosition
    [HideInInspector]public SwitchLevelPosition switchLevelPosition;
    
    [HideInInspector]public VerifyInternetConnection verifyInternetConnection;
    private StorePanelOptionsPresenter _storePanelOptionsPresenter;
    private BuyOrReviewPresenter _buyOrReviewPresenter;

    [HideInInspector]public MonoBehaviour mono;

    //Tutorial Finger
    public GameObject fingerFirstTutorial;

    /// <summary>
    /// Read on every input pass by InputHandler.ProcessInput. It is set to menu in Start, to
    /// packSelection in LevelSelection and back to screenBeforeStore in ClosePanelBuy.
    /// </summary>
    public Screens screens;

    /// <summary>
    /// Piece currently selected by a tap, or null when nothing is selected. InputHandler changes it
    /// through SetSelected.
    /// </summary>
    [HideInInspector]public Transform selectedTransform;

    /// <summary>
    /// True while the selected piece waits for a direction. It is cleared once the piece extends or
    /// is deselected.
    /// </summary>
    [HideInInspector]public bool isSelectingDirection;

    private bool _playerPlayedAPiece;

    /// <summary>
    /// Set to true by FinishLevel, which also turns input off.
    /// </summary>
    [HideInInspector]public bool finishLevel;

    [HideInInspector]public Screens screenBeforeStore;

    private void Awake()
    {
        dateTimeManager = new DateTimeManager();
    }

    // Start is called before the first frame update
    void Start()
    {
        //singleton
        instance = this;
        
        //start by going to the menu
        screens = Screens.menu;
        verifyInternetConnection = VerifyInternetConnection.Create();
        
        //Hint
        alertMessage = new AlertMessage(HintAlert);
        
        //Input
        inputHandler = this.gameObject.AddComponent<InputHandler>();
        
        //Update manager
        updateManager = this.gameObject.AddComponent<UpdateManager>();
        
        // Input starts enabled. FinishLevel turns it off while the finish animation runs.
        inputHandler.SetInputEnabled(true);
        
        //Preview
        previewGameObjects = new List<GameObject>();

        //Log
        analytics = new Analytics();
        analytics.Init();
        // Remote config is created before the packs, player data and presenters that take it in
        // their constructors.
        _remoteConfig = new RemoteConfig(analytics);
        _timeTracker = new TimeTracker(this);
        
        //Packs
        storePacks = new StorePacks(_remoteConfig);
        levelPackLoader = new LevelPackLoader(this, _remoteConfig);
        
        // PlayerData needs the pack loader and remote config, and ColorManager, TutorialManager,
        // KonamiManager and the presenters need PlayerData, so it has to be built between them.
        playerData = new PlayerData(levelPackLoader, _remoteConfig);
        
        //Constructors
        cameraCalculation = new CameraCalculation();
        backgroundElementManager = new BackgroundElementManager(this);
        undo = new UndoLoader(this);
        loadLevelFromJson = new LoadLevelFromJson(this); //carregar levels no jogo
        menuToLevelTransition = new MenuToLevelTransition(this);
        colorManager = new ColorManager(playerData, this, levelPackLoader);
        purchaser = new Purchaser(this, analytics);
        soundManager = SoundManager.Create();
        playServices = new PlayServices(this);
        tutorialManager = TutorialManager.Create(this, playerData);
        konamiManager = KonamiManager.Create(playerData, this);

        //save solution
        solutionRecorder = new SolutionRecorder();
        solutionLoader = new SolutionLoader(this);

        uiButtons = new UIButtons(this, this);

        _adManager = AdManager.Get();

        _adManager.SetGameManager(this);

        // This presenter must exist before the UpdateHintText call at the end of Start, because
        // that method calls it unconditionally.
        _storePanelOptionsPresenter = StorePanelOptionsPresenter.create(playerData, _remoteConfig, purchaser);

        _buyOrReviewPresenter = BuyOrReviewPresenter.Create(playerData, _remoteConfig, purchaser, analytics);

        ContactUsButtonPresenter.CreateFromExistingGameObject(analytics, colorManager);

        //Level: desativar objetos dentro das level 
        foreach (var levelObject in objectsFromLevel) 
        {
            levelObject.SetActive(false);
        }
        objectFromLevelSelection.SetActive(false);
        objectFromMenu.SetActive(true);
        Screen.sleepTimeout = SleepTimeout.NeverSleep;
        Application.targetFrameRate = 60;

        // Colors are applied once here, after ColorManager exists. RestoreSavedGame and
        // ShowHintMessage refresh them later through UpdateColors.
        colorManager.SetColorForAllObjects(colorManager.PrimaryColor(), colorManager.SecundaryColor());
        
        UpdateHintText();

        UpdateFillAndText();
        
        analytics.SetAppVersionProperty(Application.version);
    }
    
    /// <summary>
    /// Finds the scene object named GameManager on every call rather than reading instance, so it
    /// does not depend on Start having run. That object name must exist in the scene.
    /// </summary>
    public static GameManager GetInstance()
    {
        GameObject gManagerObj = GameObject.Find("GameManager");
        return gManagerObj.GetComponent<GameManager>();
    }

    /// <summary>
    /// Chooses LastLevelFinishAnimator when the player is on the last level, and otherwise the
    /// regular animator, which also receives the buy-or-review presenter. It stores the animator,
    /// registers it with updateManager and returns it so FinishLevel can start it.
    /// </summary>
    public ILevelFinishAnimator CreateLevelFinishAnimator()
    {
        _levelFinishAnimator = playerData.IsLastLevel()
            ? (ILevelFinishAnimator) LastLevelFinishAnimator.Create(this, backgroundElementManager)
            : (ILevelFinishAnimator) LevelFinishAnimator.Create(this, backgroundElementManager, _buyOrReviewPresenter);
        updateManager.registerLevelFinishAnimator(_levelFinishAnimator);
        return _levelFinishAnimator;
    }

    public void CleanLevel()
    {
        // Objects tagged touchable, Finish and Blocks are gathered first and then destroyed
        // together by CleanList.
        List<GameObject> gameObjectsToDelete = new List<GameObject>();

        foreach (GameObject gameObject in GameObject.FindGameObjectsWithTag("touchable"))
        {
            gameObjectsToDelete.Add(gameObject);
        }
        foreach (GameObject gameObject in GameObject.FindGameObjectsWithTag("Finish"))
        {
            gameObjectsToDelete.Add(gameObject);
        }
        foreach (GameObject gameObject in GameObject.FindGameObjectsWithTag("Blocks"))
        {
            gameObjectsToDelete.Add(gameObject);
        }

        CleanList(gameObjectsToDelete);
        // Resets the restart button animation to its idle state from the first frame.
        restart.Play("idle", 0, 0f);
    }

    //deleting
    public void CleanBoard(int rows, int columns)
    {
        for (int x = 0; x < rows; x++)
        {
            for (int y = 0; y < columns; y++)
            {
                if (board[x, y] != null)
                {
                    Destroy(board[x, y].gameObject);
                    board[x,y] = null;
                }
            }
        }
    }
    
    //box interaction
    public Transform GetSelectedTransform()
    {
        return selectedTransform;
    }

    public void SetSelected(Transform selected)
    {
        selectedTransform = selected;
    }

    public bool IsSelectingDirection()
    {
        return isSelectingDirection;
    }

    public void SetSelectingDirection(bool isSelectingDirection)
    {
        this.isSelectingDirection = isSelectingDirection;
    }

    public void RemovePreviews()
    {
        CleanList(previewGameObjects);
    }
    
    //btns on scene
    public void ButtonBackLevel()
    {
        uiButtons.BackLevel();
        this.soundManager.PlayUITouch();
    }

    public void ButtonNextLevel()
    {
        uiButtons.NextLevel();
        this.soundManager.PlayUITouch();
    }
    
    public void ButtonRestartLevel()
    {
        // Cancels the tutorial's pending auto-restart first. ButtonDoUndo does the same before
        // undoing.
        tutorialManager.CancelAutoRestartIfNeeded();
        StartCoroutine(uiButtons.RestartLevel());
        this.soundManager.PlayUITouch();
    }
    
    public void ButtonDoUndo() {
        tutorialManager.CancelAutoRestartIfNeeded();
        uiButtons.ClickUndo();
        this.soundManager.PlayUITouch();
    }
    
    public void ButtonHome()
    {
        StartCoroutine(uiButtons.GoToMenu());
        this.soundManager.PlayUITouch();
    }
    
    /// <summary>
    /// Set to true by InputHandler whenever a swipe or a directional tap extends a piece.
    /// </summary>
    public bool PlayerPlayedAPiece {
        get { return _playerPlayedAPiece; }
        set { _playerPlayedAPiece = value; }
    }
    
    public void LoadStepSolution()
    {
        StartCoroutine(uiButtons.ShowHint());
    }
    
    /// <summary>
    /// Unity's Destroy takes effect after the current frame, so these objects can still be found by
    /// tag until then. Clearing the list drops the references so the same list can be reused.
    /// </summary>
    public void CleanList(List<GameObject> list)
    {
        foreach (GameObject gameObject in list)
        {
            Destroy(gameObject);
        }

        list.Clear();
    }
    
    public void UpdateArrowsAndLevelText()
    {
        // Example: UnlockedLevel 3 with CurrentLevel 0 hides the back arrow. CurrentLevel 3 shows
        // it.
        if (playerData.UnlockedLevel > 1 && playerData.CurrentLevel > 0)
        {
            backArrow.SetActive(true);
        }
        else
        {
            backArrow.SetActive(false);
        }

        // The next arrow is shown only when at least 2 levels are unlocked and the current level
        // is below UnlockedLevel. With UnlockedLevel 3, CurrentLevel 2 shows it and CurrentLevel 3
        // hides it.
        if (playerData.UnlockedLevel < 2 || playerData.CurrentLevel >= playerData.UnlockedLevel)
        {
            nextArrow.SetActive(false);
        }
        else
        {
            nextArrow.SetActive(true);
        }

        UpdateLevelText();
    }

    public void HideArrows()
    {
        backArrow.SetActive(false);
        nextArrow.SetActive(false);
    }

    /// <summary>
    /// True when no object tagged touchable is left in the scene.
    /// </summary>
    public bool HasNoMorePiecesToPlay()
    {
        return GameObject.FindGameObjectsWithTag("touchable").Length <= 0;
    }

    public void UpdateRestartButtonAnimationState()
    {
        // Plays the Restart state once no pieces are left. Otherwise it holds idle.
        if (HasNoMorePiecesToPlay())
        {
            restart.Play("Restart", 0, 0f);
        }
        else
        {
            restart.Play("idle", 0, 0f);
        }
    }
    
    public void FinishLevel()
    {
        // Input is turned off before the animation starts, so taps during it are ignored. The
        // periodic ad check runs only after the animator has started.
        this.finishLevel = true;
        this.inputHandler.SetInputEnabled(false);
        this.analytics.LogLevelFinish(playerData.CurrentLevel);
        CreateLevelFinishAnimator().Animate();
        _adManager.ShowPeriodicAdIdNeeded();
    }

    public void SaveState()
    {
        this.playServices.SaveState(playerData);
        this.analytics.SetCoreUserProperties(playerData);
    }

    public void RestoreSavedGame(SavedGame savedGame)
    {
        // A save with fewer unlocked levels than the local data is rejected. A save with an equal
        // count is accepted.
        if (savedGame.UnlockedLevel < playerData.UnlockedLevel)
        {
            Debug.Log("Could not restore saved game because unlocked level was lower than current.");
            return;
        }

        // The hint text, progress bar and colors are refreshed only when UpdateFromSavedGame
        // returns true. The restored save is logged either way.
        if (playerData.UpdateFromSavedGame(savedGame))
        {
            UpdateHintText();
            UpdateFillAndText();
            colorManager.UpdateColors();
        }

        Debug.Log("Restored: " + SavedGame.ToJson(savedGame));
    }

    public void UpdateLevelText()
    {
        // CurrentLevel is zero-based, so level 0 is shown as "1".
        this.levelText.text = (this.playerData.CurrentLevel + 1).ToString();
    }

    public void SetLevelText(String text)
    {
        this.levelText.text = text;
    }
    
    public void CancelFinishBlockAnimation()
    {
        var finishBlocks = GameObject.FindGameObjectsWithTag("Finish");

        foreach (var block in finishBlocks)
        {
            // Each Finish block is set back to finishColor and its Animator is turned off, which
            // holds it at that color.
            block.GetComponent<SpriteRenderer>().color = loadLevelFromJson.finishColor;
            block.GetComponent<Animator>().enabled = false;
        }
    }
    
    public void UpdateFillAndText()
    {
        // The cast to float avoids integer division. For example, UnlockedLevel 9 and MaxLevel 100
        // give 10 / 100 = 0.1 fill, and the label shows 10.
        progressBarFill.fillAmount = ((float) playerData.UnlockedLevel + 1) / playerData.MaxLevel;
        numberOfLevelMenu.text = string.Empty + (this.playerData.UnlockedLevel + 1);
    }
    
    public void LevelSelection()
    {
        // screens changes before the transition coroutine starts, so InputHandler stops handling
        // level input at once.
        screens = Screens.packSelection;
        this.soundManager.PlayUITouch();
        StartCoroutine(uiButtons.GoToPackSelection());
    }

    public void PlayUnlockedLevelButton()
    {
        StartCoroutine(uiButtons.PlayUnlockedLevel());
        this.soundManager.PlayUITouch();
    }

    public void PackBack()
    {
        StartCoroutine(uiButtons.PackBack());
        this.soundManager.PlayUITouch();
    }
    
    public void OpenPanelBuy()
    {
        uiButtons.OpenPanelBuy();
        this.soundManager.PlayUITouch();
    }

    public void ClosePanelBuy()
    {
        // Returns to the screen held in screenBeforeStore before the close animation runs.
        screens = screenBeforeStore;
        StartCoroutine(uiButtons.ClosePanelBuy());
        this.soundManager.PlayUITouch();
    }

    public void WatchAdHint()
    {
        // The remote-configured number of hints is passed with the rewarded ad request.
        _adManager.ShowRewardedAd(_remoteConfig.GetNumberOfHintsAd());
    }

    public void BuyPack1()
    {
        // Each BuyPack method passes a fixed product id string to Purchaser.
        purchaser.BuyProductID("pack1");
    }

    public void BuyPack2()
    {
        purchaser.BuyProductID("pack2");
    }

    public void BuyPack3()
    {
        purchaser.BuyProductID("pack3");
    }
    
    public void ManageSound()
    {
        uiButtons.ManageSound();
    }
    
    public void LoginPlayServices()
    {
        playServices.Login();
    }
    
    public bool SaveSolutionSteps;
    
    public Image saveSolutionsBtn;
    public Image level1SwitchBtn;
    public Image level2SwitchBtn;
    public Image ReplaceLevel;
    public Image LevelEditorBtn;
    
    public GameObject saveLevelBtn;
    
    public void EnableOrDisableSaveSolution()
    {
        
        // Flips recording mode and colors its button green when it is on and red when it is off.
        SaveSolutionSteps = !SaveSolutionSteps;

        if (SaveSolutionSteps)
        {
            saveSolutionsBtn.color = Color.green;
        }
        else if(!SaveSolutionSteps)
        {
            saveSolutionsBtn.color = Color.red;
        }
        
    }

    public void SaveSolution()
    {
        solutionRecorder.SaveInJson();
    }
    
    public void UpdateHintText()
    {
        // The label is skipped while playerData or hintText is null, for example when there are 3
        // hints it reads HINT(3). The store presenter's hint text is updated regardless.
        if (playerData != null && this.hintText != null) {
            this.hintText.text = "HINT(" + playerData.Hints + ")";
        }
        _storePanelOptionsPresenter.UpdateHintText();
    }
    
    public void ShowHintMessage(int hintAmount)
    {
        // Colors are refreshed before the hint alert coroutine starts.
        colorManager.UpdateColors();
        StartCoroutine(alertMessage.ShowAlertHints(hintAmount));
    }

    public void SaveLevel1Position()
    {
        level1SwitchBtn.color = Color.green;
        // Marks the button green and passes the current level index to switchLevelPosition. The
        // other two switch buttons follow the same pattern.
        switchLevelPosition.SetLevel1Pos(playerData.CurrentLevel);
    }
    
    public void SaveLevel2Position()
    {
        level2SwitchBtn.color = Color.green;
        switchLevelPosition.SetLevel2Pos(playerData.CurrentLevel);
    }

    public void ReplaceLevelPosition()
    {
        ReplaceLevel.color = Color.green;
        switchLevelPosition.ReplaceLevel(playerData.CurrentLevel);
    }
}
