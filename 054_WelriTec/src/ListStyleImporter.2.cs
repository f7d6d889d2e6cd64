/*
 * Turns a list table read through the loader's DocumentReader into document list styles and list
 * overrides. ReadListTable hands each child element, by the name jhl returns, to
 * ReadPictureBullet, ReadListStyle or ListOverrideReader. Picture images go into the static
 * pictureBullets cache, which ReadLsInfo looks up when a level names a picture bullet, and which
 * is cleared once the table is done. ReadListStyle builds a ListStyle with its levels, adds it to
 * the document and records its final name against the list id in the loader's nxi map;
 * ListOverrideReader then uses that map to tie override ids to style names. Base style names
 * collected in abhg are resolved later by ApplyDeferredStyleProperties, which covers only entries
 * already recorded when it runs.
 */
using System;
using System.Collections.Generic;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Formatting;

internal class ListStyleImporter
{
	/// <summary>
	/// Static cache of bullet images keyed by the bullet id as a decimal string, shared across
	/// calls, filled by ReadPictureBullet and cleared at the end of ReadListTable.
	/// </summary>
	private static Dictionary<string, DocPicture> pictureBullets = new Dictionary<string, DocPicture>();

	/// <summary>
	/// Private constructor; the class is used only through its static methods.
	/// </summary>
	private ListStyleImporter()
	{
	}

	#region Methods
	/// <summary>
	/// Reads picture bullets, list styles and list overrides of the list table.
	/// </summary>
	/// <param name="canvas">Document loader.</param>
	internal static void ReadListTable(DocumentLoader2 canvas)
	{
		const int Lvl = 10;
		DocumentReader xmlReader = canvas.__nb17ef6d19c7a5b1ee83b907c();

		// Each pass hands the element to the reader matching its name; elements with any other
		// name go to jht without being read.
		while (xmlReader.jht(BookmarkStart.b(" ", Lvl)))
		{
			string tagName = xmlReader.jhl();

			if (tagName == BookmarkStart.b(" ", Lvl))
				ReadPictureBullet(canvas);
			else if (tagName == BookmarkStart.b(" ", Lvl))
				ReadListStyle(canvas);
			else if (tagName == BookmarkStart.b(" ", Lvl))
				ListOverrideReader(canvas);
			else
				xmlReader.jht();
		}

		// Clearing here gives each table an empty cache, so a bullet id reused from an earlier
		// load cannot make Add throw.
		pictureBullets.Clear();
	}

	/// <summary>
	/// Reads a picture bullet and caches its image by the bullet id.
	/// </summary>
	/// <param name="canvas">Document loader.</param>
	private static void ReadPictureBullet(DocumentLoader2 canvas)
	{
		const int Lvl = 9;
		DocumentReader xmlReader = canvas.__nb17ef6d19c7a5b1ee83b907c();
		// The bullet id defaults to 0 when jhm finds no value.
		int bulletId = xmlReader.jhm(BookmarkStart.b(" ", Lvl), 0);

		while (xmlReader.jht(BookmarkStart.b(" ", Lvl)))
		{
			if (xmlReader.jhl() == BookmarkStart.b(" ", Lvl))
			{
				// Only a ShapeObject result supplies an image; any other result, or null, skips
				// the element without caching.
				ShapeObject shapeObj = ShapeImporter.ReadShapeReference(canvas) as ShapeObject;
				if (shapeObj != null)
				{
					DocPicture pic = shapeObj.ImageData;
					// Add throws ArgumentException if two picture bullets in the same table share
					// an id.
					pictureBullets.Add(bulletId.ToString(), pic);
				}
			}
			else
				xmlReader.jht();
		}
	}

