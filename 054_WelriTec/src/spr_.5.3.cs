/*
 * Fills a ListLevel from a list-level XML element read with an XmlReader. ListLevelData walks the
 * element's children and hands each recognised child to a setter or a helper: listPatternTypeData
 * for custom number formats, listLevelData for legacy spacing, prefixFixData for the level text,
 * and small mappers for alignment and the follow character. Attribute values are read in the
 * namespace held in attributeNames["w:val"]. prefixFixData and listPatternTypeData test
 * listLevel.PatternType, so their results depend on which children came earlier in the element.
 */
using System;
using System.Xml;
using WelriTec.Collections;
using WelriTec.Documents;

internal partial class sprἮ : IDisposable {
    #region ListLevelData
		/// <summary>
		/// Requires a non-null listLevel and a reader positioned on the expected start element; an
		/// empty element leaves listLevel untouched. The loop reads node by node until it meets a
		/// node with the starting element's local name (its end tag) or the end of input, skipping
		/// whitespace after each Read.
		/// </summary>
		private void ListLevelData (XmlReader reader, ListLevel listLevel)
		{
			String tagName = null;
			if (listLevel == null) {
				throw new ArgumentException(stardoc.BookmarkStart(1926, 15));
			}
			if (reader.LocalName != stardoc.BookmarkStart(1898, 15)) {
				throw new XmlException(stardoc.BookmarkStart(1926, 15) + reader.LocalName);
			}
			if (reader.IsEmptyElement) {
				return;
			}

		    String currentTagName = reader.LocalName;
		    reader.Read();
		    SkipWhitespaceNodes(reader);

		    while (reader.LocalName != currentTagName && !reader.EOF){
			    if (reader.NodeType == XmlNodeType.Element){
				    tagName = reader.LocalName;
				    if (tagName == stardoc.BookmarkStart(1020, 15)) {
					    // int.Parse throws if the attribute is missing or not an integer, so a bad
					    // start value stops the whole read.
					    listLevel.StartAt = int.Parse (reader.GetAttribute (stardoc.BookmarkStart(1020, 15), attributeNames["w:val"]));
				    } else if (tagName == stardoc.BookmarkStart(582, 15)) {
					    ParaFormattingData(reader, listLevel.ParagraphFormat);
				    } else if (tagName == stardoc.BookmarkStart(731, 15)) {
					    ReadCharacterFormat(reader, listLevel.CharacterFormat);
				    } else if (tagName == stardoc.BookmarkStart(297, 15)) {
					    listLevel.IsLegalStyleNumbering = true;
				    } else if (tagName == stardoc.BookmarkStart(1273, 15)) {
					    String restart = reader.GetAttribute(stardoc.BookmarkStart(1288, 15), attributeNames["w:val"]);
					    if (restart == stardoc.BookmarkStart(1306, 15)) {
						    listLevel.NoRestartByHigher = true;
					    }
				    } else if (tagName == stardoc.BookmarkStart(952, 15)) {
					    String paraStyleName = reader.GetAttribute(stardoc.BookmarkStart(1502, 15), attributeNames["w:val"]);
					    // A value that is a key in StyleNameIds() is stored translated; any other
					    // value is stored as read.
					    if (StyleNameIds().ContainsKey(paraStyleName)) {
						    listLevel.ParaStyleName = StyleNameIds()[paraStyleName];
					    } else {
						    listLevel.ParaStyleName = paraStyleName;
					    }
				    } else if (tagName == stardoc.BookmarkStart(712, 15)) {
					    // tagName is reused here to hold the picture key; when Pictures() has no
					    // such key, PicBullet keeps its previous value.
					    tagName = reader.GetAttribute(stardoc.BookmarkStart(806, 15), attributeNames["w:val"]);
					    if (Pictures().ContainsKey(tagName)) {
						    listLevel.PicBullet = Pictures()[tagName];
					    }
				    } else if (tagName == stardoc.BookmarkStart(604, 15)) {
					    String sPatternType = reader.GetAttribute(stardoc.BookmarkStart(824, 15), attributeNames["w:val"]);
					    // Setting PatternType here affects later children: prefixFixData treats
					    // the level text as a bullet character only if the pattern is already
					    // Bullet when that child is read.
					    listLevel.PatternType = ParseListPattern(sPatternType);
				    } else if (tagName == stardoc.BookmarkStart(1057, 15)) {
					    this.listPatternTypeData(reader, listLevel);
				    } else if (tagName == stardoc.BookmarkStart(1325, 15)) {
					    String levelText = reader.GetAttribute(stardoc.BookmarkStart(1535, 15), attributeNames["w:val"]);
					    prefixFixData(listLevel, levelText);
				    } else if (tagName == stardoc.BookmarkStart(1616, 15)) {
					    String numberAlignment = reader.GetAttribute(stardoc.BookmarkStart(1772, 15), attributeNames["w:val"]);
					    listLevel.NumberAlignment = GetListNumberAlignment(numberAlignment);
				    } else if (tagName == stardoc.BookmarkStart(1074, 15)) {
					    String followChar = reader.GetAttribute(stardoc.BookmarkStart(1965, 15), attributeNames["w:val"]);
					    listLevel.FollowCharacter = GetFollowCharacterType(followChar);
				    } else if (tagName == stardoc.BookmarkStart(1140, 15)) {
					    listLevelData(reader, listLevel);
				    }
			    }
			    reader.Read();
			    SkipWhitespaceNodes(reader);
		    }
	    }
		/// <summary>
		/// 获取XML数据
		/// </summary>
		private void listLevelData(XmlReader reader, ListLevel listLevel) {
		    string legacy = reader.GetAttribute(stardoc.BookmarkStart(1467, 15), attributeNames["w:val"]);
            // Any of the three listed values clears Word6Legacy; every other value, including a
            // missing attribute, sets it.
            if (legacy == stardoc.BookmarkStart(1467, 15) || legacy == stardoc.BookmarkStart(927, 15) || legacy == stardoc.BookmarkStart(1480, 15)) {
			    listLevel.Word6Legacy = false;
		    } else {
			    listLevel.Word6Legacy = true;
		    }
		    // NumberStyles.Number accepts decimals and thousands separators, and the cast
		    // truncates toward zero, so 7.9 becomes 7; a missing attribute makes Single.Parse
		    // throw.
		    listLevel.LegacySpace = (int)Single.Parse (reader.GetAttribute (stardoc.BookmarkStart(1523, 15), attributeNames["w:val"]), System.Globalization.NumberStyles.Number);
		    listLevel.LegacyIndent = (int)Single.Parse (reader.GetAttribute (stardoc.BookmarkStart(934, 15), attributeNames["w:val"]), System.Globalization.NumberStyles.Number);
		}
    #endregion
    #region ListNumAlignValue
		/// <summary>
		/// 获取列表编号对齐值
		/// </summary>
		private ListNumberAlignment GetListNumberAlignment(String valueName) {
			// Only the two recognised values select Center or Right; null and anything else fall
			// back to Left.
			if (valueName == stardoc.BookmarkStart(1909, 10))
				return ListNumberAlignment.Center;
			if (valueName == stardoc.BookmarkStart(1680, 10))
				return ListNumberAlignment.Right;
			return ListNumberAlignment.Left;
		}
    #endregion
    #region ListPatternType
		/// <summary>
		/// Reads the children of a custom pattern element. A child whose attribute matches the
		/// marker value switches the level to CustomType and starts a fresh CustomListPattern,
		/// adding a leading-zero format chosen by a second attribute. Later children add formats
		/// parsed by ParseListPattern, except for one excluded value. Formats that come before the
		/// marker are ignored unless PatternType is already CustomType, and a second marker
		/// discards the formats collected so far.
		/// </summary>
		private void listPatternTypeData(XmlReader reader, ListLevel listLevel) {
			String tagName;
			String elementVal;
			String customTag;

			if (reader.IsEmptyElement) {
				return;
			}

			String currentTagName = reader.LocalName;
			reader.Read();
			SkipWhitespaceNodes(reader);

			while (reader.LocalName != currentTagName && !reader.EOF) {
				if (reader.NodeType == XmlNodeType.Element) {
					// Names are lower-cased before comparison, unlike in ListLevelData, so element
					// case does not matter here.
					tagName = reader.LocalName.ToLower();
					if (tagName == stardoc.BookmarkStart(729, 5)) {
						customTag = reader.GetAttribute(stardoc.BookmarkStart(977, 5), attributeNames["w:val"]);
						if (customTag == stardoc.BookmarkStart(977, 5)) {
							listLevel.PatternType = ListPatternType.CustomType;
							listLevel.CustomPattern = new CustomListPattern();

							elementVal = reader.GetAttribute(stardoc.BookmarkStart(1455, 5), attributeNames["w:val"]);
							if (elementVal == stardoc.BookmarkStart(71, 5)) {
								listLevel.CustomPattern.AddNumberFormat(ListPatternFormat.LeadingTwoZero);
							} else if (elementVal == stardoc.BookmarkStart(1511, 5)) {
								listLevel.CustomPattern.AddNumberFormat(ListPatternFormat.LeadingThreedZero);
							} else if (elementVal == stardoc.BookmarkStart(0, 5)) {
								listLevel.CustomPattern.AddNumberFormat(ListPatternFormat.LeadingFourZero);
							}
						} else if (customTag != stardoc.BookmarkStart(946, 5) && listLevel.PatternType == ListPatternType.CustomType) {
							listLevel.CustomPattern.AddNumberFormat(ParseListPattern(customTag));
						}
					}
				}
				reader.Read();
				SkipWhitespaceNodes(reader);
			}
		}
    #endregion
    #region FollowCharType
		/// <summary>
		/// Returns Tab or Space for the two recognised values and Nothing for null or any other
		/// value.
		/// </summary>
		private FollowCharacterType GetFollowCharacterType(string typeValue) {
			String Tab = stardoc.BookmarkStart(1476, 3);
			String Space = stardoc.BookmarkStart(1132, 3);
			String typeName;

			if ((typeName = typeValue) != null) {
				if (typeName == Tab) return FollowCharacterType.Tab;
				if (typeName == Space) return FollowCharacterType.Space;
			}
			return FollowCharacterType.Nothing;
		}
    #endregion
  #region PatternParser
		/// <summary>
		/// For a bullet level the text is the bullet character itself and LevelText is not set.
		/// Otherwise the method looks for the placeholder "%" followed by LevelNumber + 1 and
		/// splits the text around it. For example, with LevelNumber 1 and text "(%2)", loc is 1,
		/// the prefix is "(", and the suffix starts at index 3, giving ")".
		/// </summary>
		private void prefixFixData(ListLevel listLevel, string prefixSufix) {
		    int loc;
			if (listLevel.PatternType == ListPatternType.Bullet) {
				listLevel.BulletCharacter = prefixSufix;
				return;
			}
			listLevel.LevelText = prefixSufix;
		    loc = prefixSufix == null ? -1 : prefixSufix.IndexOf("%" + (listLevel.LevelNumber + 1));
			// Without a placeholder, the whole text becomes the prefix and NumberSufix is left as
			// it was; null or empty text clears both.
			if (loc == -1) {
				listLevel.NoPlaceholder = true;
			    if (string.IsNullOrEmpty(prefixSufix))
                {
			        listLevel.NumberPrefix = null;
			        listLevel.NumberSufix = null;
			    } else {
				    listLevel.NumberPrefix = prefixSufix;
			    }
				listLevel.NoLevelText = true;
				return;
			}
			listLevel.NumberPrefix = prefixSufix.Substring(0, loc);

			// The raw prefix is passed through ListPatternRefinePrefixSuffix before being stored.
			listLevel.NumberPrefix = ListPatternRefinePrefixSuffix(listLevel.NumberPrefix);

			int locend = loc + 2;
			listLevel.NumberSufix = prefixSufix.Substring(locend, prefixSufix.Length - locend);
		}
		/// <summary>
		/// 编辑前后缀数据
		/// </summary>
		private String ListPatternRefinePrefixSuffix(String prefixSufix) {
			// Null or empty prefixes, such as when the placeholder starts the text, are returned
			// unchanged.
			if (prefixSufix == null || prefixSufix == String.Empty)
				return prefixSufix;
			
            String refPS = prefixSufix;
			refPS =refPS.Replace( String.Empty, String.Empty);
			refPS = refPS.Replace( String.Empty, String.Empty);
			refPS = refPS.Replace( String.Empty, String.Empty);
			refPS = refPS.Replace( String.Empty, String.Empty);
			refPS = refPS.Replace( String.Empty, String.Empty);
			refPS = refPS.Replace( String.Empty, String.Empty);
			refPS = refPS.Replace( String.Empty, String.Empty);
			refPS = refPS.Replace( String.Empty, String.Empty);
			refPS = refPS.Replace( String.Empty, String.Empty);

			return refPS;
		}
    #endregion
}
