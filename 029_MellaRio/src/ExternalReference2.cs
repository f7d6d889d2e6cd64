using System;
using System.Collections;
using System.Linq;
using System.Text;
using MellaRio.Core.Spreadsheet.Collections;

internal class ExternalReference2
{
	private CellValueKind3 kind;
	/// <summary>
	/// CellRecord4 items, each constructed with this reference as owner; FindOrAddPart hands out
	/// 1-based positions into this list.
	/// </summary>
	private ArrayList parts;
	/// <summary>
	/// Stays null until AddSheetName or SetReference runs; a name's index here is also its index
	/// into blocks.
	/// </summary>
	private string[] sheetNames;
	/// <summary>
	/// Created on first GetOrCreateBlock; may hold null slots for sheets that never got a block.
	/// </summary>
	private ArrayList blocks;
	private string address;

	/// <summary>
	/// Leaves kind at its default and sheetNames, blocks and address null; only parts is created.
	/// </summary>
	internal ExternalReference2()
	{
        parts = new ArrayList();
    }
	internal ExternalReference2(CellValueKind3 kind)
	{
		this.kind = kind;
		parts = new ArrayList();
	}
	internal CellValueKind3 Kind()
	{
		return kind;
	}

	internal void Kind(CellValueKind3 value)
	{
		kind = value;
	}
	internal ArrayList Parts()
	{
		return parts;
	}

	internal void Parts(ArrayList value)
	{
		parts = value;
	}
	/// <summary>
	/// Compares each part's auvw() with name after ToUpper on both and returns a 1-based position,
	/// so a match at i = 2 returns 3. With no match a new part is appended and the new Count is
	/// returned, which is that part's 1-based position.
	/// </summary>
	internal int FindOrAddPart(Workbook2 workbook, string name)
	{
        int result = -1;
        bool flag = false;
        int i = 0;
        while (i < this.Parts().Count)
        {
            CellRecord4 part = (CellRecord4)this.Parts()[i];
            bool flag2 = part.auvw().ToUpper() == name.ToUpper();
            if (flag2)
            {
                result = i + 1;
                flag = true;
                break;
            }
            i++;
        }
        bool flag3 = !flag;
        if (flag3)
        {
            CellRecord4 item = new CellRecord4(this);
            this.Parts().Add(item);
            result = this.Parts().Count;
        }
        return result;
    }
	/// <summary>
	/// Grows the array by exactly one slot per call by copying it, so n adds cost O(n²) copies;
	/// duplicate names are not checked and are kept.
	/// </summary>
	internal void AddSheetName(string name)
	{
		bool flag = this.sheetNames == null;
		if (flag)
		{
            sheetNames = new string[1];
            sheetNames[0] = name;
			return;
		}
        string[] array = new string[this.sheetNames.Length + 1];
        for (int i = 0; i < this.sheetNames.Length; i++)
        {
            array[i] = this.sheetNames[i];
        }
        array[array.Length - 1] = name;
        this.sheetNames = array;
    }
	internal string[] SheetNames()
	{
		return sheetNames;
	}

