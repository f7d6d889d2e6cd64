/*
 * Reads a numbering part through the shared AttributeReader held by docx and turns it into list
 * styles and list overrides on the target document. ReadNumberingPart walks the child elements and
 * hands each one to a converter. Picture bullets are cached by id, abstract definitions become
 * ListStyle objects whose levels parse_word_form fills, and list instances link their id to an
 * abstract style name or build ListOverride entries. Dictionaries held by docx connect these
 * steps, so an abstract definition must be read before a list instance refers to it.
 * ResolveStyleReferences finds entries only after ReadNumberingPart has filled docx.abgj and
 * docx.abgk.
 */
using System;
using System.Collections.Generic;
using WelriTec;

internal class ListStyleReader
{

	#region Fields

	/// <summary>
	/// 存储图片信息数据
	/// </summary>
	private static Dictionary<string, WelriTec.Fields.DocPicture> picture_bullets_ = new Dictionary<string, WelriTec.Fields.DocPicture>();

	#endregion Fields

	#region Constructors

	/// <summary>
	/// The private constructor leaves the static methods as the only way to use the class.
	/// </summary>
	private ListStyleReader()
	{
	}

	#endregion Constructors

	#region Methods

	/// <summary>
	/// 编辑开始
	/// </summary>
	/// <param name="docx">docx转doc类</param>
	internal static void ReadNumberingPart(DocumentContext3 docx)
	{
		// Every helper fetches this same reader and advances it, so this loop resumes after
		// whatever child a helper consumed.
		AttributeReader xmlReader = docx.GetDocumentState();
		string tagName;
		// Unnamed and unmatched children go to the parameterless jgy() call instead of a
		// converter.
		while (xmlReader.jgy(BookmarkStart.b("", 8)))
			if ((tagName = xmlReader.jgq()) == null)
				xmlReader.jgy();
			else if (tagName == BookmarkStart.b("", 8))
				Convert_pic_bullets(docx);
			else if (tagName == BookmarkStart.b("", 8))
				Convert_lists_sytels(docx);
			else if (tagName == BookmarkStart.b("", 8))
				Convert_style_list(docx);
			else
				xmlReader.jgy();
		// Clearing the static cache after the whole part keeps one document's picture bullets from
		// matching ids in the next document.
		picture_bullets_.Clear();
	}

	/// <summary>
	/// 图片项目符号
	/// </summary>
	/// <param name="docx">docx转doc类</param>
	private static void Convert_pic_bullets(DocumentContext3 docx)
	{
		AttributeReader xmlReader = docx.GetDocumentState();
		// The id is read from an attribute before the children, with 0 passed as the default.
		int id = xmlReader.jgr(BookmarkStart.b("", 3), 0);
		string xmlName;
		global::ShapeObject word_shape = null;
		while (xmlReader.jgy(BookmarkStart.b("", 3)))
		{
			if ((xmlName = xmlReader.jgq()) == null || xmlName != BookmarkStart.b("", 3))
			{
				xmlReader.jgy();
				continue;
			}
			// Results that are not a ShapeObject are skipped. If several shapes match, the last
			// one overwrites the entry for this id.
			word_shape = ShapeImporter2.ImportShapeElement((IDocumentHost)docx) as global::ShapeObject;
			if (word_shape == null)
				continue;
			WelriTec.Fields.DocPicture picture = word_shape.ImageData;
			// The key format matches the PicBulletId.ToString() lookup in parse_word_form, so id 3
			// is stored as "3" and found by a level whose PicBulletId is 3.
			picture_bullets_[id.ToString()] = picture;
		}
	}

