using UnityEngine;
using GooglePlayGames;
using GooglePlayGames.BasicApi;
using UnityEngine.SocialPlatforms;
using GooglePlayGames.BasicApi.SavedGame;

using System;

/// <summary>
/// Lazily created singleton; it holds one shared saving flag and one load callback, so overlapping
/// save and load calls overwrite each other's state.
/// </summary>
public class GPG_CloudSaveSystem
{
	private static GPG_CloudSaveSystem _instance;

    /// <summary>
    /// One fixed slot name is used for both save and load.
    /// </summary>
    private static String _saveName = "zhed_progress_save";

    private bool _saving;
    private String _saveGameString = String.Empty;
    private Action<string> _loadFromCloudCallback;

    public static GPG_CloudSaveSystem Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new GPG_CloudSaveSystem();
            }
            return _instance;
        }
    }

    /// <summary>
    /// Casts below assume Social.Active is the Play Games platform; any other platform throws an
    /// InvalidCastException.
    /// </summary>
    private bool Authenticated
    {
        get { return Social.Active.localUser.authenticated; }
    }

    private void ProcessCloudData(byte[] cloudData)
    {
        // Null means the slot holds no data yet; the callback is then not invoked.
        if (cloudData == null)
        {
            Debug.Log("No data saved to the cloud yet...");
            return;
        }

        Debug.Log("Decoding cloud data from bytes.");
        string stringData = FromBytes(cloudData);

        Debug.Log("Merging with existing game progress.");
        MergeWith(stringData);

        if (_loadFromCloudCallback != null)
        {
            _loadFromCloudCallback(stringData);
        }
    }

    /// <summary>
    /// Unlike SaveToCloud, this does not check authentication before opening the slot.
    /// </summary>
    public void LoadFromCloud(Action<string> callback)
    {
        Debug.Log("Loading game progress from the cloud.");

        // Set the state of the game to "Not Saving", so that SavedGameOpened
        // loads instead of saving
        _saving = false;
        _loadFromCloudCallback = callback;

        ((PlayGamesPlatform)Social.Active).SavedGame.OpenWithAutomaticConflictResolution(
            _saveName,
            DataSource.ReadCacheOrNetwork,
            ConflictResolutionStrategy.UseLongestPlaytime, SavedGameOpened);
    }

    public void SaveToCloud(String savedGame)
    {
        if (Authenticated)
        {
            // The string is stored before the open call, because it is only encoded once
            // SavedGameOpened commits.
            _saveGameString = savedGame;
            Debug.Log("Saving progress to the cloud... filename: " + _saveName);
            _saving = true;

            ((PlayGamesPlatform)Social.Active).SavedGame.OpenWithAutomaticConflictResolution(
                _saveName,
                DataSource.ReadCacheOrNetwork,
                ConflictResolutionStrategy.UseLongestPlaytime, SavedGameOpened);
        }
        else
        {
            {
                Debug.Log("Not authenticated!");
            }
        }
    }

    // This method is invoked after we have invoked OpenWithAutomaticConflictResolution().
    // This method works for both cases : we are saving game or we are loading from it.
    private void SavedGameOpened(SavedGameRequestStatus status, ISavedGameMetadata game)
    {
        if (status == SavedGameRequestStatus.Success)
        {
            // If we are here to save the data, then go ahead and execute this block of code.
            // If _saving == false, that means we are here to load the data; skip this block
            if (_saving)
            {
                byte[] savedData = ToBytes();
                var builder = new SavedGameMetadataUpdate.Builder();
                // An empty metadata update: only the data is written, and the description and
                // played time stay unchanged.
                SavedGameMetadataUpdate updatedMetadata = builder.Build();
                ((PlayGamesPlatform)Social.Active).SavedGame.CommitUpdate(game,
                    updatedMetadata, savedData, SavedGameWritten);
            }
            else
            {
                // If we are here, that means that "_saving == false" ;
                // which means that we want to load the data, not save!
                ((PlayGamesPlatform)Social.Active).SavedGame.ReadBinaryData(game,
                    SavedGameLoaded);
            }
        }
        else
        {
            Debug.LogWarning("Error opening game: " + status);
        }
    }

    // This method invokes when the cloud data is read.
    private void SavedGameLoaded(SavedGameRequestStatus status, byte[] data)
    {
        if (status == SavedGameRequestStatus.Success)
        {
            Debug.Log("SaveGameLoaded, success=" + status);
            ProcessCloudData(data);
        }
        else
        {
            Debug.LogWarning("Error reading game: " + status);
        }
    }

    // This method is invoked after write/commit (not load/read) operation is finished.
    private void SavedGameWritten(SavedGameRequestStatus status, ISavedGameMetadata game)
    {
        if (status == SavedGameRequestStatus.Success)
        {
            Debug.Log("Game " + game.Description + " written");
        }
        else
        {
            Debug.LogWarning("Error saving game: " + status);
        }
    }

    /// <summary>
    /// Called before the load callback with the decoded cloud string.
    /// </summary>
    private void MergeWith(String other)
    {
    }

    private byte[] ToBytes()
    {
        Debug.Log("TOBYTES: " + _saveGameString);
        // The save round-trips as UTF-8 text; FromBytes must use the same encoding.
        Byte[] save = System.Text.Encoding.UTF8.GetBytes(_saveGameString);

        return save;
    }

    private String FromBytes(byte[] bytes)
    {
        string save = System.Text.Encoding.UTF8.GetString(bytes);
        Debug.Log("FROMBYTES: " + save);
        return save;
    }

    public void showUI()
    {
        ShowSaveSystemUI(Social.localUser, (status, game) =>
        {
        });
    }

    //
    // Shows save system UI.
    //
    private void ShowSaveSystemUI(ILocalUser user, System.Action<SelectUIStatus, ISavedGameMetadata> callback)
    {
        // The selection UI lists at most three saves and lets the player create a new one and
        // rename saves.
        uint maxNumToDisplay = 3;
        bool newButtonEnabled = true;
        bool saveNameEditable = true;

        ISavedGameClient savedGameClient = PlayGamesPlatform.Instance.SavedGame;
        
        if (savedGameClient != null)
        {
            savedGameClient.ShowSelectSavedGameUI(user.userName + "'s saves",
                                        maxNumToDisplay,
                                        newButtonEnabled,
                                        saveNameEditable,
                                        (SelectUIStatus status, ISavedGameMetadata saveGame) =>
                                        {
                                            // Any result other than a selection leaves the
                                            // picker closed, so the callback only sees
                                            // SavedGameSelected.
                                            if (status != SelectUIStatus.SavedGameSelected)
                                            {
                                                return;
                                            }

                                            if (callback != null)
                                            {
                                                callback(status, saveGame);
                                            }

                                        });
        }
        else
        {
            Debug.LogError("Save Game client is null...");
        }
    }

}
