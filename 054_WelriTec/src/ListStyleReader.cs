/*
 * Builds list styles from the importer's token stream. Each entry point creates a ListDefinition
 * around a new ListStyle and walks elements through the AttributeReader returned by
 * reader.Tokenizer(). ListLevel objects are filled by ReadLevel, ReadBulletLevel or
 * ReadPictureBullet. ApplyListStyle reads link targets and then list definitions, then runs a
 * nine-step pass that merges the character formats of the paragraph styles named per level into
 * those levels. CreateListStyle reads levels directly and also adds the finished style to the
 * document. Every reader advances the same tokenizer, so the order of calls follows the order of
 * elements in the input.
 */
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Formatting;

/// <summary>
/// Reads list style definitions and their levels from the imported document.
/// </summary>
internal class ListStyleReader
{
	/// <summary>
	/// The private constructor keeps the class from being instantiated, since every member is
	/// static.
	/// </summary>
	private ListStyleReader()
	{
	}

	/// <summary>
	/// Reads the list definitions, copies the character formats of the referenced
	/// paragraph styles to the list levels and registers the list style.
	/// </summary>
	/// <param name="reader">importer instance</param>
	/// <param name="isLazyLoad"></param>
	internal static void ApplyListStyle(DocumentImporter reader, bool isLazyLoad)
	{
		TitledItem currentParagraph = null;
		CharacterFormat fontFormat = null;
		ListDefinition a = new ListDefinition();
		a.ᜀ(new ListStyle(reader.Document()));
		// Link targets are read before the list definitions, so both come from the tokenizer in
		// that order.
		ReadLinkTargets(reader, a);
		ReadListDefinitions(reader, a);
		int i = 0;
		// Nine passes cover indexes 0 through 8, one per slot of the per-level name table returned
		// by a.ᜃ().
		while(i < 9)
		{
			// Slots are filled by ReadLevel or ReadBulletLevel with the level's name text; an
			// unfilled slot is passed as a null name.
			currentParagraph = reader.ElementFactoryProperty().ᜀ((string)a.ᜃ()[i], (string)null, reader.IsHiddenProperty());
			// Only lookups that yield a ParagraphHolder contribute formatting; any other result,
			// including null, fails the as-cast and is skipped.
			ParagraphHolder holder = currentParagraph as ParagraphHolder;
			if(holder != null)
			{
				fontFormat = holder.flx();
				// A null or empty format is skipped, so that level keeps the character format it
				// already had.
				if(fontFormat != null && fontFormat.Count > 0)
				{
					((AttrCollection)fontFormat).ᜀ((AttrCollection)a.ᜂ().Levels[i].CharacterFormat);
				}
			}
			i++;
		}
		// The definition goes to the element factory only after every level has been merged,
		// together with the caller's lazy-load flag.
		reader.ElementFactoryProperty().ᜀ((TitledItem)a, reader.IsHiddenProperty(), isLazyLoad);
	}

	/// <summary>
	/// Creates a list style from the list level elements
	/// and adds it to the document.
	/// </summary>
	/// <param name="reader">importer instance</param>
	internal static void CreateListStyle(DocumentImporter reader)
	{
		string name;
		ListDefinition ss = new ListDefinition();
		ss.ᜀ(new ListStyle(reader.Document()));
		ss.ᜂ().Name = BookmarkStart.b("CenturyGothic", 14);
		reader.RendererSetter(ss);
		AttributeReader r = reader.Tokenizer();
		r.ᜨ();
		// Children are read until the end-tag check fails; matching children each become a new
		// level, and anything else goes to r.ᜂ() so the loop moves past it.
		while(r.ᜃ(BookmarkStart.b("CenturyGothic", 14)))
		{
			// The tokenizer is fetched again on each pass, so r follows whatever
			// reader.Tokenizer() returns after ReadLevel has run.
			r = reader.Tokenizer();
			name = r.ᜭ();
			if(name == BookmarkStart.b("CenturyGothic", 14))
			{
				// The level is only bound to the style here; ReadLevel is what inserts it into
				// Levels.
				ListLevel listLevel = new ListLevel(ss.ᜂ());
				ReadLevel(reader, ss, listLevel, BookmarkStart.b("CenturyGothic", 14));
			}
			else
			{
				r.ᜂ();
			}
		}
		// Unlike ApplyListStyle, lazy load is always false here, and the style is also added to
		// the document's ListStyles.
		reader.ElementFactoryProperty().ᜀ((TitledItem)ss, reader.IsHiddenProperty(), false);
		reader.Document().ListStyles.Add(ss.ᜂ());
	}

