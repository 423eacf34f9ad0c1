/*
 * Holds a player's saved progress and counters as public fields, which JsonUtility serialises.
 * FromJson and ToJson convert the object to and from a JSON string.
 */
using UnityEngine;

[System.Serializable]
public class SavedGame
{
    public SavedGame(int unlockedLevel, int didBuy, int didClickSupportBuy,int didClickReview, int hints, int usedHints, int restarts, int undos, float time)
    {
        UnlockedLevel = unlockedLevel;
        DidBuy = didBuy;
        DidClickSupportBuy = didClickSupportBuy;
        DidClickReview = didClickReview;
        Hints = hints;
        UsedHints = usedHints;
        Restarts = restarts;
        Undos = undos;
        Time = time;
    }

    public int UnlockedLevel;

    public int DidBuy;

    public int DidClickSupportBuy;

    public int DidClickReview;

    public int Hints;

    public int UsedHints;

    public int Restarts;

    public int Undos;

    public float Time;

    public static SavedGame FromJson(string jsonString)
    {
        return JsonUtility.FromJson<SavedGame>(jsonString);
    }

    /// <summary>
    /// Only the public fields are written, and only these counters are persisted.
    /// </summary>
    public static string ToJson(SavedGame savedGame)
    {
        return JsonUtility.ToJson(savedGame);
    }
}
