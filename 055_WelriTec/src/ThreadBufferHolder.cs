/*
 * Keeps one buffer per thread and creates a default buffer on first use unless one was set.
 */
using System;

internal class ThreadBufferHolder
{
	/// <summary>
	/// Each thread sees only its own value.
	/// </summary>
	[ThreadStatic]
	private static IBuffer current;

	internal static IBuffer GetCurrent()
	{
		if (ThreadBufferHolder.current == null)
		{
			ThreadBufferHolder.current = new DefaultBuffer();
		}
		return ThreadBufferHolder.current;
	}

	internal static void SetCurrent(IBuffer setMe)
	{
		if (setMe == null)
		{
			throw new ArgumentNullException("setMe");
		}
		current = setMe;
	}
}