	/// <summary>
	/// Creates a new ListStyle from the list definition and inserts it into the document.
	/// </summary>
	/// <param name="canvas">Document loader.</param>
	private static void ReadListStyle(DocumentLoader2 canvas)
	{
		const int Lvl = 10;
		DocumentReader xmlReader = canvas.__nb17ef6d19c7a5b1ee83b907c();
		int listId = 0;
		bool hasDefinitionId = false;
		int definitionId = 0;
		// These defaults stand in when an element is absent; the ListStyle is created from
		// whatever has been read when the first level arrives, so the definition id, kind and
		// template code take effect only if they come before it.
		ListKind listKind = ListKind.HybridMultilevel;
		int templateCode = 0;
		string styleName = null;
		string baseStyleName = null;
		string styleLink = string.Empty;
		ListStyle listStyle = null;

		// Only the list id attribute is kept; it keys the nxi entry at the end and goes to aiuw
		// when no definition id element appears.
		while (xmlReader.jhw())
		{
			if (xmlReader.jhl() == BookmarkStart.b(" ", Lvl))
				listId = xmlReader.jho();
		}

		int levelCount = 0;
		while (xmlReader.jht(BookmarkStart.b(" ", Lvl)))
		{
			string tagName = xmlReader.jhl();
			if (tagName == null)
				continue;

			// The tag map is built on first use and kept in LookupTables.ahwc for later calls; its
			// ids 0 to 6 select the switch cases below.
			if (LookupTables.ahwc == null)
			{
				Dictionary<string, int> tags = new Dictionary<string, int>(7);
				tags.Add(BookmarkStart.b(" ", Lvl), 0);
				tags.Add(BookmarkStart.b(" ", Lvl), 1);
				tags.Add(BookmarkStart.b(" ", Lvl), 2);
				tags.Add(BookmarkStart.b(" ", Lvl), 3);
				tags.Add(BookmarkStart.b(" ", Lvl), 4);
				tags.Add(BookmarkStart.b(" ", Lvl), 5);
				tags.Add(BookmarkStart.b(" ", Lvl), 6);
				LookupTables.ahwc = tags;
			}

			int tagId;
			// Unknown element names are skipped.
			if (!LookupTables.ahwc.TryGetValue(tagName, out tagId))
				continue;

			switch (tagId)
			{
				case 0:
					hasDefinitionId = true;
					definitionId = MeasureConverter.dio(xmlReader.ReadValue());
					break;
				case 1:
					listKind = ListValueParser.khs(xmlReader.ReadValue());
					break;
				case 2:
					templateCode = MeasureConverter.dio(xmlReader.ReadValue());
					break;
				case 3:
					styleName = xmlReader.ReadValue();
					break;
				case 4:
					// Sets both the style link and the base name; a later case 5 element replaces
					// only the base name, so whichever comes last decides it.
					styleLink = baseStyleName = xmlReader.ReadValue();
					break;
				case 5:
					baseStyleName = xmlReader.ReadValue();
					break;
				case 6:
					{
						if (listStyle == null)
							listStyle = new ListStyle(canvas.__n5feceb66ffc86f38d952786c(), definitionId, listKind, templateCode);

						// Each level element appends a new ListLevel before its index is read, so
						// the index must lie within the levels appended so far.
						ListLevel level = new ListLevel(listStyle);
						listStyle.Levels.chh(level);
						int levelIndex = xmlReader.jhm(BookmarkStart.b(" ", Lvl), 0);

						// An index of -1 on any level after the first resets the first level to no
						// pattern, empty text and cleared paragraph formatting and calls jht
						// instead of reading level data; on the first level, -1 is read as index
						// 0.
						if (levelIndex == -1 && levelCount > 0)
						{
							listStyle.Levels[0].PatternType = ListPatternType.None;
							listStyle.Levels[0].LevelText = string.Empty;
							listStyle.Levels[0].ParagraphFormat.ClearFormatting();
							canvas.__nb17ef6d19c7a5b1ee83b907c().jht();
						}
						else
						{
							if (levelIndex == -1)
								levelIndex = 0;
							ReadLsInfo(listStyle.Levels[levelIndex], canvas, levelCount);
						}

						levelCount++;
						break;
					}
			}
		}

		// Without any level element the style is built here and takes the read name and base name.
		if (listStyle == null)
		{
			listStyle = new ListStyle(canvas.__n5feceb66ffc86f38d952786c(), definitionId, listKind, templateCode);
			if (!string.IsNullOrEmpty(styleName))
				listStyle.Name = styleName;
			if (!string.IsNullOrEmpty(baseStyleName))
				listStyle.BaseListStyleName = baseStyleName;
		}
		else
		{
			// With levels, ListTypeAndFill decides the type: bulleted only if every level uses the
			// bullet pattern.
			bool isBulleted = ListTypeAndFill(listStyle);
			if (!isBulleted)
				listStyle.Name = BookmarkStart.b(" ", Lvl) + Guid.NewGuid();
			else
				listStyle.Name = BookmarkStart.b(" ", Lvl) + Guid.NewGuid();
			listStyle.ListType = isBulleted ? ListType.Bulleted : ListType.Numbered;
			if (!string.IsNullOrEmpty(baseStyleName))
				listStyle.BaseListStyleName = baseStyleName;
		}

		if (!string.IsNullOrEmpty(styleLink))
			listStyle.StyleLink = styleLink;

		if (!hasDefinitionId)
			listStyle.aiuw(listId);

		// The base name is stored against the style in abhg and resolved to an identifier later by
		// ApplyDeferredStyleProperties.
		if (baseStyleName != null)
			canvas.abhg()[listStyle] = baseStyleName;

		// The style is added before post-processing, and nxi records the name only after
		// PostProcessListStyleName has set it, so override lookups see the final name.
		Document doc = canvas.__n5feceb66ffc86f38d952786c();
		doc.ListStyles.Add(listStyle);
		PostProcessListStyle(listStyle);
		PostProcessListStyleName(listStyle);
		canvas.nxi()[listId] = listStyle.Name;
	}

