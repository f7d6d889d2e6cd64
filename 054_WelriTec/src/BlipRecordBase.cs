/*
 * Holds nine values that arrive as a sequence of named fields. Each call to TryReadFields takes
 * one field name from the reader, maps it to an index through a shared name table and stores the
 * value that follows in the matching field. Callers repeat the call until it returns false, then
 * read the results through the read-only properties.
 */
using System;
using System.Collections.Generic;

internal abstract class BlipRecordBase
{
	#region Members

	private int ordinal;
	private int flags;
	private int offsetX;
	private int offsetY;
	private int sizeHint;
	private string nameText;
	private string pathText;
	private string typeText;
	private byte[] payload;

	#endregion

	#region Methods protected

	/// <summary>
	/// Reads the value of the next named field.
	/// </summary>
	protected bool TryReadFields(spr᳦ reader)
	{
		string name = null;
		int type;

		// A null name means no field remains, so the method returns false and stores nothing.
		if ((name = reader.ᜭ()) == null)
			return false;

		// The nine-entry table is built once, on first use, and kept in a static that every
		// instance shares; later calls reuse it.
		if (KeywordTables.TokenTable037 == null)
		{
			Dictionary<string, int> table = new Dictionary<string, int>(9);
			table.Add(WelriTec.BookmarkStart.b("", 9), 0);
			table.Add(WelriTec.BookmarkStart.b("", 9), 1);
			table.Add(WelriTec.BookmarkStart.b("", 9), 2);
			table.Add(WelriTec.BookmarkStart.b("", 9), 3);
			table.Add(WelriTec.BookmarkStart.b("", 9), 4);
			table.Add(WelriTec.BookmarkStart.b("", 9), 5);
			table.Add(WelriTec.BookmarkStart.b("", 9), 6);
			table.Add(WelriTec.BookmarkStart.b("", 9), 7);
			table.Add(WelriTec.BookmarkStart.b("", 9), 8);
			KeywordTables.TokenTable037 = table;
		}

		// An unknown field name also ends reading with false, the same result as a missing name.
		if (!KeywordTables.TokenTable037.TryGetValue(name, out type))
			return false;

		switch (type)
		{
			case 0:
				ordinal = reader.ᜩ();
				break;
			case 1:
				flags = reader.ᜩ();
				break;
			case 2:
				offsetX = reader.ᜩ();
				break;
			case 3:
				offsetY = reader.ᜩ();
				break;
			case 4:
				nameText = reader.ᜪ();
				break;
			case 5:
				pathText = reader.ᜪ();
				break;
			case 6:
				typeText = reader.ᜪ();
				break;
			case 7:
				// The payload arrives as Base64 text, and malformed text makes
				// Convert.FromBase64String throw FormatException.
				payload = Convert.FromBase64String(reader.ᜪ());
				break;
			case 8:
				sizeHint = reader.ᜩ();
				break;
			default:
				return false;
		}
		return true;
	}

	#endregion

	#region Properties internal

	internal int Ordinal
	{
		get { return ordinal; }
	}

	internal int Flags
	{
		get { return flags; }
	}

	internal int OffsetX
	{
		get { return offsetX; }
	}

	internal int OffsetY
	{
		get { return offsetY; }
	}

	internal int SizeHint
	{
		get { return sizeHint; }
	}

	internal string NameText
	{
		get { return nameText; }
	}

	internal string PathText
	{
		get { return pathText; }
	}

	internal string TypeText
	{
		get { return typeText; }
	}

	internal byte[] Payload
	{
		get { return payload; }
	}

	#endregion
}
