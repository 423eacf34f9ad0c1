// Stand-in for Google Play Games (platform, local sign-in, saved games): local, in-memory, synchronous.
using System;
using System.Collections.Generic;
using System.IO;
using GooglePlayGames.BasicApi;
using GooglePlayGames.BasicApi.SavedGame;
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames
{
    public class PlayGamesLocalUser : ILocalUser
    {
        public bool authenticated { get; private set; }
        public string userName { get; private set; } = "";
        public string id { get; private set; } = "";

        /// <summary>
        /// Sign-in succeeds at once in this stub, with a fixed name and id, while the real client
        /// signs in through the Google account, can fail and reports the result later.
        /// </summary>
        public void Authenticate(Action<bool> callback)
        {
            authenticated = true;
            userName = "Local Player";
            id = "local_player";
            UnityEngine.Debug.Log("Play Games: signed in as " + userName);
            callback?.Invoke(true);
        }
    }

    public class PlayGamesPlatform : ISocialPlatform
    {
        public static bool DebugLogEnabled;
        private static PlayGamesPlatform _instance;
        private static PlayGamesClientConfiguration _configuration = PlayGamesClientConfiguration.DefaultConfiguration;

        private readonly PlayGamesLocalUser _localUser = new PlayGamesLocalUser();
        private readonly SavedGameClient _savedGame;

        private PlayGamesPlatform() { _savedGame = new SavedGameClient(_localUser); }

        public static PlayGamesPlatform Instance
        {
            get { if (_instance == null) _instance = new PlayGamesPlatform(); return _instance; }
        }

        public static void InitializeInstance(PlayGamesClientConfiguration configuration)
        {
            _configuration = configuration ?? PlayGamesClientConfiguration.DefaultConfiguration;
            UnityEngine.Debug.Log("Play Games: initialized (saved games " + (_configuration.EnableSavedGames ? "enabled" : "disabled") + ")");
        }

        public static PlayGamesPlatform Activate()
        {
            // Each call here makes a new instance with a fresh, signed-out local user, while the
            // real Activate reuses PlayGamesPlatform.Instance.
            _instance = new PlayGamesPlatform();
            UnityEngine.Social.Active = _instance;
            UnityEngine.Debug.Log("Play Games: platform activated");
            return _instance;
        }

        public ILocalUser localUser { get { return _localUser; } }
        public ISavedGameClient SavedGame { get { return _savedGame; } }
    }
}

namespace GooglePlayGames.BasicApi
{
    public enum DataSource { ReadCacheOrNetwork, ReadNetworkOnly }

    public class PlayGamesClientConfiguration
    {
        public static readonly PlayGamesClientConfiguration DefaultConfiguration = new Builder().Build();
        public bool EnableSavedGames { get; private set; }

        public class Builder
        {
            private bool _savedGames;
            public Builder EnableSavedGames() { _savedGames = true; return this; }
            public PlayGamesClientConfiguration Build() { return new PlayGamesClientConfiguration { EnableSavedGames = _savedGames }; }
        }
    }
}

namespace GooglePlayGames.BasicApi.SavedGame
{
    public enum ConflictResolutionStrategy { UseLongestPlaytime, UseOriginal, UseUnmerged, UseManual, UseLastKnownGood, UseMostRecentlySaved }
    public enum SavedGameRequestStatus { Success = 1, TimeoutError = -1, InternalError = -2, AuthenticationError = -3, BadInputError = -4 }
    public enum SelectUIStatus { SavedGameSelected = 1, UserClosedUI = 2, InternalError = -1, TimeoutError = -2, AuthenticationError = -3, BadInputError = -4 }

    public interface ISavedGameMetadata
    {
        bool IsOpen { get; }
        string Filename { get; }
        string Description { get; }
        TimeSpan TotalTimePlayed { get; }
        DateTime LastModifiedTimestamp { get; }
    }

    public class SavedGameMetadataUpdate
    {
        public class Builder
        {
            public SavedGameMetadataUpdate Build() { return new SavedGameMetadataUpdate(); }
        }
    }

    public interface ISavedGameClient
    {
        void OpenWithAutomaticConflictResolution(string filename, DataSource source, ConflictResolutionStrategy resolutionStrategy, Action<SavedGameRequestStatus, ISavedGameMetadata> callback);
        void CommitUpdate(ISavedGameMetadata metadata, SavedGameMetadataUpdate updateForMetadata, byte[] updatedBinaryData, Action<SavedGameRequestStatus, ISavedGameMetadata> callback);
        void ReadBinaryData(ISavedGameMetadata metadata, Action<SavedGameRequestStatus, byte[]> completedCallback);
        void ShowSelectSavedGameUI(string uiTitle, uint maxDisplayedSavedGames, bool showCreateSaveUI, bool showDeleteSaveUI, Action<SelectUIStatus, ISavedGameMetadata> callback);
    }

