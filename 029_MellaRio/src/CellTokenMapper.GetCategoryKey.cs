internal partial class CellTokenMapper
{
	/// <summary>
	/// Maps each of the three named ZoomLevel2 members to a string obtained from
	/// RecordTableEnumerator.b with argument 14. Any other value, such as an integer cast to the
	/// enum, does not throw; it falls through to the final return after the switch.
	/// </summary>
	internal static string GetCategoryKey(ZoomLevel2 value)
	{
		switch (value)
		{
		case ZoomLevel2.Low:
			return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 14);
		case ZoomLevel2.Medium:
			return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 14);
		case ZoomLevel2.High:
			return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 14);
		}
		return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 14);
	}

	/// <summary>
	/// Returns null in two cases: the node is not an XmlElement, or no matching attribute is found.
	/// Otherwise it returns the attribute's Value. A null node also gives null, because the `is`
	/// test is false for null. The attribute search itself is done by
	/// XmlHelper2.FindAttributeByLocalName.
	/// </summary>
	internal static string GetAttributeValue(System.Xml.XmlNode node, string name)
	{
		if (!(node is System.Xml.XmlElement))
		{
			return null;
		}
		System.Xml.XmlAttribute attribute = XmlHelper2.FindAttributeByLocalName((System.Xml.XmlElement)node, name);
		if (attribute == null)
		{
			return null;
		}
		return attribute.Value;
	}

	/// <summary>
	/// Scans only the direct children of node, in document order, and never searches deeper
	/// descendants. Text, comment and other non-element nodes are skipped. The first element whose
	/// LocalName equals name is returned, so any namespace prefix is ignored and the comparison is
	/// an ordinal, case-sensitive string ==. Returns null when nothing matches. A null node throws,
	/// because ChildNodes is read without a check.
	/// </summary>
	internal static System.Xml.XmlElement FindChildElement(System.Xml.XmlNode node, string name)
	{
		System.Xml.XmlNodeList childNodes = node.ChildNodes;
		for (int i = 0; i < childNodes.Count; i++)
		{
			if (!(childNodes[i] is System.Xml.XmlElement))
			{
				continue;
			}
			System.Xml.XmlElement element = (System.Xml.XmlElement)childNodes[i];
			if (element.LocalName == name)
			{
				return element;
			}
		}
		return null;
	}

	/// <summary>
	/// Replaces the last segment of path with name. It finds the last occurrence of the separator
	/// string from b("", 1), keeps the prefix through that position, and appends name. For example,
	/// a path shaped A, separator, B becomes A, separator, name. With no separator, nothing is cut
	/// and name is appended directly to the whole path.
	/// </summary>
	internal static string AppendToParentPath(string path, string name)
	{
		int index = path.LastIndexOf(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1));
		if (index != -1)
		{
			// Using index + 1 keeps the character found at the match position, so the separator
			// stays at the end of the prefix before name is appended.
			path = path.Substring(0, index + 1);
		}
		return path + name;
	}

	/// <summary>
	/// Works in two passes with the string from b("", 17) and yields the second-to-last segment.
	/// For text shaped A, sep, B, sep, C, the first pass cuts to A, sep, B and the second keeps B.
	/// With a single separator, A, sep, B becomes A. Text with no separator comes back unchanged.
	/// </summary>
	internal static string StripTrailingSegments(string text)
	{
		int index = text.LastIndexOf(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17));
		if (index != -1)
		{
			// The first pass drops the last separator together with everything after it.
			text = text.Substring(0, index);
		}
		index = text.LastIndexOf(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17));
		// The Length > 1 check leaves a one-character remainder untouched, even when that
		// character is the separator. Without the check, such input would be cut to an empty
		// string.
		if (index != -1 && text.Length > 1)
		{
			text = text.Substring(index + 1);
		}
		return text;
	}

	/// <summary>
	/// Splits text just after the last occurrence of the string from b("", 6). It then returns
	/// head, that string, tail, and that string again. For example, A, sep, B becomes A, sep, sep,
	/// B, sep.
	/// </summary>
	internal static string WrapLastSegment(string text)
	{
		int index = text.LastIndexOf(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 6));
		if (index != -1)
		{
			string head = text.Substring(0, index + 1);
			string tail = text.Substring(index + 1);
			return head + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 6) + tail + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 6);
		}
		// With no occurrence to split at, the string from b("", 6) is appended once, at the end
		// only.
		return text + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 6);
	}

	/// <summary>
	/// Looks only at the first and last characters. It returns true if either is a space, '\n' or
	/// '\r'; tabs and interior whitespace are not checked. So " x" and "x\r" give true, while "a b"
	/// gives false. An empty string gives false, and a null string throws.
	/// </summary>
	internal static bool IsWhitespaceLine(string text)
	{
		if (text.Length == 0)
		{
			return false;
		}
		char ch = text[0];
		if (ch == ' ' || ch == '\n' || ch == '\r')
		{
			return true;
		}
		ch = text[text.Length - 1];
		if (ch == ' ' || ch == '\n' || ch == '\r')
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// Maps each of the 35 named CellFont members, Font0 to Font34, to a string from b("", 17).
	/// Values outside that set reach the return after the switch.
	/// </summary>
	internal static string GetFunctionKey(CellFont value)
	{
		switch (value)
		{
		case CellFont.Font0:
			return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17);
		case CellFont.Font1:
			return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17);
		case CellFont.Font2:
			return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17);
		case CellFont.Font3:
			return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17);
		case CellFont.Font4:
			return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17);
		case CellFont.Font5:
			return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17);
		case CellFont.Font6:
			return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17);
		case CellFont.Font7:
			return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17);
		case CellFont.Font8:
			return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17);
		case CellFont.Font9:
			return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17);
		case CellFont.Font10:
			return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17);
		case CellFont.Font11:
			return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17);
		case CellFont.Font12:
			return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17);
		case CellFont.Font13:
			return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17);
		case CellFont.Font14:
			return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17);
		case CellFont.Font15:
			return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17);
		case CellFont.Font16:
			return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17);
		case CellFont.Font17:
			return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17);
		case CellFont.Font18:
			return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17);
		case CellFont.Font19:
			return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17);
		case CellFont.Font20:
			return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17);
		case CellFont.Font21:
			return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17);
		case CellFont.Font22:
			return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17);
		case CellFont.Font23:
			return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17);
		case CellFont.Font24:
			return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17);
		case CellFont.Font25:
			return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17);
		case CellFont.Font26:
			return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17);
		case CellFont.Font27:
			return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17);
		case CellFont.Font28:
			return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17);
		case CellFont.Font29:
			return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17);
		case CellFont.Font30:
			return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17);
		case CellFont.Font31:
			return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17);
		case CellFont.Font32:
			return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17);
		case CellFont.Font33:
			return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17);
		case CellFont.Font34:
			return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17);
		}
		return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17);
	}

	/// <summary>
	/// Converts a code string to a CellFont through a cached 34-entry lookup table plus a switch.
	/// Null input, unknown codes and unmapped indexes all return Font22, which has no table index
	/// of its own.
	/// </summary>
	internal static CellFont ParseFunctionCode(string code)
	{
		string key;
		int index;
		// Null is handled before the lookup because Dictionary.TryGetValue throws on a null key.
		if ((key = code) == null)
		{
			return CellFont.Font22;
		}
		// The table is built lazily on the first call and stored in the shared static field
		// FunctionTable.azqw, so later calls reuse it. Dictionary.Add throws ArgumentException on
		// a duplicate key, so the 34 keys must be distinct or this initialization fails. The
		// default string comparer makes lookups ordinal and case-sensitive.
		if (FunctionTable.azqw == null)
		{
			System.Collections.Generic.Dictionary<string, int> dictionary = new System.Collections.Generic.Dictionary<string, int>(34);
			dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3), 0);
			dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3), 1);
			dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3), 2);
			dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3), 3);
			dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3), 4);
			dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3), 5);
			dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3), 6);
			dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3), 7);
			dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3), 8);
			dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3), 9);
			dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3), 10);
			dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3), 11);
			dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3), 12);
			dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3), 13);
			dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3), 14);
			dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3), 15);
			dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3), 16);
			dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3), 17);
			dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3), 18);
			dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3), 19);
			dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3), 20);
			dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3), 21);
			dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3), 22);
			dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3), 23);
			dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3), 24);
			dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3), 25);
			dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3), 26);
			dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3), 27);
			dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3), 28);
			dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3), 29);
			dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3), 30);
			dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3), 31);
			dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3), 32);
			dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3), 33);
			FunctionTable.azqw = dictionary;
		}
		// A code absent from the table falls back to Font22, the same result as null input.
		if (!FunctionTable.azqw.TryGetValue(key, out index))
		{
			return CellFont.Font22;
		}
		// Indexes do not follow enum order. Indexes 7–14 map to Font10–Font17, 15–17 map to
		// Font7–Font9, and from 22 on each index maps to the font one higher, skipping Font22. For
		// example, index 15 gives Font7 and index 22 gives Font23. Any change to table entries
		// must keep this pairing.
		switch (index)
		{
		case 0:
			return CellFont.Font0;
		case 1:
			return CellFont.Font1;
		case 2:
			return CellFont.Font2;
		case 3:
			return CellFont.Font3;
		case 4:
			return CellFont.Font4;
		case 5:
			return CellFont.Font5;
		case 6:
			return CellFont.Font6;
		case 7:
			return CellFont.Font10;
		case 8:
			return CellFont.Font11;
		case 9:
			return CellFont.Font12;
		case 10:
			return CellFont.Font13;
		case 11:
			return CellFont.Font14;
		case 12:
			return CellFont.Font15;
		case 13:
			return CellFont.Font16;
		case 14:
			return CellFont.Font17;
		case 15:
			return CellFont.Font7;
		case 16:
			return CellFont.Font8;
		case 17:
			return CellFont.Font9;
		case 18:
			return CellFont.Font18;
		case 19:
			return CellFont.Font19;
		case 20:
			return CellFont.Font20;
		case 21:
			return CellFont.Font21;
		case 22:
			return CellFont.Font23;
		case 23:
			return CellFont.Font24;
		case 24:
			return CellFont.Font25;
		case 25:
			return CellFont.Font26;
		case 26:
			return CellFont.Font27;
		case 27:
			return CellFont.Font28;
		case 28:
			return CellFont.Font29;
		case 29:
			return CellFont.Font30;
		case 30:
			return CellFont.Font31;
		case 31:
			return CellFont.Font32;
		case 32:
			return CellFont.Font33;
		case 33:
			return CellFont.Font34;
		}
		return CellFont.Font22;
	}

	/// <summary>
	/// Maps the six TableStyleKind members to strings from b("", 10). Other values reach the final
	/// return instead of throwing.
	/// </summary>
	internal static string GetReferenceKey(TableStyleKind value)
	{
		switch (value)
		{
		case TableStyleKind.None:
			return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 10);
		case TableStyleKind.Light:
			return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 10);
		case TableStyleKind.Medium:
			return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 10);
		case TableStyleKind.Dark:
			return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 10);
		case TableStyleKind.Custom:
			return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 10);
		case TableStyleKind.Other:
			return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 10);
		}
		return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 10);
	}

	/// <summary>
	/// Compares text against strings from b("", 5) one after another, in enum order, and the first
	/// equal comparison decides the result. Because of this ordering, if two comparison strings
	/// were equal, the earlier branch would win. The comparison uses string ==, which is ordinal
	/// and case-sensitive. Null and unmatched input both return None, so the caller cannot tell
	/// them apart from an explicit None match.
	/// </summary>
	internal static TableStyleKind ParseReferenceKind(string text)
	{
		string value;
		if ((value = text) == null)
		{
			return TableStyleKind.None;
		}
		if (value == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5))
		{
			return TableStyleKind.None;
		}
		if (value == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5))
		{
			return TableStyleKind.Light;
		}
		if (value == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5))
		{
			return TableStyleKind.Medium;
		}
		if (value == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5))
		{
			return TableStyleKind.Dark;
		}
		if (value == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5))
		{
			return TableStyleKind.Custom;
		}
		if (value == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5))
		{
			return TableStyleKind.Other;
		}
		return TableStyleKind.None;
	}
}
