using System;
using System.Collections;
using System.Text;

internal partial class Hyperlink3
{
	/// <summary>
	/// Selects which address layout applies and is what IsFileLink, IsUrlLink and IsEmpty test.
	/// </summary>
	private RecordKind2 kind;
	/// <summary>
	/// CellRecord3 items created with this instance as owner; both constructors allocate it.
	/// </summary>
	private ArrayList entries;
	/// <summary>
	/// Null until the first AddSubAddress; element i pairs with details[i].
	/// </summary>
	private string[] subAddresses;
	/// <summary>
	/// Grown lazily and may hold null slots, or be shorter than subAddresses.
	/// </summary>
	private ArrayList details;
	private string address;

	internal Hyperlink3()
	{
		this.entries = new ArrayList();
	}

	internal Hyperlink3(RecordKind2 kind)
	{
		this.kind = kind;
		this.entries = new ArrayList();
	}

	internal RecordKind2 Kind()
	{ return this.kind; }

	internal void Kind(RecordKind2 value)
	{ this.kind = value; }

	internal ArrayList Entries()
	{ return this.entries; }

	internal void Entries(ArrayList value)
	{ this.entries = value; }

	/// <summary>
	/// Returns a 1-based position, matching text case-insensitively by upper-casing both sides; a
	/// match at list index 2 returns 3. With no match a new CellRecord3 is appended and the new
	/// Count is returned, so the result is never below 1.
	/// </summary>
	internal int FindEntryIndex(WorkbookContext context, string text)
	{
		int num = -1;
		bool flag = false;
		int num2 = 0;
		while (num2 < this.Entries().Count)
		{
			CellRecord3 entry = (CellRecord3)this.Entries()[num2];
			if (entry.Text().ToUpper() == text.ToUpper())
			{
				num = num2 + 1;
				flag = true;
				break;
			}
			++num2;
		}
		if (flag)
		{
			return num;
		}
		CellRecord3 created = new CellRecord3(this);
		this.Entries().Add(created);
		return this.Entries().Count;
	}

	/// <summary>
	/// Reallocates and copies the array on every call. Names are not checked for duplicates, and
	/// lookups find the first copy.
	/// </summary>
	internal void AddSubAddress(string name)
	{
		if (this.subAddresses == null)
		{
			this.subAddresses = new string[1];
			this.subAddresses[0] = name;
			return;
		}
		string[] extended = new string[this.subAddresses.Length + 1];
		for (int num = 0; num < this.subAddresses.Length; num++)
		{
			extended[num] = this.subAddresses[num];
		}
		extended[extended.Length - 1] = name;
		this.subAddresses = extended;
	}

	internal string[] SubAddresses()
	{ return this.subAddresses; }

	internal void SubAddresses(string[] value)
	{ this.subAddresses = value; }

	/// <summary>
	/// Ignores case through string.Compare and returns the first matching index, or -1 when the
	/// array is null, empty or lacks the name.
	/// </summary>
	internal int IndexOfSubAddress(string name)
	{
		if (this.subAddresses == null)
		{
			return -1;
		}
		if (this.subAddresses.Length == 0)
		{
			return -1;
		}
		int i = 0;
		while (true)
		{
			if (i >= this.subAddresses.Length)
			{
				return -1;
			}
			if (string.Compare(this.subAddresses[i], name, true) == 0)
			{
				break;
			}
			++i;
		}
		return i;
	}

	internal ArrayList Details()
	{
		return this.details;
	}

	internal void Details(ArrayList value)
	{
		this.details = value;
	}

	/// <summary>
	/// Pads details with nulls up to index + 1 elements, so Count 1 and index 3 adds three nulls;
	/// only then is the slot filled with a new list if it is empty.
	/// </summary>
	internal SortedRecordList2 GetOrCreateDetail(int index)
	{
		if (this.details == null) this.details = new ArrayList();
		for (int i = this.details.Count; i < index + 1; i++)
		{
			this.details.Add(null);
		}
		if (this.details[index] != null) return (SortedRecordList2)this.details[index];
		SortedRecordList2 detail = new SortedRecordList2();
		this.details[index] = detail;
		return detail;
	}

	/// <summary>
	/// Returns null both for an index past the end and for a padded null slot; it never creates a
	/// list.
	/// </summary>
	internal SortedRecordList2 GetDetail(int index)
	{
		if (this.details != null)
		{
			if (index < this.details.Count) return (SortedRecordList2)this.details[index];
			return null;
		}
		return null;
	}

