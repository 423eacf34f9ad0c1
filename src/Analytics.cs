/*
 * Wraps Firebase Analytics for the game: Init checks Firebase's dependencies, repairing them
 * asynchronously if needed, then enables collection and sets the user id. Every public Set or Log
 * method returns at once unless _dependencyStatus is Available, so calls made before Init, or
 * while the async repair is pending or after it fails, are silently dropped. The setters copy
 * player data, remote config values, currency and app version into user properties as text. Most
 * Log methods send two events: a standard Firebase event or a plain name for a total count, plus a
 * name with the level or ad timings appended, so each case can be counted by event name alone.
 */
using Firebase;
using Firebase.Analytics;
using UnityEngine;

public class Analytics
{
    // A query larger than 16,382 bytes will cause [BigQuery] jobs to start failing. When this happens you can no longer track your queries
    private const int kMaxLogSize = 16382;

    /// <summary>
    /// Starts as UnavailableOther, so every guard below rejects calls until Init has found the
    /// dependencies Available.
    /// </summary>
    private DependencyStatus _dependencyStatus = DependencyStatus.UnavailableOther;

    public Analytics()
    {
    }

    public void Init()
    {
        // Check that all of the necessary dependencies for Firebase are present on the system.
        _dependencyStatus = FirebaseApp.CheckDependencies();

        if (_dependencyStatus != DependencyStatus.Available)
        {
            // The continuation runs on a task thread, not Unity's main thread, so Init returns
            // before Firebase is ready, and Log and Set calls made before the recheck are dropped.
            FirebaseApp.FixDependenciesAsync().ContinueWith(task =>
            {
                // Another attempt to check if the dependencies are resolved.
                _dependencyStatus = FirebaseApp.CheckDependencies();

                if (_dependencyStatus == DependencyStatus.Available)
                {
                    InitializeFirebase();
                }
                else
                {
                    // The status stays not Available, so every later Set and Log call in this
                    // session is a no-op.
                    Debug.LogError(
                        "Could not resolve all Firebase dependencies: " + _dependencyStatus);
                    // Firebase Unity SDK is not safe to use here.
                }
            });
        }
        else {
            InitializeFirebase();
        }
    }

    /// <summary>
    /// Runs only after the dependencies were found Available, either directly from Init or from the
    /// repair continuation.
    /// </summary>
    private void InitializeFirebase()
    {
        Debug.Log("Enabling data collection.");
        FirebaseAnalytics.SetAnalyticsCollectionEnabled(true);
        // Uses Unity's device identifier as the Firebase user id, so events are grouped per device
        // rather than per account.
        FirebaseAnalytics.SetUserId(SystemInfo.deviceUniqueIdentifier);
    }

    //
    // User Data Section
    //

    public void SetAdUserProperties(RemoteConfig remoteConfig)
    {
        if (_dependencyStatus != DependencyStatus.Available) return;
        // Prepending "" turns each value into its ToString text, which is what SetUserProperty
        // stores.
        FirebaseAnalytics.SetUserProperty(USER_PROPERTY_TIME_TO_FIRST_AD_IN_SECS, "" + remoteConfig.GetTimeToFirstAdInSecs());
        FirebaseAnalytics.SetUserProperty(USER_PROPERTY_AD_INTERVAL_IN_SECS, "" + remoteConfig.GetAdIntervalInSecs());
        FirebaseAnalytics.SetUserProperty(USER_PROPERTY_MIN_RESTARTS_PER_AD, "" + remoteConfig.GetMinRestartsPerAd());
        FirebaseAnalytics.SetUserProperty(USER_PROPERTY_ALLOWS_AD_HINT_REWARDS, "" + remoteConfig.GetAllowsAdHintRewards());
    }

