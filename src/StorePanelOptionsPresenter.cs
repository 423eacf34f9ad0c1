/*
 * Fills the hint store panel. The nested views class finds its Text fields once by path under
 * Canvas/Panel_Buy. The presenter then writes into them from PlayerData, RemoteConfig and
 * Purchaser each time UpdateHintText is called. The panel has exactly three purchase packs and one
 * watch-ad option, which is shown or hidden on each update. The static create methods build the
 * views from the active scene, then the presenter.
 */
using UnityEngine;
using UnityEngine.UI;

public class StorePanelOptionsPresenter
{

    public class StorePanelOptionsViews
    {

        private GameObject _hintsAdObject;
        private Text _nHintsAd;
        private Text _nHintsPack1;
        private Text _nHintsPack2;
        private Text _nHintsPack3;
        private Text _pricePack1;
        private Text _pricePack2;
        private Text _pricePack3;
        private Text _numberOfHintsOnStore;


        public StorePanelOptionsViews(Transform parent)
        {
            // The paths are relative to the panel. A missing child makes Find return null, so the
            // constructor throws at once instead of failing later.
            _hintsAdObject = parent.Find("HintsAds").gameObject;
            _nHintsAd = parent.Find("HintsAds/HintsNumber").GetComponent<Text>();
            _nHintsPack1 = parent.Find("HintsPack1/HintsNumber").GetComponent<Text>();
            _nHintsPack2 = parent.Find("HintsPack2/HintsNumber").GetComponent<Text>();
            _nHintsPack3 = parent.Find("HintsPack3/HintsNumber").GetComponent<Text>();
            _pricePack1 = parent.Find("HintsPack1/Price").GetComponent<Text>();
            _pricePack2 = parent.Find("HintsPack2/Price").GetComponent<Text>();
            _pricePack3 = parent.Find("HintsPack3/Price").GetComponent<Text>();
            _numberOfHintsOnStore = parent.Find("You Have/panel_buy_current_number_of_hints").GetComponent<Text>();
        }

        public static StorePanelOptionsViews createFromScene()
        {
            // GameObject.Find sees only active objects, so the Canvas must be active.
            // Transform.Find also reaches inactive children, so Panel_Buy can be hidden.
            Transform parent = GameObject.Find("Canvas").transform;
            var storePanel = parent.Find("Panel_Buy").transform;

            return new StorePanelOptionsViews(storePanel);
        }

        public void ShowAdOption()
        {
            _hintsAdObject.SetActive(true);
        }

        public void HideAdOption()
        {
            _hintsAdObject.SetActive(false);
        }

        public void SetCurrentHintCountText(string str)
        {
            _numberOfHintsOnStore.text = str;
        }

        public void SetPack1HintCountText(string str)
        {
            _nHintsPack1.text = str;
        }

        public void SetPack2HintCountText(string str)
        {
            _nHintsPack2.text = str;
        }

        public void SetPack3HintCountText(string str)
        {
            _nHintsPack3.text = str;
        }

        public void SetWatchAdHintCountText(string str)
        {
            _nHintsAd.text = str;
        }

        public void SetPack1PriceText(string str)
        {
            _pricePack1.text = str;
        }

        public void SetPack2PriceText(string str)
        {
            _pricePack2.text = str;
        }

        public void SetPack3PriceText(string str)
        {
            _pricePack3.text = str;
        }

    }

    private PlayerData _playerData;
    private RemoteConfig _remoteConfig;
    private Purchaser _purchaser;
    private StorePanelOptionsViews _storePanelViews;

    public StorePanelOptionsPresenter(StorePanelOptionsViews storePanelViews, PlayerData playerData, RemoteConfig remoteConfig, Purchaser purchaser)
    {
        _storePanelViews = storePanelViews;
        _playerData = playerData;
        _remoteConfig = remoteConfig;
        _purchaser = purchaser;
    }

    public static StorePanelOptionsPresenter create(PlayerData playerData, RemoteConfig remoteConfig, Purchaser purchaser)
    {
        return new StorePanelOptionsPresenter(StorePanelOptionsViews.createFromScene(), playerData, remoteConfig, purchaser);
    }

    public void UpdateHintText()
    {
        // With 20 hints held, the counter reads "20 HINTS.". The pack labels drop the trailing
        // period.
        _storePanelViews.SetCurrentHintCountText(_playerData.Hints + " HINTS.");
        // Config indexes 0 to 2 map to views 1 to 3 and to the product ids "pack1" to "pack3",
        // matching the StorePacks keys. The remote hint-pack count is not consulted here.
        _storePanelViews.SetPack1HintCountText(_remoteConfig.GetHintAmountPack(0) + " HINTS");
        _storePanelViews.SetPack2HintCountText(_remoteConfig.GetHintAmountPack(1) + " HINTS");
        _storePanelViews.SetPack3HintCountText(_remoteConfig.GetHintAmountPack(2) + " HINTS");
        _storePanelViews.SetWatchAdHintCountText(_remoteConfig.GetNumberOfHintsAd() + " HINTS");
        _storePanelViews.SetPack1PriceText(_purchaser.GetPriceAndCurrency("pack1"));
        _storePanelViews.SetPack2PriceText(_purchaser.GetPriceAndCurrency("pack2"));
        _storePanelViews.SetPack3PriceText(_purchaser.GetPriceAndCurrency("pack3"));

        // The ad option is shown only when the build flag and the remote setting both allow it.
        // Every other case hides it, so no earlier state carries over.
        if (AdManager.FLAG_ADS_ENABLED && _remoteConfig.GetAllowsAdHintRewards())
        {
            _storePanelViews.ShowAdOption();
        }
        else
        {
            _storePanelViews.HideAdOption();
        }
    }

}