	/// <summary>
	/// 抽象编号
	/// </summary>
	/// <param name="docx">docx转doc类</param>
	private static void Convert_lists_sytels(DocumentContext3 docx)
	{
		AttributeReader xmlReader = docx.GetDocumentState();
		// 抽象编号
		int abstract_id = 0;
		// When no nsid element is seen, abstract_id is passed to aitg at the end instead.
		bool has_nsid = false;
		int nsid = 0;
		// These defaults stand when the matching elements are absent: HybridMultilevel type and
		// template 0.
		EntryKind multi_level_type = EntryKind.HybridMultilevel;
		int template = 0;
		string name = null;
		string para_support = null;
		// Starting as an empty string makes the later IsNullOrEmpty check skip StyleLink unless
		// case 4 set it.
		string link = String.Empty;
		// 样式
		WelriTec.Documents.ListStyle list_style = null;
		string attribute_name;
		// This first pass over the attributes only picks up the abstract id.
		while (xmlReader.jhb())
		{
			if ((attribute_name = xmlReader.jgq()) == null)
				continue;
			if (attribute_name == BookmarkStart.b("", 3))
				abstract_id = xmlReader.jgt();
		}

		// Counts level elements in document order, independent of their level number attribute. It
		// is passed to parse_word_form as hanging_value.
		int level_count = 0;
		string xmlName;
		int value;
		while (xmlReader.jgy(BookmarkStart.b("", 3)))
		{
			if ((xmlName = xmlReader.jgq()) == null)
				continue;
			// The name-to-case lookup is built once, on first use, and kept in the static
			// LookupTables field.
			if (LookupTables.ahvg == null)
			{
				LookupTables.ahvg = new Dictionary<string, int>(7) {
					{BookmarkStart.b("", 3), 0},
					{BookmarkStart.b("", 3), 1},
					{BookmarkStart.b("", 3), 2},
					{BookmarkStart.b("", 3), 3},
					{BookmarkStart.b("", 3), 4},
					{BookmarkStart.b("", 3), 5},
					{BookmarkStart.b("", 3), 6}
				};
			}
			if (!LookupTables.ahvg.TryGetValue(xmlName, out value))
				continue;
			switch (value)
			{
				case 0:
					has_nsid = true;
					nsid = ByteReader2.ParseHexColorValue(xmlReader.jjd());
					break;
				case 1:
					multi_level_type = FormatMappings.ParseKind(xmlReader.jjd());
					break;
				case 2:
					template = ByteReader2.ParseHexColorValue(xmlReader.jjd());
					break;
				case 3:
					name = xmlReader.jjd();
					break;
				case 4:
					// Case 4 sets both para_support and link to the same value, while case 5 sets
					// only para_support. Whichever element comes later wins for para_support.
					para_support = link = xmlReader.jjd();
					break;
				case 5:
					para_support = xmlReader.jjd();
					break;
				case 6:
					// The style is created at the first level element from the nsid, type and
					// template seen so far. Those elements only take effect if they come before
					// the first level.
					if (list_style == null)
						list_style = new WelriTec.Documents.ListStyle(docx.__n5feceb66ffc86f38d952786c(), nsid, multi_level_type, template);
					WelriTec.Documents.ListLevel level = new WelriTec.Documents.ListLevel(list_style);
					// A level is appended before its number is read, so Levels.Count grows by one
					// for each level element.
					list_style.Levels.chf(level);
					int level_number = xmlReader.jgr(BookmarkStart.b("", 3), 0);
					// A level number of -1 after at least one level has been read resets level 0
					// to no pattern, empty text and cleared paragraph formatting. The element's
					// content is then passed to jgy() instead of being parsed.
					if (level_number == -1 && level_count > 0)
					{
						list_style.Levels[0].PatternType = WelriTec.Documents.ListPatternType.None;
						list_style.Levels[0].LevelText = string.Empty;
						list_style.Levels[0].ParagraphFormat.ClearFormatting();
						docx.GetDocumentState().jgy();
					}
					else
					{
						// On the first level element, -1 is treated as level 0.
						if (level_number == -1)
							level_number = 0;
						// An out-of-range number skips parsing. For example, number 5 on the third
						// level element gives Count 3, so the appended level keeps its defaults.
						if (level_number >= 0 && level_number < list_style.Levels.Count)
							parse_word_form(list_style.Levels[level_number], docx, level_count);
						else
							docx.GetDocumentState().jgy();
					}
					level_count++;
					break;
			}
		}

		// With no level elements the style is built here and keeps the name element. With levels,
		// the name is replaced by a generated one.
		if (list_style == null)
		{
			list_style = new WelriTec.Documents.ListStyle(docx.__n5feceb66ffc86f38d952786c(), nsid, multi_level_type, template);
			if ((!String.IsNullOrEmpty(name)))
				list_style.Name = name;
			if ((!String.IsNullOrEmpty(para_support)))
				list_style.BaseListStyleName = para_support;
			if ((!String.IsNullOrEmpty(link)))
				list_style.StyleLink = link;
		}
		else
		{
			// In this branch the name element is not used; the name becomes a prefix plus a new
			// GUID.
			bool is_bullet = is_all_BulletStyle(list_style);
			if (!is_bullet)
				list_style.Name = String.Concat(BookmarkStart.b("", 3), Guid.NewGuid().ToString());
			else
				list_style.Name = String.Concat(BookmarkStart.b("", 3), Guid.NewGuid().ToString());
			list_style.ListType = is_bullet ? WelriTec.Documents.ListType.Bulleted : WelriTec.Documents.ListType.Numbered;
			if ((!String.IsNullOrEmpty(para_support)))
				list_style.BaseListStyleName = para_support;
			if ((!String.IsNullOrEmpty(link)))
				list_style.StyleLink = link;
		}

		if (!has_nsid)
			list_style.aitg(abstract_id);
		// Records the style against its base style name, which ResolveStyleReferences later turns
		// into ListStyleIstd.
		if (para_support != null)
			docx.abgj()[list_style] = para_support;

		// The two analysis calls after Add set ListType and Name again. The abstract id mapping
		// stores the final name so Convert_style_list can look it up.
		docx.__n5feceb66ffc86f38d952786c().ListStyles.Add(list_style);
		Analyse_sub__lists_style(list_style);
		analysis_style_list_index(list_style);
		docx.nwn()[abstract_id] = list_style.Name;
	}