	private static void ReadLinkTargets(DocumentImporter reader, ListDefinition definition)
	{
		AttributeReader r = reader.Tokenizer();
		r.ᜨ();
		// Every item for which r.ᜧ() returns true is passed to DocumentImporter.ReadLinkTarget
		// with this definition as its owner.
		while(r.ᜧ())
		{
			DocumentImporter.ReadLinkTarget(r, (TitledItem)definition);
		}
	}

	private static void ReadListDefinitions(DocumentImporter reader, ListDefinition ss)
	{
		string str;
		AttributeReader r = reader.Tokenizer();
		r.ᜨ();
		ss.ᜀ(new ListStyle(reader.Document()));
		// Recognised child names are read as list definitions; all other children go to r.ᜂ().
		while(r.ᜃ(BookmarkStart.b("CenturyGothic", 1)))
		{
			str = r.ᜭ();
			if(str != null && (str == BookmarkStart.b("CenturyGothic", 1)
				|| str == BookmarkStart.b("CenturyGothic", 1)
				|| str == BookmarkStart.b("CenturyGothic", 1)))
			{
				ReadListDefinition(reader, ss);
			}
			else
			{
				r.ᜂ();
			}
		}
	}

	private static void ReadListDefinition(DocumentImporter reader, ListDefinition definition)
	{
		string str;
		AttributeReader r = reader.Tokenizer();
		// The attribute value is converted by sprẩ.ᜑ and made zero-based, so a value of 1 gives
		// index 0.
		int levelIndex = sprẩ.ᜑ(r.ᜀ(BookmarkStart.b("CenturyGothic", 3), BookmarkStart.b("CenturyGothic", 3))) - 1;
		ListStyle listStyle = definition.ᜂ();
		ListLevel listLevel = new ListLevel(listStyle);
		r.ᜨ();
		// When ListLevel.ᜆ rejects the index, the method returns before any child is read and the
		// level is never added.
		if(!ListLevel.ᜆ(levelIndex))
		{
			return;
		}
		// Only the first child name picks the reader: a numbered level, a bullet level or a
		// picture bullet. Any other name leaves listLevel unused.
		if((str = r.ᜭ()) != null)
		{
			if(str == BookmarkStart.b("CenturyGothic", 3))
			{
				ReadLevel(reader, definition, listLevel, BookmarkStart.b("CenturyGothic", 3));
			}
			else if(str == BookmarkStart.b("CenturyGothic", 3))
			{
				ReadBulletLevel(reader, definition, listLevel);
			}
			else if(str == BookmarkStart.b("CenturyGothic", 3))
			{
				ReadPictureBullet(reader, definition, listLevel);
			}
		}
		// A character format carried by the definition itself is merged with the level's format
		// after the level has been read.
		if(definition.flx() != null)
		{
			((AttrCollection)definition.flx()).ᜀ((AttrCollection)listLevel.CharacterFormat);
		}
	}

