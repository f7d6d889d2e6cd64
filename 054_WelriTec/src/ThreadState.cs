/*
 * Gives each thread its own lazily created ThreadState, allocating three per-thread lists and a
 * string alongside it.
 */
using System;
using System.Collections;

internal class ThreadState
{
	private ArrayList entries = new ArrayList();

	[ThreadStatic]
	private static ThreadState instance = null;
	[ThreadStatic]
	private static ArrayList firstList;
	[ThreadStatic]
	private static ArrayList secondList;
	[ThreadStatic]
	private static ArrayList thirdList;
	[ThreadStatic]
	private static string text;

	public static ThreadState GetInstance()
	{
		// On a thread that never calls this, the lists and text stay null.
		if(instance == null)
		{
			instance = new ThreadState();
			firstList = new ArrayList();
			secondList = new ArrayList();
			thirdList = new ArrayList();
			text = string.Empty;
		}
		return instance;
	}

	public ThreadState()
	{
	}
	public void ClearEntries()
	{
		// Empties only this instance's entries, leaving the thread-static lists untouched.
		entries.Clear(); 
	}
}
