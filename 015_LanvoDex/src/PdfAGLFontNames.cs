/*
 * Loads an embedded glyph list once, in the static constructor, and indexes its entries three
 * ways: by glyph name, by first code point and by full hex sequence. The static lookup methods
 * read these shared tables, so every instance sees the same data. When several glyphs share a code
 * or a sequence, the table value changes from a single ActionEntry to an ArrayList, and the
 * lookups handle both shapes.
 */
using System;
using System.Collections;
using System.Reflection;
using System.IO;

internal class PdfAGLFontNames : IDisposable
{
	static PdfAGLFontNames()
	{
		//|- Create hash tables -|

		s_codesToNames	 = new Hashtable();
		s_namesToCodes	 = new Hashtable();
		s_sequencesTable = new Hashtable();

		s_instance = new PdfAGLFontNames();

		//|- Read file and fill hash tables -|

		//- Get stream for reading data from file -//

		String fileName = typeof(PdfName).Namespace + ".zapfdingbats.txt";
		// The resource name is built from PdfName's namespace, so the file must be embedded under
		// that prefix.
		Assembly asm = Assembly.GetExecutingAssembly();
		Stream stream = asm.GetManifestResourceStream(fileName);
		
		try
		{	
			using (StreamReader reader = new StreamReader(stream))
			{
				//- Read glyphs description and fill hash tables with this data -//

				ActionEntry newGlyph;
				object currObjInCodesTable;
				object currObjInNamesTable;
				ArrayList newList;

				while (!reader.EndOfStream)
				{
					newGlyph = new ActionEntry(reader.ReadLine());
					// Hashtable.Add throws on a repeated name, which makes the type initializer
					// fail, so each name in the resource must be unique.
					s_namesToCodes.Add(newGlyph.Name(), newGlyph);

					if(!s_codesToNames.ContainsKey(newGlyph.Code()))
					{
						s_codesToNames.Add(newGlyph.Code(), newGlyph);
					}
					else
					{
						currObjInCodesTable = s_codesToNames[newGlyph.Code()];
						// On the first duplicate, the stored entry is replaced by a list that
						// holds it, and later matches are appended to that list.
						if(currObjInCodesTable is ActionEntry)
						{
							newList = new ArrayList();
							newList.Add(currObjInCodesTable);
							s_codesToNames[newGlyph.Code()] = newList;
						}
						((IList)s_codesToNames[newGlyph.Code()]).Add(newGlyph);
					}

					//-Create glyphs list for each Unicode character sequence-//

					if(!s_sequencesTable.ContainsKey(newGlyph.Value()))
					{
						s_sequencesTable.Add(newGlyph.Value(), newGlyph);
					}
					else
					{
						currObjInNamesTable = s_sequencesTable[newGlyph.Value()];
						if(currObjInNamesTable is ActionEntry)
						{
							newList = new ArrayList();
							newList.Add(currObjInNamesTable);
							s_sequencesTable[newGlyph.Value()] = newList;
						}
						((IList)s_sequencesTable[newGlyph.Value()]).Add(newGlyph);
					}
				}
			}
		}
		finally
		{
			//- Finish work with stream -//

			if(stream != null)
			{
				stream.Close();
			}
		}
	}

	public PdfAGLFontNames()
	{
	}

	//|-Public interface-|

	//-- Class Instance

	public static PdfAGLFontNames Instance()
	{
	    return s_instance;
	}

	public static int[] GetCodes(String name)
	{
		if(s_namesToCodes.ContainsKey(name))
		{
			// Unknown names give {0} rather than an empty array, so a caller that reads element
			// zero gets 0 for them.
			return ((ActionEntry)s_namesToCodes[name]).Codes();
		}
		else
		{
			return new int[]{0};
		}
	}

	public static int GetFirstCode(int index, ActionCodeMap encoding)
	{
		return GetCodes(encoding.GetName(index))[0];
	}

	public static int ResolveCode(Char ch, ActionCodeMap encoding)
	{
		string[] names = PdfAGLFontNames.NamesByCode((int)ch);

		if(names.Length == 0)
			return 0;

		int code = 0;
		// Names are tried in resource order. The first non-negative code from the encoding wins;
		// if none is found, the last name's result is returned.
		for(int i = 0; i < names.Length; i++)
		{
			code = encoding.GetCode(names[i]);
			if(code >= 0)
				break;
		}
		return code;
	}

	public static string[] NamesByCode(int index)
	{
		if(!s_codesToNames.ContainsKey(index))
		{
			return new String[0];
		}

		object entries = s_codesToNames[index];
		if(!(entries is IList))
		{
			return new String[]{((ActionEntry)entries).Name()};
		}

		IList list = (IList)entries;
		string[] names = new string[list.Count];
		for(int i = 0; i < list.Count; i++)
		{
			names[i] = ((ActionEntry)list[i]).Name();
		}
		return names;
	}

	public static string[] NamesByValue(String value)
	{
		if(!s_sequencesTable.ContainsKey(value))
		{
			return new String[0];
		}

		object entries = s_sequencesTable[value];
		if(!(entries is IList))
		{
			return new String[]{((ActionEntry)entries).Name()};
		}

		IList list = (IList)entries;
		string[] names = new string[list.Count];
		for(int i = 0; i < list.Count; i++)
		{
			names[i] = ((ActionEntry)list[i]).Name();
		}
		return names;
	}

	#region [-----IDisposable-----]

	/// <summary>
	/// The tables are static, so disposing or finalizing any instance, including one made with the
	/// public constructor, empties them for all callers.
	/// </summary>
	public void Dispose()
	{
		s_codesToNames.Clear();
		s_namesToCodes.Clear();
		s_sequencesTable.Clear();
	}

	#endregion

	//|-Overrides-|

	~PdfAGLFontNames()
	{
		this.Dispose();
	}

	#region [-----Private Instance Memebers-----]

	private static readonly Hashtable s_namesToCodes;
	private static readonly Hashtable s_codesToNames;
	private static readonly Hashtable s_sequencesTable;

	private static readonly PdfAGLFontNames s_instance;

	#endregion
}
