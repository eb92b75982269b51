namespace lib.util
{
	/// <summary>
	/// work run by TimerProcess every getInterval() milliseconds (negative: only when requested)
	/// </summary>
	public interface ITimerProcess
	{
		void run();
		int getInterval();
	}
}
