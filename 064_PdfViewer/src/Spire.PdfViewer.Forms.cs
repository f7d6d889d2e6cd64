/*
 * Defines an assembly-level attribute, hidden from COM, that stores a tag, a level and an enabled
 * flag given to its constructor and exposes them as read-only properties.
 */
using System;
using System.Runtime.InteropServices;

[AttributeUsage(AttributeTargets.Assembly), ComVisible(false)]
public sealed class BuildInfoAttribute : System.Attribute
{
	// members
	private string tag;
	private bool isEnabled;
	private int level;

	// constructor
	public BuildInfoAttribute(string tag, int level, bool isEnabled)
	{
		this.tag = tag;
		this.level = level;
		this.isEnabled = isEnabled;
	}
	public string Tag
	{
		get {return tag;}
	}

	public bool IsEnabled
	{
		get {return isEnabled;}
	}

	public int Level
	{
		get {return level;}
	}
}
