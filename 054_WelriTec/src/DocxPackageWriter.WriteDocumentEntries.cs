/*
 * Writes package entries into a caller-supplied MemoryStream: font-table files taken from a folder
 * tree, a content-type entry for each custom part name, and header and footer entries grouped by
 * type. Two helpers map a part label to a fixed name by testing its prefix. The font-table pass
 * runs only while the hasFontTable flag is set. The custom-part pass shares a static lookup table,
 * LookupTables.ahqw, which is built on first use and kept for later calls.
 */
using System;
using System.Collections.Generic;
using System.IO;

using WelriTec.Formatting;
using WelriTec.Fields;
using WelriTec;
using WelriTec.Documents;

partial class DocxPackageWriter :IDisposable
{

	 /// <summary>
	 /// Builds each entry path from a folder prefix plus the file's label, and each entry name from
	 /// NormalizeName. Nothing is written when the flag is off or FindNode returns null.
	 /// </summary>
	 void WriteDocumentEntries(FolderTree A_0, MemoryStream A_1){

		if ( this.hasFontTable )
		{
			FolderNode node = A_0.FindNode(BookmarkStart.b("", 5));
			if (node != null)
			{
				// Entries are written in the order the Files() dictionary enumerates its values.
				foreach ( ContentPart a1 in node.Files().Values)
				{
					 string a , b;
					 a = ( BookmarkStart.b("", 5) + a1.Label());
					 b = ( NormalizeName(a1.Label()));
					 WriteEscapedEntry(A_1, a, b);
				}
			}
		}
	}

	 /// <summary>
	 /// Prefix tests run in order and the first match returns. When no test matches, the method
	 /// falls through to a final non-empty result. A null argument throws at StartsWith.
	 /// </summary>
	 string NormalizeName(string A_0){

		if (A_0 .StartsWith(BookmarkStart.b("", 18)))
		{
			return BookmarkStart.b("", 18);
		} else		{
			if (A_0 .StartsWith(BookmarkStart.b("", 18)))
			{
				return BookmarkStart.b("", 18);
			} else			{
				if (A_0 .StartsWith(BookmarkStart.b("", 18)))
				{
					return BookmarkStart.b("", 18);
				} else				{
					if (A_0 .StartsWith(BookmarkStart.b("", 18)))
					{
						return BookmarkStart.b("", 18);
					}
				}
			}
		}
		return BookmarkStart.b("", 18);
	}

	 /// <summary>
	 /// Lowercases the label before each prefix test and returns string.Empty when none match, so
	 /// callers must handle an empty result.
	 /// </summary>
	 string NormalizeLowerName(string A_0){

		if (A_0 .ToLower().StartsWith(BookmarkStart.b("", 0)))
		{
			return BookmarkStart.b("", 0);
		} else		{
			if (A_0 .ToLower().StartsWith(BookmarkStart.b("", 0)))
			{
				return BookmarkStart.b("", 0);
			} else			{
				if (A_0 .ToLower().StartsWith(BookmarkStart.b("", 0)))
				{
					return BookmarkStart.b("", 0);
				} else				{
					if (A_0 .ToLower().StartsWith(BookmarkStart.b("", 0)))
					{
						return BookmarkStart.b("", 0);
					} else					{
						if (A_0 .ToLower().StartsWith(BookmarkStart.b("", 0)))
						{
							return BookmarkStart.b("", 0);
						} else						{
							if (A_0 .ToLower().StartsWith(BookmarkStart.b("", 0)))
							{
								return BookmarkStart.b("", 0);
							}
						}
					}
				}
			}
		}
		return (string.Empty);
	}