	/// <summary>
	/// Sets Numbered as soon as any level is not a bullet, otherwise Bulleted; with zero levels the
	/// type becomes Bulleted, and a null Levels leaves the type unchanged.
	/// </summary>
	private static void PostProcessListStyle(ListStyle ls)
	{
		if (ls.Levels != null)
		{
			foreach (ListLevel item in ls.Levels)
			{
				if (item.PatternType != ListPatternType.Bullet)
				{
					ls.ListType = ListType.Numbered;
					return;
				}
			}
			ls.ListType = ListType.Bulleted;
		}
	}

	/// <summary>
	/// Gives the style a new name made of a prefix and a fresh Guid, choosing the prefix by the
	/// list type, so each call yields a different name.
	/// </summary>
	private static void PostProcessListStyleName(ListStyle ls)
	{
		const int Lvl = 2;
		if (ls.ListType == ListType.Numbered)
		{
			ls.Name = BookmarkStart.b(" ", Lvl) + Guid.NewGuid();
			return;
		}

		ls.Name = BookmarkStart.b(" ", Lvl) + Guid.NewGuid();
	}

	/// <summary>
	/// Returns true only when every level has the bullet pattern, and true for zero levels; e.g. a
	/// non-bullet pattern at index 2 stops the loop there and returns false.
	/// </summary>
	private static bool ListTypeAndFill(ListStyle ls)
	{
		bool result = true;
		for (int i = 0; i < ls.Levels.Count; i++)
		{
			if (ls.Levels[i].PatternType != ListPatternType.Bullet)
			{
				result = false;
				break;
			}
		}

		return result;
	}