    public void SetCoreUserProperties(PlayerData playerData)
    {
        if (_dependencyStatus != DependencyStatus.Available) return;
        FirebaseAnalytics.SetUserProperty(USER_PROPERTY_CURRENT_LEVEL, "" + playerData.CurrentLevel);
        FirebaseAnalytics.SetUserProperty(USER_PROPERTY_UNLOCKED_LEVEL, "" + playerData.UnlockedLevel);
        // The value is stored as its ToString text, so the property holds that text rather than a
        // typed value.
        FirebaseAnalytics.SetUserProperty(USER_PROPERTY_DID_BUY, "" + playerData.DidBuy);
        FirebaseAnalytics.SetUserProperty(USER_PROPERTY_DID_CLICK_SUPPORT_BUY, "" + playerData.DidClickSupportBuy);
        FirebaseAnalytics.SetUserProperty(USER_PROPERTY_DID_CLICK_REVIEW, "" + playerData.DidClickReview);

        FirebaseAnalytics.SetUserProperty(USER_PROPERTY_HINTS, "" + playerData.Hints);
        FirebaseAnalytics.SetUserProperty(USER_PROPERTY_USED_HINTS, "" + playerData.UsedHints);
        FirebaseAnalytics.SetUserProperty(USER_PROPERTY_RESTARTS, "" + playerData.Restarts);
        FirebaseAnalytics.SetUserProperty(USER_PROPERTY_UNDOS, "" + playerData.Undos);

        FirebaseAnalytics.SetUserProperty(USER_PROPERTY_TIME_SPENT_IN_PUZZLES, "" + playerData.Time);
    }

    public void SetCurrencyUserProperty(string isoCurrencyCode)
    {
        if (_dependencyStatus != DependencyStatus.Available) return;
        // The code is passed on exactly as given; nothing here checks or formats it.
        FirebaseAnalytics.SetUserProperty(USER_PROPERTY_CURRENCY_ISO, isoCurrencyCode);
    }

    public void SetAppVersionProperty(string version)
    {
        if (_dependencyStatus != DependencyStatus.Available) return;
        FirebaseAnalytics.SetUserProperty(USER_PROPERTY_APP_VERSION, version);
    }

    //
    // Puzzle Resolution Section
    //

    // Level up
    public void LogLevelFinish(int level)
    {
        if (_dependencyStatus != DependencyStatus.Available) return;
        // Sends the standard level_up event with the level number, then a per-level event; level 3
        // gives "level_finished_3".
        FirebaseAnalytics.LogEvent(FirebaseAnalytics.EventLevelUp, FirebaseAnalytics.ParameterLevel, level);
        FirebaseAnalytics.LogEvent("level_finished_" + level, FirebaseAnalytics.ParameterLevel, level);
    }

    // Post Score
    public void LogLevelRestart(int level)
    {
        if (_dependencyStatus != DependencyStatus.Available) return;
        // Restarts reuse the standard post_score event, with the level number as the score; the
        // second event reads "level_restart_3" for level 3.
        FirebaseAnalytics.LogEvent(FirebaseAnalytics.EventPostScore, FirebaseAnalytics.ParameterScore, level);
        FirebaseAnalytics.LogEvent("level_restart_" + level, FirebaseAnalytics.ParameterLevel, level);
    }

    // Select Content
    public void LogLevelUndo(int level)
    {
        if (_dependencyStatus != DependencyStatus.Available) return;
        // The content type is text, so undo on level 4 sends "undo 4" here and "level_undo_4"
        // below.
        FirebaseAnalytics.LogEvent(FirebaseAnalytics.EventSelectContent, FirebaseAnalytics.ParameterContentType, "undo " + level);
        FirebaseAnalytics.LogEvent("level_undo_" + level, FirebaseAnalytics.ParameterLevel, level);
    }

    //
    // Ads Section
    // 

    public void LogInitialAdShow(int level, int initialAdDelay, int adInterval)
    {
        if (_dependencyStatus != DependencyStatus.Available) return;
        // For level 5, a 30 s initial delay and a 60 s interval, the item name is "5_30_60" and
        // the second event is "ad_initial_30_60" with the level as a parameter, so totals per ad
        // setup can be read from event names.
        FirebaseAnalytics.LogEvent(FirebaseAnalytics.EventGenerateLead, FirebaseAnalytics.ParameterItemName, level + "_" + initialAdDelay + "_" + adInterval);
        FirebaseAnalytics.LogEvent("ad_initial_" + initialAdDelay + "_" + adInterval, FirebaseAnalytics.ParameterLevel, level);
    }

