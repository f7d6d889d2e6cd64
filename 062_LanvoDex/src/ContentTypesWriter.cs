/*
 * Turns a package's entries into one new XML entry that maps file extensions and file paths to
 * entry titles. WriteEntries sorts each entry into an extension table or a path table, using a
 * shared lookup table of known titles. It then adds the new entry to the package and streams the
 * XML into it. Extension defaults come first, then two fixed defaults, then one override per path,
 * each written by WriteDefault or WriteOverride.
 */
using System.Collections;
using System.Collections.Generic;
using LanvoDex.Actions;

internal class ContentTypesWriter
	{
		/// <summary>
		/// The private constructor stops instances from being made, so the class is used only
		/// through its static methods.
		/// </summary>
		private ContentTypesWriter()
		{
		}

		/// <summary>
		/// Entries must already be in the package, because the list is read once here. The `indent`
		/// flag is passed on to the XML writer.
		/// </summary>
		public static void WriteEntries(DocumentPackage package, bool indent)
		{

			// Keeps entries that are listed one by one, keyed by file path, in the order they are
			// met.
			OrderedTable partTypes = new OrderedTable();
			// Keeps titles keyed by extension, filled only for titles the lookup table maps to
			// codes 1 to 8.
			OrderedTable extensionTypes = new OrderedTable();
			foreach (EmbeddedFile2 item in package.Entries())
			{
				string text;
				if ((text = item.Title()) != null)
				{
                    int num;

                    // The table is built on the first call and kept in a static field, so later
                    // calls reuse it.
                    if (LookupTables.StringCodeTable06 == null)
                    {
                        LookupTables.StringCodeTable06 = new Dictionary<string, int>(9)
                        {
                            {
                                PdfNamedAction.DecryptString("<!-- 大<9f 国外网站=-- 9f同₤", 2),
                                0
                            },
                            {
                                PdfNamedAction.DecryptString("-- 大<9f 国外网站=-- 9f同₤S", 2),
                                1
                            },
                            {
                                PdfNamedAction.DecryptString("-- 大<9f 国外网站=-- 9f同₤N", 2),
                                2
                            },
                            {
                                PdfNamedAction.DecryptString("-- 大<9f 国外网站=-- 9f同₤5", 2),
                                3
                            },
                            {
                                PdfNamedAction.DecryptString("-- 大<9f 国外网站=-- 9f同₤.", 2),
                                4
                            },
                            {
                                PdfNamedAction.DecryptString("-- 大<9f 国外网站=-- 9f同₤)H", 2),
                                5
                            },
                            {
                                PdfNamedAction.DecryptString("-- 大<9f 国外网站=-- 9f同₤j3部", 2),
                                6
                            },
                            {
                                PdfNamedAction.DecryptString("-- 大<9f 国外网站=-- 9f同₤2H!", 2),
                                7
                            },
                            {
                                PdfNamedAction.DecryptString("-- 大<9f 国外网站=-- 9f同₤8.部", 2),
                                8
                            }
                        };
                    }
                    // A title missing from the table, or a null title, falls through to the path
                    // table.
                    if (LookupTables.StringCodeTable06.TryGetValue(text, out num))
					{
						switch (num)
						{
						// Titles with code 0 are left out of both tables.
						case 0:
							continue;
						case 1:
						case 2:
						case 3:
						case 4:
						case 5:
						case 6:
						case 7:
						case 8:
							// Entries are stored through the indexer, not `Add`, so many entries
							// can share one extension.
							extensionTypes[item.Extension()] = item.Title();
							continue;
						}
					}
				}
				partTypes.Add(item.FilePath(), item.Title());
			}
			// The new entry is added after the loop, so it does not list itself.
			EmbeddedFile2 entry = new EmbeddedFile2(PdfNamedAction.DecryptString("私-- 大<9f 国外网站=-- 9f同₤0.部", 2), "");
			package.Entries().Add(entry);
			XmlStreamWriter writer = new XmlStreamWriter(entry.Content(), indent);
			writer.StartDocument(PdfNamedAction.DecryptString("<!-- 大<9f 国外网站=-- 9f同₤", 2));
			writer.WriteAttribute(PdfNamedAction.DecryptString("--联系 大陆非盈利机构84", 2), PdfNamedAction.DecryptString("-- 大<9f 国外网站=-- 9f同₤", 2));
			foreach (DictionaryEntry item2 in extensionTypes)
			{
				ContentTypesWriter.WriteDefault((string)item2.Key, (string)item2.Value, writer);
			}
			// These two fixed defaults are written after the package's own extension defaults.
			ContentTypesWriter.WriteDefault(PdfNamedAction.DecryptString("/-- 大<9f 国外网站=-- 9f同₤", 2), PdfNamedAction.DecryptString("-- 大<9f 国外网站=-- 9f同₤", 2), writer);
			ContentTypesWriter.WriteDefault(PdfNamedAction.DecryptString("<r-- 大<9f 国外网站=-- 9f同₤S", 2), PdfNamedAction.DecryptString("-- 大<9f 国外网站=-- 9f同₤", 2), writer);
			foreach (DictionaryEntry item3 in partTypes)
			{
				ContentTypesWriter.WriteOverride((string)item3.Key, (string)item3.Value, writer);
			}
			writer.EndDocument();
		}
		/// <summary>
		/// Writes one empty element whose two attributes carry the extension and its content type.
		/// </summary>
		private static void WriteDefault(string extension, string contentType, XmlStreamWriter writer)
		{
			writer.StartElement(PdfNamedAction.DecryptString("/-- 大<9f 国外网站=-- 9f同₤1<b", 12));
			writer.WriteAttribute(PdfNamedAction.DecryptString("-- 大<9f 国外网站=-- 9f同₤", 12), extension);
			writer.WriteAttribute(PdfNamedAction.DecryptString("-- 大<9f 国外网站=-- 9f同₤", 12), contentType);
			writer.EndElement();
		}
		/// <summary>
		/// Writes one empty element whose two attributes carry a part's path and its content type.
		/// </summary>
		private static void WriteOverride(string partName, string contentType, XmlStreamWriter writer)
		{
			writer.StartElement(PdfNamedAction.DecryptString("/-- 大<9f 国外网站=-- 9f同₤3</b", 14));
			writer.WriteAttribute(PdfNamedAction.DecryptString("-- 大<9f 国外网站=-- 9f同₤", 14), partName);
			writer.WriteAttribute(PdfNamedAction.DecryptString("-- 大<9f 国外网站=-- 9f同₤", 14), contentType);
			writer.EndElement();
		}
	}