	/// <summary>
	/// The name must be non-null, since it is upper-cased before any other check. It returns null
	/// when the name is not among subAddresses.
	/// </summary>
	internal SortedRecordList2 FindDetail(string name)
	{
		name = name.ToUpper();
		if (this.subAddresses == null) return null;
		int i = 0;
		while (true)
		{
			if (i >= this.subAddresses.Length)
			{
				return null;
			}
			if (this.subAddresses[i].ToUpper() == name)
			{
				break;
			}
			++i;
		}
		return this.GetDetail(i);
	}

	/// <summary>
	/// Unknown names still give null, so a name has to be added with AddSubAddress before its
	/// detail can be created.
	/// </summary>
	internal SortedRecordList2 FindOrCreateDetail(string name)
	{
		name = name.ToUpper();
		if (this.subAddresses == null) return null;
		int i = 0;
		while (true)
		{
			if (i >= this.subAddresses.Length)
			{
				return null;
			}
			if (this.subAddresses[i].ToUpper() == name)
			{
				break;
			}
			++i;
		}
		return this.GetOrCreateDetail(i);
	}

	internal bool IsFileLink()
	{ return this.kind == RecordKind2.SquareAreaBorder; }

	internal void IsFileLink(bool value)
	{ this.kind = RecordKind2.SquareAreaBorder; }

	internal bool IsUrlLink()
	{ return this.kind == RecordKind2.IntersectionAreaBorder; }

	internal bool IsEmpty()
	{ return this.kind == RecordKind2.Border; }

	/// <summary>
	/// When the source has null subAddresses or details, this instance keeps its own values. Null
	/// detail slots are copied as nulls so positions still match the names. Entries are appended
	/// to, not replacing, the existing list, and each copy is owned by this instance.
	/// </summary>
	internal void CopyFrom(Hyperlink3 source)
	{
		this.kind = source.kind;
		this.address = source.address;
		if (source.subAddresses != null)
		{
			this.subAddresses = new string[source.subAddresses.Length];
			for (int num = 0; num < source.subAddresses.Length; num++)
			{
				this.subAddresses[num] = source.subAddresses[num];
			}
		}
		if (source.details != null)
		{
			this.details = new ArrayList();
			for (int num2 = 0; num2 < source.details.Count; num2++)
			{
				SortedRecordList2 detail = (SortedRecordList2)source.details[num2];
				if (detail == null)
				{
					this.details.Add(null);
				}
				else
				{
					SortedRecordList2 copy = new SortedRecordList2();
					copy.CopyFrom(detail);
					this.details.Add(copy);
				}
			}
		}
		if (source.entries != null && source.entries.Count > 0)
		{
			for (int num3 = 0; num3 < source.entries.Count; num3++)
			{
				CellRecord3 entry = (CellRecord3)source.entries[num3];
				CellRecord3 copy = new CellRecord3(this);
				copy.CopyFrom(entry);
				this.entries.Add(copy);
			}
		}
	}

	internal string Address()
	{ return this.address; }

	internal void Address(string value)
	{ this.address = value; }

	/// <summary>
	/// Gives null for a null or empty address, otherwise the QuoteAddress form.
	/// </summary>
	internal string GetDisplayAddress()
	{
		if (this.address != null)
		{
			if (this.address == "")
			{
				return null;
			}
			return QuoteAddress(this.address);
		}
		return null;
	}