    public void LogInitialAdMiss(int level, int initialAdDelay, int adInterval)
    {
        if (_dependencyStatus != DependencyStatus.Available) return;
        // Sends the same standard refund event as LogAdMiss; only the second event name tells an
        // initial miss ("ad_miss_initial_30_60") from a later one.
        FirebaseAnalytics.LogEvent(FirebaseAnalytics.EventPurchaseRefund, FirebaseAnalytics.ParameterValue, level + "_" + initialAdDelay + "_" + adInterval);
        FirebaseAnalytics.LogEvent("ad_miss_initial_" + initialAdDelay + "_" + adInterval, FirebaseAnalytics.ParameterLevel, level);
    }

    public void LogAdShow(int level, int initialAdDelay, int adInterval)
    {
        if (_dependencyStatus != DependencyStatus.Available) return;
        // Regular ad shows share the standard earn_virtual_currency event with LogHintReward; the
        // "ad_" prefix on the second event keeps them apart.
        FirebaseAnalytics.LogEvent(FirebaseAnalytics.EventEarnVirtualCurrency, FirebaseAnalytics.ParameterValue, level + "_" + initialAdDelay + "_" + adInterval);
        FirebaseAnalytics.LogEvent("ad_" + initialAdDelay + "_" + adInterval, FirebaseAnalytics.ParameterLevel, level);
    }

    public void LogAdMiss(int level, int initialAdDelay, int adInterval)
    {
        if (_dependencyStatus != DependencyStatus.Available) return;
        // With the same inputs, this standard event matches LogInitialAdMiss's exactly.
        FirebaseAnalytics.LogEvent(FirebaseAnalytics.EventPurchaseRefund, FirebaseAnalytics.ParameterValue, level + "_" + initialAdDelay + "_" + adInterval);
        FirebaseAnalytics.LogEvent("ad_miss_" + initialAdDelay + "_" + adInterval, FirebaseAnalytics.ParameterLevel, level);
    }

    //
    // Economy Section
    //

    // Generate Lead
    public void LogHintPurchase(int level, int hintAmount, decimal price)
    {
        if (_dependencyStatus != DependencyStatus.Available) return;
        // Here the price keeps its decimal separator, such as "5_10_1.99" for level 5, 10 hints,
        // price 1.99.
        FirebaseAnalytics.LogEvent(FirebaseAnalytics.EventGenerateLead, FirebaseAnalytics.ParameterItemName, level + "_" + hintAmount + "_" + price);
        // decimal.ToString uses the current culture, so the separator can be '.' or ','; stripping
        // both turns 1.99 into "199", giving "hint_purchase_5_10_199" whatever the device locale.
        FirebaseAnalytics.LogEvent("hint_purchase_" + level + "_" + hintAmount + "_" + price.ToString().Replace(".", string.Empty).Replace(",", string.Empty), FirebaseAnalytics.ParameterLevel, level);
    }

    // Earn Virtual Currency
    public void LogHintReward(int level, int hintAmount)
    {
        if (_dependencyStatus != DependencyStatus.Available) return;
        // Three events: the standard one with "level_amount" as its value, a plain "hint_reward"
        // for the total count, and one named by level and amount.
        FirebaseAnalytics.LogEvent(FirebaseAnalytics.EventEarnVirtualCurrency, FirebaseAnalytics.ParameterValue, level + "_" + hintAmount);
        FirebaseAnalytics.LogEvent("hint_reward", FirebaseAnalytics.ParameterLevel, level);
        FirebaseAnalytics.LogEvent("hint_reward_" + level + "_" + hintAmount, FirebaseAnalytics.ParameterLevel, level);
    }

    public void LogHintRewardSkipped(int level)
    {
        if (_dependencyStatus != DependencyStatus.Available) return;
        // A plain name for the total plus a per-level name, as in most methods below; level 8
        // gives "hint_reward_skip_8".
        FirebaseAnalytics.LogEvent("hint_reward_skip", FirebaseAnalytics.ParameterLevel, level);
        FirebaseAnalytics.LogEvent("hint_reward_skip_" + level, FirebaseAnalytics.ParameterLevel, level);
    }

    public void LogHintRewardMiss(int level)
    {
        if (_dependencyStatus != DependencyStatus.Available) return;
        FirebaseAnalytics.LogEvent("hint_reward_miss", FirebaseAnalytics.ParameterLevel, level);
        FirebaseAnalytics.LogEvent("hint_reward_miss_" + level, FirebaseAnalytics.ParameterLevel, level);
    }

