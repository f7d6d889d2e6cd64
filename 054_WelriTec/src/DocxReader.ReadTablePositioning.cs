/*
 * Reads table, row and cell formatting from WordprocessingML-style XML into the formats of a
 * Table, TableRow or TableCell: paddings, row alignment, floating-table positioning, text-wrap
 * overlap, background shading and layout type. Each reader looks up attributes with the namespace
 * URI mapped to that attribute's name in namespaceUris. When the matching revision flag is set,
 * each reader writes into the object that FormatRevision.abvj() returns instead of the live
 * format. Attribute values that are missing or unrecognised mostly leave existing settings alone
 * or fall back to a fixed default. Twip values are turned into points by dividing by 20.
 */
using System;
using System.Drawing;
using System.Globalization;
using System.Xml;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Formatting;
using WelriTec.Interface;

internal partial class DocxReader : IDisposable
{
	/// <summary>
	/// Walks the children of a padding container element and writes each recognised side into the
	/// Paddings chosen by GetPaddings. Only the two accepted container names are allowed; any other
	/// name raises XmlException. The loop ends at the end tag with the same local name or at end of
	/// input.
	/// </summary>
	private void ReadPaddings(XmlReader reader, IDocumentObject documentObject)
	{
		// float.MaxValue is the "no value" result of ReadTwipsAttribute, so a side is set only
		// when its attribute held a number.
		float value = float.MaxValue;
		WelriTec.Formatting.Paddings paddings = GetPaddings(documentObject);
		if (reader.LocalName != WelriTec.BookmarkStart.b("ʛﷳ둻ꞵ玷㲹뻻ꎽ躿둁햃䦅䗇Ὁྋ敍", 18) && reader.LocalName != WelriTec.BookmarkStart.b("ͤﷳ뮻Ꞷ玢㲹뻻ㅵ뿸뢯ꞵ", 18))
		{
			throw new XmlException(WelriTec.BookmarkStart.b("ޕﷻ뢹ꢷ玣㲳", 18));
		}
		string elementName = reader.LocalName;
		if (reader.IsEmptyElement)
		{
			// An empty container has no children, so every padding keeps its current value.
			return;
		}
		reader.Read();
		SkipWhitespace(reader);
		while (reader.LocalName != elementName && !reader.EOF)
		{
			if (reader.NodeType != XmlNodeType.Element)
			{
				// Whitespace, comments and end tags are stepped over one node at a time until the
				// next child element or the container's end tag.
				reader.Read();
				continue;
			}
			string name = reader.LocalName;
			if (name == WelriTec.BookmarkStart.b("ʗ﷿둽ꚷ玢㲵", 18))
			{
				value = ReadTwipsAttribute(reader, WelriTec.BookmarkStart.b("ʛﷳ뮻Ꞷ玢㲹뻻ꎽ", 18), namespaceUris[WelriTec.BookmarkStart.b("ʛﷳ뮻Ꞷ玢㲹뻻ꎽ", 18)]);
				if (value != float.MaxValue)
				{
					paddings.Top = value;
				}
			}
			else if (name == WelriTec.BookmarkStart.b("ʛ﷫뮽ꞵ玢㲹뻻", 18))
			{
				value = ReadTwipsAttribute(reader, WelriTec.BookmarkStart.b("ʛﷳ둻ꞵ玷㲹뻻ꎽ", 18), namespaceUris[WelriTec.BookmarkStart.b("ʛﷳ둻ꞵ玷㲹뻻ꎽ", 18)]);
				if (value != float.MaxValue)
				{
					paddings.Left = value;
				}
			}
			else if (name == WelriTec.BookmarkStart.b("ʛﷳ둽Ꞵ玢㲹뻻", 18))
			{
				value = ReadTwipsAttribute(reader, WelriTec.BookmarkStart.b("ʚﷶ뮻ꎽ支㲹뻻ꎽ酿Ꝁ稃中Ḅῇｉ美㵋", 18), namespaceUris[WelriTec.BookmarkStart.b("ʚﷶ뮻ꎽ支㲹뻻ꎽ酿Ꝁ稃中Ḅῇｉ美㵋", 18)]);
				if (value != float.MaxValue)
				{
					paddings.Bottom = value;
				}
			}
			else if (name == WelriTec.BookmarkStart.b("ʗﷱ뢯Ꞵ玣㲵", 18))
			{
				value = ReadTwipsAttribute(reader, WelriTec.BookmarkStart.b("ʓﷳ둻烵玢㲹", 18), namespaceUris[WelriTec.BookmarkStart.b("ʓﷳ둻烵玢㲹", 18)]);
				if (value != float.MaxValue)
				{
					paddings.Right = value;
				}
			}
			// The reader moves past every child element, recognised or not, so the loop always
			// makes progress.
			SkipElement2(reader);
		}
	}

