internal partial class DocxPackageWriter : System.IDisposable
{
	private void WriteNumbering()
	{
		int num = 19;
		// Nothing is written when there are neither list styles nor overrides, so no package entry
		// is added. When only overrides exist, the root element is still written but gets no
		// children, because every child writer below runs only when there are list styles.
		if (this.adit.ListStyles.Count == 0 && this.adit.ListOverrides.Count == 0)
		{
			return;
		}
		// The namespace map and the writer set here are shared fields. Every other Write method in
		// this class reads them, so this method has to assign both before any of them runs.
		this.namespaceMap = this.adit.DocxNameSpace.GetNamespaces()[WelriTec.Collections.ColumnCollection.b("", num)];
		// The whole part is built in memory and only handed to the package in the last step. The
		// stream is passed to AddEntry and is not disposed here.
		System.IO.MemoryStream memoryStream = new System.IO.MemoryStream();
		this.writer = this.CreateXmlWriter(memoryStream);
		// The declaration has to come before the root start element, since an XmlWriter cannot
		// write a declaration once content has started.
		this.WriteXmlDeclaration(true);
		this.writer.WriteStartElement(WelriTec.Collections.ColumnCollection.b("", num), WelriTec.Collections.ColumnCollection.b("", num), this.namespaceMap[WelriTec.Collections.ColumnCollection.b("", num)]);
		// Each of these attribute calls declares a prefix on the root element. The URI comes from
		// the namespace map, so the children written later can use those prefixes without
		// repeating the declarations.
		this.writer.WriteAttributeString(WelriTec.Collections.ColumnCollection.b("", num), WelriTec.Collections.ColumnCollection.b("", num), null, this.namespaceMap[WelriTec.Collections.ColumnCollection.b("", num)]);
		this.writer.WriteAttributeString(WelriTec.Collections.ColumnCollection.b("", num), WelriTec.Collections.ColumnCollection.b("", num), null, this.namespaceMap[WelriTec.Collections.ColumnCollection.b("", num)]);
		this.writer.WriteAttributeString(WelriTec.Collections.ColumnCollection.b("", num), WelriTec.Collections.ColumnCollection.b("", num), null, this.namespaceMap[WelriTec.Collections.ColumnCollection.b("", num)]);
		this.writer.WriteAttributeString(WelriTec.Collections.ColumnCollection.b("", num), WelriTec.Collections.ColumnCollection.b("", num), null, this.namespaceMap[WelriTec.Collections.ColumnCollection.b("", num)]);
		this.writer.WriteAttributeString(WelriTec.Collections.ColumnCollection.b("", num), WelriTec.Collections.ColumnCollection.b("", num), null, this.namespaceMap[WelriTec.Collections.ColumnCollection.b("", num)]);
		this.writer.WriteAttributeString(WelriTec.Collections.ColumnCollection.b("", num), WelriTec.Collections.ColumnCollection.b("", num), null, this.namespaceMap[WelriTec.Collections.ColumnCollection.b("", num)]);
		this.writer.WriteAttributeString(WelriTec.Collections.ColumnCollection.b("", num), WelriTec.Collections.ColumnCollection.b("", num), null, this.namespaceMap[WelriTec.Collections.ColumnCollection.b("", num)]);
		this.writer.WriteAttributeString(WelriTec.Collections.ColumnCollection.b("", num), WelriTec.Collections.ColumnCollection.b("", num), null, this.namespaceMap[WelriTec.Collections.ColumnCollection.b("", num)]);
		this.writer.WriteAttributeString(WelriTec.Collections.ColumnCollection.b("", num), WelriTec.Collections.ColumnCollection.b("", num), null, this.namespaceMap[WelriTec.Collections.ColumnCollection.b("", num)]);
		this.writer.WriteAttributeString(WelriTec.Collections.ColumnCollection.b("", num), WelriTec.Collections.ColumnCollection.b("", num), null, this.namespaceMap[WelriTec.Collections.ColumnCollection.b("", num)]);
		this.writer.WriteAttributeString(WelriTec.Collections.ColumnCollection.b("", num), WelriTec.Collections.ColumnCollection.b("", num), null, this.namespaceMap[WelriTec.Collections.ColumnCollection.b("", num)]);
		this.writer.WriteAttributeString(WelriTec.Collections.ColumnCollection.b("", num), WelriTec.Collections.ColumnCollection.b("", num), null, this.namespaceMap[WelriTec.Collections.ColumnCollection.b("", num)]);
		this.writer.WriteAttributeString(WelriTec.Collections.ColumnCollection.b("", num), WelriTec.Collections.ColumnCollection.b("", num), null, this.namespaceMap[WelriTec.Collections.ColumnCollection.b("", num)]);
		this.writer.WriteAttributeString(WelriTec.Collections.ColumnCollection.b("", num), WelriTec.Collections.ColumnCollection.b("", num), null, this.namespaceMap[WelriTec.Collections.ColumnCollection.b("", num)]);
		this.writer.WriteAttributeString(WelriTec.Collections.ColumnCollection.b("", num), WelriTec.Collections.ColumnCollection.b("", num), null, this.namespaceMap[WelriTec.Collections.ColumnCollection.b("", num)]);
		// Unlike the declarations above, this last root attribute takes its value straight from a
		// string rather than from the namespace map.
		this.writer.WriteAttributeString(WelriTec.Collections.ColumnCollection.b("", num), WelriTec.Collections.ColumnCollection.b("", num), null, WelriTec.Collections.ColumnCollection.b("", num));
		if (this.adit.ListStyles.Count > 0)
		{
			// The call order fixes the order of siblings under the root: the output of
			// WriteListStyles, then one element per list style, then one index element per style,
			// then the override entries.
			this.WriteListStyles(this.adit.ListStyles);
			this.WriteListStyles2(this.adit.ListStyles);
			this.WriteStyleIndexes(this.adit.ListStyles);
			this.WriteOverrides(this.adit.ListOverrides);
		}
		// Closes the root. Flush then pushes any output still buffered in the XmlWriter into the
		// memory stream, so the entry receives the complete document.
		this.writer.WriteEndElement();
		this.writer.Flush();
		this.adis.AddEntry(WelriTec.Collections.ColumnCollection.b("", num), memoryStream, false, System.IO.FileAttributes.Archive);
	}
	private void WriteOverrides(ListOverrideMap overrides)
	{
		int num = 9;
		// Nothing is written unless levelNames already holds entries. Its outer key is a style
		// index, and each inner map pairs a list id with a name that is looked up in the override
		// map.
		if (this.levelNames == null || this.levelNames.Count == 0)
		{
			return;
		}
		foreach (int styleIndex in this.levelNames.Keys)
		{
			System.Collections.Generic.Dictionary<int, string> names = this.levelNames[styleIndex];
			foreach (int listId in names.Keys)
			{
				string name = names[listId];
				// Each entry becomes an element carrying the list id, with a nested child carrying
				// the style index. This matches the layout WriteStyleIndexes uses for its own
				// entries.
				this.writer.WriteStartElement(WelriTec.Collections.ColumnCollection.b("", num), this.namespaceMap[WelriTec.Collections.ColumnCollection.b("", num)]);
				this.writer.WriteAttributeString(WelriTec.Collections.ColumnCollection.b("", num), this.namespaceMap[WelriTec.Collections.ColumnCollection.b("", num)], listId.ToString());
				this.writer.WriteStartElement(WelriTec.Collections.ColumnCollection.b("", num), this.namespaceMap[WelriTec.Collections.ColumnCollection.b("", num)]);
				this.writer.WriteAttributeString(WelriTec.Collections.ColumnCollection.b("", num), this.namespaceMap[WelriTec.Collections.ColumnCollection.b("", num)], styleIndex.ToString());
				this.writer.WriteEndElement();
				// When no override matches the name, the entry still keeps its list id and style
				// index but gets no override levels.
				ListOverride listOverride = overrides.Find(name);
				if (listOverride != null)
				{
					this.WriteOverride(listOverride);
				}
				this.writer.WriteEndElement();
			}
		}
	}
	private void WriteOverride(ListOverride listOverride)
	{
		// Only the keys of the level map are used, as level indexes. The mapped values are
		// ignored, and the format for each key is fetched again through GetOverrideLevels.
		foreach (System.Collections.Generic.KeyValuePair<int, int> item in listOverride.GetOverrideLevels().GetLevelMap())
		{
			this.WriteOverrideLevel(item.Key, listOverride.GetOverrideLevels().GetLevelFormat(item.Key));
		}
	}
	private void WriteOverrideLevel(int levelIndex, WelriTec.Formatting.OverrideLevelFormat levelFormat)
	{
		int num = 17;
		// The element always carries the level index. If neither override flag is set, it is
		// written with no children.
		this.writer.WriteStartElement(WelriTec.Collections.ColumnCollection.b("", num), this.namespaceMap[WelriTec.Collections.ColumnCollection.b("", num)]);
		this.writer.WriteAttributeString(WelriTec.Collections.ColumnCollection.b("", num), this.namespaceMap[WelriTec.Collections.ColumnCollection.b("", num)], levelIndex.ToString());
		if (levelFormat.OverrideStartAtValue)
		{
			this.writer.WriteStartElement(WelriTec.Collections.ColumnCollection.b("", num), this.namespaceMap[WelriTec.Collections.ColumnCollection.b("", num)]);
			this.writer.WriteAttributeString(WelriTec.Collections.ColumnCollection.b("", num), this.namespaceMap[WelriTec.Collections.ColumnCollection.b("", num)], levelFormat.StartAt.ToString());
			this.writer.WriteEndElement();
		}
		if (levelFormat.OverrideFormatting)
		{
			// When formatting is overridden, a full level description is nested inside this
			// element. It uses the same level index, through the same WriteLevel that plain list
			// styles use.
			this.WriteLevel(levelFormat.OverrideListLevel, levelIndex);
		}
		this.writer.WriteEndElement();
	}
	private void WriteStyleIndexes(WelriTec.Collections.ListStyleCollection listStyles)
	{
		int num = 0;
		// Each list style gets an element with a one-based id and a nested child holding the
		// zero-based style position. With three styles, the pairs written are (1,0), (2,1) and
		// (3,2).
		for (int i = 0; i < listStyles.Count; i++)
		{
			this.writer.WriteStartElement(WelriTec.Collections.ColumnCollection.b("", num), this.namespaceMap[WelriTec.Collections.ColumnCollection.b("", num)]);
			this.writer.WriteAttributeString(WelriTec.Collections.ColumnCollection.b("", num), this.namespaceMap[WelriTec.Collections.ColumnCollection.b("", num)], (i + 1).ToString());
			this.writer.WriteStartElement(WelriTec.Collections.ColumnCollection.b("", num), this.namespaceMap[WelriTec.Collections.ColumnCollection.b("", num)]);
			// The zero-based value here matches the attribute WriteListStyles2 writes for the
			// style at the same position. That match is what ties each id to its style.
			this.writer.WriteAttributeString(WelriTec.Collections.ColumnCollection.b("", num), this.namespaceMap[WelriTec.Collections.ColumnCollection.b("", num)], i.ToString());
			this.writer.WriteEndElement();
			this.writer.WriteEndElement();
		}
	}
	private void WriteListStyles2(WelriTec.Collections.ListStyleCollection listStyles)
	{
		int num = 4;
		// The counter follows the enumeration order of the collection. It must increase in step
		// with the loop in WriteStyleIndexes so the zero-based positions agree.
		int i = 0;
		foreach (WelriTec.Documents.ListStyle listStyle in listStyles)
		{
			this.writer.WriteStartElement(WelriTec.Collections.ColumnCollection.b("", num), this.namespaceMap[WelriTec.Collections.ColumnCollection.b("", num)]);
			this.writer.WriteAttributeString(WelriTec.Collections.ColumnCollection.b("", num), this.namespaceMap[WelriTec.Collections.ColumnCollection.b("", num)], i.ToString());
			// At most one type marker is written, checked in this order: hybrid first, then simple
			// with exactly one level, then not simple with more than one level. A simple style
			// with several levels, or a non-simple style with at most one level, gets no marker.
			if (listStyle.IsHybrid)
			{
				this.writer.WriteStartElement(WelriTec.Collections.ColumnCollection.b("", num), this.namespaceMap[WelriTec.Collections.ColumnCollection.b("", num)]);
				this.writer.WriteAttributeString(WelriTec.Collections.ColumnCollection.b("", num), this.namespaceMap[WelriTec.Collections.ColumnCollection.b("", num)], WelriTec.Collections.ColumnCollection.b("", num));
				this.writer.WriteEndElement();
			}
			else if (listStyle.IsSimple && listStyle.Levels.Count == 1)
			{
				this.writer.WriteStartElement(WelriTec.Collections.ColumnCollection.b("", num), this.namespaceMap[WelriTec.Collections.ColumnCollection.b("", num)]);
				this.writer.WriteAttributeString(WelriTec.Collections.ColumnCollection.b("", num), this.namespaceMap[WelriTec.Collections.ColumnCollection.b("", num)], WelriTec.Collections.ColumnCollection.b("", num));
				this.writer.WriteEndElement();
			}
			else if (!listStyle.IsSimple && listStyle.Levels.Count > 1)
			{
				this.writer.WriteStartElement(WelriTec.Collections.ColumnCollection.b("", num), this.namespaceMap[WelriTec.Collections.ColumnCollection.b("", num)]);
				this.writer.WriteAttributeString(WelriTec.Collections.ColumnCollection.b("", num), this.namespaceMap[WelriTec.Collections.ColumnCollection.b("", num)], WelriTec.Collections.ColumnCollection.b("", num));
				this.writer.WriteEndElement();
			}
			// Levels are written with zero-based indexes, in collection order. For a style with
			// three levels that means 0, 1 and 2.
			int count = listStyle.Levels.Count;
			for (int level = 0; level < count; level++)
			{
				this.WriteLevel(listStyle.Levels[level], level);
			}
			this.writer.WriteEndElement();
			i++;
		}
	}
	private void WriteLevel(WelriTec.Documents.ListLevel listLevel, int levelIndex)
	{
		// Both alignment branches overwrite this value before it is used, so the empty string
		// never reaches the output.
		string text = string.Empty;
		int num = 18;
		this.writer.WriteStartElement(WelriTec.Collections.ColumnCollection.b("", num), this.namespaceMap[WelriTec.Collections.ColumnCollection.b("", num)]);
		this.writer.WriteAttributeString(WelriTec.Collections.ColumnCollection.b("", num), this.namespaceMap[WelriTec.Collections.ColumnCollection.b("", num)], levelIndex.ToString());
		// The start value and the pattern text from GetListPatternText are always written. The
		// optional elements that follow appear only when their condition holds, in the fixed order
		// this method uses.
		this.writer.WriteStartElement(WelriTec.Collections.ColumnCollection.b("", num), this.namespaceMap[WelriTec.Collections.ColumnCollection.b("", num)]);
		this.writer.WriteAttributeString(WelriTec.Collections.ColumnCollection.b("", num), this.namespaceMap[WelriTec.Collections.ColumnCollection.b("", num)], listLevel.StartAt.ToString());
		this.writer.WriteEndElement();
		this.writer.WriteStartElement(WelriTec.Collections.ColumnCollection.b("", num), this.namespaceMap[WelriTec.Collections.ColumnCollection.b("", num)]);
		this.writer.WriteAttributeString(WelriTec.Collections.ColumnCollection.b("", num), this.namespaceMap[WelriTec.Collections.ColumnCollection.b("", num)], this.GetListPatternText(listLevel));
		this.writer.WriteEndElement();
		if (listLevel.NoRestartByHigher)
		{
			this.writer.WriteStartElement(WelriTec.Collections.ColumnCollection.b("", num), this.namespaceMap[WelriTec.Collections.ColumnCollection.b("", num)]);
			this.writer.WriteAttributeString(WelriTec.Collections.ColumnCollection.b("", num), this.namespaceMap[WelriTec.Collections.ColumnCollection.b("", num)], WelriTec.Collections.ColumnCollection.b("", num));
			this.writer.WriteEndElement();
		}
		if (!string.IsNullOrEmpty(listLevel.ParaStyleName))
		{
			this.writer.WriteStartElement(WelriTec.Collections.ColumnCollection.b("", num), this.namespaceMap[WelriTec.Collections.ColumnCollection.b("", num)]);
			this.writer.WriteAttributeString(WelriTec.Collections.ColumnCollection.b("", num), this.namespaceMap[WelriTec.Collections.ColumnCollection.b("", num)], listLevel.ParaStyleName);
			this.writer.WriteEndElement();
		}
		if (listLevel.IsLegalStyleNumbering)
		{
			this.writer.WriteStartElement(WelriTec.Collections.ColumnCollection.b("", num), this.namespaceMap[WelriTec.Collections.ColumnCollection.b("", num)]);
			this.writer.WriteEndElement();
		}
		this.WriteFollowCharacter(listLevel);
		// WriteListLevel receives a one-based level number, while this element's own attribute
		// uses the zero-based index. For level 0, the value 1 is passed.
		this.WriteListLevel(listLevel, levelIndex + 1);
		this.WriteLegacyLevel(listLevel);
		// A picture bullet element is written only for ids above zero, so zero and negative ids
		// write nothing.
		if (listLevel.PicBulletId > 0)
		{
			this.writer.WriteStartElement(WelriTec.Collections.ColumnCollection.b("", num), this.namespaceMap[WelriTec.Collections.ColumnCollection.b("", num)]);
			this.writer.WriteAttributeString(WelriTec.Collections.ColumnCollection.b("", num), this.namespaceMap[WelriTec.Collections.ColumnCollection.b("", num)], listLevel.PicBulletId.ToString());
			this.writer.WriteEndElement();
		}
		// Left alignment writes no element at all. Right alignment gets one value, and any other
		// alignment value gets the other.
		if (listLevel.NumberAlignment != WelriTec.Documents.ListNumberAlignment.Left)
		{
			this.writer.WriteStartElement(WelriTec.Collections.ColumnCollection.b("", num), this.namespaceMap[WelriTec.Collections.ColumnCollection.b("", num)]);
			if (listLevel.NumberAlignment != WelriTec.Documents.ListNumberAlignment.Right)
			{
				text = WelriTec.Collections.ColumnCollection.b("", num);
			}
			else
			{
				text = WelriTec.Collections.ColumnCollection.b("", num);
			}
			this.writer.WriteAttributeString(WelriTec.Collections.ColumnCollection.b("", num), this.namespaceMap[WelriTec.Collections.ColumnCollection.b("", num)], text);
			this.writer.WriteEndElement();
		}
		// Paragraph formatting is wrapped in its own element, with null passed as the second
		// argument. Character formatting follows directly after it, as a sibling.
		this.writer.WriteStartElement(WelriTec.Collections.ColumnCollection.b("", num), this.namespaceMap[WelriTec.Collections.ColumnCollection.b("", num)]);
		this.WriteParagraphFormat(listLevel.ParagraphFormat, null);
		this.writer.WriteEndElement();
		this.WriteCharacterFormat(listLevel.CharacterFormat);
		this.writer.WriteEndElement();
	}
	private void WriteLegacyLevel(WelriTec.Documents.ListLevel listLevel)
	{
		// Levels without the legacy flag write nothing here. With the flag, one element carries a
		// fixed first value followed by the legacy space and indent, formatted with ToString.
		if (!listLevel.Word6Legacy)
		{
			return;
		}
		this.writer.WriteStartElement(WelriTec.Collections.ColumnCollection.b("", 7), this.namespaceMap[WelriTec.Collections.ColumnCollection.b("", 7)]);
		this.writer.WriteAttributeString(WelriTec.Collections.ColumnCollection.b("", 7), this.namespaceMap[WelriTec.Collections.ColumnCollection.b("", 7)], WelriTec.Collections.ColumnCollection.b("", 7));
		this.writer.WriteAttributeString(WelriTec.Collections.ColumnCollection.b("", 7), this.namespaceMap[WelriTec.Collections.ColumnCollection.b("", 7)], listLevel.LegacySpace.ToString());
		this.writer.WriteAttributeString(WelriTec.Collections.ColumnCollection.b("", 7), this.namespaceMap[WelriTec.Collections.ColumnCollection.b("", 7)], listLevel.LegacyIndent.ToString());
		this.writer.WriteEndElement();
	}
	private void WriteFollowCharacter(WelriTec.Documents.ListLevel listLevel)
	{
		string text = default(string);
		// The element is always written. Tab and Space each pick their own value, and every other
		// follow-character value, including any added later to the enum, falls into the default
		// branch.
		switch (listLevel.FollowCharacter)
		{
		case WelriTec.Documents.FollowCharacterType.Tab:
			text = WelriTec.Collections.ColumnCollection.b("", 9);
			break;
		case WelriTec.Documents.FollowCharacterType.Space:
			text = WelriTec.Collections.ColumnCollection.b("", 9);
			break;
		default:
			text = WelriTec.Collections.ColumnCollection.b("", 9);
			break;
		}
		this.writer.WriteStartElement(WelriTec.Collections.ColumnCollection.b("", 9), this.namespaceMap[WelriTec.Collections.ColumnCollection.b("", 9)]);
		this.writer.WriteAttributeString(WelriTec.Collections.ColumnCollection.b("", 9), this.namespaceMap[WelriTec.Collections.ColumnCollection.b("", 9)], text);
		this.writer.WriteEndElement();
	}
}
