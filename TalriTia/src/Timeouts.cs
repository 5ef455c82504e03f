/*
 * Checks whether a given number of seconds or milliseconds has passed since refTime, against a
 * supplied now or DateTime.Now, by comparing raw Ticks. Kind is ignored, so refTime must be on the
 * same local or UTC basis as now.
 */
using System;

namespace TalriTia {
	public static class Timeouts {
		public static bool CheckSec(DateTime refTime, DateTime now, double sec) {
			// Fractional seconds truncate to whole ticks, so 1.5 gives 15,000,000. A refTime later
			// than now gives false for any positive timeout.
			return (now.Ticks - refTime.Ticks) >= (long)(sec * TimeSpan.TicksPerSecond);
		}

		public static bool CheckSec(DateTime refTime, DateTime now, int sec) {
			return (now.Ticks - refTime.Ticks) >= (sec * TimeSpan.TicksPerSecond);
		}

		public static bool CheckSec(DateTime refTime, double sec) {
			return (DateTime.Now.Ticks - refTime.Ticks) >= (long)(sec * TimeSpan.TicksPerSecond);
		}

		public static bool CheckSec(DateTime refTime, int sec) {
			return (DateTime.Now.Ticks - refTime.Ticks) >= (sec * TimeSpan.TicksPerSecond);
		}

		public static bool CheckMs(DateTime refTime, DateTime now, int ms) {
			return (now.Ticks - refTime.Ticks) >= (ms * TimeSpan.TicksPerMillisecond);
		}

		public static bool CheckMs(DateTime refTime, int ms) {
			return (DateTime.Now.Ticks - refTime.Ticks) >= (ms * TimeSpan.TicksPerMillisecond);
		}
	}
}
