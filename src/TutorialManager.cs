/*
 * Runs the tutorial overlays for the first levels and the restart countdown shown when a level
 * runs out of pieces. Create builds a host GameObject and wires in scene overlays found by path.
 * The tutorial methods are coroutines the caller starts, and they set modes and
 * mustPlayFromBeginnig to record the current phase. The countdown is started here and kept in
 * _autoRestartRoutine so CancelAutoRestartIfNeeded can stop it. FinishTutorial and CancelTutorial
 * both hide every overlay but leave different modes behind.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class TutorialManager : MonoBehaviour
{
    public GameManager gameManager;
    public PlayerData playerData;
    public enum Modes { tap, piece, wrong, idle };
    public GameObject backgroundTutorial, firstTutorialText, squareFirstTutorial, 
        textSquareTutorial, pieceTutorial, triggerRestartTutorial, fingerFirstTutorial;
    public bool mustPlayFromBeginnig;
    public Modes modes;
    /// <summary>
    /// Holds the running countdown enumerator, because StopCoroutine needs this same instance to
    /// stop it.
    /// </summary>
    IEnumerator _autoRestartRoutine;

    /// <summary>
    /// GameObject.Find returns only active objects, so this must run while the tutorial overlays
    /// are active in the scene; otherwise these fields stay null.
    /// </summary>
    public static TutorialManager Create(GameManager gameManager, PlayerData playerData)
    {
        GameObject gameObject = new GameObject();
        TutorialManager tutorialManager = gameObject.AddComponent<TutorialManager>();

        tutorialManager.gameManager = gameManager;
        tutorialManager.playerData = playerData;

    	tutorialManager.backgroundTutorial = GameObject.Find("Canvas/fundo_cima/Tutorial");
        tutorialManager.firstTutorialText = GameObject.Find("Canvas/fundo_cima/Tutorial/Tutorial1");
        tutorialManager.squareFirstTutorial = GameObject.Find("Canvas/fundo_cima/Tutorial/Tutorial1/Square1");
        tutorialManager.textSquareTutorial = GameObject.Find("Canvas/fundo_cima/Tutorial/Tutorial1/Square1/Text");
        tutorialManager.pieceTutorial = GameObject.Find("Canvas/fundo_cima/Tutorial/Tutorial2");
        tutorialManager.triggerRestartTutorial = GameObject.Find("Canvas/fundo_cima/Tutorial/Tutorial3");

        // The finger overlay is taken from the game manager rather than found by path.
        tutorialManager.fingerFirstTutorial = gameManager.fingerFirstTutorial;

        return tutorialManager;
    }

    public IEnumerator firstLevelTutorial(){

        modes = Modes.tap;
        mustPlayFromBeginnig = true; 

        gameManager.HideArrows();      

        pieceTutorial.SetActive(false);

        // Puts the level number in the highlighted square; secondLevelTutorial writes 2 instead.
        textSquareTutorial.GetComponent<Text>().text = "1";

        // If the restart message from an earlier countdown is still visible, its fade-out plays
        // and the object is deactivated only after 0.2 s, so the animation can run.
        if(triggerRestartTutorial.activeSelf){
            triggerRestartTutorial.GetComponent<Animator>().Play("AnimAlphaTextOut", 0, 0);
            yield return new WaitForSeconds(0.2f);
            triggerRestartTutorial.SetActive(false);
        }

        firstTutorialText.SetActive(true);
        squareFirstTutorial.SetActive(true);
        textSquareTutorial.SetActive(true);
        fingerFirstTutorial.SetActive(true);
        
        yield return new WaitForSeconds(0.5f);
        firstTutorialText.GetComponent<Animator>().Play("blinkText", 0, 0);
        squareFirstTutorial.GetComponent<Animator>().Play("blinkSquare", 0, 0);  
        textSquareTutorial.GetComponent<Animator>().Play("blinkText", 0, 0);
    }

    public IEnumerator secondLevelTutorial(){

        modes = Modes.tap;
        mustPlayFromBeginnig = true; 

        gameManager.HideArrows();
        
        // Unlike the first tutorial, the finger is shown before the restart message is cleared,
        // and it plays its own animation.
        fingerFirstTutorial.SetActive(true);
        fingerFirstTutorial.GetComponent<Animator>().Play("FingerSecondTutorial", 0, 0);

        pieceTutorial.SetActive(false);


        textSquareTutorial.GetComponent<Text>().text = "2";

        if(triggerRestartTutorial.activeSelf){
            triggerRestartTutorial.GetComponent<Animator>().Play("AnimAlphaTextOut", 0, 0);
            yield return new WaitForSeconds(0.2f);
            triggerRestartTutorial.SetActive(false);
        }

        firstTutorialText.SetActive(true);
        squareFirstTutorial.SetActive(true);
        textSquareTutorial.SetActive(true);
        
        yield return new WaitForSeconds(0.5f);
        firstTutorialText.GetComponent<Animator>().Play("blinkText", 0, 0);
        squareFirstTutorial.GetComponent<Animator>().Play("blinkSquare", 0, 0);  
        textSquareTutorial.GetComponent<Animator>().Play("blinkText", 0, 0);
    }

    /// <summary>
    /// Only switches to the piece phase; the 0.2 s wait delays completion for a caller that yields
    /// on it.
    /// </summary>
    public IEnumerator pressPieceTutorial(){
        modes = Modes.piece;

        yield return new WaitForSeconds(0.2f);
    }

    public void onNoMorePiecesToPlayAndUnsolved(int currentLevel) {
        // Only level indexes below 10 get the countdown; from 10 on this does nothing. Any earlier
        // countdown is stopped first so two never run at once.
        if(currentLevel < 10){
            CancelAutoRestartIfNeeded();
            gameManager.SetLevelText(string.Empty);
            gameManager.HideArrows();
            _autoRestartRoutine = triggerAutoRestartCountdown();
            StartCoroutine(_autoRestartRoutine);
        }
    }

    public void CancelAutoRestartIfNeeded() {
        // The field is not cleared when a countdown ends, so once one has been started this branch
        // also runs on later calls, hiding the restart text and restoring arrows and level text.
        if(_autoRestartRoutine != null) {
            StopCoroutine(_autoRestartRoutine);
            triggerRestartTutorial.SetActive(false);
            gameManager.UpdateArrowsAndLevelText();
        }
    }

    /// <summary>
    /// Timeline: 0.2 s for the piece hint to fade out, then the other overlays are hidden and
    /// Restart (3), (2) and (1) each show for one second, so the level restarts about 3.2 s after
    /// the start.
    /// </summary>
    IEnumerator triggerAutoRestartCountdown(){
        modes = Modes.wrong;
        if(pieceTutorial.activeSelf){
            pieceTutorial.GetComponent<Animator>().Play("AnimAlphaTextOut", 0, 0);
        }
        yield return new WaitForSeconds(0.2f);

        gameManager.colorManager.UpdateColors();

        triggerRestartTutorial.SetActive(true);
        pieceTutorial.SetActive(false);
        mustPlayFromBeginnig = true;

        fingerFirstTutorial.SetActive(false);
        firstTutorialText.SetActive(false);
        squareFirstTutorial.SetActive(false);
        textSquareTutorial.SetActive(false);
        
        triggerRestartTutorial.GetComponent<Text>().text = "Restart (3)";
        yield return new WaitForSeconds(1f);

        triggerRestartTutorial.GetComponent<Text>().text = "Restart (2)";
        yield return new WaitForSeconds(1f);
        
        triggerRestartTutorial.GetComponent<Text>().text = "Restart (1)";
        yield return new WaitForSeconds(1f);

        // Resets the overlays and sets the mode to tap before the game manager restarts the level.
        FinishTutorial();

        gameManager.ButtonRestartLevel();
        gameManager.UpdateArrowsAndLevelText();
    }

    public void FinishTutorial() {
        DisableAllObjects();
        modes = Modes.tap;
    }

    /// <summary>
    /// Like FinishTutorial, but it also stops a pending countdown and leaves the mode idle instead
    /// of tap.
    /// </summary>
    public void CancelTutorial() {
        DisableAllObjects();
        CancelAutoRestartIfNeeded();
        modes = Modes.idle;
    }

    void DisableAllObjects() {
        pieceTutorial.GetComponent<Animator>().Play("AnimAlphaTextOut", 0, 0);

        pieceTutorial.SetActive(false);
        mustPlayFromBeginnig = false;

        fingerFirstTutorial.SetActive(false);
        firstTutorialText.SetActive(false);
        squareFirstTutorial.SetActive(false);
        textSquareTutorial.SetActive(false);

        triggerRestartTutorial.SetActive(false);
    }
}
