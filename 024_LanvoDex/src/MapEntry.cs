/*
 * Holds a text value and an integer revision, taken either from one space-separated string or from
 * two arguments, and derives integer parts from the text on each read.
 */
using System;
using LanvoDex.Actions;

internal class MapEntry
{
	private string text;

	private int revision;

	public MapEntry(string entry)
	{
		// "a 3" passes, but a doubled space or a third token fails the two-piece check.
		string[] array = entry.Split(new char[1] { ' ' });
		if (array.Length != 2)
		{
			throw new ArgumentException(string.Format(PdfNamedAction.b("", 14), entry));
		}
		Text = array[0];
		Revision = int.Parse(array[1]);
	}

	public MapEntry(string text, int revision)
	{
		Text = text;
		// Rejects text whose first derived part is zero before the revision is stored.
		if (MajorPart == 0)
		{
			throw new ArgumentException(PdfNamedAction.b("", 14));
		}
		Revision = revision;
	}

	public string Text
	{
		get
		{
			return text;
		}
		private set
		{
			text = value;
		}
	}

	public int Revision
	{
		get
		{
			return revision;
		}
		private set
		{
			revision = value;
		}
	}

	public bool IsMultiPart
	{
		get
		{
			return VersionParts.Length > 1;
		}
	}

	public int MajorPart
	{
		get
		{
			return VersionParts[0];
		}
	}

	public int[] VersionParts
	{
		get
		{
			// Recomputed on every read, including each use by MajorPart and IsMultiPart.
			return ResourceIndex.LookupCodes(Text);
		}
	}
}
