/*
 * Reads text box settings from XML with XmlReader and writes them onto a TextBox and its Format:
 * wrapping style, insets, text direction, line format, content, fill and opacity. Most readers
 * share one loop shape: remember the current element's local name, step inside, and keep reading
 * until the reader reaches a node with that same name again or hits end of file, acting only on
 * child elements whose names match BookmarkStart.b results. Fill data is copied out of the main
 * reader into its own MemoryStream. It is then parsed with a fresh reader through ReadTextBoxFill,
 * which hands gradient fills on to the color and shading helpers below.
 */
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Interface;
using System;
using System.Drawing;
using System.IO;
using System.Xml;

internal partial class DocxReader : IDisposable
{
    #region# Text Box #
    private void ReadTextBoxContent(MemoryStream A_0, TextBox A_1)
    {
        // Rewinding lets parsing start from the first byte no matter where earlier writes left the
        // stream position.
        A_0.Position = 0L;
        XmlReader xmlReader = DocumentIoHelpers.CreateXmlReader(A_0);
        // Skips any declaration, whitespace or comment nodes so that the name check below sees the
        // root element.
        while (xmlReader.NodeType != XmlNodeType.Element)
        {
            xmlReader.Read();
        }

        // A root with an unexpected name stops the whole read with an XmlException whose message
        // carries the name that was found.
        if (xmlReader.LocalName != BookmarkStart.b("", 2))
        {
            throw new XmlException("v:" + xmlReader.LocalName);
        }

        // An empty root has no children, so the text box is left unchanged.
        if (xmlReader.IsEmptyElement)
        {
            return;
        }

        string text = xmlReader.LocalName;
        // Set only by the third branch, so ReadBodyProperties sees true only when that marker
        // element comes before it in document order.
        bool shapeTypeSet = false;
        xmlReader.Read();
        SkipWhitespace(xmlReader);
        while (xmlReader.LocalName != text && !xmlReader.EOF)
        {
            if (xmlReader.NodeType != XmlNodeType.Element)
            {
                xmlReader.Read();
            }
            else
            {
                // When a child is copied out through CopyNodeToStream, the common Read below is
                // skipped, so the copy step alone must move the reader past that element.
                bool contentRead = false;
                string name2 = xmlReader.LocalName;
                if (name2 == BookmarkStart.b("", 2))
                {
                    using (MemoryStream stream = CopyNodeToStream(xmlReader))
                    {
                        ApplyShapeProperties(stream, A_1);
                    }

                    contentRead = true;
                }
                else if (name2 == BookmarkStart.b("", 2))
                {
                    // ReadBodyProperties reads from the current element, and the Read below then
                    // moves on to the next node.
                    ReadBodyProperties(xmlReader, A_1, shapeTypeSet);
                }
                else if (name2 == BookmarkStart.b("", 2))
                {
                    string value = xmlReader.GetAttribute(BookmarkStart.b("", 2));
                    // Any one of the three accepted attribute values turns the flag on, and
                    // nothing later in the loop turns it off again.
                    if (value == BookmarkStart.b("", 2) || value == BookmarkStart.b("", 2) || value == BookmarkStart.b("", 2))
                    {
                        shapeTypeSet = true;
                    }
                }

                if (!contentRead)
                {
                    xmlReader.Read();
                }
            }

            // Whitespace is skipped before the loop test so LocalName is checked on a meaningful
            // node.
            SkipWhitespace(xmlReader);
        }
    }

	private void ReadTextBoxStream(Stream A_0, TextBox TextBox)
	{
		// A null stream means there is no fill data, and the text box keeps its current fill.
		if (A_0 == null)
		{
			return;
		}
		A_0.Position = 0L;
		XmlReader xmlReader = DocumentIoHelpers.CreateXmlReader(A_0);
		// The true or false result of ReadTextBoxFill is discarded here.
		ReadTextBoxFill(xmlReader, TextBox);
	}

    /// <summary>
    /// Walks the children of a shape element and, for either of two matching names, runs the style,
    /// fill and wrap readers one after another on the same reader.
    /// </summary>
    private void ReadShapeElement(XmlReader A_0, IDocumentObject A_1)
    {
        if (A_0.IsEmptyElement)
        {
            return;
        }

        string text = A_0.LocalName;
        A_0.Read();
        SkipWhitespace(A_0);
        while (A_0.LocalName != text && !A_0.EOF)
        {
            if (A_0.NodeType != XmlNodeType.Element)
            {
                A_0.Read();
                continue;
            }

            string name2 = A_0.LocalName;
            if (name2 == BookmarkStart.b("", 13) || name2 == BookmarkStart.b("", 13))
            {
                // Order matters here, because each helper starts from wherever the previous one
                // left the reader.
                ReadStyleProperties(A_0, A_1);
                ReadFillElement(A_0, A_1);
                ReadWrapStyle(A_0, A_1);
            }

            // This always advances past the node the helpers stopped on, so the loop cannot stall
            // on it.
            A_0.Read();
        }
    }

