/*
 * Serializes paragraph, border and character formatting to the shared XML `writer`, resolving
 * every namespace through `namespaceMap`. Each writer method opens an element, adds attributes
 * only for properties the format reports as set through `HasKey` or `HasValue`, and then closes
 * the element. The caller must call them while the writer is at a point where a child element is
 * allowed. `LocaleName` turns numeric locale ids into attribute text for both
 * `WriteCharacterFormat` and `WriteMargins`.
 */
using System;
using System.Drawing;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Formatting;

internal partial class DocumentExporter : IDisposable
{
	/// <summary>
	/// Writes one element that carries drop-cap and frame attributes. Each attribute depends on its
	/// own key, so an unset property adds nothing and is not replaced by a default.
	/// </summary>
	private void WriteParagraphFormat(ParagraphFormat A_0, bool A_1)
	{
		writer.WriteStartElement(BookmarkStart.b("", 13), namespaceMap[BookmarkStart.b("", 13)]);
		// The drop cap is written only when key 1440 is set and the position is not the enum's
		// zero value. The two remaining cases map to two fixed strings.
		if (A_0.HasKey(1440) && A_0.DropCapPosition != default(DropCapPosition))
		{
			string dropCap;
			if (A_0.DropCapPosition == DropCapPosition.Normal)
			{
				dropCap = BookmarkStart.b("", 13);
			}
			else
			{
				dropCap = BookmarkStart.b("", 13);
			}
			writer.WriteAttributeString(BookmarkStart.b("", 13), BookmarkStart.b("", 13), namespaceMap[BookmarkStart.b("", 13)], dropCap);
		}
		// Only a positive line count is written, so 0 or a negative count leaves the attribute out
		// even when key 1450 is set.
		if (A_0.HasKey(1450) && A_0.DropCapLinesToDrop > 0)
		{
			writer.WriteAttributeString(BookmarkStart.b("", 13), BookmarkStart.b("", 13), namespaceMap[BookmarkStart.b("", 13)], A_0.DropCapLinesToDrop.ToString());
		}
		if (A_0.Frame.HasKey(11))
		{
			string horizontalAnchor = null;
			// A default anchor gets a fixed string here instead of its enum name. Other values use
			// the mapped name, lowercased like the other enum-based attributes below.
			if (A_0.FrameHorizontalAnchor != default(FrameHorzAnchor))
			{
				horizontalAnchor = EnumStringMaps.NameFromFrameHorzAnchor(A_0.FrameHorizontalAnchor).ToLower();
			}
			else
			{
				horizontalAnchor = BookmarkStart.b("", 13);
			}
			writer.WriteAttributeString(BookmarkStart.b("", 13), BookmarkStart.b("", 13), namespaceMap[BookmarkStart.b("", 13)], horizontalAnchor);
		}
		if (A_0.Frame.HasKey(12))
		{
			writer.WriteAttributeString(BookmarkStart.b("", 13), BookmarkStart.b("", 13), namespaceMap[BookmarkStart.b("", 13)], EnumStringMaps.NameFromFrameVertAnchor(A_0.FrameVerticalAnchor).ToLower());
		}
		if (A_0.Frame.HasKey(3))
		{
			// Frame measurements go through `RoundToIntegerString`, so fractional values become
			// integer text.
			writer.WriteAttributeString(BookmarkStart.b("", 13), BookmarkStart.b("", 13), namespaceMap[BookmarkStart.b("", 13)], RoundToIntegerString(A_0.FrameX));
		}
		if (A_0.Frame.HasKey(8))
		{
			writer.WriteAttributeString(BookmarkStart.b("", 13), BookmarkStart.b("", 13), namespaceMap[BookmarkStart.b("", 13)], EnumStringMaps.NameFromHorizontalPosition(A_0.FrameHorizontalPosition).ToLower());
		}
		if (A_0.Frame.HasKey(4))
		{
			writer.WriteAttributeString(BookmarkStart.b("", 13), BookmarkStart.b("", 13), namespaceMap[BookmarkStart.b("", 13)], RoundToIntegerString(A_0.FrameY));
		}
		if (A_0.Frame.HasKey(15))
		{
			writer.WriteAttributeString(BookmarkStart.b("", 13), BookmarkStart.b("", 13), namespaceMap[BookmarkStart.b("", 13)], EnumStringMaps.NameFromVerticalPosition(A_0.FrameVerticalPosition).ToLower());
		}
		if (A_0.Frame.HasKey(17))
		{
			writer.WriteAttributeString(BookmarkStart.b("", 13), BookmarkStart.b("", 13), namespaceMap[BookmarkStart.b("", 13)], RoundToIntegerString(A_0.FrameWidth));
		}
		if (A_0.Frame.HasKey(6))
		{
			writer.WriteAttributeString(BookmarkStart.b("", 13), BookmarkStart.b("", 13), namespaceMap[BookmarkStart.b("", 13)], RoundToIntegerString(A_0.FrameHeight));
		}
		if (A_0.Frame.HasKey(7))
		{
			// A size rule outside the three listed cases writes no attribute, even though key 7 is
			// set.
			FrameSizeRule frameSizeRule = A_0.Frame.GetSizeRule();
			switch (frameSizeRule)
			{
			case FrameSizeRule.Auto:
				writer.WriteAttributeString(BookmarkStart.b("", 13), BookmarkStart.b("", 13), namespaceMap[BookmarkStart.b("", 13)], BookmarkStart.b("", 13));
				break;
			case FrameSizeRule.AtLeast:
				writer.WriteAttributeString(BookmarkStart.b("", 13), BookmarkStart.b("", 13), namespaceMap[BookmarkStart.b("", 13)], BookmarkStart.b("", 13));
				break;
			case FrameSizeRule.Exact:
				writer.WriteAttributeString(BookmarkStart.b("", 13), BookmarkStart.b("", 13), namespaceMap[BookmarkStart.b("", 13)], BookmarkStart.b("", 13));
				break;
			}
		}
		// `wrap` starts empty so that an unset key 18, or a wrap value outside the six cases,
		// skips the write below.
		string wrap = string.Empty;
		if (A_0.Frame.HasKey(18))
		{
			FrameTextWrap frameTextWrap = A_0.FrameWrapType;
			switch (frameTextWrap)
			{
			case FrameTextWrap.Auto:
				wrap = BookmarkStart.b("", 13);
				break;
			case FrameTextWrap.NotBeside:
				wrap = BookmarkStart.b("", 13);
				break;
			case FrameTextWrap.Around:
				wrap = BookmarkStart.b("", 13);
				break;
			case FrameTextWrap.None:
				wrap = BookmarkStart.b("", 13);
				break;
			case FrameTextWrap.Tight:
				wrap = BookmarkStart.b("", 13);
				break;
			case FrameTextWrap.Through:
				wrap = BookmarkStart.b("", 13);
				break;
			}
		}
		if (!string.IsNullOrEmpty(wrap))
		{
			// This uses the overload without a prefix argument, unlike most attribute writes in
			// this method.
			writer.WriteAttributeString(BookmarkStart.b("", 13), namespaceMap[BookmarkStart.b("", 13)], wrap);
		}
		if (A_0.Frame.HasKey(9))
		{
			writer.WriteAttributeString(BookmarkStart.b("", 13), BookmarkStart.b("", 13), namespaceMap[BookmarkStart.b("", 13)], RoundToIntegerString(A_0.FrameHorizontalDistanceFromText));
		}
		if (A_0.Frame.HasKey(16))
		{
			writer.WriteAttributeString(BookmarkStart.b("", 13), BookmarkStart.b("", 13), namespaceMap[BookmarkStart.b("", 13)], RoundToIntegerString(A_0.FrameVerticalDistanceFromText));
		}
		if (A_0.Frame.HasKey(5))
		{
			string anchorLock;
			// Either lock state produces an attribute, so an explicit false is still written
			// whenever key 5 is set.
			if (A_0.FrameAnchorLock)
			{
				anchorLock = BookmarkStart.b("", 13);
			}
			else
			{
				anchorLock = BookmarkStart.b("", 13);
			}
			writer.WriteAttributeString(BookmarkStart.b("", 13), BookmarkStart.b("", 13), namespaceMap[BookmarkStart.b("", 13)], anchorLock);
		}
		// The element is closed even when no attribute was added, which leaves an empty element.
		writer.WriteEndElement();
	}

