/*
 * Gives each thread its own lazily created registry. The first GetInstance call on a thread also
 * resets that thread's three lists and its text, and Clear empties only the instance's entries.
 */
using System;
using System.Collections;


using System.Runtime.CompilerServices;

 class ThreadLocalRegistry
{
	[ThreadStatic] private static string s_text;
	[ThreadStatic] private static ArrayList s_listC;
	[ThreadStatic] private static ArrayList s_listB;
	[ThreadStatic] private static ArrayList s_listA;
	private ArrayList entries = new ArrayList();
	[ThreadStatic] private static ThreadLocalRegistry instance;
	[SpecialName]
	public static ThreadLocalRegistry GetInstance()
	{
		if (instance == null)
		{
			instance = new ThreadLocalRegistry();
			s_listA = new ArrayList();
			s_listB = new ArrayList();
			s_listC = new ArrayList();
			s_text = string.Empty;
		}
		return instance;
	}
	
    public void Clear() { entries.Clear(); }
}
