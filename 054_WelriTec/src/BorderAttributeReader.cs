/*
 * Reads attributes from a stream through its base reader, turning the current value into a
 * BorderStyle and testing whether the current value equals what a fixed string table, built once
 * by the static constructor, holds for the current key.
 */
using System.Collections;
using System.IO;
using WelriTec;
using WelriTec.Documents;

internal class BorderAttributeReader : spr᳦
{
	private static readonly Hashtable defaultValues;

	static BorderAttributeReader()
	{
		int key = 17;
		defaultValues = new Hashtable();
		defaultValues.Add(BookmarkStart.b("", key), BookmarkStart.b("", key));
		defaultValues.Add(BookmarkStart.b("", key), BookmarkStart.b("", key));
		defaultValues.Add(BookmarkStart.b("", key), BookmarkStart.b("", key));
		defaultValues.Add(BookmarkStart.b("", key), BookmarkStart.b("", key));
		defaultValues.Add(BookmarkStart.b("", key), BookmarkStart.b("", key));
		defaultValues.Add(BookmarkStart.b("", key), BookmarkStart.b("", key));
		defaultValues.Add(BookmarkStart.b("", key), BookmarkStart.b("", key));
		defaultValues.Add(BookmarkStart.b("", key), BookmarkStart.b("", key));
		defaultValues.Add(BookmarkStart.b("", key), BookmarkStart.b("", key));
	}

	internal BorderAttributeReader(Stream stream)
		: base(stream)
	{
	}

	protected override BorderStyle ᜀ()
	{
		return xc.ᜁ(ᜪ());
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal override bool ᜁ()
	{
		// A key missing from the Hashtable yields null, so the test is then true only if the
		// compared value is also null.
		return (string)defaultValues[ᜣ()] == ᜡ();
	}
}
