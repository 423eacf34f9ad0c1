/*
 * Gives the game its tunable settings for ads, hints, level packs, buy-or-review prompts and
 * mediation. The constructor checks once whether Firebase is usable and registers the same
 * defaults in either mode. If Firebase is usable, each getter reads Firebase Remote Config, which
 * answers from the registered defaults until fetched values are activated. If not, each getter
 * reads a local dictionary. Defaults must be set before the fetch starts, so values read before
 * activation still resolve.
 */
using Firebase;
using Firebase.RemoteConfig;
using System;
using System.Collections.Generic;

public class RemoteConfig
{
    /// <summary>
    /// Receives this object once fetched values are activated.
    /// </summary>
    private Analytics _analytics;
    /// <summary>
    /// Filled only when Firebase is unavailable and left null otherwise. This is safe because every
    /// getter checks _isFirebaseAvailable first.
    /// </summary>
    private Dictionary<string, object> _defaults;
    /// <summary>
    /// Decided once at construction and never changed, so every getter takes the same branch for
    /// the object's lifetime.
    /// </summary>
    private bool _isFirebaseAvailable;

    public RemoteConfig(Analytics analytics)
    {
        _analytics = analytics;
        _isFirebaseAvailable = FirebaseApp.CheckDependencies() == DependencyStatus.Available;

        SetDefaults();

        if (_isFirebaseAvailable)
        {
            // The continuation runs when the fetch task finishes, whatever its outcome. It
            // activates the fetched values and then passes this object to analytics, so the user
            // properties can reflect the activated values.
            FirebaseRemoteConfig.FetchAsync().ContinueWith(task =>
            {
                FirebaseRemoteConfig.ActivateFetched();

                _analytics.SetAdUserProperties(this);
            });
        }
    }

    private void SetDefaults()
    {
        var remoteConfigDefaults = new Dictionary<string, object>();
        // 24 * 60 * 60 = 86400 seconds.
        remoteConfigDefaults.Add(TIME_TO_FIRST_AD_SECS, 24 * 60 * 60); // 1 day
        remoteConfigDefaults.Add(AD_INTERVAL_SECS, 24 * 60 * 60); // 1 day
        remoteConfigDefaults.Add(MIN_RESTARTS_PER_AD, 10);
        remoteConfigDefaults.Add(NUMBER_OF_PACKS, 10);
        remoteConfigDefaults.Add(ALLOWS_AD_HINT_REWARDS, true);
        remoteConfigDefaults.Add(BUY_OR_REVIEW_LEVELS, BuyOrReviewLevelConfig.EMPTY_JSON);
        remoteConfigDefaults.Add(BUY_OR_REVIEW_BUY_ENABLED, false);
        remoteConfigDefaults.Add(BUY_OR_REVIEW_REVIEW_ENABLED, false);
        //In-app purchases
        remoteConfigDefaults.Add(NUMBER_OF_HINTS_AD, 2);
        remoteConfigDefaults.Add(INITIAL_HINT_AMOUNT, 20);
        remoteConfigDefaults.Add(HINT_AMOUNT_PRICE_0, 20);
        remoteConfigDefaults.Add(HINT_AMOUNT_PRICE_1, 50);
        remoteConfigDefaults.Add(HINT_AMOUNT_PRICE_2, 100);
        remoteConfigDefaults.Add(HINT_IAP_OPTIONS, 3);

        // Pack keys 0 to 9 get defaults, so in fallback mode GetPackJson finds a value only for
        // ids 0 to 9.
        remoteConfigDefaults.Add(PACK_0_JSON, Packs.PACK_0_JSON);
        remoteConfigDefaults.Add(PACK_1_JSON, Packs.PACK_1_JSON);
        remoteConfigDefaults.Add(PACK_2_JSON, Packs.PACK_2_JSON);
        remoteConfigDefaults.Add(PACK_3_JSON, Packs.PACK_3_JSON);
        remoteConfigDefaults.Add(PACK_4_JSON, Packs.PACK_4_JSON);
        remoteConfigDefaults.Add(PACK_5_JSON, Packs.PACK_5_JSON);
        remoteConfigDefaults.Add(PACK_6_JSON, Packs.PACK_6_JSON);
        remoteConfigDefaults.Add(PACK_7_JSON, Packs.PACK_7_JSON);
        remoteConfigDefaults.Add(PACK_8_JSON, Packs.PACK_8_JSON);
        remoteConfigDefaults.Add(PACK_9_JSON, Packs.PACK_9_JSON);
        remoteConfigDefaults.Add(APP_MEDIATION_ENABLED, false);

        // Exactly one store receives the defaults: Firebase, or the local dictionary.
        if (_isFirebaseAvailable)
        {
            FirebaseRemoteConfig.SetDefaults(remoteConfigDefaults);
        }
        else
        {
            _defaults = remoteConfigDefaults;
        }
    }

