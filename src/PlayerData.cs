using UnityEngine;

/// <summary>
/// The player's progress. Everything but the current level is kept across runs in PlayerPrefs; a
/// new player starts on the first level with the initial hint amount from remote config and sound
/// on.
/// </summary>
public class PlayerData
{
    private static string UNLOCKED_LEVEL = "unlocked_level";
    private static string HINTS = "hints";
    private static string USED_HINTS = "used_hints";
    private static string RESTARTS = "restarts";
    private static string UNDOS = "undos";
    private static string TIME = "time";
    private static string DID_BUY = "did_buy";
    private static string DID_CLICK_SUPPORT_BUY = "did_click_support_buy";
    private static string DID_CLICK_REVIEW = "did_click_review";
    private static string SOUND = "sound";

    private LevelPackLoader _levelPackLoader;
    private RemoteConfig _remoteConfig;

    public PlayerData(LevelPackLoader levelPackLoader, RemoteConfig remoteConfig)
    {
        _levelPackLoader = levelPackLoader;
        _remoteConfig = remoteConfig;
        CurrentLevel = UnlockedLevel;
    }

    /// <summary>
    /// Index into levelNames of the level on screen (or last played).
    /// </summary>
    public int CurrentLevel { get; set; }

    public int UnlockedLevel
    {
        get { return PlayerPrefs.GetInt(UNLOCKED_LEVEL, 0); }
        set { PlayerPrefs.SetInt(UNLOCKED_LEVEL, value); }
    }

    /// <summary>
    /// Index of the last level, so that CurrentLevel + 1 <= MaxLevel always names a level.
    /// </summary>
    public int MaxLevel
    {
        get { return _levelPackLoader.levelNames.Count - 1; }
    }

    public int Hints
    {
        get { return PlayerPrefs.GetInt(HINTS, _remoteConfig.GetInitialHintAmount()); }
        set { PlayerPrefs.SetInt(HINTS, value); }
    }

    public int UsedHints
    {
        get { return PlayerPrefs.GetInt(USED_HINTS, 0); }
        set { PlayerPrefs.SetInt(USED_HINTS, value); }
    }

    public int Restarts
    {
        get { return PlayerPrefs.GetInt(RESTARTS, 0); }
        set { PlayerPrefs.SetInt(RESTARTS, value); }
    }

    public int Undos
    {
        get { return PlayerPrefs.GetInt(UNDOS, 0); }
        set { PlayerPrefs.SetInt(UNDOS, value); }
    }

    public float Time
    {
        get { return PlayerPrefs.GetFloat(TIME, 0f); }
        set { PlayerPrefs.SetFloat(TIME, value); }
    }

    public int DidBuy
    {
        get { return PlayerPrefs.GetInt(DID_BUY, 0); }
        set { PlayerPrefs.SetInt(DID_BUY, value); }
    }

    public int DidClickSupportBuy
    {
        get { return PlayerPrefs.GetInt(DID_CLICK_SUPPORT_BUY, 0); }
        set { PlayerPrefs.SetInt(DID_CLICK_SUPPORT_BUY, value); }
    }

    public int DidClickReview
    {
        get { return PlayerPrefs.GetInt(DID_CLICK_REVIEW, 0); }
        set { PlayerPrefs.SetInt(DID_CLICK_REVIEW, value); }
    }

    /// <summary>
    /// 1 is on, 0 is off.
    /// </summary>
    public int Sound
    {
        get { return PlayerPrefs.GetInt(SOUND, 1); }
        set { PlayerPrefs.SetInt(SOUND, value); }
    }

    public bool IsLastLevel()
    {
        return CurrentLevel >= MaxLevel;
    }

    public SavedGame ToSavedGame()
    {
        return new SavedGame(UnlockedLevel, DidBuy, DidClickSupportBuy, DidClickReview, Hints, UsedHints, Restarts, Undos, Time);
    }

    /// <summary>
    /// Takes every value of the saved game; returns true when any of them differed.
    /// </summary>
    public bool UpdateFromSavedGame(SavedGame savedGame)
    {
        if (SavedGame.ToJson(savedGame) == SavedGame.ToJson(ToSavedGame()))
        {
            return false;
        }

        UnlockedLevel = savedGame.UnlockedLevel;
        DidBuy = savedGame.DidBuy;
        DidClickSupportBuy = savedGame.DidClickSupportBuy;
        DidClickReview = savedGame.DidClickReview;
        Hints = savedGame.Hints;
        UsedHints = savedGame.UsedHints;
        Restarts = savedGame.Restarts;
        Undos = savedGame.Undos;
        Time = savedGame.Time;
        return true;
    }
}