	/// <summary>
	/// Returns the revision copy's Paddings when that object kind's revision flag is set, otherwise
	/// the live format's Paddings. Returns null for any object that is not a Table, TableRow or
	/// TableCell.
	/// </summary>
	private WelriTec.Formatting.Paddings GetPaddings(IDocumentObject documentObject)
	{
		WelriTec.Formatting.Paddings result = null;
		if (documentObject is WelriTec.Table table)
		{
			if (formatRevisionEnabled)
			{
				// The revision object is cast with "as", so a result that is not a RowFormat gives
				// null before .Paddings is read.
				result = (table.TableFormat.FormatRevision.abvj() as RowFormat).Paddings;
			}
			else
			{
				result = table.TableFormat.Paddings;
			}
		}
		else if (documentObject is TableRow row)
		{
			if (rowRevisionEnabled)
			{
				result = (row.RowFormat.FormatRevision.abvj() as RowFormat).Paddings;
			}
			else
			{
				result = row.RowFormat.Paddings;
			}
		}
		else if (documentObject is TableCell cell)
		{
			if (cellRevisionEnabled)
			{
				result = (cell.CellFormat.FormatRevision.abvj() as CellFormat).Paddings;
			}
			else
			{
				result = cell.CellFormat.Paddings;
			}
		}
		return result;
	}

	/// <summary>
	/// Maps the alignment attribute to RowAlignment. A missing attribute or an unmatched value
	/// gives Left, so only the two other keywords change the result.
	/// </summary>
	private RowAlignment ReadRowAlignment(XmlReader reader)
	{
		RowAlignment result = RowAlignment.Left;
		string value = reader.GetAttribute(WelriTec.BookmarkStart.b("ޅﷳ둻細玴", 4), namespaceUris[WelriTec.BookmarkStart.b("ޅﷳ둻細玴", 4)]);
		if (value != null)
		{
			if (value == WelriTec.BookmarkStart.b("ބﷳ둻刵玔㲹뻻", 4))
			{
				result = RowAlignment.Left;
			}
			else if (value == WelriTec.BookmarkStart.b("ބﷶ둻찷", 4))
			{
				result = RowAlignment.Center;
			}
			else if (value == WelriTec.BookmarkStart.b("ˈﷳ둻혶", 4))
			{
				result = RowAlignment.Right;
			}
		}
		return result;
	}

