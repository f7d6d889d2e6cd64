/*
 * Keeps lazily built lookup tables between names and integer codes, which are filled only when
 * Threshold is exactly 3 and the loaded flag is set. GetCodesByName and GetNamesByCode fill their
 * tables on first use, with names taken from PdfNamedAction.b. GetIndex builds, once, a table
 * keyed by the part before the first '.' of pairs of names from the first table. FindMapping and
 * FindName look up these tables and return defaults when nothing matches. Because this is a
 * struct, each table is kept only by the instance the call was made on, and a copy taken before
 * the first call builds its own.
 */
using LanvoDex.Actions;
using System;
using System.Collections;

internal struct FontNameIndex
{
	public float Threshold;

	public float Ratio;

	public short Flags;

	public short Revision;

	public uint Offset;

	public uint Length;

	public uint Checksum;

	public uint Hash;

	public uint Total;

	/// <summary>
	/// codesByName, namesByCode and index start null, and their getters create them on first
	/// access.
	/// </summary>
	private Hashtable codesByName;

	private Hashtable namesByCode;

	private Hashtable index;

	private bool loaded;

	public bool IsLoaded()
	{
		return loaded;
	}

	public void SetLoaded(bool value)
	{
		loaded = value;
	}

	public Hashtable GetCodesByName()
	{
		int num = 13;
		if (codesByName == null)
		{
			codesByName = new Hashtable();
		}
		// Threshold is compared exactly with 3f, and for any other value the table stays empty.
		// When loaded is false the empty table is returned, and filling is tried again on a later
		// call because the Count check below still sees zero entries.
		if (Threshold == 3f)
		{
			if (!this.IsLoaded())
			{
				return this.codesByName;
			}
			// The 34 entries are added only while the table is empty, so filling happens once.
			// Hashtable.Add throws on a repeated key, so each name returned by PdfNamedAction.b
			// here must differ.
			if (codesByName.Count <= 0)
			{
				codesByName.Add(PdfNamedAction.b("", num), 360);
				codesByName.Add(PdfNamedAction.b("", num), 359);
				codesByName.Add(PdfNamedAction.b("", num), 358);
				codesByName.Add(PdfNamedAction.b("", num), 357);
				codesByName.Add(PdfNamedAction.b("", num), 356);
				codesByName.Add(PdfNamedAction.b("", num), 355);
				codesByName.Add(PdfNamedAction.b("", num), 354);
				codesByName.Add(PdfNamedAction.b("", num), 353);
				codesByName.Add(PdfNamedAction.b("", num), 352);
				codesByName.Add(PdfNamedAction.b("", num), 351);
				codesByName.Add(PdfNamedAction.b("", num), 350);
				codesByName.Add(PdfNamedAction.b("", num), 349);
				codesByName.Add(PdfNamedAction.b("", num), 348);
				codesByName.Add(PdfNamedAction.b("", num), 347);
				codesByName.Add(PdfNamedAction.b("", num), 346);
				codesByName.Add(PdfNamedAction.b("", num), 345);
				codesByName.Add(PdfNamedAction.b("", num), 344);
				codesByName.Add(PdfNamedAction.b("", num), 206);
				codesByName.Add(PdfNamedAction.b("", num), 114);
				codesByName.Add(PdfNamedAction.b("", num), 113);
				codesByName.Add(PdfNamedAction.b("", num), 112);
				codesByName.Add(PdfNamedAction.b("", num), 111);
				codesByName.Add(PdfNamedAction.b("", num), 110);
				codesByName.Add(PdfNamedAction.b("", num), 200);
				codesByName.Add(PdfNamedAction.b("", num), 28);
				codesByName.Add(PdfNamedAction.b("", num), 27);
				codesByName.Add(PdfNamedAction.b("", num), 26);
				codesByName.Add(PdfNamedAction.b("", num), 25);
				codesByName.Add(PdfNamedAction.b("", num), 24);
				codesByName.Add(PdfNamedAction.b("", num), 23);
				codesByName.Add(PdfNamedAction.b("", num), 22);
				codesByName.Add(PdfNamedAction.b("", num), 21);
				codesByName.Add(PdfNamedAction.b("", num), 20);
				codesByName.Add(PdfNamedAction.b("", num), 19);
			}
		}
		return this.codesByName;
	}