    //
    // UX Section
    //

    // next level button
    public void LogNextLevelClick(int currentLevel)
    {
        if (_dependencyStatus != DependencyStatus.Available) return;
        // The plain name counts all clicks; the suffixed one, such as "next_level_click_12",
        // splits them by the level the player was on.
        FirebaseAnalytics.LogEvent("next_level_click", FirebaseAnalytics.ParameterLevel, currentLevel);
        FirebaseAnalytics.LogEvent("next_level_click_" + currentLevel, FirebaseAnalytics.ParameterLevel, currentLevel);
    }

    // prev level button
    public void LogPrevLevelClick(int currentLevel)
    {
        if (_dependencyStatus != DependencyStatus.Available) return;
        FirebaseAnalytics.LogEvent("prev_level_click", FirebaseAnalytics.ParameterLevel, currentLevel);
        FirebaseAnalytics.LogEvent("prev_level_click_" + currentLevel, FirebaseAnalytics.ParameterLevel, currentLevel);
    }

    public void LogHintShown(int currentLevel)
    {
        if (_dependencyStatus != DependencyStatus.Available) return;
        FirebaseAnalytics.LogEvent("hint_shown", FirebaseAnalytics.ParameterLevel, currentLevel);
        FirebaseAnalytics.LogEvent("hint_shown_" + currentLevel, FirebaseAnalytics.ParameterLevel, currentLevel);
    }

    public void LogHintBuyPanelOpen(int currentLevel)
    {
        if (_dependencyStatus != DependencyStatus.Available) return;
        FirebaseAnalytics.LogEvent("hint_buy_panel_open", FirebaseAnalytics.ParameterLevel, currentLevel);
        FirebaseAnalytics.LogEvent("hint_buy_panel_open_" + currentLevel, FirebaseAnalytics.ParameterLevel, currentLevel);
    }

    public void LogStoreClick()
    {
        if (_dependencyStatus != DependencyStatus.Available) return;
        // A single event with no parameters, so store clicks are not tied to a level.
        FirebaseAnalytics.LogEvent("store_click");
    }

    public void LogGoToMenuClick(int currentLevel)
    {
        if (_dependencyStatus != DependencyStatus.Available) return;
        FirebaseAnalytics.LogEvent("go_to_menu", FirebaseAnalytics.ParameterLevel, currentLevel);
        FirebaseAnalytics.LogEvent("go_to_menu_" + currentLevel, FirebaseAnalytics.ParameterLevel, currentLevel);
    }

    public void LogShowSupportBuyDialog(int currentLevel)
    {
        if (_dependencyStatus != DependencyStatus.Available) return;
        FirebaseAnalytics.LogEvent("show_support_buy_dialog", FirebaseAnalytics.ParameterLevel, currentLevel);
        FirebaseAnalytics.LogEvent("show_support_buy_dialog_" + currentLevel, FirebaseAnalytics.ParameterLevel, currentLevel);
    }

    public void LogShowSupportReviewDialog(int currentLevel, bool isAfterBuyDismissal)
    {
        if (_dependencyStatus != DependencyStatus.Available) return;
        FirebaseAnalytics.LogEvent("show_support_review_dialog", FirebaseAnalytics.ParameterLevel, currentLevel);
        // A bool in string concatenation becomes "True" or "False", so level 7 after a buy
        // dismissal gives "show_support_review_dialog_7_True".
        FirebaseAnalytics.LogEvent("show_support_review_dialog_" + currentLevel + "_" + isAfterBuyDismissal, FirebaseAnalytics.ParameterLevel, currentLevel);
    }

    public void LogClickSupportBuyOption(int currentLevel, string iapPackId)
    {
        if (_dependencyStatus != DependencyStatus.Available) return;
        FirebaseAnalytics.LogEvent("click_support_buy_option", FirebaseAnalytics.ParameterLevel, currentLevel);
        // The pack id is appended as given, so each pack id yields its own event name.
        FirebaseAnalytics.LogEvent("click_support_buy_option_" + currentLevel + "_" + iapPackId, FirebaseAnalytics.ParameterLevel, currentLevel);
    }

