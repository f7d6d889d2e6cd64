/*
 * Holds an Sdtt kind fixed at construction, three strings and a property bag, and converts between
 * Sdtt and MarkupLevel in both directions. Level is recomputed from the stored Sdtt on every read.
 * The two static conversions pair Regular with Inline, Cell with Cell, Row with Row and Para with
 * Block, and throw InvalidOperationException for any other value.
 */
using System;
using System.Runtime.CompilerServices;
using WelriTec;
using WelriTec.Documents.Converters.BinaryDoc.Markup;
using WelriTec.Documents.Converters.CoreDoc;
using WelriTec.Documents.Markup;

internal class MarkupMapper
{
	private readonly Sdtt sdtType;

	private readonly string tag;

	private readonly string suffix;

	private readonly string label;

	/// <summary>
	/// The same bag instance is returned by AttributeSet on every call, so entries a caller adds
	/// change this mapper's attributes.
	/// </summary>
	private readonly PropertyBag attributes = new PropertyBag();

	internal MarkupMapper(Sdtt A_0, string A_1, string A_2, string A_3)
	{
		sdtType = A_0;
		tag = A_1;
		suffix = A_2;
		label = A_3;
	}

	internal static MarkupLevel ToMarkupLevel(Sdtt A_0)
	{
		switch (A_0)
		{
		case Sdtt.SdttRegular:
			return MarkupLevel.Inline;
		case Sdtt.SdttCell:
			return MarkupLevel.Cell;
		case Sdtt.SdttRow:
			return MarkupLevel.Row;
		case Sdtt.SdttPara:
			return MarkupLevel.Block;
		default:
			throw new InvalidOperationException(BookmarkStart.b("", 18));
		}
	}

	internal static Sdtt ToSdtt(MarkupLevel A_0)
	{
		switch (A_0)
		{
		case MarkupLevel.Inline:
			return Sdtt.SdttRegular;
		case MarkupLevel.Cell:
			return Sdtt.SdttCell;
		case MarkupLevel.Block:
			return Sdtt.SdttPara;
		case MarkupLevel.Row:
			return Sdtt.SdttRow;
		default:
			throw new InvalidOperationException(BookmarkStart.b("", 11));
		}
	}

	internal MarkupLevel Level
	{
		get
		{
			return ToMarkupLevel(sdtType);
		}
	}

	internal string Tag
	{
		get
		{
			return tag;
		}
	}

	internal string Suffix
	{
		get
		{
			// Returns an empty string whenever BinaryWriterHelper.ᜋ returns false for the stored
			// suffix.
			if (!BinaryWriterHelper.ᜋ(suffix))
			{
				return "";
			}
			return suffix;
		}
	}

	internal string Label
	{
		get
		{
			return label;
		}
	}

	internal PropertyBag AttributeSet
	{
		get
		{
			return attributes;
		}
	}
}