	/// <summary>
	/// 分析下级列表样式
	/// </summary>
	/// <param name="list_style"></param>
	private static void Analyse_sub__lists_style(WelriTec.Documents.ListStyle list_style)
	{
		// ListType stays Bulleted only if every level has the Bullet pattern; the first other
		// pattern sets Numbered and stops. An empty Levels collection gives Bulleted.
		if (list_style.Levels == null) return;
		list_style.ListType = WelriTec.Documents.ListType.Bulleted;
		foreach (WelriTec.Documents.ListLevel list_level in list_style.Levels)
			if (list_level.PatternType != WelriTec.Documents.ListPatternType.Bullet)
			{
				list_style.ListType = WelriTec.Documents.ListType.Numbered;
				return;
			}
	}

	/// <summary>
	/// 表列信息
	/// </summary>
	/// <param name="list_style"></param>
	private static void analysis_style_list_index(WelriTec.Documents.ListStyle list_style)
	{
		// Both branches assign a prefix plus a new GUID, so every call yields a new unique name.
		// Callers must read Name after this call.
		if (list_style.ListType == WelriTec.Documents.ListType.Numbered)
		{
			list_style.Name = (String.Format("{0}{1}", (BookmarkStart.b("", 19)), Guid.NewGuid().ToString()));
			return;
		}
		else
		{
			list_style.Name = (String.Format("{0}{1}", (BookmarkStart.b("", 19)), Guid.NewGuid().ToString()));
		}
	}

	/// <summary>
	/// 判断编号样式是否都是Bullet样式
	/// </summary>
	/// <param name="listStyle">列表样式</param>
	private static bool is_all_BulletStyle(WelriTec.Documents.ListStyle list_style)
	{
		// Zero levels give true.
		bool isAll=true;
		for (int i = 0, len = list_style.Levels.Count; i < len; i++)
		{
			if (list_style.Levels[i].PatternType != WelriTec.Documents.ListPatternType.Bullet)
			{
				isAll=false;
				break;
			}
		}
		return isAll;
	}

