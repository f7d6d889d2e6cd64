/*
 * Reads WordprocessingML pieces into the document model: frame trees become FloatingShape2
 * objects, and a theme stream fills document.Themes and document.ColorScheme. LoadThemes drives
 * the theme path by calling ReadThemeName twice, then LoadColorScheme, LoadThemeVariants and
 * LoadThemeResources. Each of these rewinds the same stream to position 0 and opens a new
 * XmlReader, so the stream must be seekable. The readers move with Read followed by SkipToElement.
 * They loop while the current node is an element whose local name differs from the enclosing
 * element's name.
 */
using System.IO;
using System.Xml;
using WelriTec;
using WelriTec.Documents;

internal partial class WordXmlImporter
{
	/// <summary>
	/// Any name not listed, including null, falls to the default case and gives Normal.
	/// </summary>
	private AlignmentKind ParseAlignmentKind(string name)
	{
		switch (name)
		{
			case "LeftRight":
				return AlignmentKind.LeftRight;
			case "TopBottom":
				return AlignmentKind.TopBottom;
			case "TwoPagesFolded":
				return AlignmentKind.TwoPagesFolded;
			case "BackToFront":
				return AlignmentKind.BackToFront;
			default:
				return AlignmentKind.Normal;
		}
	}

	/// <summary>
	/// Builds one FloatingShape2 from the element under the reader and passes index to neb. Nested
	/// frames are read by recursion and handed to document.WebSettings.ndh().agxt, so a frame tree
	/// ends up flattened into that collection. Each child receives the parent's nec() value as its
	/// index.
	/// </summary>
	private FloatingShape2 ReadFrameNode(XmlReader reader, int index)
	{
		// float.MaxValue means no value here: each margin below is set only when
		// ReadFloatAttribute returns something else.
		float value = float.MaxValue;
		// The loop ends at the first node that is not an element or that has this same local name,
		// which is how the frame's end is recognised.
		string name = reader.LocalName;
		FloatingShape2 shape = new FloatingShape2(document);
		// int.Parse throws when the attribute is missing or not an integer, so such a frame stops
		// the import.
		shape.ndz(int.Parse(reader.GetAttribute(BookmarkStart.b("", 16), attributeNames[BookmarkStart.b("\x1fe\x1da\x1fd", 16)])));
		shape.neb(index);
		// Steps from the frame's start tag onto its first child so the loop sees children rather
		// than the frame itself.
		reader.Read();
		while (reader.NodeType == XmlNodeType.Element && reader.LocalName != name)
		{
			string localName = reader.LocalName;
			if (localName == BookmarkStart.b("\x16d\x15b\x16c\x167\x14e\x156", 16))
			{
				value = ReadFloatAttribute(reader, BookmarkStart.b("\x19a\x1fb\x1fd\x1f4\x1e6", 16), attributeNames[BookmarkStart.b("\x1e4\x193\x181\x195", 16)]);
				if (value != float.MaxValue)
				{
					shape.nea().Left = value;
				}
			}
			else if (localName == BookmarkStart.b("\x163\x10b\x11f\x130\x10a", 16))
			{
				value = ReadFloatAttribute(reader, BookmarkStart.b("\x130\x134", 16), attributeNames[BookmarkStart.b("\x13d\x143\x13b\x167", 16)]);
				if (value != float.MaxValue)
				{
					shape.nea().Right = value;
				}
			}
			else if (localName == BookmarkStart.b("\x162\x130\x15f\x158\x12b\x113\x179", 16))
			{
				value = ReadFloatAttribute(reader, BookmarkStart.b("\x10e\x115\x109\x111", 16), attributeNames[BookmarkStart.b("\x12e\x1a3\x1b7\x1af", 16)]);
				if (value != float.MaxValue)
				{
					shape.nea().Top = value;
				}
			}
			else if (localName == BookmarkStart.b("\x166\x158\x15b\x151\x116\x11c\x174\x172\x13c\x124", 16))
			{
				value = ReadFloatAttribute(reader, BookmarkStart.b("\x181\x1ff\x19d", 16), attributeNames[BookmarkStart.b("\x1fc\x19c\x188\x193", 16)]);
				if (value != float.MaxValue)
				{
					shape.nea().Bottom = value;
				}
			}
			else if (localName == BookmarkStart.b("", 16))
			{
				ReadIntAttribute(reader, shape.neb());
			}
			else if (localName == BookmarkStart.b("", 16))
			{
				string childName = reader.LocalName;
				reader.Read();
				// The inner loop reads sibling frames until it reaches a node named like the
				// container. Each recursive call returns after that child's own loop, and the Read
				// and SkipToElement calls then move on to the next sibling.
				while (reader.NodeType == XmlNodeType.Element && reader.LocalName != childName)
				{
					document.WebSettings.ndh().agxt(ReadFrameNode(reader, shape.nec()));
					reader.Read();
					SkipToElement(reader);
				}
			}
			// Every handled or unrecognised child is stepped over the same way, so unknown
			// elements are ignored instead of ending the loop.
			reader.Read();
			SkipToElement(reader);
		}
		return shape;
	}

