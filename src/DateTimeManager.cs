using System;

// Simple class to use in order to track the time when the app is responsive and when it is not.
public class DateTimeManager
{
	public DateTime timeOfPause;
	public DateTime timeOfReturn;
	
	public DateTimeManager()
	{
		// Both stamps start at construction time so neither is ever default before the first
		// pause.
		timeOfPause = timeOfReturn = DateTime.Now;
	}

	public DateTime RecordTimeOfPause()
	{
		return this.timeOfPause = DateTime.Now;
	}

	public DateTime RecordTimeOfReturn()
	{
		return this.timeOfReturn = DateTime.Now;
	}
}