    #endregion

    #region # Text Box Fill Color #
    /// <summary>
    /// Dispatches each child element to a line-format, content, wrap or fill handler, and each
    /// branch treats A_1 as a TextBox.
    /// </summary>
    private void ReadFillElement(XmlReader A_0, IDocumentObject A_1)
    {
        if (A_0.IsEmptyElement)
        {
            return;
        }

        string text = A_0.LocalName;
        A_0.Read();
        SkipWhitespace(A_0);
        while (A_0.LocalName != text && !A_0.EOF)
        {
            if (A_0.NodeType != XmlNodeType.Element)
            {
                A_0.Read();
                continue;
            }

            // Reset for each child, this flag here means the child was copied out, so the reader
            // must not be advanced again.
            bool shapeTypeSet = false;
            string name2 = A_0.LocalName;
            if (name2 == BookmarkStart.b("", 0))
            {
                ReadLineFormat(A_0, A_1 as TextBox);
            }
            else if (name2 == BookmarkStart.b("", 0))
            {
                ReadInsets(A_0, A_1 as TextBox);
                ReadTextDirection(A_0, A_1 as TextBox);
                // The character format is cleared so that ReadShapeContent starts without one left
                // over from earlier reading.
                characterFormat = null;
                ReadShapeContent(A_0, A_1);
            }
            else if (name2 == BookmarkStart.b("", 0))
            {
                // Only a present attribute changes the wrapping style; an absent one leaves the
                // current style in place.
                string wrapType = A_0.GetAttribute(BookmarkStart.b("", 0));
                if (wrapType != null)
                {
                    (A_1 as TextBox).Format.TextWrappingStyle = ParseWrappingStyle(wrapType);
                }
            }
            else if (name2 == BookmarkStart.b("", 0))
            {
                // The fill node gets its own stream so that ReadTextBoxFill can read its
                // attributes with a separate reader.
                using (MemoryStream stream = CopyNodeToStream(A_0))
                {
                    ReadTextBoxStream(stream, A_1 as TextBox);
                    shapeTypeSet = true;
                }
            }

            if (!shapeTypeSet)
            {
                A_0.Read();
            }
        }
    }

    #endregion

    #region # Text Box Style #
    private void ReadWrapStyle(XmlReader A_0, IDocumentObject A_1)
    {
        if (A_0.IsEmptyElement)
        {
            return;
        }

        string text = A_0.LocalName;
        A_0.Read();
        SkipWhitespace(A_0);
        while (A_0.LocalName != text && !A_0.EOF)
        {
            if (A_0.NodeType != XmlNodeType.Element)
            {
                A_0.Read();
                continue;
            }

            // Unlike ReadFillElement, which only tests for null, this reader also ignores an empty
            // attribute value.
            if (A_0.LocalName == BookmarkStart.b("", 7))
            {
                string text2 = A_0.GetAttribute(BookmarkStart.b("", 7));
                if (!string.IsNullOrEmpty(text2))
                {
                    (A_1 as TextBox).Format.TextWrappingStyle = ParseWrappingStyle(text2);
                }
            }

            A_0.Read();
        }
    }
    #endregion

    /// <summary>
    /// Picks a fill reader from the "type" attribute: two values mean an image, two mean a gradient
    /// and one means a plain background. It returns true only in that last case. A missing type
    /// returns false, but opacity is still read.
    /// </summary>
    private bool ReadTextBoxFill(XmlReader A_0, TextBox A_1)
    {
        bool result = false;
        string b = A_0.GetAttribute("type");
        if (b != null)
        {
            if (b == BookmarkStart.b("", 3) || b == BookmarkStart.b("", 3))
            {
                ReadFillImage(A_0, A_1, b);
            }
            else if (b == BookmarkStart.b("", 3) || b == BookmarkStart.b("", 3))
            {
                ReadBackground2(A_0, A_1.Format.FillEfects);
            }
            else if (b == BookmarkStart.b("", 3))
            {
                ReadBackground(A_0, A_1.Format.FillEfects);
                result = true;
            }
        }

        string attribute = A_0.GetAttribute("opacity");
        if (!string.IsNullOrEmpty(attribute))
        {
            A_1.Format.Opacity = ParseLength2(attribute);
        }

        return result;
    }

