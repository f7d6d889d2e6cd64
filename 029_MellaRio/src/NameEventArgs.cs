/*
 * Carries a single name for an event, set either at construction or later.
 */
using System;

internal class NameEventArgs : System.EventArgs 
{
	public NameEventArgs (string theName)
	{
		name = theName;
	}

	public NameEventArgs ()
	{
	}

	string name;

	public string Name 
	{
		get
		{
			return name;
		}
		set
		{
			name = value;
		}
	}
}
