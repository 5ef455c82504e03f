namespace CsWolPing
{
	/// <summary>
	/// Log levels: a message is written when its level is not above the log's level.
	/// </summary>
	public enum LogTypes : uint { Always = 0, Certain = 1 }
}