	public Hashtable GetNamesByCode()
	{
		int num = 4;
		if (namesByCode == null)
		{
			namesByCode = new Hashtable();
		}
		// Filling needs the same conditions as in GetCodesByName: Threshold exactly 3f, loaded
		// set, and the table still empty.
		if (Threshold == 3f)
		{
			if (this.IsLoaded())
			{
				if (namesByCode.Count <= 0)
				{
					// These 17 codes are the last 17 values of GetCodesByName. Codes 344 to 360
					// have no entry here, so FindName returns string.Empty for them.
					namesByCode.Add(206, PdfNamedAction.b("", num));
					namesByCode.Add(114, PdfNamedAction.b("", num));
					namesByCode.Add(113, PdfNamedAction.b("", num));
					namesByCode.Add(112, PdfNamedAction.b("", num));
					namesByCode.Add(111, PdfNamedAction.b("", num));
					namesByCode.Add(110, PdfNamedAction.b("", num));
					namesByCode.Add(200, PdfNamedAction.b("", num));
					namesByCode.Add(28, PdfNamedAction.b("", num));
					namesByCode.Add(27, PdfNamedAction.b("", num));
					namesByCode.Add(26, PdfNamedAction.b("", num));
					namesByCode.Add(25, PdfNamedAction.b("", num));
					namesByCode.Add(24, PdfNamedAction.b("", num));
					namesByCode.Add(23, PdfNamedAction.b("", num));
					namesByCode.Add(22, PdfNamedAction.b("", num));
					namesByCode.Add(21, PdfNamedAction.b("", num));
					namesByCode.Add(20, PdfNamedAction.b("", num));
					namesByCode.Add(19, PdfNamedAction.b("", num));
				}
			}
		}
		return this.namesByCode;
	}

	/// <summary>
	/// The index is built on the first call and cached even when it is empty. If Threshold isn't 3
	/// or SetLoaded(true) hasn't run yet, it stays empty for good, so SetLoaded(true) must come
	/// before the first GetIndex or FindMapping call.
	/// </summary>
	public Hashtable GetIndex()
	{
		if (this.index == null)
		{
			this.index = this.BuildIndex();
		}
		return this.index;
	}

	/// <summary>
	/// Sorts the names in the default culture-sensitive string order and walks adjacent pairs. The
	/// first pair whose parts before the first '.' match decides the entry for that prefix, and
	/// later names with the same prefix are ignored. An empty table or one with a single name gives
	/// an empty index.
	/// </summary>
	private Hashtable BuildIndex()
	{
		string[] array = new string[this.GetCodesByName().Keys.Count];
		this.GetCodesByName().Keys.CopyTo(array, 0);
		Array.Sort(array);
		Hashtable hashtable = new Hashtable();
		int i = 0;
		// The loop stops one short of the end because each step also reads array[i + 1].
		int num = array.Length - 1;
		while (i < num)
		{
			string text = array[i];
			string text2 = array[i + 1];
			string[] array2 = text.Split(new char[]
			{
				'.'
			});
			string[] array3 = text2.Split(new char[]
			{
				'.'
			});
			if (array2.Length > 0)
			{
				if (array3.Length > 0)
				{
					if (array2[0].Equals(array3[0]))
					{
						if (!hashtable.ContainsKey(array2[0]))
						{
							NameMapping value = default(NameMapping);
							value.afzm = array2[0];
							// Which code goes to afzo depends on whether the pair's first name has
							// a '.'. E.g. with "A" sorted before "A.b", "A" has no dot, so afzn
							// gets the code of "A" and afzo gets the code of "A.b". When the first
							// name has a dot, afzo takes its code instead.
							if (array2.Length > 1)
							{
								value.afzo = (int)this.GetCodesByName()[text];
								value.afzn = (int)this.GetCodesByName()[text2];
							}
							else
							{
								value.afzn = (int)this.GetCodesByName()[text];
								value.afzo = (int)this.GetCodesByName()[text2];
							}
							hashtable.Add(array2[0], value);
						}
					}
				}
			}
			i++;
		}
		return hashtable;
	}

	public NameMapping FindMapping(string name)
	{
		// A missing name yields default(NameMapping), with afzm null and both codes 0.
		if (this.GetIndex() != null && this.GetIndex().ContainsKey(name))
		{
			return (NameMapping)this.GetIndex()[name];
		}
		return default(NameMapping);
	}

	public string FindName(int actionCode)
	{
		// actionCode is boxed for the lookup, and Hashtable matches boxed ints by value.
		if (this.GetNamesByCode() != null && this.GetNamesByCode().ContainsKey(actionCode))
		{
			return (string)this.GetNamesByCode()[actionCode];
		}
		return string.Empty;
	}
}
