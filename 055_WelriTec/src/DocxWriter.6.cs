/*
 * Builds text fragments for OLE objects and picture sizes, and reads a type code out of XML to
 * pass to WriteTypeCode. The OLE methods get a prog id from OleClassIdMapper and look it up in a
 * table, built on first use and cached in LookupTables, that maps strings to small indices. A
 * switch on that index picks the output. The two XML methods read a node tree or a stream, and
 * they return without writing when the expected element or attribute is absent.
 */
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;

internal partial class DocxWriter : IDisposable
{
	private string FormatOleObject(OleObjectType objectType)
	{
		int seed = 6;
		string progId = OleClassIdMapper.GetProgId(objectType, false);
		int index;
		// A null prog id skips the table and goes straight to the fallback at the end, which also
		// calls NextSequence once.
		if (progId != null)
		{
			// The table is built on the first call and cached for later calls; Dictionary.Add
			// throws ArgumentException if two of the computed keys come out equal.
			if (LookupTables.OleObjectIndex == null)
			{
				Dictionary<string, int> table = new Dictionary<string, int>(14);
				table.Add(BookmarkStart.b("Y", seed), 0);
				table.Add(BookmarkStart.b("Y", seed), 1);
				table.Add(BookmarkStart.b("Y", seed), 2);
				table.Add(BookmarkStart.b("Y", seed), 3);
				table.Add(BookmarkStart.b("Y", seed), 4);
				table.Add(BookmarkStart.b("Y", seed), 5);
				table.Add(BookmarkStart.b("Y", seed), 6);
				table.Add(BookmarkStart.b("Y", seed), 7);
				table.Add(BookmarkStart.b("Y", seed), 8);
				table.Add(BookmarkStart.b("Y", seed), 9);
				table.Add(BookmarkStart.b("Y", seed), 10);
				table.Add(BookmarkStart.b("Y", seed), 11);
				table.Add(BookmarkStart.b("Y", seed), 12);
				table.Add(BookmarkStart.b("Y", seed), 13);
				LookupTables.OleObjectIndex = table;
			}
			// Prog ids not found in the table fall through to the same fallback as a null id.
			if (LookupTables.OleObjectIndex.TryGetValue(progId, out index))
			{
				switch (index)
				{
				// Indices 0 and 1 share a branch; every path in this method calls NextSequence
				// exactly once and places its value between a prefix and a suffix.
				case 0:
				case 1:
					return BookmarkStart.b("Y", seed) + NextSequence() + BookmarkStart.b("Y", seed);
				case 2:
					return BookmarkStart.b("Y", seed) + NextSequence() + BookmarkStart.b("Y", seed);
				case 3:
					return BookmarkStart.b("Y", seed) + NextSequence() + BookmarkStart.b("Y", seed);
				case 4:
					return BookmarkStart.b("Y", seed) + NextSequence() + BookmarkStart.b("Y", seed);
				case 5:
					return BookmarkStart.b("Y", seed) + NextSequence() + BookmarkStart.b("Y", seed);
				case 6:
					return BookmarkStart.b("Y", seed) + NextSequence() + BookmarkStart.b("Y", seed);
				case 7:
					return BookmarkStart.b("Y", seed) + NextSequence() + BookmarkStart.b("Y", seed);
				case 8:
					return BookmarkStart.b("Y", seed) + NextSequence() + BookmarkStart.b("Y", seed);
				case 9:
					return BookmarkStart.b("Y", seed) + NextSequence() + BookmarkStart.b("Y", seed);
				case 10:
					return BookmarkStart.b("Y", seed) + NextSequence() + BookmarkStart.b("Y", seed);
				case 11:
					return BookmarkStart.b("Y", seed) + NextSequence() + BookmarkStart.b("Y", seed);
				case 12:
					return BookmarkStart.b("Y", seed) + NextSequence() + BookmarkStart.b("Y", seed);
				case 13:
					return BookmarkStart.b("Y", seed) + NextSequence() + BookmarkStart.b("Y", seed);
				}
			}
		}
		return BookmarkStart.b("Y", seed) + NextSequence() + BookmarkStart.b("Y", seed);
	}

