using System;

namespace ZDay
{
	public static class Time
	{
		public static int Seconds;
		
		public static void Increment() { Seconds++; }
		/// <summary>
		/// Formats the clock within the current day as HH:MM.SS. For example, Seconds = 90061
		/// leaves 3661 into the day, which gives "01:01.01".
		/// </summary>
		public static string Format()
		{
			int DaySeconds = 3600 * 24;
			int Hours = 0;
			int Minutes = 0;
			int MinuteSeconds = 0;
			// Hours first holds the seconds elapsed since the start of the current day, and
			// Minutes the seconds since the start of the hour.
			Math.DivRem(Seconds, DaySeconds, out Hours);
			Math.DivRem(Hours, 3600, out Minutes);
			Math.DivRem(Minutes, 60, out MinuteSeconds);
			Hours = Hours / 3600;
			Minutes = Minutes / 60;
			
			return Convert.ToString(Hours).PadLeft(2, '0') + ":" + Convert.ToString(Minutes).PadLeft(2, '0') + "." + Convert.ToString(MinuteSeconds).PadLeft(2, '0');
		}
		/// <summary>
		/// Days are counted from 1, so seconds 0 to 86399 are day 1.
		/// </summary>
		public static int Days() { return 1 + Seconds/86400; }
	}
}
