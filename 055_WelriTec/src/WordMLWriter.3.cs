/*
 * Turns border styles, floating pictures and grouped shapes into the strings and XML elements the
 * writer emits. GetBorderStyleName maps each BorderStyle to a name, and four gap styles have a
 * second name chosen by a flag. BuildPictureAttributes and BuildGroupedShapeAttributes build a
 * style string from position, size, origin, alignment and stacking order. WriteGroupedShape writes
 * a group through the shared xmlWriter, uses those strings as its attributes, and passes each
 * child to WritePictureBorders or WriteItem.
 */
using System;
using System.Linq;
using System.Text;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Interface;

internal partial class WordMLWriter : IDisposable
{
    #region BorderInfo
    /// <summary>
    /// isAlternate matters only for ThinThinSmallGap, ThinThickMediumGap, ThickThinMediumGap and
    /// ThickThickThinMediumGap, which return their second branch when it is true; every other case
    /// ignores it.
    /// </summary>
    private string GetBorderStyleName(BorderStyle style, bool isAlternate)
	{
		#region Method
		switch (style)
		{
			case BorderStyle.None:
				return BookmarkStart.b("", 1);
			#region Bold lines
			case BorderStyle.Single:
			// Single and Hairline share one branch, so both produce the same name.
			case BorderStyle.Hairline:
				return BookmarkStart.b("", 1);
			case BorderStyle.Thick:
				return BookmarkStart.b("", 1);
			#endregion
			#region Double lines
			case BorderStyle.Double:
				return BookmarkStart.b("", 1);
			case BorderStyle.Triple:
				return BookmarkStart.b("", 1);
			#endregion
			#region Bold and regular lines
			case BorderStyle.ThinThickSmallGap:
				return BookmarkStart.b("", 1);
			case BorderStyle.ThinThinSmallGap:
				if (!isAlternate)
				{
					return BookmarkStart.b("", 1);
				}
				return BookmarkStart.b("", 1);
			case BorderStyle.ThinThickThinSmallGap:
				return BookmarkStart.b("", 1);
			case BorderStyle.ThinThickMediumGap:
				if (!isAlternate)
				{
					return BookmarkStart.b("", 1);
				}
				return BookmarkStart.b("", 1);
			case BorderStyle.ThickThinMediumGap:
				if (!isAlternate)
				{
					return BookmarkStart.b("", 1);
				}
				return BookmarkStart.b("", 1);
			case BorderStyle.ThickThickThinMediumGap:
				if (!isAlternate)
				{
					return BookmarkStart.b("", 1);
				}
				return BookmarkStart.b("", 1);
			case BorderStyle.ThinThickLargeGap:
				return BookmarkStart.b("", 1);
			case BorderStyle.ThickThinLargeGap:
				return BookmarkStart.b("", 1);
			case BorderStyle.ThinThickThinLargeGap:
				return BookmarkStart.b("", 1);
			#endregion
			case BorderStyle.Wave:
				return BookmarkStart.b("", 1);
			case BorderStyle.DoubleWave:
				return BookmarkStart.b("", 1);
			#region Common
			case BorderStyle.DashSmallGap:
				return BookmarkStart.b("", 1);
			case BorderStyle.DashLargeGap:
				return BookmarkStart.b("", 1);
			case BorderStyle.DotDash:
				return BookmarkStart.b("", 1);
			case BorderStyle.DotDotDash:
				return BookmarkStart.b("", 1); 
			#endregion
			case BorderStyle.DashDotStroker:
				return BookmarkStart.b("", 1);
			case BorderStyle.Emboss3D:
				return BookmarkStart.b("", 1);
			case BorderStyle.Engrave3D:
				return BookmarkStart.b("", 1);
			case BorderStyle.TwistedLines1:
				return BookmarkStart.b("", 1);
			case BorderStyle.Outset:
				return BookmarkStart.b("", 1);
			case BorderStyle.Inset:
				return BookmarkStart.b("", 1);
            case BorderStyle.Dot:
                return BookmarkStart.b("", 1);
			case BorderStyle.Cleared:
				return BookmarkStart.b("", 1);
			// Any BorderStyle value not listed above lands here, so the method never throws for an
			// unknown style.
			default:
                return BookmarkStart.b("", 1);
		} 
		#endregion
	} 
    #endregion

