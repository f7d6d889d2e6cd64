/*
 * Assembly-level attribute, hidden from COM, that keeps a text value, an integer priority and an
 * enabled flag given to its constructor and exposes them read-only.
 */
using System;

[AttributeUsage( System.AttributeTargets.Assembly )]
[System.Runtime.InteropServices.ComVisible( false )]
public sealed class SettingAttribute : System.Attribute
{
	private string slEncodedKey;
	private bool blKeyOwner;
	private int iKeyOwner;

	public SettingAttribute( string text, int priority, bool enabled )
	{
		slEncodedKey = text;
		iKeyOwner = priority;
		blKeyOwner = enabled;
	}
	
	public string Text
	{
		get{ return slEncodedKey; }
	}
	
	public bool Enabled
	{
		get{ return blKeyOwner; }
	}

	public int Priority
	{
		get{ return iKeyOwner; }
	}
}
