/*
 * Handles the game's UI buttons: level navigation, restart, undo, hints, the store panel, sound,
 * and moves between menu, pack selection and level. The constructor copies each collaborator
 * reference out of the game manager once. mono is the MonoBehaviour on which these coroutines,
 * including the ones the methods return, are started and stopped. Level actions check
 * inputHandler.inputEnabled and lock input before loading. Screen changes call FadeAnimation with
 * timeOfFade (0.5) and wait timeBetweenFade (0.25) before swapping objects.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

public class UIButtons
{
    private GameManager _gameManager;
    private PlayerData _playerData;
    private InputHandler _inputHandler;
    private LevelPackLoader _levelPackLoader;
    private SolutionLoader _solutionLoader;
    private KonamiManager _konamiManager;
    private LoadLevelFromJson _loadLevelFromJson;
    private Analytics _analytics;
    private TutorialManager _tutorialManager;
    private SolutionRecorder _solutionRecorder;
    private UndoLoader _undoLoader;
    private ColorManager _colorManager;
    private FadeBetweenModes _fadeBetweenModes;
    private MenuToLevelTransition _menuToLevelTransition;
    private SoundManager _soundManager;

    /// <summary>
    /// Coroutine host; its StopAllCoroutines stops only routines started on it, not the countdown
    /// TutorialManager starts on itself.
    /// </summary>
    MonoBehaviour mono;

    private float timeBetweenFade = 0.25f;
    private float timeOfFade = 0.5f;
    

    /// <summary>
    /// References are captured once here. If the game manager later replaces one, these fields keep
    /// the old object unless a setter is used; ClickUndo rereads the undo loader itself.
    /// </summary>
    public UIButtons(GameManager gameManager, MonoBehaviour mono ){
        _gameManager = gameManager;
        _analytics = _gameManager.analytics;
        this.PlayerData = _gameManager.playerData;
        this.InputHandler = _gameManager.inputHandler;
        this.LevelPackLoader = _gameManager.levelPackLoader;
        this.KonamiManager = _gameManager.konamiManager;
        this.LoadLevelFromJson = _gameManager.loadLevelFromJson;
        this.SolutionLoader = _gameManager.solutionLoader;
        this.TutorialManager = _gameManager.tutorialManager;
        this.SolutionRecorder = _gameManager.solutionRecorder;
        this.UndoLoader = _gameManager.undo;
        this.ColorManager = _gameManager.colorManager;
        this.FadeBetweenModes = _gameManager.fadeBetweenModes;
        this.MenuToLevelTransition = _gameManager.menuToLevelTransition;
        this.SoundManager = _gameManager.soundManager;
        this.mono = mono;
    }

    public PlayerData PlayerData {
        get { return _playerData; }
        set { _playerData = value; }
    }

    public InputHandler InputHandler {
        get { return _inputHandler; }
        set { _inputHandler = value; }
    }

    public LevelPackLoader LevelPackLoader {
        get { return _levelPackLoader; }
        set { _levelPackLoader = value; }
    }

    public SolutionLoader SolutionLoader {
        get { return _solutionLoader; }
        set { _solutionLoader = value; }
    }

    public KonamiManager KonamiManager {
        get { return _konamiManager; }
        set { _konamiManager = value; }
    }

    public LoadLevelFromJson LoadLevelFromJson {
        get { return _loadLevelFromJson; }
        set { _loadLevelFromJson = value; }
    }

    public TutorialManager TutorialManager {
        get { return _tutorialManager; }
        set { _tutorialManager = value; }
    }

    public SolutionRecorder SolutionRecorder {
        get { return _solutionRecorder; }
        set { _solutionRecorder = value; }
    }

    public UndoLoader UndoLoader {
        get { return _undoLoader; }
        set { _undoLoader = value; }
    }

    public ColorManager ColorManager {
        get { return _colorManager; }
        set { _colorManager = value; }
    }

    public FadeBetweenModes FadeBetweenModes {
        get { return _fadeBetweenModes; }
        set { _fadeBetweenModes = value; }
    }

    public MenuToLevelTransition MenuToLevelTransition {
        get { return _menuToLevelTransition; }
        set { _menuToLevelTransition = value; }
    }

    public SoundManager SoundManager {
        get { return _soundManager; }
        set { _soundManager = value; }
    }

    /// <summary>
    /// Ignored while input is locked; the lock taken here, only when a level is loaded, is lifted
    /// by that level load.
    /// </summary>
    public void NextLevel(){
        if(_inputHandler.inputEnabled){
            // Logged on every accepted click, including at the last level where nothing loads.
            _analytics.LogNextLevelClick(_playerData.CurrentLevel);
            //Check to see if player is not at the last level
            if((_playerData.CurrentLevel + 1) <= _playerData.MaxLevel)
            {
                // With MaxLevel 5, CurrentLevel 4 loads index 5; at 5 the check fails and only the
                // arrows and text refresh.
                _inputHandler.SetInputEnabled(false);
                _playerData.CurrentLevel += 1;
                // Stops pending loads or tutorials started on mono so a routine for the previous
                // level does not keep running over the new one.
                mono.StopAllCoroutines();
                string levelToLoad = _levelPackLoader.levelNames[_playerData.CurrentLevel];
                _solutionLoader.ReadSolution(levelToLoad);
                //Load next level
                mono.StartCoroutine(_loadLevelFromJson.LoadFromJson(levelToLoad, mono));
            }
            // These run even when the bound check fails, so arrows, recorded solution and the
            // played-piece flag are reset on every accepted click.
            _gameManager.UpdateArrowsAndLevelText();
            if (_gameManager.SaveSolutionSteps) { _solutionRecorder.CleanSolution(); }

            _gameManager.PlayerPlayedAPiece = false;
        }
    }
    public void BackLevel(){
        if(_inputHandler.inputEnabled){
            _analytics.LogPrevLevelClick(_playerData.CurrentLevel);
            //Check to see if player is not at the first level
            if((_playerData.CurrentLevel - 1) >= 0)
            {
                // Mirrors NextLevel with a lower bound of 0: from level 0 nothing loads.
                _inputHandler.SetInputEnabled(false);
                _playerData.CurrentLevel -= 1;
                mono.StopAllCoroutines();
                string levelToLoad = _levelPackLoader.levelNames[_playerData.CurrentLevel];
                _solutionLoader.ReadSolution(levelToLoad);
                //Load previous level
                mono.StartCoroutine(_loadLevelFromJson.LoadFromJson(levelToLoad, mono));
            }
            _gameManager.UpdateArrowsAndLevelText();
            if (_gameManager.SaveSolutionSteps) { _solutionRecorder.CleanSolution(); }  

            _gameManager.PlayerPlayedAPiece = false;
        }
    }

    public IEnumerator RestartLevel(){
        if(_inputHandler.inputEnabled){
             //Lock input to avoid player using restart twice 
            _inputHandler.SetInputEnabled(false);

            // Counts only accepted restarts; while input is locked the routine ends at once with
            // no effect.
            _playerData.Restarts += 1;
            _analytics.LogLevelRestart(_playerData.CurrentLevel);

            string levelToLoad = _levelPackLoader.levelNames[_playerData.CurrentLevel];
            _solutionLoader.ReadSolution(levelToLoad);
            // Yielding on the load means the tutorial below starts only after the level has been
            // rebuilt.
            yield return mono.StartCoroutine(_loadLevelFromJson.LoadFromJson(levelToLoad, mono));

            // Tutorials replay only while UnlockedLevel is below 2, and only for level indexes 0
            // and 1.
            if(_playerData.UnlockedLevel < 2 && _playerData.CurrentLevel == 0){
                    mono.StartCoroutine(_tutorialManager.firstLevelTutorial());
            }
            else if(_playerData.UnlockedLevel < 2 && _playerData.CurrentLevel == 1){
                    mono.StartCoroutine(_tutorialManager.secondLevelTutorial());
            }

            if(_gameManager.SaveSolutionSteps) { _solutionRecorder.CleanSolution(); }

            _gameManager.PlayerPlayedAPiece = false;
        }
    }

    public void ClickUndo(){
        
        // Rereads the undo loader from the game manager instead of using the reference captured at
        // construction.
        _undoLoader = _gameManager.undo;

         if(_inputHandler.inputEnabled){
            // undo_id is -1 when nothing is saved, so an undo runs only if at least one step
            // exists.
            if(_undoLoader.undo_id >= 0)
            {
                _playerData.Undos += 1;
                _analytics.LogLevelUndo(_playerData.CurrentLevel);
                _gameManager.CleanList(_gameManager.previewGameObjects);
                mono.StartCoroutine(_undoLoader.DoUndo());
            }
            // These two steps run whenever input is enabled, whether or not an undo was started;
            // the solution index does not go below 0.
            if(_gameManager.SaveSolutionSteps) { _solutionRecorder.RemoveLastStep(); }
            
            if(_solutionLoader.index > 0)
                _solutionLoader.index--;

            // DoUndo has only run up to its first wait here, so undo_id still holds the pre-undo
            // value: 0 means the last saved step is being undone and no played piece will remain.
            if(_undoLoader.undo_id == 0){
                _gameManager.PlayerPlayedAPiece = false;
            }
        }
    }

    public IEnumerator GoToMenu(){
        if(_inputHandler.inputEnabled){
            _analytics.LogGoToMenuClick(_playerData.CurrentLevel);
            FadeAnimation();
            
            yield return new WaitForSeconds(timeBetweenFade);
     
            // Cleanup starts a quarter second into the fade. Board, previews, level objects,
            // selection state and background pieces are cleared before the menu is shown.
            _gameManager.CleanBoard(_gameManager.widthBoard, _gameManager.heightBoard); 
            _gameManager.CleanList(_gameManager.previewGameObjects);
            _gameManager.CleanLevel();

            _gameManager.isSelectingDirection  = false;
            _gameManager.selectedTransform = null;

            _gameManager.backgroundElementManager.CleanBackgroundPieces();
            _loadLevelFromJson.backgroundLevelName = string.Empty;
            foreach(GameObject objectToDesative in _gameManager.objectsFromLevel){
                objectToDesative.SetActive(false);
            }

            // Hides tutorial overlays and stops a pending countdown, which runs on TutorialManager
            // rather than on mono.
            _tutorialManager.CancelTutorial();

            //Show menu elements
            _gameManager.objectFromMenu.SetActive(true);
            // No yield follows, so the rest of this method still runs in this pass even though
            // coroutines started on mono are stopped here.
            mono.StopAllCoroutines();

            _colorManager.UpdateColors();
            _gameManager.UpdateFillAndText();
            _gameManager.HideArrows();

            _solutionLoader.CleanSolutionLoader();

            _gameManager.screens = GameManager.Screens.menu;

            _konamiManager.OnOffKonamiObjects();

            _solutionRecorder.CleanSolution();

            _gameManager.PlayerPlayedAPiece = false;

            // Adds the time tracked during this level session to the player's total and zeroes the
            // tracker.
            _gameManager._timeTracker.SaveAndReset();
        }
    }

    public IEnumerator ShowHint(){
        //Se tiver alguem no level entao reinicia antes mostrar a hint
        
        if(_playerData.Hints > 0){
            if(_gameManager.PlayerPlayedAPiece)
            {
                // If RestartLevel finds input locked, it does nothing and the hint still loads on
                // the current board.
                yield return mono.StartCoroutine(RestartLevel());
                yield return new WaitForSeconds(0.1f);
            }
            
            _analytics.LogHintShown(_playerData.CurrentLevel);

            // Waits until the solution has finished playing before the hint text is updated and
            // state is saved.
            yield return mono.StartCoroutine(_solutionLoader.LoadSolution());

        }else{
            _analytics.LogHintBuyPanelOpen(_playerData.CurrentLevel);
            _gameManager.OpenPanelBuy();
        }
        // Runs in both branches, after the hint has played or after the store panel has opened.
        _gameManager.UpdateHintText();
        _gameManager.SaveState();
    }

    public IEnumerator PlayUnlockedLevel(){
        // Returns PlayLevel's enumerator directly, so nothing happens until the caller starts it.
        return PlayLevel(_playerData.UnlockedLevel);
    }

    public IEnumerator PlayLevel(int level){
        BackgroundElement.INITIAL_ALPHA = 0f;
        // CurrentLevel, konami objects and the screen state change before the fade wait. Menu and
        // pack objects are hidden only after it, and the transition coroutine is started without
        // waiting for it.
        _playerData.CurrentLevel = level;
        _konamiManager.OnOffKonamiObjects();
        _gameManager.screens = GameManager.Screens.level;
        FadeAnimation();
        yield return new WaitForSeconds(timeBetweenFade);    
        
        _gameManager.objectFromMenu.SetActive(false);
        _gameManager.packs.gameObject.SetActive(false);
        mono.StartCoroutine(_menuToLevelTransition.BeginTransition(mono, level));
    }

    public IEnumerator GoToPackSelection(){
        FadeAnimation();
        
        yield return new WaitForSeconds(timeBetweenFade);
        
        _gameManager.objectFromMenu.SetActive(false);
        _gameManager.packs.gameObject.SetActive(true);

        // Packs are initialised after being activated; colours are then set for all objects.
        _gameManager.packs.Init();
        
        _colorManager.SetColorForAllObjects(_colorManager.PrimaryColor(), _colorManager.SecundaryColor());

    }

    public IEnumerator PackBack(){
        FadeAnimation();
        
        yield return new WaitForSeconds(timeBetweenFade);
        
        
        // There are two back steps. When the level list is shown, its entries are destroyed and
        // the pack list returns; otherwise the pack screen closes and the menu returns. Destroy is
        // deferred to the end of the frame, so iterating the children while destroying them still
        // visits each one.
        if(PackSelection.packsScript.niveis){
            
            PackSelection.packsScript.packs.SetActive(true);
            foreach(Transform filho in PackSelection.packsScript.contentNiveis) {
                Object.Destroy(filho.gameObject);
            }
            PackSelection.packsScript.contentNiveis.gameObject.SetActive(false);
            PackSelection.packsScript.niveis = false;

        }else{
            _gameManager.objectFromMenu.SetActive(true);
            PackSelection.packsScript.gameObject.SetActive(false);
        }
                
        _colorManager.UpdateColors();
        _gameManager.UpdateFillAndText();
        
        
        
        // Moves the screen state back one step: levelSelection becomes packSelection and
        // packSelection becomes menu. Any other value is left unchanged.
        if(_gameManager.screens == GameManager.Screens.levelSelection){
            _gameManager.screens = GameManager.Screens.packSelection;
        }else if(_gameManager.screens == GameManager.Screens.packSelection){
            _gameManager.screens = GameManager.Screens.menu;
        }

    }

    public void ManageSound(){
        // Toggles sound. A Sound value of 0 sets both volumes to 1 and stores (int)1f = 1; any
        // other value sets them to 0 and stores 0.
        if(_playerData.Sound == 0){
            
            _soundManager.audioSource.volume = 1f;
             _soundManager.sounds.volume = 1f;
            _gameManager.toggleSound.sprite = _gameManager.soundOn;

        }else{
            
            _soundManager.audioSource.volume = 0f;
            _soundManager.sounds.volume = 0f;
            _gameManager.toggleSound.sprite = _gameManager.soundOff;

        }

        _playerData.Sound = (int) _soundManager.audioSource.volume; 
    }

    public void OpenPanelBuy(){
        
        // Stops coroutines on mono before opening, including a hint or restart routine still
        // running there.
        mono.StopAllCoroutines();

        // Without a connection, the panel stays closed and a no-internet alert plays; colours are
        // applied in either case.
        if(_gameManager.verifyInternetConnection.IsInternetConnected () ){

             _analytics.LogStoreClick();
            
            _gameManager.screenBeforeStore = _gameManager.screens;
            _gameManager.screens = GameManager.Screens.store;

            _gameManager.panelBuy.SetActive(true);
            _gameManager.backgroundPanelBuy.SetActive(true);
            _gameManager.panelBuy.GetComponent<Animator>().Play("panel_buy", 0, 0);
            _gameManager.UpdateHintText();

        }else{

            mono.StartCoroutine(_gameManager.alertMessage.NoInternet());
        }
        
        _colorManager.SetColorForAllObjects(_colorManager.PrimaryColor(), _colorManager.SecundaryColor());
    }

    public IEnumerator ClosePanelBuy(){

        // The background hides at once, but the panel stays active for 0.4 s so its close
        // animation can play.
        _gameManager.panelBuy.GetComponent<Animator>().Play("panel_buy_close", 0, 0);
        _gameManager.backgroundPanelBuy.SetActive(false);
        yield return new WaitForSeconds(0.4f);
        _gameManager.panelBuy.SetActive(false);
    }

    public void FadeAnimation(){
         // Each fade uses the secondary colour and passes timeOfFade (0.5).
         _fadeBetweenModes.PlayFade(_colorManager.SecundaryColor(), timeOfFade);
    }
}