    public int GetTimeToFirstAdInSecs()
    {
        if (_isFirebaseAvailable)
        {
            // LongValue is narrowed to int without a range check.
            return (int)FirebaseRemoteConfig.GetValue(TIME_TO_FIRST_AD_SECS).LongValue;
        }
        // The defaults were stored as boxed int, so this unboxing cast matches the stored type.
        return (int)_defaults[TIME_TO_FIRST_AD_SECS];
    }

    public int GetAdIntervalInSecs()
    {
        if (_isFirebaseAvailable)
        {
            return (int)FirebaseRemoteConfig.GetValue(AD_INTERVAL_SECS).LongValue;
        }
        return (int)_defaults[AD_INTERVAL_SECS];
    }

    public int GetMinRestartsPerAd()
    {
        if (_isFirebaseAvailable)
        {
            return (int)FirebaseRemoteConfig.GetValue(MIN_RESTARTS_PER_AD).LongValue;
        }
        return (int)_defaults[MIN_RESTARTS_PER_AD];
    }

    public string GetPackJson(int packId)
    {
        if (_isFirebaseAvailable)
        {
            // The key is built from the prefix and the id, so packId 3 reads "pack_json_3". An id
            // with no default throws KeyNotFoundException in fallback mode.
            return FirebaseRemoteConfig.GetValue(PACK_JSON_ + packId).StringValue;
        }
        return (string)_defaults[PACK_JSON_ + packId];
    }

    public int GetNumberOfPacks()
    {
        if (_isFirebaseAvailable)
        {
            return (int)FirebaseRemoteConfig.GetValue(NUMBER_OF_PACKS).LongValue;
        }
        return (int)_defaults[NUMBER_OF_PACKS];
    }

    public int GetInitialHintAmount()
    {
        if (_isFirebaseAvailable)
        {
            return (int)FirebaseRemoteConfig.GetValue(INITIAL_HINT_AMOUNT).LongValue;
        }
        return (int)_defaults[INITIAL_HINT_AMOUNT];
    }

    public int GetNumberOfHintsAd()
    {
        if (_isFirebaseAvailable)
        {
            return (int)FirebaseRemoteConfig.GetValue(NUMBER_OF_HINTS_AD).LongValue;
        }
        return (int)_defaults[NUMBER_OF_HINTS_AD];
    }

    public int GetNumberOfHintPacks()
    {
        if (_isFirebaseAvailable)
        {
            return (int)FirebaseRemoteConfig.GetValue(HINT_IAP_OPTIONS).LongValue;
        }
        return (int)_defaults[HINT_IAP_OPTIONS];
    }

    public int GetHintAmountPack(int hintPack)
    {
        if (_isFirebaseAvailable)
        {
            // hintPack 0 reads "hint_amount_price_0", which defaults to 20. Indexes 0 to 2 have
            // defaults.
            return (int)FirebaseRemoteConfig.GetValue(HINT_AMOUNT_PRICE_ + hintPack).LongValue;
        }
        return (int)_defaults[HINT_AMOUNT_PRICE_ + hintPack];
    }

    public bool GetAllowsAdHintRewards()
    {
        if (_isFirebaseAvailable)
        {
            return FirebaseRemoteConfig.GetValue(ALLOWS_AD_HINT_REWARDS).BooleanValue;
        }
        return (bool)_defaults[ALLOWS_AD_HINT_REWARDS];
    }

