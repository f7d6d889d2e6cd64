/*
 * Reads attribute lists from a parser and copies the recognised values onto table options, row
 * formats and cell formats. Each entry method takes an AttributeReader from the parser, loops
 * while it advances, and matches each attribute name against fixed strings; names that match
 * nothing are ignored. Row and cell formats are attached to their target only if at least one
 * value was set. Cell margins and borders are merged in after the loop.
 */
using WelriTec;
using WelriTec.Documents;

internal class TablePropertyReader
{
	/// <summary>
	/// The private constructor keeps this static-only helper from being instantiated.
	/// </summary>
	private TablePropertyReader()
	{
	}

	internal static void ApplyRunProperties(spr᳸ parser, TableOptions options)
	{
		AttributeReader attributes = parser.jmm();
		while (attributes.ᜧ())
		{
			// spr᳸.ᜀ sees each attribute first, against options.Layout. When it returns true, the
			// attribute counts as consumed and the name checks are skipped.
			if (spr᳸.ᜀ(attributes, options.Layout))
			{
				continue;
			}
			string text;
			if ((text = attributes.ᜭ()) != null)
			{
				if (text == "columnWidth")
				{
					options.Indent = sprầ.ParseLengthToTwips(attributes.ᜪ());
					continue;
				}
				if (text == "space")
				{
					options.Alignment = DocEnumMapper.ParseTableAlignment(attributes.ᜪ());
					continue;
				}
				if (text == "equalWidth")
				{
					options.Caption = attributes.ᜪ();
					continue;
				}
			}
		}
	}

	internal static void ApplyRowFormat(spr᳸ parser, ShapeElement2 row)
	{
		AttributeReader attributes = parser.jmm();
		WelriTec.Formatting.RowFormat rowFormat = new WelriTec.Formatting.RowFormat();
		while (attributes.ᜧ())
		{
			string text;
			if ((text = attributes.ᜭ()) != null)
			{
				if (text == "trHeight")
				{
					// Height is stored as the twips value divided by 20; for example, 360 twips
					// gives 18.
					rowFormat.Height = sprầ.ParseLengthToTwips(attributes.ᜪ()) / 20f;
					rowFormat.HeightType = TableRowHeightType.Exactly;
					continue;
				}
				if (text == "hRule")
				{
					// Uses the same conversion but marks the height AtLeast. Both branches
					// overwrite Height and HeightType, so whichever of these attributes comes last
					// wins.
					rowFormat.Height = sprầ.ParseLengthToTwips(attributes.ᜪ()) / 20f;
					rowFormat.HeightType = TableRowHeightType.AtLeast;
					continue;
				}
				if (text == "tblHeader")
				{
					// Only the literal "1" sets the attribute; any other value leaves the row
					// format unchanged.
					if (attributes.ᜪ() == "1")
					{
						rowFormat.SetAttr(4360, false);
					}
					continue;
				}
			}
		}
		// A format with no entries is not attached, so rows without recognised attributes stay
		// untouched.
		if (rowFormat.Count > 0)
		{
			row.ᜀ(rowFormat);
		}
	}