	/// <summary>
	/// 解析具体内容 
	/// </summary>
	/// <param name="level">列表级别</param>
	/// <param name="docx">docx转doc类</param>
	/// <param name="hanging_value">级别序号</param>
	private static void parse_word_form(WelriTec.Documents.ListLevel level, DocumentContext3 docx, int hanging_value)
	{
		// Reads the level's attributes first, then its child elements, through the same reader as
		// the caller.
		AttributeReader xmlReader = docx.GetDocumentState();
		string attribute_name;
		while (xmlReader.jhb())
		{
			if ((attribute_name = xmlReader.jgq()) == null)
				continue;
			if (attribute_name == BookmarkStart.b("", 2))
				ByteReader2.ParseHexColorValue(xmlReader.jgs());
			else if (attribute_name == BookmarkStart.b("", 2))
				xmlReader.jkb();
		}
		// A level without a start element therefore starts at 0.
		level.StartAt = 0;

		string xmlName;
		int value;
		while (xmlReader.jgy(BookmarkStart.b("", 2)))
		{
			if ((xmlName = xmlReader.jgq()) == null)
				continue;
			if (LookupTables.ahvh == null)
			{
				Dictionary<string, int> listValue = new Dictionary<string, int>(12)
				{
					{(BookmarkStart.b("", 2)),0},
					{(BookmarkStart.b("", 2)),1},
					{(BookmarkStart.b("", 2)),2},
					{(BookmarkStart.b("", 2)),3},
					{(BookmarkStart.b("", 2)),4},
					{(BookmarkStart.b("", 2)),5},
					{(BookmarkStart.b("", 2)),6},
					{(BookmarkStart.b("", 2)),7},
					{(BookmarkStart.b("", 2)),8},
					{(BookmarkStart.b("", 2)),9},
					{(BookmarkStart.b("", 2)),10},
					{(BookmarkStart.b("", 2)),11}
				};
				LookupTables.ahvh = listValue;
			}
			if (!LookupTables.ahvh.TryGetValue(xmlName, out value))
				continue;
			switch (value)
			{
				case 0: // 开始索引
					level.StartAt = xmlReader.jje();
					break;
				case 1: // 数字格式
					// The number is cast directly, so ListPatternType values must equal the
					// numbers used in the source.
					level.PatternType = (WelriTec.Documents.ListPatternType)xmlReader.jje();
					break;
				case 2:
					// Only the value 0 sets NoRestartByHigher; any other value leaves it
					// unchanged.
					if (xmlReader.jje() == 0)
						level.NoRestartByHigher = true;
					break;
				case 3:
					level.ParaStyleName = xmlReader.jjd();
					break;
				case 4:
					level.IsLegalStyleNumbering = xmlReader.jjg();
					break;
				case 5:
					level.FollowCharacter = FormatMappings.ParseFollowCharacter(xmlReader.jjd());
					break;
				case 6:
					// For a level that already has the Bullet pattern, the text goes only to
					// BulletCharacter. A pattern element that comes after the text element is not
					// seen here.
					while (xmlReader.jhb())
					{
						if ((attribute_name = xmlReader.jgq()) == null || attribute_name != BookmarkStart.b("", 2))
							continue;
						if (level.PatternType == WelriTec.Documents.ListPatternType.Bullet)
						{
							level.BulletCharacter = xmlReader.jgs();
							continue;
						}
						string text_value = xmlReader.jgs();
						level.LevelText = text_value;
						// The marker is a prefix plus the one-based level number, so level 0
						// searches for prefix+"1". Text before the marker becomes NumberPrefix
						// after ParseText, and the suffix starts two characters after the marker's
						// index.
						string multi_start = String.Concat(BookmarkStart.b("", 2), (level.LevelNumber + 1).ToString());
						int multi_index = text_value.IndexOf(multi_start);
						if (multi_index != -1)
						{
							level.NumberPrefix = xmlReader.jgs().Substring(0, multi_index);
							level.NumberPrefix = ParseText(level.NumberPrefix);
							int suffix_start = multi_index + 2;
							level.NumberSufix = text_value.Substring(suffix_start, text_value.Length - suffix_start);
						}
					}
					break;
				case 7:
					level.PicBulletId = (short)xmlReader.jje();
					WelriTec.Fields.DocPicture pic_bullet;
					// The id is looked up as a string in the static picture cache filled earlier
					// in the same part.
					if (picture_bullets_.TryGetValue(level.PicBulletId.ToString(), out pic_bullet))
						level.PicBullet = pic_bullet;
					break;
				case 8:
					while (xmlReader.jhb())
					{
						if ((attribute_name = xmlReader.jgq()) == null)
							continue;
						if (attribute_name == BookmarkStart.b("", 2))
							level.Word6Legacy = xmlReader.jkb();
						else if (attribute_name == BookmarkStart.b("", 2))
							level.LegacySpace = xmlReader.jgt();
						else if (attribute_name == BookmarkStart.b("", 2))
							level.LegacyIndent = xmlReader.jgt();
					}
					break;
				case 9:
					level.NumberAlignment = FormatMappings.ParseAlignment(xmlReader.jjd());
					break;
				case 10:
					// docx is cast to DocumentBuilder so the paragraph and run properties are
					// written into this level's own formats.
					ParagraphFormatReader.ApplyParagraphProperties((DocumentBuilder)docx, level.ParagraphFormat, level.CharacterFormat);
					break;
				case 11:
					CharacterFormatHelper.ApplyRunFormatting((DocumentBuilder)docx, level.CharacterFormat);
					break;
			}
		}
	}