	/// <summary>
	/// Copies floating-table attributes into the Positioning of the table format, or of its
	/// revision copy when formatRevisionEnabled is set. Only attributes with non-empty values are
	/// applied, so the others keep their earlier values.
	/// </summary>
	private void ReadTablePositioning(XmlReader reader, WelriTec.Table table)
	{
		RowFormat format;
		if (formatRevisionEnabled)
		{
			format = table.TableFormat.FormatRevision.abvj() as RowFormat;
		}
		else
		{
			format = table.TableFormat;
		}
		RowFormat.TablePositioning positioning = format.Positioning;
		string text = reader.GetAttribute(WelriTec.BookmarkStart.b("ğﷻ둻烵玢", 18), namespaceUris[WelriTec.BookmarkStart.b("ğﷻ둻烵玢", 18)]);
		if (!string.IsNullOrEmpty(text))
		{
			// Distances are in twips and 20 twips make a point, so "144" becomes 7.2. float.Parse
			// uses the invariant culture, so "144.5" parses the same under any locale; text that
			// is not a number throws FormatException.
			positioning.DistanceFromLeft = float.Parse(text, NumberStyles.Float, CultureInfo.InvariantCulture) / 20f;
		}
		text = reader.GetAttribute(WelriTec.BookmarkStart.b("ğﷻ둻烵", 18), namespaceUris[WelriTec.BookmarkStart.b("ğﷻ둻烵", 18)]);
		if (!string.IsNullOrEmpty(text))
		{
			positioning.DistanceFromRight = float.Parse(text, NumberStyles.Float, CultureInfo.InvariantCulture) / 20f;
		}
		text = reader.GetAttribute(WelriTec.BookmarkStart.b("ğﷻ둻구", 18), namespaceUris[WelriTec.BookmarkStart.b("ğﷻ둻구", 18)]);
		if (!string.IsNullOrEmpty(text))
		{
			positioning.DistanceFromTop = float.Parse(text, NumberStyles.Float, CultureInfo.InvariantCulture) / 20f;
		}
		text = reader.GetAttribute(WelriTec.BookmarkStart.b("ğ﷢둻구", 18), namespaceUris[WelriTec.BookmarkStart.b("ğ﷢둻구", 18)]);
		if (!string.IsNullOrEmpty(text))
		{
			positioning.DistanceFromBottom = float.Parse(text, NumberStyles.Float, CultureInfo.InvariantCulture) / 20f;
		}
		text = reader.GetAttribute(WelriTec.BookmarkStart.b("è﷿둻刵玔㲹뻻ꎽﶇ", 18), namespaceUris[WelriTec.BookmarkStart.b("è﷿둻刵玔㲹뻻ꎽﶇ", 18)]);
		if (!string.IsNullOrEmpty(text))
		{
			// Relations and anchored positions go through the Apply helpers, which fall back to a
			// default value for unknown keywords instead of throwing.
			ApplyVerticalRelation(positioning, text);
		}
		text = reader.GetAttribute(WelriTec.BookmarkStart.b("ô﷿둻刵玔㲹뻻", 18), namespaceUris[WelriTec.BookmarkStart.b("ô﷿둻刵玔㲹뻻", 18)]);
		if (!string.IsNullOrEmpty(text))
		{
			ApplyHorizontalRelation(positioning, text);
		}
		text = reader.GetAttribute(WelriTec.BookmarkStart.b("", 18), namespaceUris[WelriTec.BookmarkStart.b("", 18)]);
		if (!string.IsNullOrEmpty(text))
		{
			ApplyHorizontalPosition(positioning, text);
		}
		text = reader.GetAttribute(WelriTec.BookmarkStart.b("", 18), namespaceUris[WelriTec.BookmarkStart.b("", 18)]);
		if (!string.IsNullOrEmpty(text))
		{
			ApplyVerticalPosition(positioning, text);
		}
		text = reader.GetAttribute(WelriTec.BookmarkStart.b("", 18), namespaceUris[WelriTec.BookmarkStart.b("", 18)]);
		if (!string.IsNullOrEmpty(text))
		{
			// The explicit offsets use the same twips-to-points step as the distances and are
			// stored next to any anchored position set above.
			positioning.HorizPositionEx = float.Parse(text, NumberStyles.Float, CultureInfo.InvariantCulture) / 20f;
		}
		text = reader.GetAttribute(WelriTec.BookmarkStart.b("", 18), namespaceUris[WelriTec.BookmarkStart.b("", 18)]);
		if (!string.IsNullOrEmpty(text))
		{
			positioning.VertPositionEx = float.Parse(text, NumberStyles.Float, CultureInfo.InvariantCulture) / 20f;
		}
	}