	/// <summary>
	/// read list level info.
	/// </summary>
	/// <param name="lvl">element of object model.</param>
	/// <param name="canvas">Document loader.</param>
	/// <param name="levelIndex">position of the level element.</param>
	private static void ReadLsInfo(ListLevel lvl, DocumentLoader2 canvas, int levelIndex)
	{
		const int Lvl = 17;
		DocumentReader xmlReader = canvas.__nb17ef6d19c7a5b1ee83b907c();

		while (xmlReader.jhw())
		{
			string attributeName = xmlReader.jhl();
			if (attributeName == null)
				continue;

			if (attributeName == BookmarkStart.b(" ", Lvl))
				MeasureConverter.dio(xmlReader.jhn());
			else if (attributeName == BookmarkStart.b(" ", Lvl))
				xmlReader.ReadShadowFlag();
		}

		// StartAt is reset first, so a level with no start element starts at 0.
		lvl.StartAt = 0;

		while (xmlReader.jht(BookmarkStart.b(" ", Lvl)))
		{
			string tagName = xmlReader.jhl();
			if (tagName == null)
				continue;

			// Built on first use and cached in LookupTables.ahwd, like the list style tag map.
			if (LookupTables.ahwd == null)
			{
				Dictionary<string, int> tags = new Dictionary<string, int>(12);
				tags.Add(BookmarkStart.b(" ", Lvl), 0);
				tags.Add(BookmarkStart.b(" ", Lvl), 1);
				tags.Add(BookmarkStart.b(" ", Lvl), 2);
				tags.Add(BookmarkStart.b(" ", Lvl), 3);
				tags.Add(BookmarkStart.b(" ", Lvl), 4);
				tags.Add(BookmarkStart.b(" ", Lvl), 5);
				tags.Add(BookmarkStart.b(" ", Lvl), 6);
				tags.Add(BookmarkStart.b(" ", Lvl), 7);
				tags.Add(BookmarkStart.b(" ", Lvl), 8);
				tags.Add(BookmarkStart.b(" ", Lvl), 9);
				tags.Add(BookmarkStart.b(" ", Lvl), 10);
				tags.Add(BookmarkStart.b(" ", Lvl), 11);
				LookupTables.ahwd = tags;
			}

			int tagId;
			if (!LookupTables.ahwd.TryGetValue(tagName, out tagId))
				continue;

			switch (tagId)
			{
				case 0:
					lvl.StartAt = xmlReader.ReadInt();
					break;
				case 1:
					lvl.PatternType = (ListPatternType)xmlReader.ReadInt();
					break;
				case 2:
					// Only a value of 0 sets NoRestartByHigher; any other value leaves it as it
					// was.
					if (xmlReader.ReadInt() == 0)
						lvl.NoRestartByHigher = true;
					break;
				case 3:
					lvl.ParaStyleName = xmlReader.ReadValue();
					break;
				case 4:
					lvl.IsLegalStyleNumbering = xmlReader.ReadBool();
					break;
				case 5:
					lvl.FollowCharacter = ListValueParser.kht(xmlReader.ReadValue());
					break;
				case 6:
					{
						while (xmlReader.jhw())
						{
							string attributeName = xmlReader.jhl();
							if (attributeName == null)
								continue;

							if (attributeName == BookmarkStart.b(" ", Lvl))
							{
								// The branch depends on PatternType, so the pattern element must
								// come before the text element for a numbered level to get its
								// prefix and suffix.
								if (lvl.PatternType == ListPatternType.Bullet)
								{
									lvl.BulletCharacter = xmlReader.jhn();
								}
								else
								{
									string levelText = xmlReader.jhn();
									lvl.LevelText = levelText;
									// The placeholder is a fixed prefix followed by the one-based
									// level number, e.g. level number 2 gives a placeholder ending
									// in 3.
									string placeholder = BookmarkStart.b(" ", Lvl) + (lvl.LevelNumber + 1);
									int placeholderIndex = levelText.IndexOf(placeholder);
									// The prefix is the text before the placeholder, passed
									// through Replace; the suffix starts two characters after the
									// placeholder's start, e.g. a placeholder at index 1 in a
									// five-character text gives the characters at 3 and 4. With no
									// placeholder, prefix and suffix stay unchanged.
									if (placeholderIndex != -1)
									{
										lvl.NumberPrefix = xmlReader.jhn().Substring(0, placeholderIndex);
										lvl.NumberPrefix = Replace(lvl.NumberPrefix);
										int suffixStart = placeholderIndex + 2;
										lvl.NumberSufix = levelText.Substring(suffixStart, levelText.Length - suffixStart);
									}
								}
							}
						}
						break;
					}
				case 7:
					// The id is cast to short, and the indexer throws KeyNotFoundException if no
					// picture bullet with that id was read earlier in the same table.
					lvl.PicBulletId = (short)xmlReader.ReadInt();
					lvl.PicBullet = pictureBullets[lvl.PicBulletId.ToString()];
					break;
				case 8:
					{
						while (xmlReader.jhw())
						{
							string attributeName = xmlReader.jhl();
							if (attributeName == null)
								continue;

							if (attributeName == BookmarkStart.b(" ", Lvl))
								lvl.Word6Legacy = xmlReader.ReadShadowFlag();
							else if (attributeName == BookmarkStart.b(" ", Lvl))
								lvl.LegacySpace = xmlReader.jho();
							else if (attributeName == BookmarkStart.b(" ", Lvl))
								lvl.LegacyIndent = xmlReader.jho();
						}
						break;
					}
				case 9:
					lvl.NumberAlignment = ListValueParser.khr(xmlReader.ReadValue());
					break;
				case 10:
					// Paragraph properties are applied to both the level's paragraph and character
					// formats.
					ParagraphFormatApplier.ApplyParagraphProperties(canvas, lvl.ParagraphFormat, lvl.CharacterFormat);
					break;
				case 11:
					RunFormatApplier.ApplyRunProperties(canvas, lvl.CharacterFormat);
					break;
			}
		}
	}

