/*
 * Throttles an action by elapsed time: Check returns IsActive and restarts the timer once at least
 * the wait in milliseconds has passed since the last Process call, and returns false otherwise.
 */
using System;

namespace Assets.Game
{
	public class CheckWait 
	{		
		private DateTime _prevTime;
		private int _waitMs;
		public bool IsActive;

		public CheckWait(int waitMs):this(waitMs, true)
		{
			
		}
		
		public CheckWait(int waitMs, bool isActive)
		{
			_waitMs = waitMs;
			IsActive = isActive;
		}

		public void Process()
		{
			Process(DateTime.Now);
		}
		
		public void Process(DateTime now)
		{
			_prevTime = now;
		}

		public Boolean Check()
		{
			return Check(DateTime.Now);
		}
		
		public Boolean Check(DateTime now)
		{
			// Before any Process call the stored time is DateTime.MinValue, so the first Check
			// passes at once.
			if ((now - _prevTime).TotalMilliseconds >= _waitMs)
			{
				Process(now);				
				return IsActive;
			}
			return false;
		}
	}
}