	/// <summary>
	/// Clears TableOverlap when the table already wraps text and the attribute holds one specific
	/// keyword. Every other case, including a missing attribute, leaves TableOverlap unchanged.
	/// </summary>
	private void ReadTextWrapping(XmlReader reader, WelriTec.Table table)
	{
		RowFormat rowFormat;
		if (!formatRevisionEnabled)
		{
			rowFormat = table.TableFormat;
		}
		else
		{
			rowFormat = table.TableFormat.FormatRevision.abvj() as RowFormat;
		}
		// Overlap is only considered for tables whose WrapTextAround flag is already set, so this
		// must run after that flag has been read.
		if (!rowFormat.WrapTextAround)
		{
			return;
		}
		string text = reader.GetAttribute(WelriTec.BookmarkStart.b("", 17), namespaceUris[WelriTec.BookmarkStart.b("", 17)]);
		if (string.IsNullOrEmpty(text))
		{
			return;
		}
		if (text == WelriTec.BookmarkStart.b("ͨﷳ뭵싷紱攳礵兏槙ᓛ擝", 17))
		{
			rowFormat.Positioning.TableOverlap = false;
		}
	}

	/// <summary>
	/// Sets the vertical anchor. Null and any unknown keyword both give Margin, and the comparisons
	/// are case-sensitive.
	/// </summary>
	private void ApplyVerticalRelation(RowFormat.TablePositioning positioning, string relation)
	{
		if (relation == null)
		{
			positioning.VertRelationTo = VerticalRelation.Margin;
			return;
		}
		if (relation == WelriTec.BookmarkStart.b("Ǭｧﶕ", 1))
		{
			positioning.VertRelationTo = VerticalRelation.Page;
			return;
		}
		if (relation == WelriTec.BookmarkStart.b("ǣｳ", 1))
		{
			positioning.VertRelationTo = VerticalRelation.Paragraph;
			return;
		}
		positioning.VertRelationTo = VerticalRelation.Margin;
	}

	/// <summary>
	/// Same pattern as the vertical relation, but the fallback is Column.
	/// </summary>
	private void ApplyHorizontalRelation(RowFormat.TablePositioning positioning, string relation)
	{
		if (relation == null)
		{
			positioning.HorizRelationTo = HorizontalRelation.Column;
			return;
		}
		if (relation == WelriTec.BookmarkStart.b("ǭﶣ", 3))
		{
			positioning.HorizRelationTo = HorizontalRelation.Page;
			return;
		}
		if (relation == WelriTec.BookmarkStart.b("ǫﶣﶕ", 3))
		{
			positioning.HorizRelationTo = HorizontalRelation.Margin;
			return;
		}
		positioning.HorizRelationTo = HorizontalRelation.Column;
	}

	/// <summary>
	/// Lower-cases the value with the current culture before matching, so keyword case does not
	/// matter. Unmatched values give None. A null argument would throw here; the caller in this
	/// file only passes non-empty text.
	/// </summary>
	private void ApplyHorizontalPosition(RowFormat.TablePositioning positioning, string position)
	{
		string value = position.ToLower();
		if (value == WelriTec.BookmarkStart.b("ǰｾﶪ忥", 11))
		{
			positioning.HorizPositionAbs = HorizontalPosition.Inside;
		}
		else if (value == WelriTec.BookmarkStart.b("ǯｓﶩ", 11))
		{
			positioning.HorizPositionAbs = HorizontalPosition.Outside;
		}
		else if (value == WelriTec.BookmarkStart.b("Ǽｽﶳ脦", 11))
		{
			positioning.HorizPositionAbs = HorizontalPosition.Center;
		}
		else if (value == WelriTec.BookmarkStart.b("ǲｮﶘ手", 11))
		{
			positioning.HorizPositionAbs = HorizontalPosition.Right;
		}
		else if (value == WelriTec.BookmarkStart.b("ǽｹﶽ抋", 11))
		{
			positioning.HorizPositionAbs = HorizontalPosition.Left;
		}
		else
		{
			positioning.HorizPositionAbs = HorizontalPosition.None;
		}
	}