	/// <summary>
	/// Runs nine replacements in sequence; later ones see the output of earlier ones, so their
	/// order matters. Null or empty input is returned as is.
	/// </summary>
	private static string Replace(string value)
	{
		const int Lvl = 8;
		if (value == null || value == string.Empty)
			return value;

		value = value.Replace(BookmarkStart.b(" ", Lvl), BookmarkStart.b(" ", Lvl));
		value = value.Replace(BookmarkStart.b(" ", Lvl), BookmarkStart.b(" ", Lvl));
		value = value.Replace(BookmarkStart.b(" ", Lvl), BookmarkStart.b(" ", Lvl));
		value = value.Replace(BookmarkStart.b(" ", Lvl), BookmarkStart.b(" ", Lvl));
		value = value.Replace(BookmarkStart.b(" ", Lvl), BookmarkStart.b(" ", Lvl));
		value = value.Replace(BookmarkStart.b(" ", Lvl), BookmarkStart.b(" ", Lvl));
		value = value.Replace(BookmarkStart.b(" ", Lvl), BookmarkStart.b(" ", Lvl));
		value = value.Replace(BookmarkStart.b(" ", Lvl), BookmarkStart.b(" ", Lvl));
		value = value.Replace(BookmarkStart.b(" ", Lvl), BookmarkStart.b(" ", Lvl));
		return value;
	}

