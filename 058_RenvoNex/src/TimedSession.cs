using System;

/// <summary>
/// Adds nothing to AbstractTask; all arguments go to the base constructor.
/// </summary>
internal partial class TimedSession : AbstractTask
{
	/// <summary>
	/// Constructor
	/// </summary>
	internal TimedSession(CacheEntry entry, TimeSpan timeout, bool loginTask)
		: base(entry, timeout, loginTask)
	{
	}
}