    #region Common
    /// <summary>
    /// The position prefix is added only when the picture floats; inline pictures start directly
    /// with the position part. Origin and alignment are appended only when they differ from Column,
    /// Paragraph and None.
    /// </summary>
    private string BuildPictureAttributes(DocPicture picture)
    {
        StringBuilder builder = new StringBuilder();
        if (picture.TextWrappingStyle != TextWrappingStyle.Inline)
        {
            builder.Append(BookmarkStart.b("", 5));
        }
        builder.Append(BookmarkStart.b("", 5));
        // The float goes through ToString, which uses the current culture, before the substring
        // replacement.
        builder.Append(picture.HorizontalPosition.ToString().Replace(BookmarkStart.b("", 5), BookmarkStart.b("", 5)));
        builder.Append(BookmarkStart.b("", 5));
        builder.Append(picture.VerticalPosition.ToString().Replace(BookmarkStart.b("", 5), BookmarkStart.b("", 5)));
        builder.Append(BookmarkStart.b("", 5));
        // Size is the stored size scaled by a percentage, for example Width 200 and WidthScale 50
        // give 200 * 50 / 100 = 100. Math.Round rounds halves to even, so 100.5 becomes 100 and
        // 101.5 becomes 102.
        int width = (int)Math.Round((double)(picture.Width * picture.WidthScale / 100f));
        builder.Append(width);
        builder.Append(BookmarkStart.b("", 5));
        int height = (int)Math.Round((double)(picture.Height * picture.HeightScale / 100f));
        builder.Append(height);
        builder.Append(BookmarkStart.b("", 5));
        if (picture.HorizontalOrigin != HorizontalOrigin.Column)
        {
            builder.Append(BookmarkStart.b("", 5));
            builder.Append(this.FormatHorizontalOrigin(picture.HorizontalOrigin));
        }
        if (picture.VerticalOrigin != VerticalOrigin.Paragraph)
        {
            builder.Append(BookmarkStart.b("", 5));
            builder.Append(this.FormatVerticalOrigin(picture.VerticalOrigin));
        }
        if (picture.HorizontalAlignment != ShapeHorizontalAlignment.None)
        {
            builder.Append(BookmarkStart.b("", 5));
            builder.Append(picture.HorizontalAlignment.ToString().ToLower());
        }
        if (picture.VerticalAlignment != ShapeVerticalAlignment.None)
        {
            builder.Append(BookmarkStart.b("", 5));
            builder.Append(picture.VerticalAlignment.ToString().ToLower());
        }
        // int.MaxValue marks a picture with no order index, and then no z-index is written at all.
        if (picture.OrderIndex != int.MaxValue)
        {
            long zIndex;
            // Math.Abs drops any stored sign, so behind-text pictures always get a negative
            // z-index and all others a positive one: OrderIndex 3 gives -3 behind text and 3
            // otherwise.
            if (picture.TextWrappingStyleEx == TextWrappingStyle.Behind)
            {
                zIndex = -Math.Abs(picture.OrderIndex);
            }
            else
            {
                zIndex = Math.Abs(picture.OrderIndex);
            }
            builder.Append(BookmarkStart.b("", 5) + zIndex.ToString());
        }
        builder.Append(BookmarkStart.b("", 5));
        return builder.ToString();
    }
    /// <summary>
    /// A null group, or one with no items, writes nothing. A group that is not inside another group
    /// gets two extra wrapper elements around its own element. Nested groups write only their own
    /// element inside the parent's.
    /// </summary>
    private void WriteGroupedShape(GroupedShapeObject shape)
    {
        if (shape == null)
        {
            return;
        }
        if (shape.Items.Count <= 0)
        {
            return;
        }
        if (!shape.IsInGroup)
        {
            xmlWriter.WriteStartElement(BookmarkStart.b("", 12), BookmarkStart.b("", 12));
            xmlWriter.WriteStartElement(BookmarkStart.b("", 12), BookmarkStart.b("", 12));
        }
        xmlWriter.WriteStartElement(BookmarkStart.b("", 12), BookmarkStart.b("", 12));
        string style = this.BuildGroupedShapeAttributes(shape);
        xmlWriter.WriteAttributeString(BookmarkStart.b("", 12), style);
        string size = this.BuildDocumentObjectAttributes((IDocumentObject)shape);
        xmlWriter.WriteAttributeString(BookmarkStart.b("", 12), size);
        // Pictures are written only when they are GroupedShapePicture instances, and paragraph
        // items go to WriteItem. Children of any other type are skipped without output.
        foreach (DocumentObject item in shape.Items)
        {
            DocumentObjectType type = item.DocumentObjectType;
            if (type == DocumentObjectType.Picture)
            {
                if (item is GroupedShapePicture)
                {
                    this.WritePictureBorders(item as GroupedShapePicture);
                }
            }
            else if (type == DocumentObjectType.XmlParaItem)
            {
                this.WriteItem(item as XmlParagraph);
            }
        }
        // This closes the group element. It must come before the wrapper ends below so the
        // elements nest in the order they were opened.
        xmlWriter.WriteEndElement();
        // The same IsInGroup test as at the start keeps the start and end elements balanced.
        if (!shape.IsInGroup)
        {
            xmlWriter.WriteEndElement();
            xmlWriter.WriteEndElement();
        }
    }
    /// <summary>
    /// Only a ShapeGroup yields text. Any other object type returns an empty string. Width and
    /// height are each multiplied by 127 and rounded, so a width of 10 becomes 1270, and a
    /// separator is placed between the two numbers.
    /// </summary>
    private string BuildDocumentObjectAttributes(IDocumentObject documentObject)
    {
        StringBuilder builder = new StringBuilder();
        DocumentObjectType type = documentObject.DocumentObjectType;
        if ((type == DocumentObjectType.ShapeGroup))
        {
            builder.Append(Math.Round((double)((documentObject as GroupedShapeObject).Width * 127f)));
            builder.Append(BookmarkStart.b("", 6));
            builder.Append(Math.Round((double)((documentObject as GroupedShapeObject).Height * 127f)));
        }

        return builder.ToString();
    }
    /// <summary>
    /// The layout matches BuildPictureAttributes, with two differences. Width and height are
    /// written as stored, through float ToString, with no scale applied.
    /// </summary>
    private string BuildGroupedShapeAttributes(GroupedShapeObject shape)
    {
        StringBuilder builder = new StringBuilder();
        if (shape.TextWrappingStyle != TextWrappingStyle.Inline)
        {
            builder.Append(BookmarkStart.b("", 14));
        }
        builder.Append(BookmarkStart.b("", 14));
        builder.Append(shape.HorizontalPosition.ToString().Replace(BookmarkStart.b("", 14), BookmarkStart.b("", 14)));
        builder.Append(BookmarkStart.b("", 14));
        builder.Append(shape.VerticalPosition.ToString().Replace(BookmarkStart.b("", 14), BookmarkStart.b("", 14)));
        builder.Append(BookmarkStart.b("", 14));
        builder.Append(shape.Width.ToString());
        builder.Append(BookmarkStart.b("", 14));
        builder.Append(shape.Height.ToString());
        builder.Append(BookmarkStart.b("", 14));
        if (shape.HorizontalOrigin != HorizontalOrigin.Column)
        {
            builder.Append(BookmarkStart.b("", 14));
            builder.Append(this.FormatHorizontalOrigin(shape.HorizontalOrigin));
        }
        if (shape.VerticalOrigin != VerticalOrigin.Paragraph)
        {
            builder.Append(BookmarkStart.b("", 14));
            builder.Append(this.FormatVerticalOrigin(shape.VerticalOrigin));
        }
        if (shape.HorizontalAlignment != ShapeHorizontalAlignment.None)
        {
            builder.Append(BookmarkStart.b("", 14));
            builder.Append(shape.HorizontalAlignment.ToString().ToLower());
        }
        if (shape.VerticalAlignment != ShapeVerticalAlignment.None)
        {
            builder.Append(BookmarkStart.b("", 14));
            builder.Append(shape.VerticalAlignment.ToString().ToLower());
        }
        // The order index is written with its stored sign. Unlike pictures, there is no Math.Abs
        // or negation for behind-text wrapping.
        if (shape.OrderIndex != int.MaxValue)
        {
            builder.Append(BookmarkStart.b("", 14) + shape.OrderIndex.ToString());
        }
        builder.Append(BookmarkStart.b("", 14));
        return builder.ToString();
    }
    #endregion
}
