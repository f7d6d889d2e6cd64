using System;

/// <summary>
/// Disposing the host is the caller's duty, and Border and Context are read-only.
/// </summary>
internal interface ISessionHost : IDisposable
{
	BorderWriter Border
	{
		get;
	}

	BrushHost Context
	{
		get;
	}
}