	/// <summary>
	/// 解析编号index
	/// </summary>
	/// <param name="strformat"></param>
	/// <returns></returns>
	private static string ParseText(string strformat)
	{
		// Null and empty input are returned unchanged.
		if (strformat == null || strformat == string.Empty)
			return strformat;
		string strReturn = strformat;
		// Each backslash-digit pair from 1 to 9 becomes the control character with that code, so
		// "\1." becomes U+0001 followed by ".".
		strReturn = strReturn.Replace(("\\1"), ("\u0001"));
		strReturn = strReturn.Replace(("\\2"), ("\u0002"));
		strReturn = strReturn.Replace(("\\3"), ("\u0003"));
		strReturn = strReturn.Replace(("\\4"), ("\u0004"));
		strReturn = strReturn.Replace(("\\5"), ("\u0005"));
		strReturn = strReturn.Replace(("\\6"), ("\u0006"));
		strReturn = strReturn.Replace(("\\7"), ("\a"));
		strReturn = strReturn.Replace(("\\8"), ("\b"));
		strReturn = strReturn.Replace(("\\9"), ("\t"));
		return strReturn;
	}

	/// <summary>
	/// 列表编号
	/// </summary>
	/// <param name="docx">docx转doc类</param>
	private static void Convert_style_list(DocumentContext3 docx)
	{
		AttributeReader xmlReader = docx.GetDocumentState();
		// The list instance id, with 0 passed as the default, keys both the style-name mapping and
		// the overrides.
		int support = xmlReader.jgr(BookmarkStart.b("", 19), 0);
		string xmlName;
		while (xmlReader.jgy(BookmarkStart.b("", 19)))
		{
			if ((xmlName = xmlReader.jgq()) == null)
				continue;
			if (xmlName == BookmarkStart.b("", 19))
			{
				// 引用样式值
				int abstract_id = xmlReader.jje();
				// The mapping is added only when this abstract id was read earlier in the part.
				if (docx.nwn().ContainsKey(abstract_id))
					docx.__n9400f1b21cb527d7fa3d3eab().Add(support.ToString(), docx.nwn()[abstract_id].ToString());
			}
			else if (xmlName == BookmarkStart.b("", 19))
				Analyse_lists_listLevel(docx, support);
		}
	}