	private string GetOleProgId(OleObjectType objectType)
	{
		int seed = 7;
		string progId = OleClassIdMapper.GetProgId(objectType, false);
		int index;
		if (progId != null)
		{
			// This is a separate ten-key table, cached in its own LookupTables field on first use.
			if (LookupTables.OleProgIdIndex == null)
			{
				Dictionary<string, int> table = new Dictionary<string, int>(10);
				table.Add(BookmarkStart.b("Y", seed), 0);
				table.Add(BookmarkStart.b("Y", seed), 1);
				table.Add(BookmarkStart.b("Y", seed), 2);
				table.Add(BookmarkStart.b("Y", seed), 3);
				table.Add(BookmarkStart.b("Y", seed), 4);
				table.Add(BookmarkStart.b("Y", seed), 5);
				table.Add(BookmarkStart.b("Y", seed), 6);
				table.Add(BookmarkStart.b("Y", seed), 7);
				table.Add(BookmarkStart.b("Y", seed), 8);
				table.Add(BookmarkStart.b("Y", seed), 9);
				LookupTables.OleProgIdIndex = table;
			}
			if (LookupTables.OleProgIdIndex.TryGetValue(progId, out index))
			{
				// All ten indices share one branch, and it returns the same BookmarkStart.b call
				// with this method's seed as the fallback below.
				switch (index)
				{
				case 0:
				case 1:
				case 2:
				case 3:
				case 4:
				case 5:
				case 6:
				case 7:
				case 8:
				case 9:
					return BookmarkStart.b("Y", seed);
				}
			}
		}
		return BookmarkStart.b("Y", seed);
	}

	private string FormatPictureSize(DocPicture picture)
	{
		int seed = 18;
		string result = string.Empty;
		// The scaled size is the raw size times a percentage: a width of 200 at WidthScale 50
		// gives 200 * 50 / 100 = 100.
		float size = picture.Width * picture.WidthScale / 100f;
		// float.ToString() follows the current culture, and the Replace call rewrites part of that
		// text before fixed text wraps it.
		result = BookmarkStart.b("Y", seed) + size.ToString().Replace(BookmarkStart.b("Y", seed), BookmarkStart.b("Y", seed)) + BookmarkStart.b("Y", seed);
		result += BookmarkStart.b("Y", seed);
		// The height is scaled the same way and appended after the width part and the separator.
		size = picture.Height * picture.HeightScale / 100f;
		result = result + BookmarkStart.b("Y", seed) + size.ToString().Replace(BookmarkStart.b("Y", seed), BookmarkStart.b("Y", seed)) + BookmarkStart.b("Y", seed);
		return result;
	}

	private void ProcessNodeAttribute(XmlNode node)
	{
		int seed = 1;
		XmlNode child = XmlNodeLookup.FindChild(node, BookmarkStart.b("Y", seed));
		if (node == null)
		{
			return;
		}
		XmlAttribute attribute = child.Attributes[BookmarkStart.b("Y", seed)];
		// A missing attribute ends the method without writing a type code.
		if (attribute == null)
		{
			return;
		}
		WriteTypeCode(attribute.Value);
	}

	private void ProcessXmlStream(Stream stream)
	{
		int seed = 0;
		XmlReader reader = XmlReaderFactory.CreateReader(stream);
		// ReadToFollowing moves to the first element with this local name and namespace; if there
		// is none, the reader ends at end of input, and the LocalName check below returns.
		reader.ReadToFollowing(BookmarkStart.b("Y", seed), BookmarkStart.b("Y", seed));
		if (reader.LocalName != BookmarkStart.b("Y", seed))
		{
			return;
		}
		string value = reader.GetAttribute(BookmarkStart.b("Y", seed));
		if (value == null)
		{
			return;
		}
		// The matched element is consumed with ReadOuterXml before the type code is written.
		reader.ReadOuterXml();
		WriteTypeCode(value);
	}
}
