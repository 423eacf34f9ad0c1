/*
 * Connects Unity Ads to the game: rewarded videos that grant hints, and interstitial videos gated
 * by level, purchase status and a remotely configured interval. Start initializes the SDK.
 * SetGameManager must run before any show call, because it caches the player data, analytics and
 * remote config and creates the timer. A rewarded show raises _isShowingAd until HandleShowResult
 * clears it and credits or logs the outcome. When FLAG_ADS_ENABLED is false, every entry point
 * returns early.
 */
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.UI;

public class AdManager : MonoBehaviour
{
	/// <summary>
	/// Tracks unscaled real time since construction or the last ResetTimer; CanShowAd needs
	/// strictly more than the configured interval, so with a 90 s interval and a checkpoint at 100
	/// s it turns true only after 190 s.
	/// </summary>
	public class PeriodicAdTimer
	{
		private float _lastTimeCheckPoint;
		private RemoteConfig _remoteConfig;

		public PeriodicAdTimer(RemoteConfig remoteConfig)
		{
			_remoteConfig = remoteConfig;
			_lastTimeCheckPoint = Time.realtimeSinceStartup;
		}

		public bool CanShowAd()
		{
			return Time.realtimeSinceStartup - _lastTimeCheckPoint > _remoteConfig.GetAdIntervalInSecs();
		}

		public void ResetTimer()
		{
			_lastTimeCheckPoint = Time.realtimeSinceStartup;
		}
	}

	[Header("Unity Ads Keys")]
	public static bool FLAG_ADS_ENABLED = false;

	private GameManager _gameManager;

	private Purchaser _purchaser;

	private ColorManager _colorManager;

	private RemoteConfig _remoteConfig;

	private Analytics _analytics;

	private PeriodicAdTimer _periodicAdTimer;

	public GameObject darkBackGround;

	public GameObject newAdsPanel;

	public Text priceInformation;

	public Animator newAdsPanelAnimator;

	private string _idAndroid = "YOUR_ANDROID_GAME_ID";

	private string _idIOS = "YOUR_IOS_GAME_ID";

	private int _hintAmount;

	private bool _isShowingAd;

	public static AdManager Get()
	{
		// Searches the scene by object name on each call, so it depends on an object named
		// AdManager carrying this component.
		return GameObject.Find("AdManager").GetComponent<AdManager>();
	}

	public void Start()
	{
		if (FLAG_ADS_ENABLED)
		{
			InitializePlatform();
		}
	}

	public void SetGameManager(GameManager gameManager)
	{
		if (FLAG_ADS_ENABLED)
		{
			_gameManager = gameManager;
			_colorManager = gameManager.colorManager;
			_purchaser = gameManager.purchaser;
			_remoteConfig = gameManager._remoteConfig;
			_analytics = gameManager.analytics;
			_periodicAdTimer = new PeriodicAdTimer(gameManager._remoteConfig);
		}
	}

	private void InitializePlatform()
	{
		// The iOS id is used only on iPhone players, and every other platform gets the Android id;
		// the second argument turns on test mode.
		Advertisement.Initialize(Application.platform == RuntimePlatform.IPhonePlayer ? _idIOS : _idAndroid, true);
	}

	public bool IsShowingAd()
	{
		return _isShowingAd;
	}

	public void ShowRewardedAd(int nHints)
	{
		if (!FLAG_ADS_ENABLED)
		{
			return;
		}
		base.StopAllCoroutines();
		string placementId = "rewardedVideo";
		// A request while the placement is not ready or another rewarded ad is showing is dropped
		// with no callback.
		if (Advertisement.IsReady(placementId) && !_isShowingAd)
		{
			_isShowingAd = true;
			_hintAmount = nHints;
			ShowOptions options = new ShowOptions
			{
				resultCallback = HandleShowResult
			};
			Advertisement.Show(placementId, options);
		}
	}

	private void HandleShowResult(ShowResult result)
	{
		// Cleared on every result so the next rewarded request can proceed.
		_isShowingAd = false;
		switch (result)
		{
		case ShowResult.Finished:
			_gameManager.ShowHintMessage(_hintAmount);
			_gameManager.playerData.Hints += _hintAmount;
			_analytics.LogHintReward(_gameManager.playerData.CurrentLevel, _hintAmount);
			_gameManager.UpdateHintText();
			_gameManager.SaveState();
			break;
		case ShowResult.Skipped:
			_analytics.LogHintRewardSkipped(_gameManager.playerData.CurrentLevel);
			break;
		case ShowResult.Failed:
			_analytics.LogHintRewardMiss(_gameManager.playerData.CurrentLevel);
			break;
		}
	}

	public bool ShowPeriodicAdIdNeeded()
	{
		if (!FLAG_ADS_ENABLED)
		{
			return false;
		}
		string placementId = "video";
		if (_gameManager.playerData.CurrentLevel > 4 && _gameManager.playerData.DidBuy != 1 && _periodicAdTimer.CanShowAd())
		{
			if (Advertisement.IsReady(placementId))
			{
				ShowOptions options = new ShowOptions
				{
					resultCallback = HandlePeriodicAdShowResult
				};
				Advertisement.Show(placementId, options);
				// The timer restarts only when an ad is shown; a miss leaves it expired so the
				// next call tries again.
				_periodicAdTimer.ResetTimer();
				_analytics.LogAdShow(_gameManager.playerData.CurrentLevel, _remoteConfig.GetTimeToFirstAdInSecs(), _remoteConfig.GetAdIntervalInSecs());
				return true;
			}
			_analytics.LogAdMiss(_gameManager.playerData.CurrentLevel, _remoteConfig.GetTimeToFirstAdInSecs(), _remoteConfig.GetAdIntervalInSecs());
		}
		return false;
	}

	private void HandlePeriodicAdShowResult(ShowResult result)
	{
		switch (result)
		{
		case ShowResult.Finished:
			break;
		case ShowResult.Skipped:
			break;
		case ShowResult.Failed:
			break;
		}
	}
}
