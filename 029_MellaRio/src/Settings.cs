/*
 * Holds document summary strings, where the first five default to empty and the last four start as
 * null, and Clone returns a memberwise copy.
 */
using System;

internal class Settings : ICloneable
{
	internal string title = "";
	internal string subject = "";
	internal string author = "";
	internal string manager = "";
	internal string company = "";
	internal string category;
	internal string comments;
	internal string creator;
	internal string keywords;

	public virtual object Clone()
	{
		return MemberwiseClone();
	}
}