	internal static void ApplyCellFormat(spr᳸ parser, PictureElement cell)
	{
		AttributeReader attributes = parser.jmm();
		WelriTec.Formatting.CellFormat Format = new WelriTec.Formatting.CellFormat();
		while (attributes.ᜧ())
		{
			// Three delegated readers see each attribute first, working on the cell's ᜎ, ArrowSize
			// and BorderSet objects. The first one that returns true ends the handling of that
			// attribute.
			if (spr᳸.ᜀ(attributes, cell.ᜎ()))
			{
				continue;
			}
			if (spr᳸.ᜀ(attributes, cell.ᜅ()))
			{
				continue;
			}
			if (spr᳸.ᜀ(attributes, cell.ᜊ()))
			{
				continue;
			}
			string text;
			if ((text = attributes.ᜭ()) != null)
			{
				if (text == "noWrap")
				{
					Format.SetAttr(3060, DocEnumMapper.ParseCellVerticalAlignment(attributes.ᜪ()));
					continue;
				}
				if (text == "vert")
				{
					WelriTec.Fields.Shape.TextOrientation orientation = DocEnumMapper.ParseTextOrientation(attributes.ᜪ());
					// A parsed default orientation is not stored, so the attribute stays unset in
					// that case. A non-default value is parsed a second time when it is stored.
					if (orientation != default(WelriTec.Fields.Shape.TextOrientation))
					{
						Format.SetAttr(3050, DocEnumMapper.ParseTextOrientation(attributes.ᜪ()));
					}
					continue;
				}
				if (text == "hideMark")
				{
					Format.SetAttr(3180, attributes.ᜪ() == "1");
					continue;
				}
				if (text == "cnfStyle")
				{
					// "1" writes Upward under the same key 3050 that vert uses, replacing any
					// earlier vert value.
					if (attributes.ᜪ() == "1")
					{
						Format.SetAttr(3050, WelriTec.Fields.Shape.TextOrientation.Upward);
					}
					continue;
				}
				if (text == "ins")
				{
					// The value already stored under 3170 is read and passed to ResolveColorValue
					// together with the new text, before SetAttr replaces it.
					Format.SetAttr(3170, sprầ.ResolveColorValue(attributes.ᜪ(), (sprᷢ)Format.ᜐ(3170)));
					continue;
				}
			}
		}
		// This merge runs after the loop, so margins or borders alone can make Format non-empty
		// even when no named attribute matched.
		ApplyMarginsAndBorders(Format, cell);
		if (Format.Count > 0)
		{
			cell.ᜀ(Format);
		}
	}

	private static void ApplyMarginsAndBorders(WelriTec.Formatting.CellFormat format, PictureElement cell)
	{
		BorderSet borders = cell.ᜊ();
		ArrowSize margins = cell.ᜅ();
		// A side with zero margin leaves its padding untouched; each nonzero side is converted
		// through ConvertCentimetersToTwips.
		if (margins.ᜁ() != 0d)
		{
			format.Paddings.Left = sprầ.ConvertCentimetersToTwips(margins.ᜁ());
		}
		if (margins.ᜂ() != 0d)
		{
			format.Paddings.Right = sprầ.ConvertCentimetersToTwips(margins.ᜂ());
		}
		if (margins.ᜀ() != 0d)
		{
			format.Paddings.Top = sprầ.ConvertCentimetersToTwips(margins.ᜀ());
		}
		if (margins.ᜃ() != 0d)
		{
			format.Paddings.Bottom = sprầ.ConvertCentimetersToTwips(margins.ᜃ());
		}
		// Each non-null border side is converted by BorderLine.ᜀ and stored under its own key; a
		// null side adds nothing.
		if (borders.ᜂ() != null)
		{
			format.SetAttr(3120, BorderLine.ᜀ(borders.ᜂ()));
		}
		if (borders.ᜁ() != null)
		{
			format.SetAttr(3110, BorderLine.ᜀ(borders.ᜁ()));
		}
		if (borders.ᜀ() != null)
		{
			format.SetAttr(3140, BorderLine.ᜀ(borders.ᜀ()));
		}
		if (borders.ᜃ() != null)
		{
			format.SetAttr(3130, BorderLine.ᜀ(borders.ᜃ()));
		}
	}

	internal static void ApplyPreferredWidth(spr᳸ parser, IntLimit limit)
	{
		AttributeReader attributes = parser.jmm();
		while (attributes.ᜧ())
		{
			string text;
			// Every gridCol attribute is passed to limit.ᜀ in order, so repeated matches each
			// reach the limit.
			if ((text = attributes.ᜭ()) != null && text == "gridCol")
			{
				limit.ᜀ(sprầ.ParseLengthToTwips(attributes.ᜪ()));
			}
		}
	}
}
