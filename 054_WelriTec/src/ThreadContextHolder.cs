/*
 * Keeps one ThreadContext per thread, lazily creating a DefaultThreadContext on first read unless
 * SetInstance, which rejects null, supplied one.
 */
using WelriTec;
using System;

internal class ThreadContextHolder
	{
		[ThreadStatic]
		private static ThreadContext instance;

		internal static ThreadContext GetInstance()
		{
			if (instance == null)
			{
				instance = new DefaultThreadContext();
			}
			return instance;
		}

		internal static void SetInstance(ThreadContext context)
		{
			if (context != null)
			{
				instance = context;
			}
			else
			{
				throw new ArgumentNullException(BookmarkStart.b("", 5));
			}
		}
	}