	/// <summary>
	/// 解析lvlOverride中的列表数据
	/// </summary>
	/// <param name="docx">docx转doc类</param>
	/// <param name="ilfo">引用值</param>
	private static void Analyse_lists_listLevel(DocumentContext3 docx, int ilfo)
	{
		WelriTec.Document document = docx.__n5feceb66ffc86f38d952786c();
		AttributeReader xmlReader = docx.GetDocumentState();
		ListOverride listOverride = null;
		// docx.nwo maps a list id to an override name, so several override elements of the same
		// list share one ListOverride.
		if (docx.nwo().ContainsKey(ilfo))
			listOverride = document.ListOverrides.affh((string)docx.nwo()[ilfo]);
		else
		{
			// The number passed is ilfo + 2; for example, list id 1 gives 3. The override is
			// registered under a generated name.
			listOverride = new ListOverride(document, ilfo + 2);
			listOverride.Name = String.Concat(BookmarkStart.b("", 11), Guid.NewGuid());
			docx.nwo().Add(ilfo, listOverride.Name);
			document.ListOverrides.affh(listOverride);
			// Receives the current count of entries in the list-id-to-style mapping.
			listOverride.nal(docx.__n9400f1b21cb527d7fa3d3eab().Count);
		}

		int level_num = xmlReader.jgr(BookmarkStart.b("", 11), 0);
		WelriTec.Formatting.OverrideLevelFormat levelFormat = new WelriTec.Formatting.OverrideLevelFormat(document);
		// One OverrideLevelFormat is created per override element and registered under its level
		// number attribute, which defaults to 0.
		listOverride.naj().aage(level_num, levelFormat);
		// Both flags start false and are set only when the matching child appears.
		levelFormat.OverrideStartAtValue = false;
		levelFormat.OverrideFormatting = false;
		int level_index = 0;
		string xmlName;
		while (xmlReader.jgy(BookmarkStart.b("", 11)))
		{
			if ((xmlName = xmlReader.jgq()) != null)
			{
				if (xmlName == BookmarkStart.b("", 11))// 段落起始值
				{
					levelFormat.OverrideStartAtValue = true;
					levelFormat.StartAt = xmlReader.jje();
				}
				else if (xmlName == BookmarkStart.b("", 11))
				{
					levelFormat.OverrideFormatting = true;
					parse_word_form(levelFormat.OverrideListLevel, docx, level_index);
				}
			}
			// Increments for every step of the loop, including unnamed children.
			level_index++;
		}
	}

	/// <summary>
	/// 解析编码中的数字
	/// </summary>
	/// <param name="strformat">解析值</param>
	/// <returns></returns>
	private static string ParseNumText(string strformat)
	{
		// For index 0 to 9, this replaces the prefix plus (index + 1) with the character of code
		// index, so prefix+"1" becomes U+0000.
		int index = 0;
		while (index < 10)
		{
			char c = (char)(index);
			strformat = (strformat.Replace((BookmarkStart.b("", 13))
				+ (index + 1), c.ToString()));
			index++;
		}
		return strformat;
	}

	/// <summary>
	/// 编辑项级列表样式
	/// </summary>
	/// <param name="docx">docx转doc类</param>
	internal static void ResolveStyleReferences(DocumentContext3 docx)
	{
		// Each style with a recorded base name gets ListStyleIstd from nwg with 12 as the second
		// argument.
		foreach (KeyValuePair<WelriTec.Documents.ListStyle, string> keyValue in
			docx.abgj())
		{
			WelriTec.Documents.ListStyle outLine = keyValue.Key;
			string value = keyValue.Value;
			int istdOutLine = docx.nwg(value, 12);
			outLine.ListStyleIstd = istdOutLine;
		}

		// Each level recorded in docx.abgk gets aire from nwg with 4095 as the second argument.
		foreach (KeyValuePair<WelriTec.Documents.ListLevel, string> keyValue in
			docx.abgk())
		{
			WelriTec.Documents.ListLevel level = keyValue.Key;
			string value = keyValue.Value;
			int istdChar = docx.nwg(value, 4095);
			level.aire = istdChar;
	   }
	}

	#endregion Methods

}
