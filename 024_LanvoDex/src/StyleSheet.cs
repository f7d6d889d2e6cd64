/*
 * Builds lookup tables for a document's styles and two further sets of entries when constructed
 * from a source object, and also keeps the source's section property group. AddStyles indexes
 * every style by identifier and picks table, paragraph and character styles by kind, and
 * AddEntries fills two more tables by key. Most tables and chosen styles have setters, so callers
 * can replace them after construction.
 */
using System.Collections;

internal class StyleSheet
{
	private Hashtable stylesByIdentifier = new Hashtable();

	private Hashtable entriesByKey = new Hashtable();

	private Hashtable recordsByKey = new Hashtable();

	private Hashtable itemsByKey = new Hashtable();

	private sprៀ defaultStyle;

	private sprៀ paragraphStyle;

	private sprៀ characterStyle;

	private PropertyGroup section;

	public Hashtable ItemsByKey
	{
		get
		{
			return itemsByKey;
		}
	}

	internal StyleSheet(spr⃭ source)
	{
		// Styles are indexed before entries. Every table is filled with Hashtable.Add, so a
		// repeated key throws ArgumentException and stops construction.
		AddStyles(source.ᜊ());
		AddEntries(source.ᜃ());
		section = source.ᜁ();
	}

	public PropertyGroup Section
	{
		get
		{
			return section;
		}
		set
		{
			section = value;
		}
	}

	public sprៀ CharacterStyle
	{
		get
		{
			return characterStyle;
		}
		set
		{
			characterStyle = value;
		}
	}

	public sprៀ ParagraphStyle
	{
		get
		{
			return paragraphStyle;
		}
		set
		{
			paragraphStyle = value;
		}
	}

	public sprៀ DefaultStyle
	{
		get
		{
			return defaultStyle;
		}
	}

	public Hashtable RecordsByKey
	{
		get
		{
			return recordsByKey;
		}
		set
		{
			recordsByKey = value;
		}
	}

	public Hashtable EntriesByKey
	{
		get
		{
			return entriesByKey;
		}
		set
		{
			entriesByKey = value;
		}
	}

	public Hashtable StylesByIdentifier
	{
		get
		{
			return stylesByIdentifier;
		}
		set
		{
			stylesByIdentifier = value;
		}
	}

	private void AddStyles(SharedStringsPart part)
	{
		sprៀ[] array = part.GetPageRecords();
		for (int i = 0; i < array.Length; i++)
		{
			sprៀ style = array[i];
			stylesByIdentifier.Add(style.ᜈ(), style);
			// Only the first flagged table style becomes the default, because of the null check.
			// For paragraph and character styles, each later flagged style replaces the earlier
			// one, so the last one wins.
			if (style.ᜄ() != null && style.ᜄ().ᜂ() && style.ᜆ() == sprៀ.WstyleKindValue.Table && defaultStyle == null)
			{
				defaultStyle = style;
			}
			if (style.ᜄ() != null && style.ᜄ().ᜂ() && style.ᜆ() == sprៀ.WstyleKindValue.Paragraph)
			{
				paragraphStyle = style;
			}
			if (style.ᜄ() != null && style.ᜄ().ᜂ() && style.ᜆ() == sprៀ.WstyleKindValue.Character)
			{
				characterStyle = style;
			}
		}
	}

	private void AddEntries(sprᤧ entries)
	{
		foreach (StyleRef item in entries.ᜀ())
		{
			entriesByKey.Add(item.Ordinal().ᜂ(), item);
		}
		// Records are keyed through their own accessor chain, separately from the style references
		// above, so the two tables can share key values.
		foreach (sprᷞ item2 in entries.ᜂ())
		{
			recordsByKey.Add(item2.ᜄ().ᜂ(), item2);
		}
	}
}