	/// <summary>
	/// Reads a list override and binds it to its list style.
	/// </summary>
	/// <param name="canvas">Document loader.</param>
	private static void ListOverrideReader(DocumentLoader2 canvas)
	{
		const int Lvl = 13;
		DocumentReader xmlReader = canvas.__nb17ef6d19c7a5b1ee83b907c();
		// The override id defaults to 0 when absent.
		int overrideId = xmlReader.jhm(BookmarkStart.b(" ", Lvl), 0);

		while (xmlReader.jht(BookmarkStart.b(" ", Lvl)))
		{
			string tagName = xmlReader.jhl();
			if (tagName == null)
				continue;

			if (tagName == BookmarkStart.b(" ", Lvl))
			{
				// The list id is resolved through nxi, filled by ReadListStyle, so only lists read
				// earlier in the table are bound; an unknown id is ignored, and Add throws if the
				// same override id is bound twice.
				int listId = xmlReader.ReadInt();
				if (canvas.nxi().ContainsKey(listId))
					canvas.__n9400f1b21cb527d7fa3d3eab().Add(overrideId.ToString(), canvas.nxi()[listId].ToString());
			}
			else if (tagName == BookmarkStart.b(" ", Lvl))
			{
				ReadListOverrideLevel(canvas, overrideId);
			}
		}
	}

	/// <summary>
	/// Reads one overridden level of a list override.
	/// </summary>
	/// <param name="canvas">Document loader.</param>
	/// <param name="overrideId">id of the list override.</param>
	private static void ReadListOverrideLevel(DocumentLoader2 canvas, int overrideId)
	{
		const int Lvl = 14;
		Document doc = canvas.__n5feceb66ffc86f38d952786c();
		DocumentReader xmlReader = canvas.__nb17ef6d19c7a5b1ee83b907c();
		ListOverride listOverride = null;

		// nxj maps override ids to override names, so all level elements of one override share one
		// ListOverride, created on its first level.
		if (canvas.nxj().ContainsKey(overrideId))
		{
			listOverride = doc.ListOverrides.afge((string)canvas.nxj()[overrideId]);
		}
		else
		{
			// The new override gets the id plus 2, e.g. override 1 gets 3, is registered in nxj
			// and the document, and is given the current count of the override-to-style map.
			listOverride = new ListOverride(doc, overrideId + 2);
			listOverride.Name = BookmarkStart.b(" ", Lvl) + Guid.NewGuid();
			canvas.nxj().Add(overrideId, listOverride.Name);
			doc.ListOverrides.afge(listOverride);
			listOverride.nbg(canvas.__n9400f1b21cb527d7fa3d3eab().Count);
		}

		int levelNumber = xmlReader.jhm(BookmarkStart.b(" ", Lvl), 0);
		OverrideLevelFormat overrideLevel = new OverrideLevelFormat(doc);
		// Each level element creates a fresh OverrideLevelFormat stored at its level number; both
		// flags start false and become true only when the matching child element appears.
		listOverride.nbe().aagz(levelNumber, overrideLevel);
		overrideLevel.OverrideStartAtValue = false;
		overrideLevel.OverrideFormatting = false;

		int childIndex = 0;
		while (xmlReader.jht(BookmarkStart.b(" ", Lvl)))
		{
			string tagName = xmlReader.jhl();
			if (tagName == BookmarkStart.b(" ", Lvl))
			{
				overrideLevel.OverrideStartAtValue = true;
				overrideLevel.StartAt = xmlReader.ReadInt();
			}
			else if (tagName == BookmarkStart.b(" ", Lvl))
			{
				overrideLevel.OverrideFormatting = true;
				ReadLsInfo(overrideLevel.OverrideListLevel, canvas, childIndex);
			}

			// childIndex counts every child element, matched or not.
			childIndex++;
		}
	}

	/// <summary>
	/// Applies the style references that were collected while reading lists.
	/// </summary>
	/// <param name="canvas">Document loader.</param>
	internal static void ApplyDeferredStyleProperties(DocumentLoader2 canvas)
	{
		// Resolves each collected name through nxb, list style names with 12 and the abhh entries
		// with 4095.
		foreach (KeyValuePair<ListStyle, string> item in canvas.abhg())
		{
			item.Key.ListStyleIstd = canvas.nxb(item.Value, 12);
		}

		foreach (KeyValuePair<ListLevel, string> item in canvas.abhh())
		{
			item.Key.aiso = canvas.nxb(item.Value, 4095);
		}
	}

	#endregion Methods
}