	/// <summary>
	/// Writes one border element named by `A_1`, and scales `LineWidth` by `A_2`. A default border
	/// writes nothing at all.
	/// </summary>
	private void WriteBorder(Border A_0, string A_1, int A_2)
	{
		if (A_0.IsDefault)
		{
			return;
		}
		BorderStyle borderStyle = A_0.BorderType;
		// The cast truncates toward zero. For example, 0.75 × 8 gives 6, and 0.8 × 8 = 6.4 also
		// gives 6.
		int lineWidth = (int)(A_0.LineWidth * A_2);
		float space = A_0.Space;
		// A cleared border writes an element with a single attribute and no width, space or
		// colour.
		if (borderStyle == BorderStyle.Cleared)
		{
			writer.WriteStartElement(A_1, namespaceMap[BookmarkStart.b("", 13)]);
			writer.WriteAttributeString(BookmarkStart.b("", 13), BookmarkStart.b("", 13), namespaceMap[BookmarkStart.b("", 13)], BookmarkStart.b("", 13));
			writer.WriteEndElement();
			return;
		}
		writer.WriteStartElement(A_1, namespaceMap[BookmarkStart.b("", 13)]);
		writer.WriteAttributeString(BookmarkStart.b("", 13), BookmarkStart.b("", 13), namespaceMap[BookmarkStart.b("", 13)], BorderStyleName(borderStyle));
		writer.WriteAttributeString(BookmarkStart.b("", 13), namespaceMap[BookmarkStart.b("", 13)], lineWidth.ToString());
		// Space is written unscaled, unlike the line width.
		writer.WriteAttributeString(BookmarkStart.b("", 13), namespaceMap[BookmarkStart.b("", 13)], space.ToString());
		Color color = A_0.Color;
		// An empty colour and black produce the same fixed value. Any other colour is converted by
		// `ColorToRgbString`.
		if (color.IsEmpty || A_0.Color == Color.Black)
		{
			writer.WriteAttributeString(BookmarkStart.b("", 13), namespaceMap[BookmarkStart.b("", 13)], BookmarkStart.b("", 13));
		}
		else
		{
			writer.WriteAttributeString(BookmarkStart.b("", 13), namespaceMap[BookmarkStart.b("", 13)], ColorToRgbString(A_0.Color));
		}
		// The shadow attribute appears only when it is true. False is left out.
		if (A_0.Shadow)
		{
			writer.WriteAttributeString(BookmarkStart.b("", 13), namespaceMap[BookmarkStart.b("", 13)], BookmarkStart.b("", 13));
		}
		writer.WriteEndElement();
	}