    public string GetBuyOrReviewLevels()
    {
        if (_isFirebaseAvailable)
        {
            return FirebaseRemoteConfig.GetValue(BUY_OR_REVIEW_LEVELS).StringValue;
        }
        return (string)_defaults[BUY_OR_REVIEW_LEVELS];
    }

    public bool GetBuyOrReviewBuyEnabled()
    {
        if (_isFirebaseAvailable)
        {
            return FirebaseRemoteConfig.GetValue(BUY_OR_REVIEW_BUY_ENABLED).BooleanValue;
        }
        return (bool) _defaults[BUY_OR_REVIEW_BUY_ENABLED];
    }

    public bool GetBuyOrReviewReviewEnabled()
    {
        if (_isFirebaseAvailable)
        {
            return FirebaseRemoteConfig.GetValue(BUY_OR_REVIEW_REVIEW_ENABLED).BooleanValue;
        }
        return (bool)_defaults[BUY_OR_REVIEW_REVIEW_ENABLED];
    }

    public bool IsAppMediationEnabled()
    {
        if (_isFirebaseAvailable)
        {
            return FirebaseRemoteConfig.GetValue(APP_MEDIATION_ENABLED).BooleanValue;
        }
        return (bool)_defaults[APP_MEDIATION_ENABLED];
    }

    /// <summary>
    /// SetDefaults and the getters share these key strings, so a key must match the remote
    /// parameter name exactly for fetched values to apply.
    /// </summary>
    private static String TIME_TO_FIRST_AD_SECS = "time_to_first_ad_secs";
    private static String AD_INTERVAL_SECS = "ad_interval_secs";
    private static String MIN_RESTARTS_PER_AD = "min_restarts_per_ad";
    private static String INITIAL_HINT_AMOUNT = "inital_hint_amount";
    private static String ALLOWS_AD_HINT_REWARDS = "allows_ad_hint_rewards";
    private static String BUY_OR_REVIEW_LEVELS = "buy_or_review_levels";
    private static String BUY_OR_REVIEW_BUY_ENABLED = "buy_or_review_buy_enabled";
    private static String BUY_OR_REVIEW_REVIEW_ENABLED = "buy_or_review_review_enabled";

    private static String NUMBER_OF_PACKS = "number_of_packs";
    private static String PACK_JSON_ = "pack_json_";
    /// <summary>
    /// Static initialisers run in textual order, so PACK_JSON_ must stay declared above these
    /// derived keys. The same holds for HINT_AMOUNT_PRICE_ below.
    /// </summary>
    private static String PACK_0_JSON = PACK_JSON_ + "0";
    private static String PACK_1_JSON = PACK_JSON_ + "1";
    private static String PACK_2_JSON = PACK_JSON_ + "2";
    private static String PACK_3_JSON = PACK_JSON_ + "3";
    private static String PACK_4_JSON = PACK_JSON_ + "4";
    private static String PACK_5_JSON = PACK_JSON_ + "5";
    private static String PACK_6_JSON = PACK_JSON_ + "6";
    private static String PACK_7_JSON = PACK_JSON_ + "7";
    private static String PACK_8_JSON = PACK_JSON_ + "8";
    private static String PACK_9_JSON = PACK_JSON_ + "9";

    //IAP
    private static String NUMBER_OF_HINTS_AD = "number_of_hints_ad";
    private static String HINT_AMOUNT_PRICE_ = "hint_amount_price_";
    private static String HINT_AMOUNT_PRICE_0 = HINT_AMOUNT_PRICE_ + "0";
    private static String HINT_AMOUNT_PRICE_1 = HINT_AMOUNT_PRICE_ + "1";
    private static String HINT_AMOUNT_PRICE_2 = HINT_AMOUNT_PRICE_ + "2";
    private static String HINT_IAP_OPTIONS = "hint_iap_otions";

    // Mediation
    private static String APP_MEDIATION_ENABLED = "app_mediation_enabled";
}