	/// <summary>
	/// The namespace pushed here is popped at the end, so the helpers in between run inside it. A
	/// missing Themes object is created first because every helper writes into it.
	/// </summary>
	private void LoadThemes(Stream stream)
	{
		EnterNamespace(XmlReader.Create(stream), BookmarkStart.b("", 19));
		if (document.Themes == null)
		{
			document.Themes = new ThemeFontResolver(document);
		}
		// Either value is null when the element or attribute is not found.
		PendingTag = ReadThemeName(stream, true);
		CurrentStyleName = ReadThemeName(stream, false);
		LoadColorScheme(stream);
		LoadThemeVariants(stream);
		LoadThemeResources(stream);
		PopNamespace();
	}

	/// <summary>
	/// Compares against four names in turn; anything else, including null, yields Auto.
	/// </summary>
	private TextAlignment ParseTextAlignment(string name)
	{
		if (name == BookmarkStart.b("\x11d\x113\x169\x139\x140\x136\x13a\x143", 12))
		{
			return TextAlignment.Top;
		}
		if (name == BookmarkStart.b("\x108\x119", 12))
		{
			return TextAlignment.Baseline;
		}
		if (name == BookmarkStart.b("\x11d\x113\x124\x12d\x119\x12b", 12))
		{
			return TextAlignment.Bottom;
		}
		if (name == BookmarkStart.b("\x11d\x113\x110\x122\x11f", 12))
		{
			return TextAlignment.Center;
		}
		return TextAlignment.Auto;
	}

	/// <summary>
	/// Rewinds the stream, lets IsMatchingElement position a new reader, then scans forward for the
	/// first node with the wanted local name and a non-null attribute. On success the stream is
	/// rewound again before returning; on EOF or no match it returns null without rewinding.
	/// </summary>
	private string ReadThemeName(Stream stream, bool primary)
	{
		string text;
		if (primary)
		{
			text = BookmarkStart.b("\x12e\x1a3\x1b7\x1af\x181\x1f1", 8);
		}
		else
		{
			text = BookmarkStart.b("\x12e\x1a3\x1b7\x1af\x181\x1f1", 8);
		}
		stream.Position = 0L;
		XmlReader xmlReader = XmlReader.Create(stream);
		IsMatchingElement(xmlReader, text, BookmarkStart.b("\x1d5\x1a7\x1ae\x187\x13c\x124\x12b\x130\x119\x183\x118\x19e\x1c6\x1ad\x1ad\x1cf\x1b9\x1a6\x1b6\x192\x1c2\x1ac\x1bb\x19e\x1c7\x1bb\x1cf\x1af\x1ba\x19c\x195\x1af\x199\x1ae\x1da\x1c4\x1a9\x1bf\x1a6\x1b7\x19a\x1af\x198\x190\x19f\x197\x198\x1b4\x1b0\x1f1\x1d6\x1bf\x1b5\x1c8\x1cc\x201\x1bf\x1b7\x1a8\x1ff\x1eb\x1c0\x1ac\x18e\x19b\x190\x1cc\x1ae\x19f\x1c7\x1c3\x1a7\x1d9\x1ba", 8));
		if (!xmlReader.EOF)
		{
			while (xmlReader.Read())
			{
				if (xmlReader.LocalName == BookmarkStart.b("", 8))
				{
					string value = xmlReader.GetAttribute(BookmarkStart.b("", 8));
					if (value != null)
					{
						stream.Position = 0L;
						return value;
					}
				}
			}
		}
		return null;
	}

