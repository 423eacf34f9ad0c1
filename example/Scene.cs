/*
 * Builds the host's scene in code. Load resets the Engine and points data and prefs at the given
 * paths. While Engine.CreatingAssets is set, it makes the prefabs and registers with Resources the
 * ones the scripts load by path. It then makes GameManager and its sibling managers, the camera
 * and the Canvas, stores objects in GameManager fields, wires buttons to its methods, and runs two
 * Engine steps before returning. Every GameObject here is made through Make, directly or through
 * Sprite, Text, Button or PrefabButton.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// The game's scene as Unity would load it, built in code: every object the scripts look up, with
/// GameManager's public fields and the buttons wired, and the prefabs the scripts load or name. Art
/// and sound are blank placeholders.
/// </summary>
public static class Scene
{
    /// <summary>
    /// Loads the scene afresh and runs its first frames, in which GameManager and what it creates
    /// start. The editor
    /// adds the level-editing tools: their buttons in the level screen, ColorHolder and ColorPicker.
    /// </summary>
    public static GameManager Load(string dataPath, string prefsPath, bool editor)
    {
        // Reset runs before any object or path is set, so nothing made here is cleared by it.
        Engine.Reset();
        Application.dataPath = dataPath;
        PlayerPrefs.FilePath = prefsPath;

        // The flag is cleared once the prefabs and resources exist, before GameManager, the first
        // scene object, is made.
        Engine.CreatingAssets = true;
        // The preview circle is handed to the piece prefab below rather than registered.
        GameObject previewCircle = Sprite("PreviewCircle", null, "Untagged");
        GameObject piece = Sprite("RangeElementBlock", null, "touchable");
        piece.AddComponent<BoxCollider2D>();
        // This controller, named Box, is the one LevelFinishAnimator copies back onto pieces after
        // their entrance.
        piece.AddComponent<Animator>().runtimeAnimatorController = new RuntimeAnimatorController { name = "Box" };
        RangeElementBlock box = piece.AddComponent<RangeElementBlock>();
        box.text = Make("Text", piece.transform).AddComponent<TextMesh>();
        box.previewCircle = previewCircle;
        GameObject finish = Sprite("Finish", null, "Finish");
        finish.AddComponent<BoxCollider2D>();
        // The goal keeps an Animator but starts with it disabled.
        finish.AddComponent<Animator>().enabled = false;
        GameObject extensionBlock = Sprite("ExtensionBlock", null, "Blocks");
        extensionBlock.AddComponent<Animator>();
        GameObject warpElement = Sprite("WarpElement", null, "warp");
        GameObject chessPiece = Sprite("ChessPiece", null, "Untagged");
        chessPiece.AddComponent<BackgroundElement>();
        // Only prefabs the scripts load by path are registered; the piece, goal, block and warp
        // prefabs go straight into GameManager fields below.
        Resources.Register("Prefabs/Level/ChessPiece", chessPiece);
        Resources.Register("Prefabs/Anims/Panel_Scale_In", new RuntimeAnimatorController { name = "Panel_Scale_In" });
        GameObject title = Make("FullscreenPanelTitle", null);
        title.AddComponent<RectTransform>();
        title.AddComponent<Text>();
        Resources.Register("Prefabs/Menu/FullscreenPanelTitle", title);
        // Each label name becomes an empty Text child, so this prefab gets LeftLabel and
        // RightLabel.
        GameObject optionButton = PrefabButton("FullscreenPanelOptionButton", 100, "LeftLabel", "RightLabel");
        Resources.Register("Prefabs/Menu/FullscreenPanelOptionButton", optionButton);
        Resources.Register("Prefabs/Menu/FullscreenPanelTextOnlyButton", PrefabButton("FullscreenPanelTextOnlyButton", 80, "Label"));
        GameObject closePanel = PrefabButton("ClosePanel", 80, "Label");
        closePanel.GetComponentInChildren<Text>().text = "X";
        Resources.Register("Prefabs/Menu/ClosePanel", closePanel);
        // The pack and level button prefabs are not registered; PackSelection receives them
        // directly further down.
        GameObject packButton = PrefabButton("PackButton", 100, "Text");
        packButton.AddComponent<PackButton>();
        GameObject levelButton = PrefabButton("LevelButton", 100, "Text");
        levelButton.AddComponent<LevelButton>();
        // Registers Sounds/Music, Sounds/UITouch and Sounds/ExtendedBox as named placeholder
        // clips.
        foreach (string clip in new[] { "Music", "UITouch", "ExtendedBox" })
        {
            Resources.Register("Sounds/" + clip, new AudioClip { name = clip });
        }
        Engine.CreatingAssets = false;

        GameObject gameManagerObject = Make("GameManager", null);
        GameManager gm = gameManagerObject.AddComponent<GameManager>();
        Make("AdManager", null).AddComponent<AdManager>();
        // Made even without the editor flag: GetInstance looks it up by this exact name, and the
        // save-level button uses its SaveLevel.
        LevelEditorManager levelEditorManager = Make("LevelEditorManager", null).AddComponent<LevelEditorManager>();
        gm.levelGameObjectsHolder = Make("LevelGameObjectsHolder", null);
        gm.backgroundGameObjectsHolder = Make("BackgroundGameObjectsHolder", null);
        gm.chessBoard = Make("ChessBoard", null);
        // Camera.main finds this camera by the MainCamera tag, and the host's tap and swipe use it
        // to turn world points into screen points.
        GameObject cameraObject = Make("Main Camera", null, "MainCamera");
        // Centred on (3.5, 3.5), the middle of cells 0 to 7; an orthographic size of 8 shows 16
        // world units from top to bottom.
        cameraObject.transform.position = new Vector3(3.5f, 3.5f, -10f);
        Camera camera = cameraObject.AddComponent<Camera>();
        camera.orthographic = true;
        camera.orthographicSize = 8f;
        for (int i = 1; i <= 3; i++)
        {
            // Three Konami-tagged targets with colliders at x 1.5, 3.5 and 5.5 (i * 2 - 0.5 for i
            // from 1 to 3), all at y -3, below row 0.
            GameObject konami = Sprite("Konami" + i, null, "Konami");
            konami.transform.position = new Vector3(i * 2 - 0.5f, -3f, 0f);
            konami.AddComponent<BoxCollider2D>();
        }

        gm.rangeElementBlock_prefab = piece;
        gm.finish_prefab = finish;
        gm.extensionBlock_prefab = extensionBlock;
        gm.warpElementPrefab = warpElement;
        gm.soundOn = new Sprite { name = "sound_on" };
        gm.soundOff = new Sprite { name = "sound_off" };
        gm.delay = 0.25f;

        GameObject canvas = Make("Canvas", null);
        // A 1080 by 1920 canvas; the UI objects below are its children.
        canvas.AddComponent<RectTransform>().sizeDelta = new Vector2(1080, 1920);
        Transform ui = canvas.transform;

        GameObject menu = Make("Menu", ui);
        gm.objectFromMenu = menu;
        Make("Logo", menu.transform, "Logo").AddComponent<Image>();
        // Button tags its object Buttons unless told otherwise and adds a child Text named Text
        // holding the label, which the host's press command can match.
        Button(menu.transform, "Play_btn", gm.PlayUnlockedLevelButton, "PLAY");
        gm.board_Btn = Button(menu.transform, "Levels_btn", gm.LevelSelection, "LEVELS").gameObject;
        // Wired with no listener here.
        gm.info_btn = Button(menu.transform, "Info_btn", null, "?").gameObject;
        // Unlabelled; its Image is kept so the sound sprite can be swapped, starting at sound_on.
        gm.toggleSound = Button(menu.transform, "Sound_btn", gm.ManageSound, null).GetComponent<Image>();
        gm.toggleSound.sprite = gm.soundOn;
        Button(menu.transform, "Login_btn", gm.LoginPlayServices, "LOGIN");
        GameObject progressBar = Make("ProgressBar", menu.transform, "ProgressBar");
        progressBar.AddComponent<Image>();
        gm.progressBarFill = Make("Fill", progressBar.transform, "ProgressBarFill").AddComponent<Image>();
        gm.numberOfLevelMenu = Text(menu.transform, "LevelNumber", "");

        // fundo_cima and fundo_baixo are the top and bottom bars grouped into objectsFromLevel
        // below.
        GameObject top = Make("fundo_cima", ui);
        GameObject tutorial = Make("Tutorial", top.transform);
        GameObject tutorial1 = Make("Tutorial1", tutorial.transform);
        tutorial1.AddComponent<Text>().text = "TAP THE";
        tutorial1.AddComponent<Animator>();
        GameObject square1 = Make("Square1", tutorial1.transform);
        square1.AddComponent<Image>();
        square1.AddComponent<Animator>();
        Text(square1.transform, "Text", "").gameObject.AddComponent<Animator>();
        Text(tutorial.transform, "Tutorial2", "NOW SWIPE OR TAP WHERE IT SHOULD GO").gameObject.AddComponent<Animator>();
        Text(tutorial.transform, "Tutorial3", "").gameObject.AddComponent<Animator>();
        gm.fingerFirstTutorial = Make("Finger", tutorial.transform, "NotChange");
        gm.fingerFirstTutorial.AddComponent<Image>();
        gm.fingerFirstTutorial.AddComponent<Animator>();
        gm.levelText = Text(top.transform, "LevelText", "");
        gm.currentLevelText = gm.levelText.gameObject;
        gm.backArrow = Button(top.transform, "BackArrow", gm.ButtonBackLevel, "<").gameObject;
        gm.nextArrow = Button(top.transform, "NextArrow", gm.ButtonNextLevel, ">").gameObject;

        GameObject bottom = Make("fundo_baixo", ui);
        Button(bottom.transform, "Home_btn", gm.ButtonHome, "HOME");
        gm.restart = Button(bottom.transform, "Restart_btn", gm.ButtonRestartLevel, "RESTART").gameObject.AddComponent<Animator>();
        Button(bottom.transform, "Undo_btn", gm.ButtonDoUndo, "UNDO");
        Button(bottom.transform, "Hint_btn", gm.LoadStepSolution, "HINT");
        // Only the bottom bar is listed in bottomObjects.
        gm.bottomObjects = new GameObject[] { bottom };

        GameObject header = Make("Header", ui);
        gm.hintText = Text(header.transform, "HintCount", "");
        gm.store_Btn = Button(header.transform, "Store_btn", gm.OpenPanelBuy, "STORE").gameObject;

        GameObject levelEditor = Make("LevelEditorPanel", ui);
        // The editor buttons carry the NotChange tag instead of Buttons.
        gm.saveSolutionsBtn = Button(levelEditor.transform, "SaveSolutions_btn", gm.EnableOrDisableSaveSolution, "RECORD", "NotChange").GetComponent<Image>();
        Button(levelEditor.transform, "WriteSolution_btn", gm.SaveSolution, "WRITE SOLUTION", "NotChange");
        gm.level1SwitchBtn = Button(levelEditor.transform, "Level1Switch_btn", gm.SaveLevel1Position, "SWAP 1", "NotChange").GetComponent<Image>();
        gm.level2SwitchBtn = Button(levelEditor.transform, "Level2Switch_btn", gm.SaveLevel2Position, "SWAP 2", "NotChange").GetComponent<Image>();
        gm.ReplaceLevel = Button(levelEditor.transform, "ReplaceLevel_btn", gm.ReplaceLevelPosition, "MOVE", "NotChange").GetComponent<Image>();
        gm.LevelEditorBtn = Button(levelEditor.transform, "LevelEditor_btn", null, "EDITOR", "NotChange").GetComponent<Image>();
        gm.saveLevelBtn = Button(levelEditor.transform, "SaveLevel_btn", levelEditorManager.SaveLevel, "SAVE LEVEL", "NotChange").gameObject;
        // Without the editor flag, the editor panel is left out of objectsFromLevel and starts
        // inactive.
        gm.objectsFromLevel = editor ? new[] { top, bottom, levelEditor } : new[] { top, bottom };
        levelEditor.SetActive(editor);

        GameObject panelBuy = Make("Panel_Buy", ui);
        panelBuy.AddComponent<Image>();
        panelBuy.AddComponent<Animator>();
        // The ad button gets a HintsNumber text child, as each of the three packs does below.
        Text(Button(panelBuy.transform, "HintsAds", gm.WatchAdHint, null).transform, "HintsNumber", "");
        // Index i - 1 pairs HintsPack1 to HintsPack3 with BuyPack1 to BuyPack3.
        UnityAction[] buyPacks = { gm.BuyPack1, gm.BuyPack2, gm.BuyPack3 };
        for (int i = 1; i <= 3; i++)
        {
            Button pack = Button(panelBuy.transform, "HintsPack" + i, buyPacks[i - 1], null);
            Text(pack.transform, "HintsNumber", "");
            Text(pack.transform, "Price", "");
        }
        // The current hint count text sits under a You Have object inside the panel.
        Text(Make("You Have", panelBuy.transform).transform, "panel_buy_current_number_of_hints", "");
        Button(panelBuy.transform, "ClosePanelBuy_btn", gm.ClosePanelBuy, "CLOSE");
        // The buy panel and its background start hidden.
        panelBuy.SetActive(false);
        gm.panelBuy = panelBuy;
        gm.backgroundPanelBuy = Make("Background_Panel_Buy", ui, "NotChange");
        gm.backgroundPanelBuy.AddComponent<Image>();
        gm.backgroundPanelBuy.SetActive(false);

        gm.HintAlert = Make("HintAlert", ui);
        gm.HintAlert.AddComponent<Animator>();
        Text(gm.HintAlert.transform, "Text", "");
        gm.HintAlert.SetActive(false);
        gm.winning = Make("Winning", ui);
        // Fixed text; LastLevelFinishAnimator shows and hides this object.
        Text(gm.winning.transform, "Text", "YOU SOLVED EVERY LEVEL! TAP TO GO BACK");
        gm.winning.SetActive(false);

        GameObject packSelection = Make("PackSelection", ui);
        gm.packs = packSelection.AddComponent<PackSelection>();
        // Packs and Levels are containers handed to PackSelection along with the two button
        // prefabs.
        gm.packs.packs = Make("Packs", packSelection.transform);
        gm.packs.contentNiveis = Make("Levels", packSelection.transform).transform;
        gm.packs.packButtonPrefab = packButton;
        gm.packs.levelButtonPrefab = levelButton;
        Button(packSelection.transform, "PackBack_btn", gm.PackBack, "BACK");
        gm.objectFromLevelSelection = packSelection;

        GameObject fade = Make("Fade", ui);
        gm.fadeBetweenModes = fade.AddComponent<FadeBetweenModes>();
        gm.fadeBetweenModes.animation = fade.AddComponent<Animator>();
        gm.fadeBetweenModes.fadeImage = Make("FadeImage", fade.transform, "NotChange").AddComponent<Image>();
        // The fade image starts inactive.
        gm.fadeBetweenModes.fadeImage.gameObject.SetActive(false);

        if (editor)
        {
            ColorHolder colorHolder = Make("ColorHolder", null).AddComponent<ColorHolder>();
            ColorPicker colorPicker = Make("ColorPicker", null).AddComponent<ColorPicker>();
            colorPicker.updateTime = 1f;
            // SaveColorsInList runs before primaryColor is read, and ColorHolder gets that list as
            // an array.
            colorPicker.SaveColorsInList();
            colorHolder.colorPack = colorPicker.primaryColor.ToArray();
        }

        Engine.Step();
        Engine.Step();
        return gm;
    }

    /// <summary>
    /// Tags before parenting; SetParent with false keeps local position, rotation and scale as they
    /// are, and a null parent leaves the object at the root.
    /// </summary>
    private static GameObject Make(string name, Transform parent, string tag = "Untagged")
    {
        GameObject gameObject = new GameObject(name);
        gameObject.tag = tag;
        if (parent != null)
        {
            gameObject.transform.SetParent(parent, false);
        }
        return gameObject;
    }

    private static GameObject Sprite(string name, Transform parent, string tag)
    {
        GameObject gameObject = Make(name, parent, tag);
        gameObject.AddComponent<SpriteRenderer>();
        return gameObject;
    }

    private static Text Text(Transform parent, string name, string words)
    {
        Text text = Make(name, parent).AddComponent<Text>();
        text.text = words;
        return text;
    }

    /// <summary>
    /// A null onClick leaves the button with no listener, and a null label adds no Text child.
    /// </summary>
    private static Button Button(Transform parent, string name, UnityAction onClick, string label, string tag = "Buttons")
    {
        GameObject gameObject = Make(name, parent, tag);
        gameObject.AddComponent<Image>();
        Button button = gameObject.AddComponent<Button>();
        if (onClick != null)
        {
            button.onClick.AddListener(onClick);
        }
        if (label != null)
        {
            Text(gameObject.transform, "Text", label);
        }
        return button;
    }

    /// <summary>
    /// Prefab buttons stay at the root, 800 wide and as tall as the given height, with one empty
    /// Text child per label name.
    /// </summary>
    private static GameObject PrefabButton(string name, float height, params string[] labels)
    {
        GameObject gameObject = Make(name, null, "Buttons");
        gameObject.AddComponent<RectTransform>().sizeDelta = new Vector2(800, height);
        gameObject.AddComponent<Image>();
        gameObject.AddComponent<Button>();
        foreach (string label in labels)
        {
            Text(gameObject.transform, label, "");
        }
        return gameObject;
    }
}
