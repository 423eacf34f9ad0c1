/*
 * Registers every product id of storePacks as a consumable and starts Unity IAP, which later calls
 * back OnInitialized or OnInitializeFailed on this listener. Until OnInitialized stores the
 * controller and extensions, IsInitialized is false, so BuyProductID only logs and
 * GetPriceAndCurrency returns an empty string. A completed payment arrives in ProcessPurchase,
 * which finds the pack's hint amount by product id, credits it, marks the player as a buyer,
 * reports to analytics, refreshes the hint display and saves state.
 */
using UnityEngine;
using UnityEngine.Purchasing;

/// <summary>
/// Sells the hint packs of StorePacks through the store. A paid pack adds its hints; a declined
/// purchase changes nothing.
/// </summary>
public class Purchaser : IStoreListener
{
    private GameManager _gameManager;
    private Analytics _analytics;
    private IStoreController _storeController;
    private IExtensionProvider _storeExtensionProvider;

    public Purchaser(GameManager gameManager, Analytics analytics)
    {
        _gameManager = gameManager;
        _analytics = analytics;

        ConfigurationBuilder builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());
        // ProcessPurchase looks the hint amount up by the same id, so every product the store can
        // deliver has to stay a key of storePacks.Packs.
        foreach (string productId in gameManager.storePacks.Packs.Keys)
        {
            builder.AddProduct(productId, ProductType.Consumable);
        }
        UnityPurchasing.Initialize(this, builder);
    }

    public bool IsInitialized()
    {
        return _storeController != null && _storeExtensionProvider != null;
    }

    public void BuyProductID(string productId)
    {
        Product product = IsInitialized() ? _storeController.products.WithID(productId) : null;
        if (product != null && product.availableToPurchase)
        {
            _storeController.InitiatePurchase(product);
        }
        else
        {
            Debug.Log("BuyProductID: not purchasing " + productId + ", the store is not ready or does not sell it.");
        }
    }

    /// <summary>
    /// The store's price with its currency, empty while the store does not know it.
    /// </summary>
    public string GetPriceAndCurrency(string productId)
    {
        Product product = IsInitialized() ? _storeController.products.WithID(productId) : null;
        return product != null ? product.metadata.localizedPriceString : string.Empty;
    }

    public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
    {
        _storeController = controller;
        _storeExtensionProvider = extensions;
    }

    public void OnInitializeFailed(InitializationFailureReason error)
    {
        Debug.Log("Store initialization failed: " + error);
    }

    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args)
    {
        Product product = args.purchasedProduct;
        PlayerData playerData = _gameManager.playerData;
        int hintAmount = _gameManager.storePacks.Packs[product.definition.id];

        // The Hints getter falls back to the remote-config initial amount, so a first purchase
        // adds to that default. An initial 3 plus a 10-hint pack stores 13.
        playerData.Hints += hintAmount;
        playerData.DidBuy = 1;
        _analytics.LogHintPurchase(playerData.CurrentLevel, hintAmount, product.metadata.localizedPrice);
        _analytics.SetCurrencyUserProperty(product.metadata.isoCurrencyCode);
        _gameManager.ShowHintMessage(hintAmount);
        _gameManager.UpdateHintText();
        _gameManager.SaveState();
        // Complete tells Unity IAP that the purchase is delivered, so it is not handed to
        // ProcessPurchase again.
        return PurchaseProcessingResult.Complete;
    }

    public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason)
    {
        Debug.Log("Purchase of " + product.definition.id + " failed: " + failureReason);
    }
}
