/*
 * Builds and drives an end-of-level panel that either sells hint packs or asks for a store rating.
 * Create lays out the views inside the scene canvas, attaches the presenter component to the title
 * object and then injects its services. The game asks ShouldShowPanelForNextLevel and, if that
 * returns true, calls OpenPanel. Button clicks move the panel between the buy, review-after-no-buy
 * and review-only states held by the views, set the player's buy and review flags, and send an
 * analytics event at each step. Purchases and rating requests close the panel after a short delay
 * through coroutines on the presenter.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class BuyOrReviewPresenter : MonoBehaviour {

    /// <summary>
    /// The panel's three modes. BUY offers hint packs. REVIEW_AFTER_NO_BUY is reached only by
    /// declining BUY. REVIEW_ONLY is the opening state when buying is switched off in remote
    /// config.
    /// </summary>
    public enum PanelState {
        BUY = 0,
        REVIEW_AFTER_NO_BUY,
        REVIEW_ONLY
    }

    private BuyOrReviewViews _buyOrReviewViews;
    private RemoteConfig _remoteConfig;
    private PlayerData _playerData;
    private Purchaser _purchaser;
    private Analytics _analytics;

    /// <summary>
    /// Needs a GameObject named "Canvas" in the scene. The presenter is added as a component on the
    /// views' title object, so its coroutines live only as long as that object. Its dependencies
    /// are assigned only after the component is attached, so none of them are set until Create has
    /// finished.
    /// </summary>
    public static BuyOrReviewPresenter Create(PlayerData playerData, RemoteConfig remoteConfig, Purchaser purchaser, Analytics analytics) {
        Transform canvasTransform = GameObject.Find("Canvas").transform;
        BuyOrReviewViews buyOrReviewViews = BuyOrReviewViews.CreateWithinCanvas(canvasTransform);
        BuyOrReviewPresenter buyOrReviewPresenter = buyOrReviewViews.AttachToPresenter();
        buyOrReviewPresenter._buyOrReviewViews = buyOrReviewViews;
        buyOrReviewPresenter._remoteConfig = remoteConfig;
        buyOrReviewPresenter._playerData = playerData;
        buyOrReviewPresenter._purchaser = purchaser;
        buyOrReviewPresenter._analytics = analytics;
        return buyOrReviewPresenter;
    }

    /// <summary>
    /// Decides from remote config and player flags whether the panel follows the given level. Each
    /// gate returns false early: the purchaser is not ready, the player already bought, or buying
    /// is off and reviewing is also off or already clicked. Only then is the level list parsed, and
    /// true is returned if nextLevel appears in it; a null config or null list means false. With a
    /// level list of 5 and 12, nextLevel 12 gives true and nextLevel 6 gives false.
    /// </summary>
    public bool ShouldShowPanelForNextLevel(int nextLevel) {
        // This gate applies even when only the review message would be shown.
        if (!_purchaser.IsInitialized()) {
            return false;
        }
        if (_playerData.DidBuy == 1) {
            return false;
        }
        // If we can't show HINTS, only show review message
        if (!_remoteConfig.GetBuyOrReviewBuyEnabled()) {
            if (!_remoteConfig.GetBuyOrReviewReviewEnabled() || _playerData.DidClickReview == 1) {
                return false;
            }
        }
        // The level list is parsed again from the remote config string on every call, so a changed
        // config takes effect at the next check.
        BuyOrReviewLevelConfig buyOrReviewLevelConfig = BuyOrReviewLevelConfig.FromJson(_remoteConfig.GetBuyOrReviewLevels());
        if (buyOrReviewLevelConfig != null && buyOrReviewLevelConfig.levels != null) {
            foreach (int levelMarkedForSale in buyOrReviewLevelConfig.levels) {
                if (levelMarkedForSale == nextLevel) {
                    return true;
                }
            }
        }
        return false;
    }

    /// <summary>
    /// Fills and wires the views, picks the opening state, shows the panel, and then tells the
    /// animator to load the next level without waiting for any click.
    /// </summary>
    public void OpenPanel(LevelFinishAnimator levelFinishAnimator) {
        // The options must be stored before the option listener is set, because
        // SetIAPOptionClickListener reads them to bind each button.
        _buyOrReviewViews.SetIAPOptions(GenerateIAPOptions());
        // The current level is captured now, so later purchase analytics report the level on which
        // the panel opened.
        _buyOrReviewViews.SetIAPOptionClickListener(new IAPOptionClickListener(this, _purchaser, _analytics, _playerData.CurrentLevel));
        // One handler serves both "No, thanks!" and "Maybe later"; ProceedToNextDialogStateOrClose
        // tells them apart by the panel state.
        _buyOrReviewViews.SetNoThanksClickListener(() => {
            ProceedToNextDialogStateOrClose();
        });
        _buyOrReviewViews.SetReviewClickListener(() => {
            // DoReview runs as a coroutine on this presenter so the panel can close half a second
            // after the rating request.
            StartCoroutine(DoReview());
        });
        // The opening state depends only on the buy switch; with buying off, the panel opens in
        // REVIEW_ONLY.
        PanelState panelState = _remoteConfig.GetBuyOrReviewBuyEnabled() ? PanelState.BUY : PanelState.REVIEW_ONLY;
        _buyOrReviewViews.SetPanelState(panelState);
        _buyOrReviewViews.ShowPanel();
        levelFinishAnimator.LoadNextLevel();

        // Only the two opening states are logged here. The false flag marks a review dialog that
        // did not follow a declined offer.
        switch (panelState) {
            case PanelState.BUY:
                _analytics.LogShowSupportBuyDialog(_playerData.CurrentLevel);
                break;
            case PanelState.REVIEW_ONLY:
                _analytics.LogShowSupportReviewDialog(_playerData.CurrentLevel, false);
                break;
        }
    }

    public void ClosePanel() {
        _buyOrReviewViews.HidePanel();
    }

    /// <summary>
    /// Handles a decline. From BUY it moves to REVIEW_AFTER_NO_BUY when reviews are on and the
    /// player has not clicked review, and otherwise hides the panel; either way the buy dismissal
    /// is logged. From either review state it hides the panel and logs the review dismissal.
    /// </summary>
    private void ProceedToNextDialogStateOrClose() {
        switch(_buyOrReviewViews.GetPanelState()) {
            case PanelState.BUY:
                if (_remoteConfig.GetBuyOrReviewReviewEnabled() && _playerData.DidClickReview == 0) {
                    _buyOrReviewViews.SetPanelState(PanelState.REVIEW_AFTER_NO_BUY);
                    _analytics.LogShowSupportReviewDialog(_playerData.CurrentLevel, true);
                } else {
                    _buyOrReviewViews.HidePanel();
                }
                _analytics.LogSupportBuyDismiss(_playerData.CurrentLevel);
                break;
            case PanelState.REVIEW_ONLY:
            case PanelState.REVIEW_AFTER_NO_BUY:
                _buyOrReviewViews.HidePanel();
                // HidePanel leaves the stored state untouched, so reading the state after hiding
                // still reports which review state was dismissed.
                _analytics.LogSupportReviewDismiss(_playerData.CurrentLevel, _buyOrReviewViews.GetPanelState() == PanelState.REVIEW_AFTER_NO_BUY);
                break;
        }
    }

    /// <summary>
    /// DidClickReview is set before the wait, so the flag holds even if the panel object goes away
    /// during the delay. Afterwards, with buying off the panel is no longer offered, and with
    /// buying on a decline skips the review step.
    /// </summary>
    private IEnumerator DoReview() {
        ReviewUtil.DoReview();
        _playerData.DidClickReview = 1;
        _analytics.LogClickSupportReviewOption(_playerData.CurrentLevel, _buyOrReviewViews.GetPanelState() == PanelState.REVIEW_AFTER_NO_BUY);
        yield return new WaitForSeconds(0.5f);
        ClosePanel();
    }

    /// <summary>
    /// Builds one option per hint pack count from remote config, with ids pack1, pack2 and so on,
    /// each priced by the purchaser under the same id. Index 0 with a hint amount of 3 gives id
    /// "pack1" and text "3 HINTS", and an amount of 1 gives "1 HINT". A pack count of zero yields
    /// an empty array.
    /// </summary>
    private IAPOption[] GenerateIAPOptions() {
        IAPOption[] iapOptions = new IAPOption[_remoteConfig.GetNumberOfHintPacks()];
        for (int index = 0; index < iapOptions.Length; index++) {
            string hintPackId = "pack" + (index + 1);
            int hintCount = _remoteConfig.GetHintAmountPack(index);
            iapOptions[index] = new IAPOption(
                hintPackId,
                _purchaser.GetPriceAndCurrency(hintPackId),
                hintCount > 1 ? hintCount + " HINTS" : hintCount + " HINT"
            );
        }
        return iapOptions;
    }

    /// <summary>
    /// Owns the panel's UI objects and the current PanelState, and the presenter changes the UI
    /// only through it. Buy mode shows the three option buttons and "No, thanks!". The review modes
    /// instead show "Rate game" and "Maybe later" in the second and third button slots.
    /// </summary>
    public class BuyOrReviewViews {

        private DialogViews _dialogViews;
        private GameObject _title;
        private GameObject[] _optionButtons;
        private GameObject _noThanksButton;
        private GameObject _reviewButton;
        private GameObject _noThanksReviewButton;
        private IAPOption[] _iapOptions;
        private PanelState _panelState;

        
        public BuyOrReviewViews(
            DialogViews dialogViews,
            GameObject title,
            GameObject[] optionButtons,
            GameObject noThanksButton,
            GameObject reviewButton,
            GameObject noThanksReviewButton
        ) {
            _dialogViews = dialogViews;
            _title = title;
            _optionButtons = optionButtons;
            _noThanksButton = noThanksButton;
            _reviewButton = reviewButton;
            _noThanksReviewButton = noThanksReviewButton;
            // The panel starts hidden right away and appears only when ShowPanel is called.
            _dialogViews.HideImmediately();
        }
        
        /// <summary>
        /// Instantiates the title, three option buttons and three text buttons from Resources
        /// prefabs. Each is placed relative to the panel centre using the panel's size.
        /// </summary>
        public static BuyOrReviewViews CreateWithinCanvas(Transform canvasTransform) {
            DialogViews dialogViews = DialogViews.CreateWithinCanvas(canvasTransform, "buy_or_review_panel");
            RectTransform panelRectTransform = dialogViews.GetDialogRectTransform();
            int panelHeight = (int)panelRectTransform.sizeDelta.y;

            Transform panelTransform = dialogViews.GetDialogTransform();

            // Title
            const int titleHeightDivisor = 3;
            // The title band is a third of the panel height. For a 900-high panel the title sits at
            // 450 - 300 * 0.1 = 420 and is 300 * 0.8 = 240 high.
            GameObject title = GameObject.Instantiate(Resources.Load<GameObject>("Prefabs/Menu/FullscreenPanelTitle"), Vector3.zero, Quaternion.identity);

            int titleWidth = (int)(panelRectTransform.sizeDelta.x * 0.8);
            title.transform.parent = panelTransform;
            int titleYPos = (int)(panelRectTransform.sizeDelta.y / 2f - panelRectTransform.sizeDelta.y / titleHeightDivisor * 0.1);
            title.GetComponent<RectTransform>().localPosition = new Vector3(0f, titleYPos, 0f);
            title.GetComponent<RectTransform>().localScale = Vector3.one;
            title.GetComponent<RectTransform>().sizeDelta = new Vector2(titleWidth, (int)(panelRectTransform.sizeDelta.y / titleHeightDivisor * 0.8));

        
            // Option Buttons
            GameObject[] optionButtons = new GameObject[3];
            // The first option button sits 1.1 title bands below the panel top. For a 900-high
            // panel this is 450 - 300 * 1.1 = 120.
            int firstButtonYPos = (int)(panelRectTransform.sizeDelta.y / 2f - panelRectTransform.sizeDelta.y / titleHeightDivisor * 1.1);
            for (int i = 0; i < 3; i++) {
                GameObject optionButton = GameObject.Instantiate(Resources.Load<GameObject>("Prefabs/Menu/FullscreenPanelOptionButton"), Vector3.zero, Quaternion.identity);
                optionButton.transform.parent = panelTransform;
                optionButton.GetComponent<RectTransform>().localPosition = new Vector3(0f, firstButtonYPos, 0f);
                optionButton.GetComponent<RectTransform>().localScale = Vector3.one;
                optionButtons[i] = optionButton;
                // Each following button is placed 1.2 button heights lower. With 100-high buttons
                // the three sit at 120, 0 and -120, and the variable ends at -240, one step past
                // the last button.
                firstButtonYPos -= (int) (optionButton.GetComponent<RectTransform>().sizeDelta.y * 1.2);
            }

            // No Thanks buttons
            GameObject noThanksButton = GameObject.Instantiate(Resources.Load<GameObject>("Prefabs/Menu/FullscreenPanelTextOnlyButton"), Vector3.zero, Quaternion.identity);
            // Traced with a 900-high panel, the loop ending at -240 and an 80-high button: |450 -
            // (-240)| = 690, then (900 - 690 - 80) / 2 = 65, so the button sits at -240 - 65 =
            // -305. panelHeight/2 uses integer division.
            int noThanksButtonYPos = (int) (firstButtonYPos - (panelHeight - Mathf.Abs(panelHeight/2 - firstButtonYPos) - noThanksButton.GetComponent<RectTransform>().sizeDelta.y) / 2f);
            noThanksButton.transform.parent = panelTransform;
            noThanksButton.GetComponent<RectTransform>().localPosition = new Vector3(0f, noThanksButtonYPos, 0f);
            noThanksButton.GetComponent<RectTransform>().localScale = Vector3.one;
            noThanksButton.transform.Find("Label").GetComponent<Text>().text = "No, thanks!";

            // Review button (replaces pack options)
            GameObject reviewButton = GameObject.Instantiate(Resources.Load<GameObject>("Prefabs/Menu/FullscreenPanelTextOnlyButton"), Vector3.zero, Quaternion.identity);
            // Takes the second option button's height, so "Rate game" fills that slot while the
            // options are hidden. This layout needs at least three option buttons.
            int reviewButtonYPos = (int)optionButtons[1].GetComponent<RectTransform>().localPosition.y;
            reviewButton.transform.parent = panelTransform;
            reviewButton.GetComponent<RectTransform>().localPosition = new Vector3(0f, reviewButtonYPos, 0f);
            reviewButton.GetComponent<RectTransform>().localScale = Vector3.one;
            reviewButton.transform.Find("Label").GetComponent<Text>().text = "Rate game";

            // No Thanks button for review dialog
            GameObject noThanksReviewButton = GameObject.Instantiate(Resources.Load<GameObject>("Prefabs/Menu/FullscreenPanelTextOnlyButton"), Vector3.zero, Quaternion.identity);
            // "Maybe later" likewise takes the third option slot.
            int noThanksReviewButtonYPos = (int)optionButtons[2].GetComponent<RectTransform>().localPosition.y;
            noThanksReviewButton.transform.parent = panelTransform;
            noThanksReviewButton.GetComponent<RectTransform>().localPosition = new Vector3(0f, noThanksReviewButtonYPos, 0f);
            noThanksReviewButton.GetComponent<RectTransform>().localScale = Vector3.one;
            noThanksReviewButton.transform.Find("Label").GetComponent<Text>().text = "Maybe later";

            return new BuyOrReviewViews(
                dialogViews,
                title,
                optionButtons,
                noThanksButton,
                reviewButton,
                noThanksReviewButton
            );
        }

        /// <summary>
        /// Because the presenter is a component of the title object, destroying the title also
        /// removes the presenter and stops its coroutines.
        /// </summary>
        public BuyOrReviewPresenter AttachToPresenter() {
            BuyOrReviewPresenter buyOrReviewPresenter = _title.AddComponent<BuyOrReviewPresenter>();
            _dialogViews.SetMonobehavior(buyOrReviewPresenter);
            return buyOrReviewPresenter;
        }

        public void ShowPanel() {
            _dialogViews.Show();
        }

        public void HidePanel() {
            _dialogViews.Hide();
        }

        /// <summary>
        /// The state is stored first so GetPanelState matches what is shown. Each branch shows one
        /// button group and hides the other, so only one group is active after any call.
        /// </summary>
        public void SetPanelState(PanelState panelState) {
            _panelState = panelState;
            switch (panelState) {
                case PanelState.BUY:
                    SetTitleText("Get some hints, feed a developer.\n\n Seriously, these help us maintain the game (mostly) ad-free.");
                    ShowIAPOptions();
                    HideDoReviewDialog();
                    break;
                case PanelState.REVIEW_AFTER_NO_BUY:
                case PanelState.REVIEW_ONLY:
                    // The two review texts differ only in whether the player has just declined the
                    // offer.
                    string withOrWithoutNoBuy = panelState == PanelState.REVIEW_AFTER_NO_BUY ?
                        "It's ok, ZHED is still completely free to play\n\n... but if you are enjoying it would you mind leaving us a rating?"
                        : "Hey there! We hope you are enjoying playing Zhed!\n\n... and if you are, would you leave us a rating in the store?";
                    SetTitleText(withOrWithoutNoBuy);
                    HideIAPOptions();
                    ShowDoReviewDialog("Rate game");
                    break;
            }
        }

        public PanelState GetPanelState() {
            return _panelState;
        }

        /// <summary>
        /// RemoveAllListeners clears the listeners added from script, so calling OpenPanel again
        /// replaces the handler instead of adding a second one.
        /// </summary>
        public void SetReviewClickListener(UnityAction action) {
            _reviewButton.GetComponent<Button>().onClick.RemoveAllListeners();
            _reviewButton.GetComponent<Button>().onClick.AddListener(action);
        }

        /// <summary>
        /// Both decline buttons share the one action.
        /// </summary>
        public void SetNoThanksClickListener(UnityAction action) {
            _noThanksButton.GetComponent<Button>().onClick.RemoveAllListeners();
            _noThanksButton.GetComponent<Button>().onClick.AddListener(action);
            _noThanksReviewButton.GetComponent<Button>().onClick.RemoveAllListeners();
            _noThanksReviewButton.GetComponent<Button>().onClick.AddListener(action);
        }

        /// <summary>
        /// Must run after SetIAPOptions, since it reads the stored options. A button with no
        /// matching option passes null, which the click listener logs with an empty pack id and
        /// does not buy. The option local is declared inside the loop, so each closure keeps its
        /// own option.
        /// </summary>
        public void SetIAPOptionClickListener(IIAPOptionListener listener) {
            for (int index = 0; index < _optionButtons.Length; index++) {
                GameObject optionButton = _optionButtons[index];
                optionButton.GetComponent<Button>().onClick.RemoveAllListeners();
                IAPOption option = _iapOptions.Length > index ? _iapOptions[index] : null;
                optionButton.GetComponent<Button>().onClick.AddListener(() => {
                    listener.OnSelected(option);
                });
            }
        }

        /// <summary>
        /// The whole array is stored, but only the first three options, one per button, get labels
        /// and click bindings.
        /// </summary>
        public void SetIAPOptions(IAPOption[] iapOptions) {
            for(int index = 0; index < iapOptions.Length; index++) {
                if (index < _optionButtons.Length) {
                    GameObject optionButton = _optionButtons[index];
                    optionButton.transform.Find("LeftLabel").GetComponent<Text>().text = iapOptions[index].IAPText;
                    optionButton.transform.Find("RightLabel").GetComponent<Text>().text = iapOptions[index].IAPPrice;
                }
            }
            _iapOptions = iapOptions;
        }

        /// <summary>
        /// The decline button belongs to the buy group and is toggled together with the options.
        /// </summary>
        private void ShowIAPOptions() {
            foreach (GameObject optionButton in _optionButtons) {
                optionButton.SetActive(true);
            }
            _noThanksButton.SetActive(true);
        }

        private void HideIAPOptions() {
            foreach (GameObject optionButton in _optionButtons) {
                optionButton.SetActive(false);
            }
            _noThanksButton.SetActive(false);
        }

        public void SetTitleText(string text) {
            _title.GetComponent<Text>().text = text;
        }

        /// <summary>
        /// The label is rewritten on every call, replacing the text set at creation.
        /// </summary>
        public void ShowDoReviewDialog(string text) {
            _reviewButton.SetActive(true);
            _reviewButton.transform.Find("Label").GetComponent<Text>().text = text;
            _noThanksReviewButton.SetActive(true);
        }

        public void HideDoReviewDialog() {
            _reviewButton.SetActive(false);
            _noThanksReviewButton.SetActive(false);
        }

    }

    /// <summary>
    /// Plain data for one hint pack: the pack id used for buying and logging, the price string from
    /// the purchaser, and the display text.
    /// </summary>
    public class IAPOption {
        public string IAPPackId;
        public string IAPPrice;
        public string IAPText;

        public IAPOption(string iapPackId, string iapPrice, string iapText) {
            IAPPackId = iapPackId;
            IAPPrice = iapPrice;
            IAPText = iapText;
        }
    }

    /// <summary>
    /// Lets the views report a chosen option without knowing about purchases.
    /// </summary>
    public interface IIAPOptionListener {
        void OnSelected(IAPOption iapOption);
    }

    /// <summary>
    /// Handles an option click by starting the purchase and logging the click. After about a second
    /// it sets DidClickSupportBuy and closes the panel.
    /// </summary>
    public class IAPOptionClickListener : IIAPOptionListener {
        private Purchaser _purchaser;
        private Analytics _analytics;
        private int _currentLevel;
        private BuyOrReviewPresenter _buyOrReviewPresenter;

        public IAPOptionClickListener(BuyOrReviewPresenter buyOrReviewPresenter, Purchaser purchaser, Analytics analytics, int currentLevel) {
            _currentLevel = currentLevel;
            _purchaser = purchaser;
            _analytics = analytics;
            _buyOrReviewPresenter = buyOrReviewPresenter;
        }

        public void OnSelected(IAPOption iapOption) {
            // The coroutine runs on the presenter, since this class is not a MonoBehaviour.
            // Destroying the presenter's object stops the delayed close.
            _buyOrReviewPresenter.StartCoroutine(launchBuyAndClosePanel(iapOption));
            _analytics.LogClickSupportBuyOption(_currentLevel, iapOption != null ? iapOption.IAPPackId : string.Empty);
        }

        /// <summary>
        /// The purchase call comes first. The flag is set and the panel closed after 0.999 seconds
        /// whether or not an option was given. This flag is not DidBuy, so on its own it does not
        /// stop ShouldShowPanelForNextLevel from offering the panel again. Reading the presenter's
        /// private field works because this class is nested inside it.
        /// </summary>
        private IEnumerator launchBuyAndClosePanel(IAPOption iapOption) {
            if (iapOption != null) {
                _purchaser.BuyProductID(iapOption.IAPPackId);
            }
            yield return new WaitForSeconds(0.999f);
            _buyOrReviewPresenter._playerData.DidClickSupportBuy = 1;
            _buyOrReviewPresenter.ClosePanel();
        }
    }
}