	/// <summary>
	/// Walks group elements and, inside each, entry elements of two kinds. ColorScheme keeps the
	/// first value seen per key because of its ContainsKey guards, while GetLatinFonts replaces
	/// entries. For example, if two groups share an entry key, ColorScheme keeps the first group's
	/// value and the fonts map holds the second.
	/// </summary>
	private void LoadColorScheme(Stream stream)
	{
		if (document.Themes == null)
		{
			document.Themes = new ThemeFontResolver(document);
		}
		string text = BookmarkStart.b("\x1e9\x1d6\x1c7\x1b8\x19a\x1c7\x1c4\x1cf\x1a9\x1ca\x1bf\x1cf\x1ad\x1c8\x1bb\x1ba\x1c8\x1ac\x1bd", 1);
		stream.Position = 0L;
		XmlReader xmlReader = XmlReader.Create(stream);
		IsMatchingElement(xmlReader, text, BookmarkStart.b("\x140\x144\x13f", 1));
		if (xmlReader.EOF)
		{
			return;
		}
		xmlReader.Read();
		SkipToElement(xmlReader);
		while (xmlReader.NodeType == XmlNodeType.Element && xmlReader.LocalName != BookmarkStart.b("\x15c\x11e\x110\x128\x118\x12e", 1))
		{
			string groupName = xmlReader.LocalName;
			xmlReader.Read();
			SkipToElement(xmlReader);
			// The inner loop covers one group's children. The Read and SkipToElement calls after
			// it move past the group to the next one.
			while (xmlReader.NodeType == XmlNodeType.Element && xmlReader.LocalName != groupName)
			{
				ThemeEntry entry = new ThemeEntry();
				string localName = xmlReader.LocalName;
				if (localName == BookmarkStart.b("\x11f\x111\x11d\x115\x142\x125\x110\x119", 1))
				{
					string value = xmlReader.GetAttribute(BookmarkStart.b("\x15a\x14c\x156\x115\x1f5\x1e3\x1b5\x182\x18c", 1));
					string key = xmlReader.GetAttribute(BookmarkStart.b("\x140\x144\x13f", 1));
					// A null key is not added; an existing key keeps its earlier value.
					if (key != null && !document.ColorScheme.ContainsKey(key))
					{
						document.ColorScheme.Add(key, value);
					}
					// The group name itself maps to the value of its first entry that reaches this
					// point.
					if (!document.ColorScheme.ContainsKey(groupName))
					{
						document.ColorScheme.Add(groupName, value);
					}
					entry.hpk(EntryKind2.Mapping);
					entry.hpn(groupName);
					entry.hpi(key);
					entry.hpm(value);
					if (document.Themes.GetLatinFonts().ContainsKey(entry.hpk()))
					{
						document.Themes.GetLatinFonts()[entry.hpk()] = entry;
					}
					else
					{
						document.Themes.GetLatinFonts().Add(entry.hpk(), entry);
					}
				}
				else if (localName == BookmarkStart.b("\x113\x113\x118\x11b\x13b\x123\x109\x12a\x113\x130\x12b\x131\x119", 1))
				{
					string value = xmlReader.GetAttribute(BookmarkStart.b("\x140\x144\x13f", 1));
					if (!document.ColorScheme.ContainsKey(groupName))
					{
						document.ColorScheme.Add(groupName, value);
					}
					entry.hpk(EntryKind2.Value);
					entry.hpn(groupName);
					entry.hpm(value);
					// This branch keys the fonts map by hpj(), while the mapping branch above keys
					// by hpk().
					if (document.Themes.GetLatinFonts().ContainsKey(entry.hpj()))
					{
						document.Themes.GetLatinFonts()[entry.hpj()] = entry;
					}
					else
					{
						document.Themes.GetLatinFonts().Add(entry.hpj(), entry);
					}
				}
				xmlReader.Read();
				SkipToElement(xmlReader);
			}
			xmlReader.Read();
			SkipToElement(xmlReader);
		}
	}

	/// <summary>
	/// Finds the variant container. Each of the two recognised child kinds is copied into a
	/// MemoryStream and parsed by ReadThemeFonts: true adds complex-script entries and false adds
	/// East Asian ones.
	/// </summary>
	private void LoadThemeVariants(Stream stream)
	{
		if (document.Themes == null)
		{
			document.Themes = new ThemeFontResolver(document);
		}
		string text = BookmarkStart.b("", 3);
		stream.Position = 0L;
		XmlReader xmlReader = XmlReader.Create(stream);
		IsMatchingElement(xmlReader, text, BookmarkStart.b("", 3));
		if (xmlReader.EOF)
		{
			return;
		}
		bool flag = false;
		xmlReader.Read();
		SkipToElement(xmlReader);
		while (xmlReader.NodeType == XmlNodeType.Element && xmlReader.LocalName != BookmarkStart.b("", 3))
		{
			flag = false;
			string localName = xmlReader.LocalName;
			if (localName == BookmarkStart.b("", 3))
			{
				MemoryStream memoryStream = CopyNodeToStream(xmlReader);
				ReadThemeFonts(memoryStream, true);
				flag = true;
			}
			else if (localName == BookmarkStart.b("\x181\x1ff\x193\x1aa\x181\x1ff\x193\x1aa\x15c\x11e\x110\x128\x118\x12eF", 3))
			{
				MemoryStream memoryStream2 = CopyNodeToStream(xmlReader);
				ReadThemeFonts(memoryStream2, false);
				flag = true;
			}
			// After a copied child, only SkipToElement runs. Other children get an extra Read so
			// the loop does not stall on them.
			if (!flag)
			{
				xmlReader.Read();
			}
			SkipToElement(xmlReader);
		}
	}

