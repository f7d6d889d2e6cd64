using System;

/// <summary>
/// Disposing the host is the caller's duty, and Writer and Context are read-only.
/// </summary>
internal interface ISessionHost : IDisposable
{
	BorderWriter Writer
	{
		get;
	}

	BrushHost Context
	{
		get;
	}
}
