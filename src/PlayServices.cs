using GooglePlayGames;
using GooglePlayGames.BasicApi;
using UnityEngine;

/// <summary>
/// Play Games sign-in and the cloud copy of the player's progress.
/// </summary>
public class PlayServices
{
    private GameManager _gameManager;

    public PlayServices(GameManager gameManager)
    {
        _gameManager = gameManager;

        PlayGamesClientConfiguration config = new PlayGamesClientConfiguration.Builder().EnableSavedGames().Build();
        PlayGamesPlatform.InitializeInstance(config);
        PlayGamesPlatform.Activate();
    }

    /// <summary>
    /// Signs in, then loads the cloud save and hands it to the game, which decides whether to take it.
    /// </summary>
    public void Login()
    {
        Social.localUser.Authenticate((bool success) =>
        {
            Debug.Log("Play Games sign-in: " + success);
            if (success)
            {
                GPG_CloudSaveSystem.Instance.LoadFromCloud(savedGame => _gameManager.RestoreSavedGame(SavedGame.FromJson(savedGame)));
            }
        });
    }

    public void SaveState(PlayerData playerData)
    {
        GPG_CloudSaveSystem.Instance.SaveToCloud(SavedGame.ToJson(playerData.ToSavedGame()));
    }
}