	/// <summary>
	/// Copies the located element into a MemoryStream and stores it in GetFontStreams under the
	/// search name, replacing any earlier stream for that name.
	/// </summary>
	private void LoadThemeResources(Stream stream)
	{
		if (document.Themes == null)
		{
			document.Themes = new ThemeFontResolver(document);
		}
		string text = BookmarkStart.b("\x181\x1ff\x193\x1aa\x16f\x157\x157\x122\x108\x108\x10e\x116\x117\x136\x127\x108", 13);
		stream.Position = 0L;
		XmlReader xmlReader = XmlReader.Create(stream);
		IsMatchingElement(xmlReader, text, BookmarkStart.b("\xde\xd8\x11c\x119\x101\x122\x112\x116", 13));
		if (xmlReader.EOF)
		{
			return;
		}
		MemoryStream memoryStream = CopyNodeToStream(xmlReader);
		if (document.Themes.GetFontStreams().ContainsKey(text))
		{
			document.Themes.GetFontStreams()[text] = memoryStream;
		}
		else
		{
			document.Themes.GetFontStreams().Add(text, memoryStream);
		}
	}

	/// <summary>
	/// Parses one copied subtree. The first node's local name bounds the loop, and each child
	/// element becomes a FontEntry marked ComplexScript or EastAsia according to complexScript. A
	/// later entry with the same key replaces an earlier one.
	/// </summary>
	private void ReadThemeFonts(Stream stream, bool complexScript)
	{
		// Rewound so the factory reader starts at the beginning of the copied bytes.
		stream.Position = 0L;
		XmlReader xmlReader = XmlReaderFactory.cmi(stream);
		if (xmlReader.EOF)
		{
			return;
		}
		string parentName = xmlReader.LocalName;
		xmlReader.Read();
		SkipToElement(xmlReader);
		while (xmlReader.NodeType == XmlNodeType.Element && xmlReader.LocalName != parentName)
		{
			// An entry is created for every child. Children matching neither branch leave it
			// unused, and it is discarded.
			FontEntry entry = new FontEntry();
			if (complexScript)
			{
				entry.SetProperties(FontProperties.ComplexScript);
			}
			else
			{
				entry.SetProperties(FontProperties.EastAsia);
			}
			string localName = xmlReader.LocalName;
			// For these three element names, the element's local name is both the font name and
			// the dictionary key, and the attribute supplies the resolved name.
			if (localName == BookmarkStart.b("\x10b\x11f\x14b\x113\x113\x109", 3) || localName == BookmarkStart.b("\x181\x1e9\x18c", 3) || localName == BookmarkStart.b("\x13d", 3))
			{
				string text = xmlReader.GetAttribute(BookmarkStart.b("\x110\x11b\x120", 3));
				entry.SetResolvedName(text);
				entry.SetFontName(xmlReader.LocalName);
				if (complexScript)
				{
					if (document.Themes.GetComplexScriptFonts().ContainsKey(xmlReader.LocalName))
					{
						document.Themes.GetComplexScriptFonts()[xmlReader.LocalName] = entry;
					}
					else
					{
						document.Themes.GetComplexScriptFonts().Add(xmlReader.LocalName, entry);
					}
				}
				else if (document.Themes.GetEastAsiaFonts().ContainsKey(xmlReader.LocalName))
				{
					document.Themes.GetEastAsiaFonts()[xmlReader.LocalName] = entry;
				}
				else
				{
					document.Themes.GetEastAsiaFonts().Add(xmlReader.LocalName, entry);
				}
			}
			else if (localName == BookmarkStart.b("\x13d\x9e", 3))
			{
				string text = xmlReader.GetAttribute(BookmarkStart.b("\x1af\x1b5\x1a7", 3));
				// This attribute serves as AsciiName, font name and dictionary key at once, so two
				// such elements with equal values overwrite each other.
				string name = xmlReader.GetAttribute(BookmarkStart.b("\x184\x185\x18e\x19b", 3));
				entry.SetResolvedName(text);
				entry.SetAsciiName(name);
				entry.SetFontName(name);
				if (complexScript)
				{
					if (document.Themes.GetComplexScriptFonts().ContainsKey(name))
					{
						document.Themes.GetComplexScriptFonts()[name] = entry;
					}
					else
					{
						document.Themes.GetComplexScriptFonts().Add(name, entry);
					}
				}
				else if (document.Themes.GetEastAsiaFonts().ContainsKey(name))
				{
					document.Themes.GetEastAsiaFonts()[name] = entry;
				}
				else
				{
					document.Themes.GetEastAsiaFonts().Add(name, entry);
				}
			}
			xmlReader.Read();
			SkipToElement(xmlReader);
		}
	}
}
