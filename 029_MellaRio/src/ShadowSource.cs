// Written from its callers: the WordArt text effect of a drawing object (DrawingObject.CreateFormatter), read from
// the shape's properties (get_Context().Primary(), the MS-ODRAW geometry text properties): the text gtextUNICODE (49344, as
// DrawingObject.HasName reads it), the font gtextFont (49349), the size gtextSize (195, 16.16 fixed point, in points), the
// spacing gtextSpacing (196, 16.16, 1 is normal), italic the fItalic bit of the geometry text flags (255), and the preset the
// shape's type (the record's instance, 136-175: the ColorIndexKind values). Readers: ShapeConverter.ApplyShadow (the
// painter's ViewState: TextLabelShape draws Title in the font Caption at Level + 12, italic when IsEnabled) and
// ShapeXmlWriter2.WriteWordArtParagraph (the font atzf, written as the run's typefaces; the text atzh; size atzi, spacing
// atzp). Members whose meaning the code does not show (IsVisible, IsSelected, Side, the preset name table static
// atzf(atzq()), the flags atzj/atzk/atzl) are not written: their callers' lines are under #if MELLARIO_UNSETTLED_SHADOWSOURCE.
internal class ShadowSource
{
	private DrawingObject shape;

	internal ShadowSource(DrawingObject shape)
	{
		this.shape = shape;
	}

	internal string Title()
	{
		return shape.get_Context().Primary().GetString(49344);
	}

	internal string Caption()
	{
		return shape.get_Context().Primary().GetString(49349);
	}

	// The font as the writer takes it: none (null) when the shape holds no font.
	internal string atzf()
	{
		if (!shape.get_Context().Primary().Contains(49349))
		{
			return null;
		}
		return Caption();
	}

	internal string atzh()
	{
		return Title();
	}

	// The size in whole points.
	internal int Level()
	{
		return (int)atzi();
	}

	internal bool IsEnabled()
	{
		return shape.get_Context().Primary().GetBool(255, 4, false);
	}

	internal ColorIndexKind ColorIndex()
	{
		return (ColorIndexKind)shape.get_Context().Buffer().Rotation;
	}

	// The size in points; 36 when the shape holds none.
	internal double atzi()
	{
		return shape.get_Context().Primary().GetFloat(195, 36f);
	}

	// The spacing as a ratio of the normal one; 1 when the shape holds none.
	internal double atzp()
	{
		return shape.get_Context().Primary().GetFloat(196, 1f);
	}
}