	private static void ReadLevel(DocumentImporter reader, ListDefinition definition, ListLevel level, string endTag)
	{
		string name;
		AttributeReader r = reader.Tokenizer();
		ListStyle style = definition.ᜂ();
		int levelIndex = sprẩ.ᜑ(r.ᜀ(BookmarkStart.b("CenturyGothic", 14), BookmarkStart.b("CenturyGothic", 14))) - 1;
		int count = style.Levels.Count;
		// Empty levels pad Levels up to levelIndex. For example, with Count 1 and levelIndex 3 the
		// loop adds two empty levels and then the real one; nothing is padded when Count already
		// reaches levelIndex.
		while(count < levelIndex)
		{
			ListLevel emptyLevel = new ListLevel(style);
			style.Levels.ᜁ(emptyLevel);
			count++;
		}
		style.Levels.ᜁ(level);
		// These defaults apply when an attribute is absent: no pattern, empty prefix and suffix,
		// bullet type 0 (numbered) and a start value of 1.
		level.PatternType = ListPatternType.None;
		string suffix = "";
		string prefix = "";
		int bulletType = 0;
		int startAt = 1;
		while(r.ᜧ())
		{
			// Attributes with a null name are skipped, and unrecognised names are ignored.
			if((name = r.ᜭ()) == null)
			{
				continue;
			}
			if(name == BookmarkStart.b("CenturyGothic", 14))
			{
				level.PatternType = EnumConverter2.ᜉ(r.ᜪ());
			}
			else if(name == BookmarkStart.b("CenturyGothic", 14))
			{
				bulletType = r.ᜩ();
			}
			else if(name == BookmarkStart.b("CenturyGothic", 14))
			{
				definition.ᜃ()[level.LevelNumber] = DocumentFormatHelper.ReplaceUnderscoreCodes(r.ᜪ());
			}
			else if(name == BookmarkStart.b("CenturyGothic", 14))
			{
				startAt = r.ᜩ();
			}
			else if(name == BookmarkStart.b("CenturyGothic", 14))
			{
				suffix = r.ᜪ();
			}
			else if(name == BookmarkStart.b("CenturyGothic", 14))
			{
				prefix = r.ᜪ();
			}
		}
		level.StartAt = startAt;
		int levelNumber = level.LevelNumber + 1;
		if(bulletType == 0)
		{
			level.NumberPrefix = prefix;
			level.NumberSufix = suffix;
			// LevelText is made of the prefix, a fixed marker, the one-based level number and the
			// suffix. For example, LevelNumber 2 with prefix "(" and suffix ")" gives "(" + marker
			// + "3" + ")".
			level.LevelText = prefix + BookmarkStart.b("CenturyGothic", 14) + levelNumber.ToString() + suffix;
		}
		else
		{
			// Any nonzero bullet type goes to the preset table, so prefix and suffix read from
			// attributes are not used for that level.
			ApplyPresetBullet(bulletType, level);
		}
		bool hasListFormat = false;
		// Child elements are read up to the end tag passed in by the caller, which is why
		// CreateListStyle and ReadListDefinition each pass their own tag.
		while(r.ᜃ(endTag))
		{
			if((name = r.ᜭ()) == null)
			{
				r.ᜂ();
			}
			else if(name == BookmarkStart.b("CenturyGothic", 14))
			{
				ListFormatter.ᜃ(reader, level);
				// This records whether a list-format child was seen; the flag is stored below
				// under the one-based level number, e.g. key 1 for index 0.
				hasListFormat = true;
			}
			else if(name == BookmarkStart.b("CenturyGothic", 14))
			{
				CharacterFormat format = CharFormatBuilder.ᜀ(reader, (ParagraphHolder)definition);
				if(format.Count > 0)
				{
					((AttrCollection)format).ᜀ((AttrCollection)level.CharacterFormat);
				}
			}
			else
			{
				r.ᜂ();
			}
		}
		definition.ᜄ.Add(levelIndex + 1, hasListFormat);
	}

	private static void ApplyPresetBullet(int bulletType, ListLevel level)
	{
		// The suffix is always cleared first. Types 1 to 9 set a fixed prefix and level text, with
		// type 1 storing its prefix unescaped. Any other value, such as 0, a negative number or
		// one above 9, leaves the prefix and text unchanged.
		int num2 = 3;
		level.NumberSufix = "";
		switch(bulletType)
		{
			case 6:
				level.NumberPrefix = EscapeBulletText(BookmarkStart.b("CenturyGothic", num2));
				level.LevelText = BookmarkStart.b("CenturyGothic", num2);
				return;
			case 4:
				level.NumberPrefix = EscapeBulletText(BookmarkStart.b("CenturyGothic", num2));
				level.LevelText = BookmarkStart.b("CenturyGothic", num2);
				return;
			case 1:
				level.NumberPrefix = BookmarkStart.b("CenturyGothic", num2);
				level.LevelText = BookmarkStart.b("CenturyGothic", num2);
				return;
			case 7:
				level.NumberPrefix = EscapeBulletText(BookmarkStart.b("CenturyGothic", num2));
				level.LevelText = BookmarkStart.b("CenturyGothic", num2);
				return;
			default:
				return;
			case 5:
				level.NumberPrefix = EscapeBulletText(BookmarkStart.b("CenturyGothic", num2));
				level.LevelText = BookmarkStart.b("CenturyGothic", num2);
				return;
			case 8:
				level.NumberPrefix = EscapeBulletText(BookmarkStart.b("CenturyGothic", num2));
				level.LevelText = BookmarkStart.b("CenturyGothic", num2);
				return;
			case 3:
				level.NumberPrefix = EscapeBulletText(BookmarkStart.b("CenturyGothic", num2));
				level.LevelText = BookmarkStart.b("CenturyGothic", num2);
				return;
			case 2:
				level.NumberPrefix = EscapeBulletText(BookmarkStart.b("CenturyGothic", num2));
				level.LevelText = BookmarkStart.b("CenturyGothic", num2);
				return;
			case 9:
				level.NumberPrefix = EscapeBulletText(BookmarkStart.b("CenturyGothic", num2));
				level.LevelText = BookmarkStart.b("CenturyGothic", num2);
				return;
		}
	}