	/// <summary>
	/// Unlike the horizontal version, matching is case-sensitive and null is accepted, giving None
	/// like any unknown value.
	/// </summary>
	private void ApplyVerticalPosition(RowFormat.TablePositioning positioning, string position)
	{
		if (position == null)
		{
			positioning.VertPositionAbs = VerticalPosition.None;
		}
		else if (position == WelriTec.BookmarkStart.b("ǡｱ意", 1))
		{
			positioning.VertPositionAbs = VerticalPosition.Inside;
		}
		else if (position == WelriTec.BookmarkStart.b("ǧｷﶍＦ", 1))
		{
			positioning.VertPositionAbs = VerticalPosition.Outside;
		}
		else if (position == WelriTec.BookmarkStart.b("ǷｻﶡＭ", 1))
		{
			positioning.VertPositionAbs = VerticalPosition.Center;
		}
		else if (position == WelriTec.BookmarkStart.b("ǶｼﶯＯ", 1))
		{
			positioning.VertPositionAbs = VerticalPosition.Bottom;
		}
		else if (position == WelriTec.BookmarkStart.b("Ǭｒﶔﶕ", 1))
		{
			positioning.VertPositionAbs = VerticalPosition.Top;
		}
		else
		{
			positioning.VertPositionAbs = VerticalPosition.None;
		}
	}

	/// <summary>
	/// Applies shading from the element's attributes. The texture is applied whenever it is
	/// present, even if the colour is missing.
	/// </summary>
	private void ReadBackground(XmlReader reader, RowFormat rowFormat)
	{
		string color = reader.GetAttribute(WelriTec.BookmarkStart.b("ǽｩﶃＸ", 1), namespaceUris[WelriTec.BookmarkStart.b("ǽｩﶃＸ", 1)]);
		string texture = reader.GetAttribute(WelriTec.BookmarkStart.b("ǰ｣ﶀＨ", 1), namespaceUris[WelriTec.BookmarkStart.b("ǰ｣ﶀＨ", 1)]);
		if (texture != null)
		{
			rowFormat.TextureStyle = ParseTextureStyle(texture);
		}
		if (color == null)
		{
			// With no colour attribute the existing BackColor is kept.
			return;
		}
		if (color == WelriTec.BookmarkStart.b("ǻｭﶇＬ", 1))
		{
			// One keyword means no background and is stored as Color.Empty instead of being passed
			// to ParseColor.
			rowFormat.BackColor = Color.Empty;
			return;
		}
		rowFormat.BackColor = ParseColor(color);
	}

	/// <summary>
	/// Two keywords select AutoFit and one selects Fixed. A missing or other value leaves
	/// LayoutType unchanged.
	/// </summary>
	private void ReadLayoutType(XmlReader reader, RowFormat rowFormat)
	{
		string layout = reader.GetAttribute(WelriTec.BookmarkStart.b("ǾｻﶔＣ", 11), namespaceUris[WelriTec.BookmarkStart.b("ǾｻﶔＣ", 11)]);
		if (layout == WelriTec.BookmarkStart.b("Ǽｪﶇ", 11) || layout == WelriTec.BookmarkStart.b("ǪｽﶇＴ", 11))
		{
			rowFormat.LayoutType = LayoutType.AutoFit;
		}
		else if (layout == WelriTec.BookmarkStart.b("Ǽｪﶔ", 11))
		{
			rowFormat.LayoutType = LayoutType.Fixed;
		}
	}
}