	internal string FormatAddress(Workbook2 workbook)
	{
		if (this.address == null || this.address == "")
		{
			return null;
		}
		string text = this.address;
		StringBuilder stringBuilder = new StringBuilder();
		char[] array = text.ToCharArray();
		int num;
		switch (array[0])
		{
			case '\u0000':
			case '\u0002':
				return "";
			case '\u0001':
				num = 1;
				break;
			default:
				if (workbook.Directory != null)
				{
					stringBuilder.Append(workbook.Directory);
				}
				stringBuilder.Append(text);
				return stringBuilder.ToString();
		}
		while (num < array.Length)
		{
			char c = array[num];
			switch (c)
			{
				case '\u0001':
					// Consumes two characters. With '@' it writes one backslash; otherwise it
					// writes the next character and then a backslash.
					if (array[num + 1] != '@')
					{
						stringBuilder.Append(array[num + 1]);
						num++;
						stringBuilder.Append(new string('\\', 1));
					}
					else
					{
						num++;
						stringBuilder.Append(new string('\\', 1));
					}
					break;
				case '\u0002':
					// Writes the root of Directory, or a lone backslash when there is none.
					if (workbook.Directory == null)
					{
						stringBuilder.Append(new string('\\', 1));
					}
					else
					{
						stringBuilder.Append(PathUtil.GetPathRoot(workbook.Directory));
					}
					break;
				case '\u0003':
					// Directory is used only while nothing has been written yet; later it becomes
					// a backslash.
					if (workbook.Directory == null || stringBuilder.Length != 0)
					{
						stringBuilder.Append(new string('\\', 1));
					}
					else
					{
						stringBuilder.Append(workbook.Directory);
					}
					break;
				case '\u0004':
					// Cuts Directory just after its last backslash, so "C:\a\b" gives "C:\a\".
					// With no backslash, or one at the end, the whole Directory is kept.
					if (workbook.Directory == null)
					{
						stringBuilder.Append(new string('\\', 1));
					}
					else
					{
						int lastSlash = workbook.Directory.LastIndexOf('\\');
						if (lastSlash == -1 || lastSlash == workbook.Directory.Length - 1)
						{
							stringBuilder.Append(workbook.Directory);
						}
						else
						{
							stringBuilder.Append(workbook.Directory.Substring(0, lastSlash + 1));
						}
					}
					break;
				case '\u0005':
					if (num == 1)
					{
						return this.address.Substring(num + 2);
					}
					stringBuilder.Append(array[num]);
					break;
				case '\u0006':
					// These three markers insert FormatDetector static values, so the result
					// depends on what set them before this call.
					if (FormatDetector.PendingKey != null)
					{
						stringBuilder.Append(FormatDetector.PendingKey);
					}
					break;
				case '\u0007':
					if (FormatDetector.PendingValue != null)
					{
						stringBuilder.Append(FormatDetector.PendingValue);
					}
					break;
				case '\b':
					if (FormatDetector.PendingName != null)
					{
						stringBuilder.Append(FormatDetector.PendingName);
					}
					break;
				case '\'':
					// The quote itself is dropped. It becomes a backslash only when another
					// non-quote character follows.
					if (num + 1 < array.Length && array[num + 1] != '\'')
					{
						stringBuilder.Append(new string('\\', 1));
					}
					break;
				default:
					// The first ordinary character after the lead gets Directory written before
					// it.
					if (num == 1 && workbook.Directory != null)
					{
						stringBuilder.Append(workbook.Directory);
					}
					stringBuilder.Append(array[num]);
					break;
			}
			num++;
		}
		return stringBuilder.ToString();
	}

	internal void SplitAddress(out string first, out string second)
	{
		first = (second = "");
		if (this.kind == RecordKind2.ExternalNameBorder || this.kind == RecordKind2.ExternalNameIntersectionBorder)
		{
			string[] array = this.address.Split(new char[]
			{
				'\u0003'
			});
			first = array[0];
			second = array[1];
		}
	}

	internal void JoinParts(string first, string second)
	{
		this.address = first + '\u0003' + second;
	}

	/// <summary>
	/// Like SplitAddress, but a path longer than two characters that starts as a drive ("C:") or as
	/// "\\" gets one backslash prepended. For example, "C:\x" becomes "\C:\x".
	/// </summary>
	internal void ParsePathParts(out string name, out string path)
	{
		path = (name = "");
		if (this.kind == RecordKind2.ExternalNameBorder || this.kind == RecordKind2.ExternalNameIntersectionBorder)
		{
			string[] array = this.address.Split(new char[]
			{
				'\u0003'
			});
			name = array[0];
			path = array[1];
			if (path != null && path.Length > 2)
			{
				if (path[1] == ':' || (path[0] == '\\' && path[1] == '\\'))
				{
					path = new string('\\', 1) + path;
				}
			}
		}
	}

	/// <summary>
	/// When path starts with a backslash, its first eight characters are dropped before joining, so
	/// such a path must be at least eight characters long.
	/// </summary>
	internal void SetAddressWithPrefix(string name, string path)
	{
		if (path.StartsWith(new string('\\', 1)))
		{
			path = path.Substring(8);
		}
		this.address = name + '\u0003' + path;
	}

	/// <summary>
	/// An empty or null path clears the address but leaves subAddresses untouched.
	/// </summary>
	internal void SetAddressAndSubAddresses(string path, string[] names, ValidationType type)
	{
		if (path != null && path != "")
		{
			this.address = EncodeAddress(path, type);
			this.subAddresses = names;
			return;
		}
		this.address = null;
	}

	internal string BaseAddress()
	{
			if (this.kind == RecordKind2.ExternalNameBorder || this.kind == RecordKind2.ExternalNameIntersectionBorder)
			{
				string[] array = this.address.Split(new char[]
				{
					'\u0003'
				});
				return array[0];
			}
			return QuoteAddress(this.address);
		}