    private void ReadBackground2(XmlReader A_0, Background A_1)
    {
        // The type is set to Gradient before any attribute is checked, so it is set even when
        // every other attribute is absent.
        A_1.Type = BackgroundType.Gradient;
        string recolor = A_0.GetAttribute(BookmarkStart.b("", 17));
        if (!string.IsNullOrEmpty(recolor))
        {
            A_1.Recolor = IsKnownTableElement(recolor);
        }

        string rotate = A_0.GetAttribute(BookmarkStart.b("", 17));
        if (!string.IsNullOrEmpty(rotate))
        {
            A_1.Rotate = IsKnownTableElement(rotate);
        }

        // The colors are read first, and the shading helpers below then set only the style and
        // variant.
        ReadGradientColors(A_0, A_1);
        string type = A_0.GetAttribute(BookmarkStart.b("", 17));
        if (type == BookmarkStart.b("", 17))
        {
            ReadShadingVariant(A_0, A_1.Gradient);
            // Returning here keeps ReadShadingStyle from overwriting what ReadShadingVariant set.
            return;
        }

        ReadShadingStyle(A_0, A_1.Gradient);
    }

    private void ReadGradientColors(XmlReader A_0, Background A_1)
    {
        BackgroundGradient gradient = A_1.Gradient;
        // Only Color.Empty itself counts as unset; a transparent color built from ARGB values
        // compares unequal and is used as it is.
        if (A_1.Color == Color.Empty)
        {
            gradient.Color1 = Color.White;
        }
        else
        {
            gradient.Color1 = A_1.Color;
        }

        string color2 = A_0.GetAttribute(BookmarkStart.b("", 14));
        if (color2 != null)
        {
            gradient.Color2 = ParseColor(color2);
        }
        else
        {
            // With no solid color and no second color attribute, the gradient runs from White to
            // Black.
            gradient.Color2 = Color.Black;
        }
    }

    private void ReadShadingStyle(XmlReader A_0, BackgroundGradient A_1)
    {
        string focus = A_0.GetAttribute(BookmarkStart.b("", 5));
        string angle = A_0.GetAttribute(BookmarkStart.b("", 5));
        // A missing attribute gives Horizontal; a present value that matches none of the three
        // comparisons leaves ShadingStyle unchanged.
        if (angle == null)
        {
            A_1.ShadingStyle = GradientShadingStyle.Horizontal;
        }
        else if (angle == BookmarkStart.b("", 5))
        {
            A_1.ShadingStyle = GradientShadingStyle.Vertical;
        }
        else if (angle == BookmarkStart.b("", 5))
        {
            A_1.ShadingStyle = GradientShadingStyle.DiagonalUp;
        }
        else if (angle == BookmarkStart.b("", 5))
        {
            A_1.ShadingStyle = GradientShadingStyle.DiagonalDown;
        }

        // The variant is always set, so a missing focus attribute yields ShadingDown through
        // ParseShadingVariant.
        A_1.ShadingVariant = ParseShadingVariant(focus);
    }

    private void ReadShadingVariant(XmlReader A_0, BackgroundGradient A_1)
    {
        string focusPosition = A_0.GetAttribute(BookmarkStart.b("", 3));
        string focus = A_0.GetAttribute(BookmarkStart.b("", 3));
        // Both attributes are read before this call because ReadInnerXml moves the reader past the
        // element. An empty element or one without children gives an empty string and takes the
        // FromCenter path.
        string innerXml = A_0.ReadInnerXml();
        if (innerXml == string.Empty)
        {
            A_1.ShadingStyle = GradientShadingStyle.FromCenter;
            A_1.ShadingVariant = ParseShadingVariant(focus);
            return;
        }

        A_1.ShadingStyle = GradientShadingStyle.FromCorner;
        // An unmatched position value leaves ShadingVariant as it was, while a missing one gives
        // ShadingUp.
        if (focusPosition == null)
        {
            A_1.ShadingVariant = GradientShadingVariant.ShadingUp;
        }
        else if (focusPosition == BookmarkStart.b("", 3))
        {
            A_1.ShadingVariant = GradientShadingVariant.ShadingDown;
        }
        else if (focusPosition == BookmarkStart.b("", 3))
        {
            A_1.ShadingVariant = GradientShadingVariant.ShadingMiddle;
        }
        else if (focusPosition == BookmarkStart.b("", 3))
        {
            A_1.ShadingVariant = GradientShadingVariant.ShadingOut;
        }
    }

    /// <summary>
    /// Maps a focus value to a variant: null gives ShadingDown and two recognized values give
    /// ShadingUp or ShadingMiddle. Anything else, even an empty string, falls through to
    /// ShadingOut.
    /// </summary>
    private GradientShadingVariant ParseShadingVariant(string A_0)
    {
        if (A_0 == null)
        {
            return GradientShadingVariant.ShadingDown;
        }

        if (A_0 == BookmarkStart.b("", 11))
        {
            return GradientShadingVariant.ShadingUp;
        }

        if (A_0 == BookmarkStart.b("", 11))
        {
            return GradientShadingVariant.ShadingMiddle;
        }

        return GradientShadingVariant.ShadingOut;
    }
}