	/// <summary>
	/// Writes an element with up to three locale attributes, checked through keys 380, 390 and 340
	/// and each converted by `LocaleName`.
	/// </summary>
	private void WriteCharacterFormat(CharacterFormat A_0)
	{
		writer.WriteStartElement(BookmarkStart.b("", 3), namespaceMap[BookmarkStart.b("", 3)]);
		if (A_0.HasValue(380))
		{
			writer.WriteAttributeString(BookmarkStart.b("", 3), BookmarkStart.b("", 3), namespaceMap[BookmarkStart.b("", 3)], LocaleName(A_0.LocaleIdASCII));
		}
		if (A_0.HasValue(390))
		{
			writer.WriteAttributeString(BookmarkStart.b("", 3), BookmarkStart.b("", 3), namespaceMap[BookmarkStart.b("", 3)], LocaleName(A_0.LocaleIdFarEast));
		}
		if (A_0.HasValue(340))
		{
			writer.WriteAttributeString(BookmarkStart.b("", 3), BookmarkStart.b("", 3), namespaceMap[BookmarkStart.b("", 3)], LocaleName(A_0.LocaleIdBi));
		}
		writer.WriteEndElement();
	}

	/// <summary>
	/// Distinguishes three states of the bool property `A_0`. True writes an empty element `A_1`. A
	/// value that is set but false writes the element with one attribute. An unset value writes
	/// nothing.
	/// </summary>
	private void WriteCharacterProperty(short A_0, string A_1, CharacterFormat A_2)
	{
		if (A_2.GetBoolPropValue(A_0))
		{
			writer.WriteStartElement(A_1, namespaceMap[BookmarkStart.b("", 5)]);
			writer.WriteEndElement();
			return;
		}
		if (A_2.HasValue(A_0))
		{
			writer.WriteStartElement(A_1, namespaceMap[BookmarkStart.b("", 5)]);
			writer.WriteAttributeString(BookmarkStart.b("", 5), namespaceMap[BookmarkStart.b("", 5)], BookmarkStart.b("", 5));
			writer.WriteEndElement();
		}
	}

	/// <summary>
	/// Always writes all three locale attributes in the order tertiary, secondary, primary, with no
	/// check for whether a value is set.
	/// </summary>
	private void WriteMargins(LocaleIds A_0)
	{
		writer.WriteStartElement(BookmarkStart.b("", 8), namespaceMap[BookmarkStart.b("", 8)]);
		writer.WriteAttributeString(BookmarkStart.b("", 8), BookmarkStart.b("", 8), namespaceMap[BookmarkStart.b("", 8)], LocaleName(A_0.TertiaryLocale));
		writer.WriteAttributeString(BookmarkStart.b("", 8), BookmarkStart.b("", 8), namespaceMap[BookmarkStart.b("", 8)], LocaleName(A_0.SecondaryLocale));
		writer.WriteAttributeString(BookmarkStart.b("", 8), BookmarkStart.b("", 8), namespaceMap[BookmarkStart.b("", 8)], LocaleName(A_0.PrimaryLocale));
		writer.WriteEndElement();
	}

	private string LocaleName(int A_0)
	{
		// Id 1034 is special-cased to a fixed string before the general mapping. Every other id is
		// cast to `LocaleIDs` and named by `EnumStringMaps`.
		if (A_0 == 1034)
		{
			return BookmarkStart.b("", 2);
		}
		return EnumStringMaps.NameFromLocaleId((LocaleIDs)A_0);
	}
}
