using UnityEngine;

/// <summary>
/// Helper class to track how much time the player spend in the level
/// it uses Unity time as wall clock (obviously)
/// </summary>
public class TimeTracker
{
	/// <summary>
	/// Start and Pause are idempotent: a second Start does not reset the segment start, and Pause
	/// only adds time while a segment is open.
	/// </summary>
	private bool _hasStarted;
	private float _counter_secs;
	private float _last_start_secs;
	private GameManager _gameManager;

	public TimeTracker( GameManager gameManager )
	{
		_gameManager = gameManager;
	}

	public void Start()
	{
		if( !_hasStarted )
		{
			_hasStarted = true;
			_last_start_secs = Time.realtimeSinceStartup;
		}
	}

	public void Pause()
	{
		if( _hasStarted )
		{
			_counter_secs += Time.realtimeSinceStartup - _last_start_secs;
			_hasStarted = false;
		}
	}

	public void SaveAndReset()
	{
		// Adds the running segment too, so saving while started still counts time up to now before
		// everything is cleared.
		_gameManager.playerData.Time += GetTotalTimeTracked();
		_counter_secs = 0;
		_last_start_secs = -1;
		_hasStarted = false;
	}

	/// <summary>
	/// Example: 12 s banked plus a segment open for 3 s returns 15 s, without closing that segment.
	/// </summary>
	public float GetTotalTimeTracked()
	{
		float timeBuffer = _counter_secs;

		if( _hasStarted )
		{
			timeBuffer += Time.realtimeSinceStartup - _last_start_secs;
		}

		return timeBuffer;
	}
}
