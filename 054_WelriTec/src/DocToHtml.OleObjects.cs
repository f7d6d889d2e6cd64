/*
 * Turns a document's OLE objects into data streams and names for output, and builds some small
 * text pieces used while writing fields. GetObjectStream picks the data source: an existing object
 * stream for undefined types that have one, the raw native bytes for the listed Office types, and
 * otherwise a new compound file that BuildEmbeddedPackage copies out of the object's container,
 * with FindClassId supplying the class id when the type is undefined. ResolveStorageKey and
 * ResolveTypeName map a type to a prog id and then through lookup tables that are built on first
 * use and cached in LookupTables; ResolveStorageKey also takes a number from NextSequenceNumber.
 * The remaining methods write XML elements through the shared writer and namespaceMap, size inline
 * pictures, and pass one attribute value on to ResolveFieldName.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;

internal partial class DocumentFieldWriter : IDisposable
{
	#region Methods

	/// <summary>
	/// Get the stream that holds the data of an OLE object
	/// </summary>
	/// <param name="obj">Instance for Ole object</param>
	/// <returns>Ole object Stream</returns>
	private Stream GetObjectStream(DocOleObject obj)
	{
		OleObjectType oleObjectType = obj.OleObjectType;
		// An undefined type is served from its object stream only when one is present; an
		// undefined type without one falls through to the last branch and gets a rebuilt package.
		if (OleObjectType.Undefined == oleObjectType && obj.ObjectStream != null)
		{
			return obj.ObjectStream;
		}
		else if (OleObjectType.Excel_97_2003_Worksheet == oleObjectType
			|| OleObjectType.WordDocument == oleObjectType
			|| OleObjectType.ExcelWorksheet == oleObjectType
			|| OleObjectType.WordMacroDocument == oleObjectType
			|| OleObjectType.ExcelMacroWorksheet == oleObjectType
			|| OleObjectType.VisioDrawing_2013 == oleObjectType
			|| OleObjectType.ExcelBinaryWorksheet == oleObjectType
			|| OleObjectType.ExcelChart == oleObjectType
			|| OleObjectType.PowerPointPresentation == oleObjectType
			|| OleObjectType.PowerPointSlide == oleObjectType
			|| OleObjectType.PowerPointMacroPresentation == oleObjectType
			|| OleObjectType.PowerPointMacroSlide == oleObjectType
			|| OleObjectType.PowerPoint_97_2003_Presentation == oleObjectType
			|| OleObjectType.Word_97_2003_Document == oleObjectType)
		{
			// For these Office document types the native bytes are wrapped directly, and each call
			// returns a new MemoryStream over obj.NativeData.
			return new MemoryStream(obj.NativeData);
		}
		else
		{
			return BuildEmbeddedPackage(obj);
		}
	}

	/// <summary>
	/// Copy the storage of an OLE object into a new compound file
	/// </summary>
	/// <param name="obj">Instance for Ole object</param>
	/// <returns>Stream with the new compound file</returns>
	private Stream BuildEmbeddedPackage(DocOleObject obj)
	{
		// A container that has been read to its end is rewound so BlockLocator can read it from
		// the start; a container left at any other position is used as it is.
		if (obj.Container.Position == obj.Container.Length)
		{
			obj.Container.Position = 0L;
		}
		BlockLocator source = new BlockLocator(obj.Container);
		// The object's storage is opened from the root by its storage name, with a fixed prefix
		// from key 16 put in front.
		IReader storage = source.GetRootStorage().OpenStorage(string.Concat(BookmarkStart.GetString("", 16), obj.OleStorageName));
		BlockLocator package;
		// For a known type, the root entry of the new package (entry 0) gets the class id mapped
		// from the type; for an undefined type, FindClassId looks it up in the source directory,
		// which must happen before source is disposed below.
		if (obj.OleObjectType != OleObjectType.Undefined)
		{
			package = new BlockLocator(string.Concat(BookmarkStart.GetString("", 16), obj.OleStorageName), true);
			package.GetDirectory().GetEntries()[0].SetClassId(OleObjectMapper.GetOleObjectClassId(obj.OleObjectType));
		}
		else
		{
			package = new BlockLocator();
			package.GetDirectory().GetEntries()[0].SetClassId(FindClassId(source, obj));
		}
		// Each name listed in the storage is copied as a stream of the same name into the package
		// root, and both streams are closed after each copy.
		int count = storage.Names().Length;
		for (int i = 0; i < count; i++)
		{
			StorageStream target = package.GetRootStorage().CreateStream(storage.Names()[i]);
			StorageStream stream = storage.OpenStream(storage.Names()[i]);
			stream.CopyTo(target);
			stream.Close();
			stream.Dispose();
			target.Close();
			target.Dispose();
		}
		// The source locator is released after the copy and before the package is saved.
		source.Dispose();
		// The package is saved into a new in-memory stream and then disposed; the returned
		// stream's position is not reset here, so it stays wherever Save left it.
		MemoryStream result = new MemoryStream();
		package.Save(result);
		package.Dispose();
		return result;
	}

	/// <summary>
	/// Get the class id of the storage which contains data for the ole object
	/// </summary>
	/// <param name="cf">Instance for compound file</param>
	/// <param name="obj">Instance for ole object</param>
	/// <returns>Class id of the storage</returns>
	private Guid FindClassId(BlockLocator cf, DocOleObject obj)
	{
		// The class id mapped from the type is the fallback, and it is kept when no directory
		// entry matches.
		Guid guid = OleObjectMapper.GetOleObjectClassId(obj.OleObjectType);
		foreach (ChunkOptions storage in cf.GetDirectory().GetEntries())
		{
			// Entries are compared by their full name against the storage name with the key-17
			// prefix; the first match wins and ends the loop.
			if (storage.GetName() == BookmarkStart.GetString(".", 17) + obj.OleStorageName)
			{
				guid = storage.GetClassId();
				break;
			}
		}
		return guid;
	}

	/// <summary>
	/// Write the namespace entries
	/// </summary>
	private void WriteEntries()
	{
		// Three elements are written in a fixed order, each opened in the namespace looked up from
		// namespaceMap and closed right after its text; the third text starts with SwitchPrefix.
		writer.StartElementInNamespace(BookmarkStart.GetString("", 0), namespaceMap[BookmarkStart.GetString("", 0)]);
		writer.AddText(BookmarkStart.GetString("", 0));
		writer.EndElement();
		writer.StartElementInNamespace(BookmarkStart.GetString("", 0), namespaceMap[BookmarkStart.GetString("", 0)]);
		writer.AddText(BookmarkStart.GetString("", 0));
		writer.EndElement();
		writer.StartElementInNamespace(BookmarkStart.GetString("", 0), namespaceMap[BookmarkStart.GetString("", 0)]);
		writer.AddText(SwitchPrefix + BookmarkStart.GetString("", 0));
		writer.EndElement();
	}

	/// <summary>
	/// Make a numbered storage name for an OLE type
	/// </summary>
	/// <param name="type">OLE type</param>
	/// <returns>Storage name</returns>
	private string ResolveStorageKey(OleObjectType type)
	{
		// The prog id is requested with false as its second argument; a null prog id skips the
		// table and goes to the default name at the end.
		string progId = OleObjectMapper.GetOleObjectProgId(type, false);
		int index;
		if (progId != null)
		{
			// The fourteen-entry table is built once, on first use, and stored in
			// LookupTables.StorageKeyIndex so that later calls reuse it.
			if (LookupTables.StorageKeyIndex == null)
			{
				Dictionary<string, int> table = new Dictionary<string, int>(14);
				table.Add(BookmarkStart.GetString("", 18), 0);
				table.Add(BookmarkStart.GetString("", 18), 1);
				table.Add(BookmarkStart.GetString("", 18), 2);
				table.Add(BookmarkStart.GetString("", 18), 3);
				table.Add(BookmarkStart.GetString("", 18), 4);
				table.Add(BookmarkStart.GetString("", 18), 5);
				table.Add(BookmarkStart.GetString("", 18), 6);
				table.Add(BookmarkStart.GetString("", 18), 7);
				table.Add(BookmarkStart.GetString("", 18), 8);
				table.Add(BookmarkStart.GetString("", 18), 9);
				table.Add(BookmarkStart.GetString("", 18), 10);
				table.Add(BookmarkStart.GetString("", 18), 11);
				table.Add(BookmarkStart.GetString("", 18), 12);
				table.Add(BookmarkStart.GetString("", 18), 13);
				LookupTables.StorageKeyIndex = table;
			}
			// A prog id found in the table selects a case by its index; every case builds the name
			// as prefix, sequence number and suffix, and so does a prog id that is not found.
			if (LookupTables.StorageKeyIndex.TryGetValue(progId, out index))
			{
				switch (index)
				{
					case 0:
					case 1:
						// Every resolved key calls NextSequenceNumber exactly once, so each call
						// uses up one number; for example, if the next number is 3, the name has 3
						// between its prefix and suffix.
						return string.Concat(BookmarkStart.GetString("", 18), NextSequenceNumber().ToString(), BookmarkStart.GetString("", 18));
					case 2:
						return string.Concat(BookmarkStart.GetString("", 18), NextSequenceNumber().ToString(), BookmarkStart.GetString("", 18));
					case 3:
						return string.Concat(BookmarkStart.GetString("", 18), NextSequenceNumber().ToString(), BookmarkStart.GetString("", 18));
					case 4:
						return string.Concat(BookmarkStart.GetString("", 18), NextSequenceNumber().ToString(), BookmarkStart.GetString("", 18));
					case 5:
						return string.Concat(BookmarkStart.GetString("", 18), NextSequenceNumber().ToString(), BookmarkStart.GetString("", 18));
					case 6:
						return string.Concat(BookmarkStart.GetString("", 18), NextSequenceNumber().ToString(), BookmarkStart.GetString("", 18));
					case 7:
						return string.Concat(BookmarkStart.GetString("", 18), NextSequenceNumber().ToString(), BookmarkStart.GetString("", 18));
					case 8:
						return string.Concat(BookmarkStart.GetString("", 18), NextSequenceNumber().ToString(), BookmarkStart.GetString("", 18));
					case 9:
						return string.Concat(BookmarkStart.GetString("", 18), NextSequenceNumber().ToString(), BookmarkStart.GetString("", 18));
					case 10:
						return string.Concat(BookmarkStart.GetString("", 18), NextSequenceNumber().ToString(), BookmarkStart.GetString("", 18));
					case 11:
						return string.Concat(BookmarkStart.GetString("", 18), NextSequenceNumber().ToString(), BookmarkStart.GetString("", 18));
					case 12:
						return string.Concat(BookmarkStart.GetString("", 18), NextSequenceNumber().ToString(), BookmarkStart.GetString("", 18));
					case 13:
						return string.Concat(BookmarkStart.GetString("", 18), NextSequenceNumber().ToString(), BookmarkStart.GetString("", 18));
				}
			}
		}
		return string.Concat(BookmarkStart.GetString("", 18), NextSequenceNumber().ToString(), BookmarkStart.GetString("", 18));
	}

	/// <summary>
	/// Get the type name for an OLE type
	/// </summary>
	/// <param name="type">OLE type</param>
	/// <returns>Type name</returns>
	private string ResolveTypeName(OleObjectType type)
	{
		string progId = OleObjectMapper.GetOleObjectProgId(type, false);
		int index;
		if (progId != null)
		{
			// As with the storage keys, the ten-entry table is built on first use and cached in
			// LookupTables.TypeNameIndex.
			if (LookupTables.TypeNameIndex == null)
			{
				Dictionary<string, int> table = new Dictionary<string, int>(10);
				table.Add(BookmarkStart.GetString("", 1), 0);
				table.Add(BookmarkStart.GetString("", 1), 1);
				table.Add(BookmarkStart.GetString("", 1), 2);
				table.Add(BookmarkStart.GetString("", 1), 3);
				table.Add(BookmarkStart.GetString("", 1), 4);
				table.Add(BookmarkStart.GetString("", 1), 5);
				table.Add(BookmarkStart.GetString("", 1), 6);
				table.Add(BookmarkStart.GetString("", 1), 7);
				table.Add(BookmarkStart.GetString("", 1), 8);
				table.Add(BookmarkStart.GetString("", 1), 9);
				LookupTables.TypeNameIndex = table;
			}
			// A matched prog id returns at once; an unmatched or null prog id falls through to the
			// final return.
			if (LookupTables.TypeNameIndex.TryGetValue(progId, out index))
			{
				return BookmarkStart.GetString("", 1);
			}
		}
		return BookmarkStart.GetString("", 1);
	}

	/// <summary>
	/// Build the size text of a picture
	/// </summary>
	/// <param name="picture">Picture</param>
	/// <returns>Size text</returns>
	private string BuildPictureSize(DocPicture picture)
	{
		// Only inline pictures get their size built here from width and height; any other wrapping
		// style is handed to FormatPicture.
		if (picture.TextWrappingStyle == TextWrappingStyle.Inline)
		{
			string size = string.Empty;
			// The scales are percentages: a width of 200 with a WidthScale of 50 gives 200 * 50 /
			// 100 = 100.
			float value = picture.Width * picture.WidthScale / 100f;
			// The number is turned into text with the current culture's ToString, every occurrence
			// of one fixed piece is replaced, and the text is then wrapped in fixed pieces.
			size = BookmarkStart.GetString("", 14) + value.ToString().Replace(BookmarkStart.GetString("", 14), BookmarkStart.GetString("", 14)) + BookmarkStart.GetString("", 14);
			size += BookmarkStart.GetString("", 14);
			// The height goes through the same scaling and formatting, and its part is appended
			// after the width part.
			value = picture.Height * picture.HeightScale / 100f;
			size = size + BookmarkStart.GetString("", 14) + value.ToString().Replace(BookmarkStart.GetString("", 14), BookmarkStart.GetString("", 14)) + BookmarkStart.GetString("", 14);
			return size;
		}
		return FormatPicture(picture);
	}

	/// <summary>
	/// Obtain the attribute
	/// </summary>
	/// <param name="atts">Xml node</param>
	private void ApplyNodeAttribute(XmlNode atts)
	{
		XmlAttribute xmlAttribute = null;
		XmlNode xmlNode = XmlHelper.SelectSingleNode(atts, BookmarkStart.GetString("", 9));
		// If the node, its selected child or the attribute is missing, the method returns without
		// doing anything.
		if (atts == null)
		{
			return;
		}
		if (xmlNode == null)
		{
			return;
		}
		xmlAttribute = xmlNode.Attributes[BookmarkStart.GetString("", 9)];
		if (xmlAttribute == null)
		{
			return;
		}
		// Only the attribute's value is passed on, and nothing returned by ResolveFieldName is
		// used here.
		ResolveFieldName(xmlAttribute.Value);
	}
	#endregion
}