    public class SavedGameMetadata : ISavedGameMetadata
    {
        public bool IsOpen { get; set; }
        public string Filename { get; set; }
        public string Description { get; set; } = "";
        public TimeSpan TotalTimePlayed { get; set; }
        public DateTime LastModifiedTimestamp { get; set; }
    }

    // Slots live in a process-wide store (by filename), so they survive PlayGamesPlatform.Activate.
    // With a FilePath they are read from that file and written back to it on each commit.
    public class SavedGameClient : ISavedGameClient
    {
        private class Slot { public byte[] Data; public DateTime Modified; }
        private static readonly SortedDictionary<string, Slot> _slots = new SortedDictionary<string, Slot>(StringComparer.Ordinal);
        private static string _path;
        private readonly ILocalUser _user;

        public SavedGameClient(ILocalUser user) { _user = user; }

        public static void Clear() { _slots.Clear(); }

        public static string FilePath
        {
            get { return _path; }
            set
            {
                _path = value;
                _slots.Clear();
                if (_path == null || !File.Exists(_path)) return;
                foreach (var kv in Newtonsoft.Json.JsonConvert.DeserializeObject<Dictionary<string, Slot>>(File.ReadAllText(_path))) _slots[kv.Key] = kv.Value;
            }
        }

        private static SavedGameMetadata Meta(string filename, bool open)
        {
            Slot slot;
            _slots.TryGetValue(filename, out slot);
            return new SavedGameMetadata { Filename = filename, IsOpen = open, LastModifiedTimestamp = slot == null ? default(DateTime) : slot.Modified };
        }

        /// <summary>
        /// The callback runs before the method returns, and source and resolutionStrategy are
        /// ignored, while the real client answers asynchronously and resolves conflicts by the
        /// given strategy.
        /// </summary>
        public void OpenWithAutomaticConflictResolution(string filename, DataSource source, ConflictResolutionStrategy resolutionStrategy, Action<SavedGameRequestStatus, ISavedGameMetadata> callback)
        {
            if (callback == null) return;
            if (!_user.authenticated) { callback(SavedGameRequestStatus.AuthenticationError, null); return; }
            if (string.IsNullOrEmpty(filename)) { callback(SavedGameRequestStatus.BadInputError, null); return; }
            if (!_slots.ContainsKey(filename)) _slots[filename] = new Slot();
            callback(SavedGameRequestStatus.Success, Meta(filename, true));
        }

        /// <summary>
        /// updateForMetadata is ignored in this stub, so description and played time never change,
        /// while the real client applies that update to the saved game's metadata.
        /// </summary>
        public void CommitUpdate(ISavedGameMetadata metadata, SavedGameMetadataUpdate updateForMetadata, byte[] updatedBinaryData, Action<SavedGameRequestStatus, ISavedGameMetadata> callback)
        {
            if (!_user.authenticated) { callback?.Invoke(SavedGameRequestStatus.AuthenticationError, null); return; }
            if (metadata == null || !metadata.IsOpen || updatedBinaryData == null) { callback?.Invoke(SavedGameRequestStatus.BadInputError, null); return; }
            _slots[metadata.Filename] = new Slot { Data = (byte[])updatedBinaryData.Clone(), Modified = DateTime.Now };
            if (_path != null) File.WriteAllText(_path, Newtonsoft.Json.JsonConvert.SerializeObject(_slots, Newtonsoft.Json.Formatting.Indented));
            UnityEngine.Debug.Log("Play Games: saved game '" + metadata.Filename + "' written (" + updatedBinaryData.Length + " bytes)");
            callback?.Invoke(SavedGameRequestStatus.Success, Meta(metadata.Filename, false));
        }

        public void ReadBinaryData(ISavedGameMetadata metadata, Action<SavedGameRequestStatus, byte[]> completedCallback)
        {
            if (completedCallback == null) return;
            if (!_user.authenticated) { completedCallback(SavedGameRequestStatus.AuthenticationError, null); return; }
            if (metadata == null || !metadata.IsOpen) { completedCallback(SavedGameRequestStatus.BadInputError, null); return; }
            Slot slot;
            _slots.TryGetValue(metadata.Filename, out slot);
            byte[] data = slot == null || slot.Data == null ? null : (byte[])slot.Data.Clone();
            completedCallback(SavedGameRequestStatus.Success, data);
        }

        // No UI here: the first slot (by name) is selected at once, or a new slot name when none exists.
        public void ShowSelectSavedGameUI(string uiTitle, uint maxDisplayedSavedGames, bool showCreateSaveUI, bool showDeleteSaveUI, Action<SelectUIStatus, ISavedGameMetadata> callback)
        {
            if (callback == null) return;
            string name = "save_1";
            foreach (var kv in _slots) { name = kv.Key; break; }
            UnityEngine.Debug.Log("Play Games: '" + uiTitle + "' picker selected saved game '" + name + "'");
            callback(SelectUIStatus.SavedGameSelected, Meta(name, false));
        }
    }
}
