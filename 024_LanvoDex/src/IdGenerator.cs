/*
 * Static helper that returns a new random Guid on every call and ignores its arguments.
 */
using System;

internal class IdGenerator
{
	private IdGenerator()
	{
	}

	public static Guid CreateGuid(params object[] objs)
	{
		return Guid.NewGuid();
	}
}