    public void LogClickSupportReviewOption(int currentLevel, bool isAfterBuyDismissal)
    {
        if (_dependencyStatus != DependencyStatus.Available) return;
        FirebaseAnalytics.LogEvent("click_support_review_option", FirebaseAnalytics.ParameterLevel, currentLevel);
        // Same naming as the review dialog events, ending "_True" or "_False".
        FirebaseAnalytics.LogEvent("click_support_review_option_" + currentLevel + "_" + isAfterBuyDismissal, FirebaseAnalytics.ParameterLevel, currentLevel);
    }

    public void LogSupportBuyDismiss(int currentLevel)
    {
        if (_dependencyStatus != DependencyStatus.Available) return;
        // Only the buy dismissal has no flag; the review dismissal below adds the after-buy flag.
        FirebaseAnalytics.LogEvent("dismiss_support_buy_dialog", FirebaseAnalytics.ParameterLevel, currentLevel);
        FirebaseAnalytics.LogEvent("dismiss_support_buy_dialog_" + currentLevel, FirebaseAnalytics.ParameterLevel, currentLevel);
    }

    public void LogSupportReviewDismiss(int currentLevel, bool isAfterBuyDismissal)
    {
        if (_dependencyStatus != DependencyStatus.Available) return;
        FirebaseAnalytics.LogEvent("dismiss_support_review_dialog", FirebaseAnalytics.ParameterLevel, currentLevel);
        FirebaseAnalytics.LogEvent("dismiss_support_review_dialog_" + currentLevel + "_" + isAfterBuyDismissal, FirebaseAnalytics.ParameterLevel, currentLevel);
    }

    public void LogContactUsShowDialog()
    {
        if (_dependencyStatus != DependencyStatus.Available) return;
        // These contact-us events carry no parameters and no level.
        FirebaseAnalytics.LogEvent("show_contact_us_dialog");
    }

    public void LogContactUsCancelDialog()
    {
        if (_dependencyStatus != DependencyStatus.Available) return;
        FirebaseAnalytics.LogEvent("cancel_contact_us_dialog");
    }

    public void LogContactUsReview()
    {
        if (_dependencyStatus != DependencyStatus.Available) return;
        FirebaseAnalytics.LogEvent("option_contact_us_review");
    }

    public void LogContactUsTwitter()
    {
        if (_dependencyStatus != DependencyStatus.Available) return;
        FirebaseAnalytics.LogEvent("option_contact_us_twitter");
    }

    public void LogContactUsEmail()
    {
        if (_dependencyStatus != DependencyStatus.Available) return;
        FirebaseAnalytics.LogEvent("option_contact_us_email");
    }

    /// <summary>
    /// The current level is stored under "level_idx" and the unlocked level under "level"; these
    /// texts are the property names the Firebase reports show.
    /// </summary>
    private static string USER_PROPERTY_CURRENT_LEVEL = "level_idx";
    private static string USER_PROPERTY_UNLOCKED_LEVEL = "level";
    private static string USER_PROPERTY_DID_BUY = "did_buy";
    private static string USER_PROPERTY_DID_CLICK_SUPPORT_BUY = "did_click_support_buy";
    private static string USER_PROPERTY_DID_CLICK_REVIEW = "did_click_review";

    private static string USER_PROPERTY_HINTS = "hints";
    private static string USER_PROPERTY_USED_HINTS = "used_hints";
    private static string USER_PROPERTY_RESTARTS = "restarts";
    private static string USER_PROPERTY_UNDOS = "undos";

    private static string USER_PROPERTY_TIME_SPENT_IN_PUZZLES = "time_spent_in_puzzles";
    private static string USER_PROPERTY_CURRENCY_ISO = "currency_iso";
    private static string USER_PROPERTY_APP_VERSION = "app_version";

    /// <summary>
    /// Filled only by SetAdUserProperties, so these stay unset until remote config values are
    /// passed in.
    /// </summary>
    private static string USER_PROPERTY_TIME_TO_FIRST_AD_IN_SECS = "time_to_first_ad_in_secs";
    private static string USER_PROPERTY_AD_INTERVAL_IN_SECS = "ad_interval_in_secs";
    private static string USER_PROPERTY_MIN_RESTARTS_PER_AD = "min_restarts_per_ad";
    private static string USER_PROPERTY_ALLOWS_AD_HINT_REWARDS = "allows_ad_hint_rewards";
}