	/// <summary>
	/// Combines the BaseAddress choice with the drive and "\\" prefix rule from ParsePathParts.
	/// </summary>
	internal string FilePath()
	{
			string text;
			if (this.kind == RecordKind2.ExternalNameBorder || this.kind == RecordKind2.ExternalNameIntersectionBorder)
			{
				string[] array = this.address.Split(new char[]
				{
					'\u0003'
				});
				text = array[0];
			}
			else
			{
				text = QuoteAddress(this.address);
			}
			if (text != null && text.Length > 2)
			{
				if (text[1] == ':' || (text[0] == '\\' && text[1] == '\\'))
				{
					text = new string('\\', 1) + text;
				}
			}
			return text;
		}

	/// <summary>
	/// Drops eight leading characters as SetAddressWithPrefix does, then encodes with
	/// ValidationType.None.
	/// </summary>
	internal void Location(string value)
	{
			string text = value;
			if (text.StartsWith(new string('\\', 1)))
			{
				text = text.Substring(8);
			}
			this.address = EncodeAddress(text, ValidationType.None);
		}

	internal static string EncodeAddress(string path, ValidationType type)
	{
		path = path.Replace('/', '\\');
		if (type == ValidationType.None && path.IndexOf('\\') == -1)
		{
			return path;
		}
		char[] array = path.ToCharArray();
		StringBuilder stringBuilder = new StringBuilder();
		stringBuilder.Append('\u0001');
		int num = 0;
		bool flag = false;
		if (array.Length >= 2)
		{
			if (array[0] == '\\')
			{
				// A "\\" lead becomes the Volume marker plus '@'. A single "\" becomes the
				// SameVolume marker.
				if (array[1] == '\\')
				{
					flag = true;
					stringBuilder.Append(KindToChar(ValidationType.Volume));
					stringBuilder.Append('@');
					num = 2;
				}
				else
				{
					stringBuilder.Append(KindToChar(ValidationType.SameVolume));
					num = 1;
				}
			}
			else if (array[0] == '.' && array[1] == '.')
			{
				// Skips three characters: ".." and the separator after it.
				stringBuilder.Append(KindToChar(ValidationType.UpDirectory));
				num = 3;
			}
			else if (array[1] == ':')
			{
				// A drive becomes the Volume marker plus its letter, and the colon and separator
				// are skipped. "C:\a\b" encodes as lead, Volume marker, 'C', 'a', DownDirectory
				// marker, 'b'.
				flag = true;
				stringBuilder.Append(KindToChar(ValidationType.Volume));
				stringBuilder.Append(array[0]);
				num = 3;
			}
		}
		if (!flag)
		{
			switch (type)
			{
				case ValidationType.StartupDirectory:
				case ValidationType.AltStartupDirectory:
				case ValidationType.LibraryDirectory:
					if (stringBuilder.Length >= 2)
					{
						stringBuilder.Insert(1, KindToChar(type));
					}
					else
					{
						stringBuilder.Append(KindToChar(type));
					}
					break;
			}
		}
		// Every remaining backslash becomes the DownDirectory marker.
		for (; num < array.Length; num++)
		{
			if (array[num] == '\\')
			{
				stringBuilder.Append(KindToChar(ValidationType.DownDirectory));
			}
			else
			{
				stringBuilder.Append(array[num]);
			}
		}
		return stringBuilder.ToString();
	}

	internal static string QuoteAddress(string text)
	{
		if (text == null || text == "")
		{
			return "";
		}
		char[] array = text.ToCharArray();
		StringBuilder stringBuilder = new StringBuilder();
		int i;
		switch (array[0])
		{
			case '\u0000':
			case '\u0002':
				return "";
			case '\u0001':
				i = 1;
				break;
			default:
				return text;
		}
		while (i < array.Length)
		{
			char c = array[i];
			switch (c)
			{
				case '\u0001':
					if (array[i + 1] == '@')
					{
						i++;
						stringBuilder.Append(new string('\'', 1));
					}
					else
					{
						stringBuilder.Append(array[i + 1]);
						i++;
						stringBuilder.Append(new string('\'', 1));
					}
					break;
				case '\u0002':
				case '\u0003':
				case '\u0004':
					stringBuilder.Append(new string('\'', 1));
					break;
				case '\u0005':
					i++;
					break;
				case '\u0006':
				case '\u0007':
				case '\b':
					break;
				default:
					stringBuilder.Append(array[i]);
					break;
			}
			i++;
		}
		return stringBuilder.ToString();
	}

	/// <summary>
	/// The marker is the enum's numeric value, so changing ValidationType values changes how stored
	/// addresses read.
	/// </summary>
	internal static char KindToChar(ValidationType type)
	{
		return (char)type;
	}
}