	private static string EscapeBulletText(string text)
	{
		string a;
		// Null or empty input is returned as given.
		if(text == null || text == string.Empty)
		{
			return text;
		}
		a = text;
		// The nine replacements run in sequence, so a later one also acts on text produced by an
		// earlier one.
		a = a.Replace(BookmarkStart.b("CenturyGothic", 4), BookmarkStart.b("CenturyGothic", 4));
		a = a.Replace(BookmarkStart.b("CenturyGothic", 4), BookmarkStart.b("CenturyGothic", 4));
		a = a.Replace(BookmarkStart.b("CenturyGothic", 4), BookmarkStart.b("CenturyGothic", 4));
		a = a.Replace(BookmarkStart.b("CenturyGothic", 4), BookmarkStart.b("CenturyGothic", 4));
		a = a.Replace(BookmarkStart.b("CenturyGothic", 4), BookmarkStart.b("CenturyGothic", 4));
		a = a.Replace(BookmarkStart.b("CenturyGothic", 4), BookmarkStart.b("CenturyGothic", 4));
		a = a.Replace(BookmarkStart.b("CenturyGothic", 4), BookmarkStart.b("CenturyGothic", 4));
		a = a.Replace(BookmarkStart.b("CenturyGothic", 4), BookmarkStart.b("CenturyGothic", 4));
		a = a.Replace(BookmarkStart.b("CenturyGothic", 4), BookmarkStart.b("CenturyGothic", 4));
		return a;
	}

	private static void ReadBulletLevel(DocumentImporter reader, ListDefinition definition, ListLevel level)
	{
		string name;
		// The level is added at once, without the padding that ReadLevel does, and defaults to an
		// empty bullet when no bullet attribute is present.
		definition.ᜂ().Levels.ᜁ(level);
		AttributeReader r = reader.Tokenizer();
		level.PatternType = ListPatternType.Bullet;
		string bullet = "";
		while(r.ᜧ())
		{
			if((name = r.ᜭ()) == null)
			{
				continue;
			}
			if(name == BookmarkStart.b("CenturyGothic", 7))
			{
				definition.ᜃ()[level.LevelNumber] = DocumentFormatHelper.ReplaceUnderscoreCodes(r.ᜪ());
			}
			else if(name == BookmarkStart.b("CenturyGothic", 7))
			{
				bullet = r.ᜪ();
			}
		}
		level.BulletCharacter = bullet;
		// Children are handled as in ReadLevel, except that no list-format flag is recorded for
		// the definition.
		while(r.ᜃ(BookmarkStart.b("CenturyGothic", 7)))
		{
			if((name = r.ᜭ()) == null)
			{
				r.ᜂ();
			}
			else if(name == BookmarkStart.b("CenturyGothic", 7))
			{
				ListFormatter.ᜃ(reader, level);
			}
			else if(name == BookmarkStart.b("CenturyGothic", 7))
			{
				CharacterFormat format = CharFormatBuilder.ᜀ(reader, (ParagraphHolder)definition);
				if(format.Count > 0)
				{
					((AttrCollection)format).ᜀ((AttrCollection)level.CharacterFormat);
				}
			}
			else
			{
				r.ᜂ();
			}
		}
	}

	private static void ReadPictureBullet(DocumentImporter reader, ListDefinition definition, ListLevel level)
	{
		string name;
		definition.ᜂ().Levels.ᜁ(level);
		AttributeReader r = reader.Tokenizer();
		level.PatternType = ListPatternType.Bullet;
		level.BulletCharacter = BookmarkStart.b("CenturyGothic", 19);
		// An inline image shape is filled by PictureBulletImporter, and its ImageData becomes the
		// level's picture bullet; after that, only list-format children are read.
		ShapeObject shape = new ShapeObject(reader.Document(), ShapeType.Image);
		shape.SetShapeAttribute(4097, TextWrappingStyle.Inline);
		PictureBulletImporter.ᜁ(reader, shape, BookmarkStart.b("CenturyGothic", 19));
		level.PicBullet = shape.ImageData;
		while(r.ᜃ(BookmarkStart.b("CenturyGothic", 19)))
		{
			name = r.ᜭ();
			if(name != null && name == BookmarkStart.b("CenturyGothic", 19))
			{
				ListFormatter.ᜃ(reader, level);
			}
			else
			{
				r.ᜂ();
			}
		}
	}
}