	internal void SheetNames(string[] value)
	{
		sheetNames = value;
	}
	/// <summary>
	/// Matches with string.Compare ignoring case and returns a zero-based index, unlike the 1-based
	/// FindOrAddPart; returns -1 for a null or empty array or no match.
	/// </summary>
	internal int IndexOfSheetName(string name)
	{
		bool flag = this.sheetNames == null;
		int result;
		if (flag)
		{
			result = -1;
		}
		else
		{
			bool flag2 = this.sheetNames.Length == 0;
			if (flag2)
			{
				result = -1;
			}
			else
			{
				int i = 0;
				while (i < this.sheetNames.Length)
				{
					bool flag3 = string.Compare(this.sheetNames[i], name, true) == 0;
					if (flag3)
					{
						result = i;
						return result;
					}
					i++;
				}
				result = -1;
			}
		}
		return result;
	}
	internal ArrayList Blocks()
	{
		return blocks;
	}
	internal void Blocks(ArrayList value)
	{
		blocks = value;
	}
	/// <summary>
	/// Pads blocks with nulls until index is a valid slot, then fills that slot with a new
	/// SortedEntryList if it is empty. Example: Count 1 and index 3 adds three nulls for Count 4. A
	/// negative index reaches the ArrayList indexer and throws ArgumentOutOfRangeException.
	/// </summary>
	internal SortedEntryList GetOrCreateBlock(int index)
	{
		bool flag = this.blocks == null;
		if (flag)
		{
			this.blocks = new ArrayList();
			int num = this.blocks.Count;
			while (num < index + 1)
			{
				this.blocks.Add(null);
				num++;
			}
		}
		else
		{
			bool flag2 = index >= this.blocks.Count;
			if (flag2)
			{
				int num = this.blocks.Count;
				while (num < index + 1)
				{
					this.blocks.Add(null);
					num++;
				}
			}
		}
		SortedEntryList block = (SortedEntryList)this.blocks[index];
		bool flag3 = block == null;
		if (flag3)
		{
            block = new SortedEntryList();
            blocks[index] = block;
        }
		return block;
	}
	/// <summary>
	/// Read-only counterpart of GetOrCreateBlock: returns null when there is no list, when the
	/// index is past the end or when the slot is empty, and never grows the list.
	/// </summary>
	internal SortedEntryList GetBlock(int index)
	{
		bool flag = this.blocks == null;
		SortedEntryList result;
		if (flag)
		{
			result = null;
		}
		else
		{
			bool flag2 = index >= this.blocks.Count;
			if (flag2)
			{
				result = null;
			}
			else
			{
				result = (SortedEntryList)this.blocks[index];
			}
		}
		return result;
	}
	/// <summary>
	/// Uses the position of the first sheet name equal to name after ToUpper, then reads that block
	/// without creating it; null when sheetNames is null or nothing matches.
	/// </summary>
	internal SortedEntryList GetBlockByName(string name)
	{
		name = name.ToUpper();
		bool flag = this.sheetNames == null;
		SortedEntryList result;
		if (flag)
		{
			result = null;
		}
		else
		{
			int num = 0;
			while (num < this.sheetNames.Length)
			{
				bool flag2 = this.sheetNames[num].ToUpper() == name;
				if (flag2)
				{
					result = this.GetBlock(num);
					return result;
				}
				num++;
			}
			result = null;
		}
        return result;
    }
	/// <summary>
	/// Same lookup as GetBlockByName, but goes through GetOrCreateBlock, so a matching name always
	/// yields a block.
	/// </summary>
	internal SortedEntryList FindBlock(string name)
	{
		name = name.ToUpper();
		bool flag = this.sheetNames == null;
		SortedEntryList result;
		if (flag)
		{
			result = null;
		}
		else
		{
			int num = 0;
			while (num < this.sheetNames.Length)
			{
				bool flag2 = this.sheetNames[num].ToUpper() == name;
				if (flag2)
				{
					result = this.GetOrCreateBlock(num);
					return result;
				}
				num++;
			}
			result = null;
		}
		return result;
	}
	internal bool IsLocal
	{
		get
		{
			return kind == CellValueKind3.IsolatedRange;
		}
		set
		{
			kind = CellValueKind3.IsolatedRange;
		}
	}
	internal bool IsRemote
	{
		get
		{
			return kind == CellValueKind3.RelativeRange;
		}
	}
	internal bool IsUnset
	{
		get
		{
			return kind == CellValueKind3.SpecialWord;
		}
	}
	/// <summary>
	/// Copies kind and address. Sheet names are copied into a new array only when other has them,
	/// and otherwise this keeps its own. Parts are appended to the existing list, not swapped in,
	/// each as a new CellRecord4 owned by this and filled by auvq. Blocks are rebuilt as new
	/// SortedEntryList copies with null slots kept, so indexes still match sheetNames.
	/// </summary>
	internal void CopyFrom(ExternalReference2 other)
	{
		this.kind = other.kind;
		this.address = other.address;
		bool flag = other.sheetNames != null;
		if (flag)
		{
            sheetNames = new string[other.sheetNames.Length];
			for (int i = 0; i < other.sheetNames.Length; i++)
			{
                sheetNames[i] = other.sheetNames[i];
            }
        }
		bool flag4 = other.parts != null && other.parts.Count > 0;
		if (flag4)
		{
			for (int k = 0; k < other.parts.Count; k++)
			{
				CellRecord4 source = (CellRecord4)other.parts[k];
				CellRecord4 copy = new CellRecord4(this);
                copy.auvq(source);
                parts.Add(copy);
            }
        }
		bool flag2 = other.blocks != null;
		if (flag2)
		{
			this.blocks = new ArrayList();
			for (int j = 0; j < other.blocks.Count; j++)
			{
				SortedEntryList block = (SortedEntryList)other.blocks[j];
				bool flag3 = block != null;
				if (flag3)
				{
					SortedEntryList item = new SortedEntryList();
					item.CopyFrom(block);
					this.blocks.Add(item);
				}
				else
				{
					this.blocks.Add(null);
				}
			}
		}
    }
	internal string Address
	{
		get
		{
			return address;
		}
		set
		{
			address = value;
		}
	}
	/// <summary>
	/// Gives null for a null or empty address, where QuoteName alone would give "".
	/// </summary>
	internal string GetDisplayAddress()
	{
		bool flag = address == "";
		string result;
		if (flag)
		{
			result = null;
		}
		else
		{
			bool flag2 = address == null;
			if (flag2)
			{
				result = null;
			}
			else
			{
				result = QuoteName(address);
			}
		}
        return result;
    }
	internal string FormatReference(Workbook3 workbook)
	{
		if (address == null || address == "")
		{
			return null;
		}
		string text = address;
		StringBuilder stringBuilder = new StringBuilder();
		char[] array = text.ToCharArray();
		char c = array[0];
		switch (c)
		{
			case '\u0000':
			case '\u0002':
				return "";
			case '\u0001':
				{
					int i = 1;
					while (i < array.Length)
					{
						char c2 = array[i];
						switch (c2)
						{
							// Consumes the following character: a '@' is dropped, any other
							// character is written, and the b(...,14) text follows in both cases.
							case '\u0001':
								{
									bool flag5 = array[i + 1] == '@';
									if (flag5)
									{
										i++;
										stringBuilder.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 14));
									}
									else
									{
										stringBuilder.Append(array[i + 1]);
										i++;
										stringBuilder.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 14));
									}
									break;
								}
							case '\u0002':
								{
									bool flag3 = workbook.acze() != null;
									if (flag3)
									{
										// Writes only the root of the workbook path, as
										// PathUtil.GetPathRoot returns it.
										stringBuilder.Append(PathUtil.GetPathRoot(workbook.acze()));
									}
									else
									{
										stringBuilder.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 14));
									}
									break;
								}
							case '\u0003':
								{
									// The full workbook path is written only when nothing has been
									// output yet.
									bool flag7 = workbook.acze() != null && stringBuilder.Length == 0;
									if (flag7)
									{
										stringBuilder.Append(workbook.acze());
									}
									else
									{
										stringBuilder.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 14));
									}
									break;
								}
							// Writes the workbook path up to and including its last backslash, so
							// "C:\a\b.xls" gives "C:\a\"; the whole path is used when it has no
							// backslash or ends in one.
							case '\u0004':
								{
									bool flag8 = workbook.acze() != null;
									if (flag8)
									{
										int num = workbook.acze().LastIndexOf('\\');
										bool flag9 = num == -1 || num == workbook.acze().Length - 1;
										if (flag9)
										{
											stringBuilder.Append(workbook.acze());
										}
										else
										{
											stringBuilder.Append(workbook.acze().Substring(0, num + 1));
										}
									}
									else
									{
										stringBuilder.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 14));
									}
									break;
								}
							case '\u0005':
								{
									// At the first decoded position this returns the address after
									// skipping the marker's following character, so the rest is
									// never decoded.
									bool flag10 = i == 1;
									if (flag10)
									{
										return address.Substring(i + 2);
									}
									stringBuilder.Append(array[i]);
									break;
								}
							case '\u0006':
								{
									bool flag12 = DateConverter.ashz() != null;
									if (flag12)
									{
										stringBuilder.Append(DateConverter.ashz());
									}
									break;
								}
							case '\u0007':
								{
									bool flag13 = DateConverter.asia() != null;
									if (flag13)
									{
										stringBuilder.Append(DateConverter.asia());
									}
									break;
								}
							case '\b':
								{
									bool flag14 = DateConverter.asib() != null;
									if (flag14)
									{
										stringBuilder.Append(DateConverter.asib());
									}
									break;
								}
							case '\'':
								{
									// A quote writes nothing itself; the b(...,14) text is added
									// only when another character follows and is not a quote.
									bool flag11 = i + 1 < array.Length && array[i + 1] != '\'';
									if (flag11)
									{
										stringBuilder.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 14));
									}
									break;
								}
							default:
								{
									// Only the very first decoded character gets the workbook path
									// placed before it.
									bool flag15 = i == 1 && workbook.acze() != null;
									if (flag15)
									{
										stringBuilder.Append(workbook.acze());
									}
									stringBuilder.Append(array[i]);
									break;
								}
						}
						i++;
					}
					return stringBuilder.ToString();
				}
			default:
				{
					bool flag16 = workbook.acze() != null;
					if (flag16)
					{
						stringBuilder.Append(workbook.acze());
					}
					stringBuilder.Append(text);
					return stringBuilder.ToString();
				}
		}
    }
	internal void SplitAddress(out string name, out string path)
	{
		name = "";
		path = "";
		bool flag = kind == CellValueKind3.DdeLink || kind == CellValueKind3.OleLink;
		if (flag)
		{
			string[] array = address.Split(new char[] { '\u0003' });
			name = array[0];
			path = array[1];
		}
	}
	internal void JoinAddress(string name, string path)
	{
		address = name + '\u0003' + path;
	}
	/// <summary>
	/// Splits like SplitAddress, then puts the b(...,18) text before a path over two characters
	/// long that starts with a drive ("C:") or with two backslashes.
	/// </summary>
	internal void ParseAddress(out string name, out string path)
	{
		path = "";
		name = "";
		bool flag = kind == CellValueKind3.DdeLink || kind == CellValueKind3.OleLink;
		if (flag)
		{
			string[] array = address.Split(new char[] { '\u0003' });
			name = array[0];
			path = array[1];
			bool flag2 = path != null && path.Length > 2;
			if (flag2)
			{
				bool flag3 = path[1] == ':';
				if (flag3)
				{
					path = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 18) + path;
				}
				else
				{
					bool flag4 = path[0] == '\\' && path[1] == '\\';
					if (flag4)
					{
						path = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 18) + path;
					}
				}
			}
		}
	}
	/// <summary>
	/// Removes eight characters each time path starts with the b(...,2) prefix, so repeated
	/// prefixes all go, then stores the joined form.
	/// </summary>
	internal void SetSubAddress(string name, string path)
	{
		while (path.StartsWith(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 2)))
		{
			path = path.Substring(8);
		}
		this.address = name + '\u0003' + path;
	}
	/// <summary>
	/// A null or empty name clears address, and anything else is encoded by EscapeName. The array
	/// is stored as given, not copied, so later changes to it by the caller show through here.
	/// </summary>
	internal void SetReference(string name, string[] sheetNames, EncodingKind encoding)
	{
		bool flag = name == "" || name == null;
		if (flag)
		{
			address = null;
		}
		else
		{
			this.address = ExternalReference2.EscapeName(name, encoding);
		}
		this.sheetNames = sheetNames;
	}
	internal string WorkbookName
	{
		get
		{
			bool flag = kind == CellValueKind3.DdeLink || kind == CellValueKind3.OleLink;
			string result;
			if (flag)
			{
				result = address.Split(new char[] { '\u0003' })[0];
			}
			else
			{
				result = QuoteName(address);
			}
			return result;
		}
    }
	/// <summary>
	/// Picks the text as WorkbookName does, then puts the b(...,2) prefix before a drive or
	/// double-backslash start. That is the same prefix SetSubAddress strips.
	/// </summary>
	internal string SheetName
	{
		get
		{
			bool flag = kind == CellValueKind3.DdeLink || kind == CellValueKind3.OleLink;
			string text;
			if (flag)
			{
				text = address.Split(new char[] { '\u0003' })[0];
			}
			else
			{
				text = QuoteName(address);
			}
			bool flag2 = text != null;
			if (flag2)
			{
				bool flag3 = text.Length > 2;
				if (flag3)
				{
					bool flag4 = text[1] == ':';
					if (flag4)
					{
						text = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 2) + text;
					}
					else
					{
						bool flag5 = text[0] == '\\' && text[1] == '\\';
						if (flag5)
						{
							text = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 2) + text;
						}
					}
				}
			}
			return text;
		}
	}
	/// <summary>
	/// Removes eight characters per leading b(...,10) prefix, then encodes with EncodingKind.None,
	/// so a name without separators is stored unchanged.
	/// </summary>
	internal string Location
	{
		set
		{
			string text = value;
			while (text.StartsWith(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 10)))
			{
				text = text.Substring(8);
			}
			address = ExternalReference2.EscapeName(text, EncodingKind.None);
		}
    }
	internal static string EscapeName(string name, EncodingKind encoding)
	{
		name = name.Replace('/', '\\');
		bool flag0 = encoding == EncodingKind.None && name.IndexOf('\\') == -1;
		if (flag0)
		{
			return name;
		}
		char[] array = name.ToCharArray();
		StringBuilder stringBuilder = new StringBuilder();
		stringBuilder.Append('\u0001');
		int num = 0;
		bool flag = false;
		if (array.Length >= 2)
		{
			bool flag3 = array[0] == '\\';
			if (flag3)
			{
				bool flag4 = array[1] == '\\';
				if (flag4)
				{
					flag = true;
					stringBuilder.Append(ExternalReference2.ToChar(EncodingKind.Volume));
					stringBuilder.Append('@');
					num = 2;
				}
				else
				{
					stringBuilder.Append(ExternalReference2.ToChar(EncodingKind.SameVolume));
					num = 1;
				}
			}
			else
			{
				bool flag2 = array[0] == '.' && array[1] == '.';
				if (flag2)
				{
					stringBuilder.Append(ExternalReference2.ToChar(EncodingKind.UpDirectory));
					num = 3;
				}
				else
				{
					bool flag5 = array[1] == ':';
					if (flag5)
					{
						flag = true;
						stringBuilder.Append(ExternalReference2.ToChar(EncodingKind.Volume));
						stringBuilder.Append(array[0]);
						num = 3;
					}
				}
			}
		}
		if (!flag)
		{
			if (encoding == EncodingKind.StartupDirectory || encoding == EncodingKind.AltStartupDirectory || encoding == EncodingKind.LibraryDirectory)
			{
				bool flag6 = stringBuilder.Length >= 2;
				if (flag6)
				{
					stringBuilder.Insert(1, ExternalReference2.ToChar(encoding));
				}
				else
				{
					stringBuilder.Append(ExternalReference2.ToChar(encoding));
				}
			}
		}
		while (num < array.Length)
		{
			char c = array[num];
			bool flag8 = c == '\\';
			if (flag8)
			{
				stringBuilder.Append(ExternalReference2.ToChar(EncodingKind.DownDirectory));
			}
			else
			{
				stringBuilder.Append(c);
			}
			num++;
		}
		return stringBuilder.ToString();
	}
	internal static string QuoteName(string name)
	{
		bool flag = name == null;
		if (flag)
		{
			return "";
		}
		bool flag2 = name == "";
		if (flag2)
		{
			return "";
		}
		StringBuilder stringBuilder = new StringBuilder();
		char[] array = name.ToCharArray();
		char c = array[0];
		switch (c)
		{
			case '\u0000':
			case '\u0002':
				return "";
			case '\u0001':
				{
					int num = 1;
					while (num < array.Length)
					{
						char c2 = array[num];
						switch (c2)
						{
							case '\u0001':
								{
									bool flag4 = array[num + 1] == '@';
									if (flag4)
									{
										num++;
										stringBuilder.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4));
									}
									else
									{
										stringBuilder.Append(array[num + 1]);
										num++;
										stringBuilder.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4));
									}
									break;
								}
							case '\u0002':
							case '\u0003':
							case '\u0004':
								stringBuilder.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4));
								break;
							case '\u0005':
								num++;
								break;
							case '\u0006':
							case '\u0007':
							case '\b':
								break;
							default:
								stringBuilder.Append(array[num]);
								break;
						}
						num++;
					}
					return stringBuilder.ToString();
				}
			default:
				return name;
		}
    }
	/// <summary>
	/// The enum's numeric value becomes the marker character, so EncodingKind values and the
	/// encoded address characters must stay in step.
	/// </summary>
	internal static char ToChar(EncodingKind encoding)
	{
		return (char)encoding;
	}
}