	 /// <summary>
	 /// Writes one content-type entry per custom part name. The table maps a name to a case index
	 /// from 0 to 12, and names that are not in it are still written by the else branch.
	 /// </summary>
	 void WriteEntryTable(System.IO.MemoryStream A_0){

		foreach ( string a in GetCustomPartNames())
		{
			// Built on the first loop pass only and reused by later calls. If GetCustomPartNames
			// yields nothing, the table stays null.
			if (LookupTables.ahqw == null) { 

				LookupTables.ahqw = new Dictionary<string, int>(13);
				LookupTables.ahqw.Add(BookmarkStart.b("", 15), 0);
				LookupTables.ahqw.Add(BookmarkStart.b("", 15), 1);
				LookupTables.ahqw.Add(BookmarkStart.b("", 15), 2);
				LookupTables.ahqw.Add(BookmarkStart.b("", 15), 3);
				LookupTables.ahqw.Add(BookmarkStart.b("", 15), 4);
				LookupTables.ahqw.Add(BookmarkStart.b("", 15), 5);
				LookupTables.ahqw.Add(BookmarkStart.b("", 15), 6);
				LookupTables.ahqw.Add(BookmarkStart.b("", 15), 7);
				LookupTables.ahqw.Add(BookmarkStart.b("", 15), 8);
				LookupTables.ahqw.Add(BookmarkStart.b("", 15), 9);
				LookupTables.ahqw.Add(BookmarkStart.b("", 15), 10);
				LookupTables.ahqw.Add(BookmarkStart.b("", 15), 11);
				LookupTables.ahqw.Add(BookmarkStart.b("", 15), 12);
			}
			 int d;
			// The null check is needed because Dictionary.TryGetValue throws ArgumentNullException
			// on a null key.
			if (a != null && LookupTables.ahqw.TryGetValue(a, out d))
			{
				switch (d)
				{
					case 0:{
					WriteContentTypeEntry(A_0, BookmarkStart.b("", 15), a);
					break;}
					case 1:{
					WriteContentTypeEntry(A_0, BookmarkStart.b("", 15), a);
					break;}
					case 2:{
					WriteContentTypeEntry(A_0, BookmarkStart.b("", 15), a);
					break;}
					case 3:{
					WriteContentTypeEntry(A_0, BookmarkStart.b("", 15), a);
					break;}
					case 4:{
					WriteContentTypeEntry(A_0, BookmarkStart.b("", 15), a);
					break;}
					case 5:{
					WriteContentTypeEntry(A_0, BookmarkStart.b("", 15), a);
					break;}
					case 6:{
					WriteContentTypeEntry(A_0, BookmarkStart.b("", 15), a);
					break;}
					case 7:{
					WriteContentTypeEntry(A_0, BookmarkStart.b("", 15), a);
					break;}
					case 8:{
					WriteContentTypeEntry(A_0, BookmarkStart.b("", 15), a);
					break;}
					case 9:{
					WriteContentTypeEntry(A_0, BookmarkStart.b("", 15), a);
					break;}
					case 10:{
					WriteContentTypeEntry(A_0, BookmarkStart.b("", 15), a);
					break;}
					case 11:{
					WriteContentTypeEntry(A_0, BookmarkStart.b("", 15), a);
					break;}
					case 12:{
					WriteContentTypeEntry(A_0, BookmarkStart.b("", 15), a);
					break;}
					default:{
					WriteContentTypeEntry(A_0, BookmarkStart.b("", 15), a);
					break;}
				}

			}
			else
			{
			WriteContentTypeEntry(A_0, BookmarkStart.b("", 15), a);
			}
		}

	}

	 void WriteHeaderFooters(System.IO.MemoryStream A_0){
		// The six types are written in this fixed order, with the footer before the header in each
		// pair, so entry order in the stream follows it.
		WriteHeaderFooterKeys(HeaderFooterType.FooterEven, A_0);
		WriteHeaderFooterKeys(HeaderFooterType.HeaderEven, A_0);
		WriteHeaderFooterKeys(HeaderFooterType.FooterFirstPage, A_0);
		WriteHeaderFooterKeys(HeaderFooterType.HeaderFirstPage, A_0);
		WriteHeaderFooterKeys(HeaderFooterType.FooterOdd, A_0);
		WriteHeaderFooterKeys(HeaderFooterType.HeaderOdd, A_0);
	}

	 /// <summary>
	 /// Writes nothing for a type that has no group in GetHeaderFootersByType. Otherwise it writes
	 /// one entry per key in that group.
	 /// </summary>
	 void WriteHeaderFooterKeys(HeaderFooterType A_0, MemoryStream A_1){

		string b , a;
		if (GetHeaderFootersByType().ContainsKey(A_0))
		{
			Dictionary<string, HeaderFooter> c  = GetHeaderFootersByType()[A_0];
			foreach ( string d in c.Keys)
			{
				if (A_0 == HeaderFooterType.HeaderEven ||
					A_0 == HeaderFooterType.HeaderFirstPage ||
					A_0 == HeaderFooterType.HeaderOdd)
				{
					 // Strips a marker from the key and then wraps the key between a prefix and a
					 // suffix to form the entry path.
					 b  = ( BookmarkStart.b("", 8) + d.Replace(BookmarkStart.b("", 8), "") + BookmarkStart.b("", 8));
					 a  = ( BookmarkStart.b("", 8));
				}
				else
				{
					 b  = ( BookmarkStart.b("", 8) + d.Replace(BookmarkStart.b("", 8), "") + BookmarkStart.b("", 8));
					 a  = ( BookmarkStart.b("", 8));
				}
				// The built path goes second and the fixed name third, the same argument order the
				// font-table pass uses.
				WriteEscapedEntry(A_1, b, a);
			}
		}
		return;
	}
}
