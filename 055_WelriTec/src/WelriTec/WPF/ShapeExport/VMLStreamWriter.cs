/*
 * Serializes a text box into a WordprocessingML drawing element, choosing between an inline
 * placement and a floating anchor based on the box's wrapping style. WriteTextBox streams
 * everything through the shared _writer and looks up each prefix's namespace URI in _namespaces,
 * so the element nesting and order it emits must match the DrawingML schema. It passes name
 * mapping to helpers such as GetHAlign, GetWrapText and GetDashStyle, takes shape ids from
 * GetNextShapeId, and hands picture fills to WriteImagePart for a relationship id. It writes the
 * box's paragraphs through WritePara. Lengths are scaled by 12700, DrawingML's EMUs per point, and
 * angles by 60000.
 */
using System;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Interface;

namespace WelriTec.WPF.ShapeExport
{
    internal partial class VmlStreamWriter : IDisposable
    {
        #region Methods
        /// <summary>
        /// Writes one complete drawing element for the text box and closes every start element it
        /// opens, so the writer returns to the depth it had on entry. Both branches share the
        /// extent, docPr, graphic and relative-size tail; only the anchored branch adds position
        /// and wrap children.
        /// </summary>
        private void WriteTextBox(TextBox textBox)
        {
            _writer.WriteStartElement("drawing", _namespaces["w"]);

            // Inline boxes flow with the text, so they get fixed zero distances and no positioning
            // or wrap elements; every other wrapping style is written as a floating anchor.
            if (textBox.Format.TextWrappingStyle == TextWrappingStyle.Inline)
            {
                _writer.WriteStartElement("inline", _namespaces["wp"]);
                _writer.WriteAttributeString("distT", "0");
                _writer.WriteAttributeString("distB", "0");
                _writer.WriteAttributeString("distL", "0");
                _writer.WriteAttributeString("distR", "0");
            }
            else
            {
                _writer.WriteStartElement("anchor", _namespaces["wp"]);
                // Wrap distances are scaled into EMUs, so a 9 point top distance is written as
                // 114300.
                _writer.WriteAttributeString("distT", (textBox.Format.WrapDistanceTop * 12700f).ToString());
                _writer.WriteAttributeString("distB", (textBox.Format.WrapDistanceBottom * 12700f).ToString());
                _writer.WriteAttributeString("distL", (textBox.Format.WrapDistanceLeft * 12700f).ToString());
                _writer.WriteAttributeString("distR", (textBox.Format.WrapDistanceRight * 12700f).ToString());
                _writer.WriteAttributeString("simplePos", "0");
                // relativeHeight carries the z-order that GetRelativeHeight derives from
                // OrderIndex.
                _writer.WriteAttributeString("relativeHeight", GetRelativeHeight(textBox.Format.OrderIndex));

                string behindDoc;
                // The box goes behind the text when it is flagged below text or when its order
                // index is negative, so OrderIndex -1 yields behindDoc "1" even with IsBelowText
                // false.
                if (textBox.Format.IsBelowText || textBox.Format.OrderIndex < 0L)
                    behindDoc = "1";
                else
                    behindDoc = "0";
                _writer.WriteAttributeString("behindDoc", behindDoc);
                _writer.WriteAttributeString("locked", "0");

                if (textBox.Format.IsAllowInCell)
                    _writer.WriteAttributeString("layoutInCell", "1");
                else
                    _writer.WriteAttributeString("layoutInCell", "0");

                if (textBox.Format.AllowOverlap)
                    _writer.WriteAttributeString("allowOverlap", "1");
                else
                    _writer.WriteAttributeString("allowOverlap", "0");

                // All anchor attributes must be written before this first child starts, because an
                // XmlWriter cannot add attributes to an element once it has content. simplePos
                // stays at 0,0 because simplePos="0" above says the positionH and positionV
                // children are used instead.
                _writer.WriteStartElement("simplePos", _namespaces["wp"]);
                _writer.WriteAttributeString("x", "0");
                _writer.WriteAttributeString("y", "0");
                _writer.WriteEndElement();

                #region Shape Style
                _writer.WriteStartElement("positionH", _namespaces["wp"]);
                _writer.WriteAttributeString("relativeFrom", GetHOriention(textBox.Format.HorizontalOrigin));
                // Exactly one of align or posOffset is written: a named alignment wins, and only
                // ShapeHorizontalAlignment.None falls back to the numeric offset.
                if (textBox.Format.HorizontalAlignment != ShapeHorizontalAlignment.None)
                {
                    _writer.WriteStartElement("align", _namespaces["wp"]);
                    string horizontalAlignment = GetHAlign(textBox.Format.HorizontalAlignment);
                    _writer.WriteString(horizontalAlignment);
                    _writer.WriteEndElement();
                }
                else
                {
                    _writer.WriteStartElement("posOffset", _namespaces["wp"]);
                    // The offset is rounded to whole EMUs, so 10.5 points becomes 133350.
                    int horizontalOffset = (int)Math.Round(textBox.Format.HorizontalPosition * 12700f);
                    _writer.WriteString(horizontalOffset.ToString());
                    _writer.WriteEndElement();
                }
                _writer.WriteEndElement();

                _writer.WriteStartElement("positionV", _namespaces["wp"]);
                _writer.WriteAttributeString("relativeFrom", GetVOriention(textBox.Format.VerticalOrigin));
                // The vertical axis makes the same choice: GetVAlign's keyword unless the
                // alignment is None, and otherwise the rounded VerticalPosition offset.
                if (textBox.Format.VerticalAlignment != ShapeVerticalAlignment.None)
                {
                    _writer.WriteStartElement("align", _namespaces["wp"]);
                    String verticalAlignment = GetVAlign(textBox.Format.VerticalAlignment);
                    _writer.WriteString(verticalAlignment);
                    _writer.WriteEndElement();
                }
                else
                {
                    _writer.WriteStartElement("posOffset", _namespaces["wp"]);
                    int verticalOffset = (int)Math.Round(textBox.Format.VerticalPosition * 12700f);
                    _writer.WriteString(verticalOffset.ToString());
                    _writer.WriteEndElement();
                }
                _writer.WriteEndElement();
                #endregion
            }

            // extent gives the drawing's size for both inline and anchored boxes; the rounded
            // width and height are kept so the shape transform below repeats exactly the same
            // numbers.
            _writer.WriteStartElement("extent", _namespaces["wp"]);
            int width = (int)Math.Round(textBox.Format.Width * 12700f);
            _writer.WriteAttributeString("cx", width.ToString());
            int height = (int)Math.Round(textBox.Format.Height * 12700f);
            _writer.WriteAttributeString("cy", height.ToString());
            _writer.WriteEndElement();

            if (textBox.Format.TextWrappingStyle != TextWrappingStyle.Inline)
            {
                // The wrap element is chosen from a stored shape attribute cast to
                // TextWrappingStyle, not from Format.TextWrappingStyle; any value not matched
                // below, including one that names no member, produces wrapNone.
                TextWrappingStyle wrappingStyle = (TextWrappingStyle)textBox.GetShapeAttribute(4097);
                switch (wrappingStyle)
                {
                    case TextWrappingStyle.TopAndBottom:
                        _writer.WriteStartElement("wrapTopAndBottom", _namespaces["wp"]);
                        _writer.WriteEndElement();
                        break;
                    case TextWrappingStyle.Square:
                        _writer.WriteStartElement("wrapSquare", _namespaces["wp"]);
                        _writer.WriteAttributeString("wrapText", GetWrapText(textBox.Format.TextWrappingType));
                        _writer.WriteEndElement();
                        break;
                    case TextWrappingStyle.Tight:
                        _writer.WriteStartElement("wrapTight", _namespaces["wp"]);
                        _writer.WriteAttributeString("wrapText", GetWrapText(textBox.Format.TextWrappingType));
                        // Tight and Through wrapping write the contour only when a polygon with at
                        // least one point exists; without one the element carries just wrapText.
                        if (textBox.Format.WrapPolygon != null && textBox.Format.WrapPolygon.Length > 0)
                        {
                            WritePolygonPoints(textBox.Format.WrapPolygon, textBox.Format.IsEditWrapPolygonPoint);
                        }
                        _writer.WriteEndElement();
                        break;
                    case TextWrappingStyle.Through:
                        _writer.WriteStartElement("wrapThrough", _namespaces["wp"]);
                        _writer.WriteAttributeString("wrapText", GetWrapText(textBox.Format.TextWrappingType));
                        if (textBox.Format.WrapPolygon != null && textBox.Format.WrapPolygon.Length > 0)
                        {
                            WritePolygonPoints(textBox.Format.WrapPolygon, textBox.Format.IsEditWrapPolygonPoint);
                        }
                        _writer.WriteEndElement();
                        break;
                    default:
                        _writer.WriteStartElement("wrapNone", _namespaces["wp"]);
                        _writer.WriteEndElement();
                        break;
                }
            }

            // docPr takes an id from GetNextShapeId on each call, and its name is left empty.
            _writer.WriteStartElement("wp", "docPr", _namespaces["wp"]);
            _writer.WriteAttributeString("id", GetNextShapeId());
            _writer.WriteAttributeString("name", "");
            _writer.WriteEndElement();
            _writer.WriteStartElement("wp", "cNvGraphicFramePr", _namespaces["wp"]);
            _writer.WriteStartElement("a", "graphicFrameLocks", _namespaces["a"]);
            _writer.WriteEndElement();
            _writer.WriteEndElement();

            // The graphicData uri is the wps namespace URI itself, which marks the payload as a
            // word-processing shape.
            _writer.WriteStartElement("a", "graphic", _namespaces["a"]);
            _writer.WriteStartElement("a", "graphicData", _namespaces["a"]);
            _writer.WriteAttributeString("uri", _namespaces["wps"]);
            _writer.WriteStartElement("wps", "wsp", _namespaces["wps"]);
            // Only TopToBottomRotated sets normalEastAsianFlow; that direction has no case in the
            // bodyPr vert switch below and so is written there as horz.
            if (textBox.Format.LayoutFlowAlt == TextDirection.TopToBottomRotated)
            {
                _writer.WriteAttributeString("normalEastAsianFlow", "1");
            }

            // txBox="1" marks the shape as a text box rather than a plain shape.
            _writer.WriteStartElement("wps", "cNvSpPr", _namespaces["wps"]);
            _writer.WriteAttributeString("txBox", "1");
            _writer.WriteStartElement("a", "spLocks", _namespaces["a"]);
            _writer.WriteAttributeString("noChangeArrowheads", "1");
            _writer.WriteEndElement();
            _writer.WriteEndElement();

            _writer.WriteStartElement("wps", "spPr", _namespaces["wps"]);
            _writer.WriteAttributeString("bwMode", "auto");
            // The transform places the shape at 0,0 inside its frame; the page position comes from
            // positionH and positionV instead.
            _writer.WriteStartElement("a", "xfrm", _namespaces["a"]);
            // Rotation is written only when nonzero, in 60000ths of a degree, so 30 degrees
            // becomes 1800000.
            if (textBox.Format.Rotation != 0f)
            {
                _writer.WriteAttributeString("rot", Math.Round(textBox.Format.Rotation * 60000f).ToString());
            }
            _writer.WriteStartElement("a", "off", _namespaces["a"]);
            _writer.WriteAttributeString("x", "0");
            _writer.WriteAttributeString("y", "0");
            _writer.WriteEndElement();
            _writer.WriteStartElement("a", "ext", _namespaces["a"]);
            // ext repeats the extent values computed above, so the frame and the shape report the
            // same size.
            _writer.WriteAttributeString("cx", width.ToString());
            _writer.WriteAttributeString("cy", height.ToString());
            _writer.WriteEndElement();
            _writer.WriteEndElement();

            _writer.WriteStartElement("a", "prstGeom", _namespaces["a"]);
            _writer.WriteAttributeString("prst", textBox.Format.DrawingShapeType);
            _writer.WriteStartElement("a", "avLst", _namespaces["a"]);
            _writer.WriteEndElement();
            _writer.WriteEndElement();

            #region Fill
            // A picture fill is turned into a temporary DocPicture owned by the text box's owner,
            // so that WriteImagePart can return the relationship id that the blip's r:embed refers
            // to.
            if (textBox.Fill.FillType == WelriTec.Fields.Shape.FillType.Picture)
            {
                DocPicture pic = new DocPicture((IDocument)textBox.Document);
                // LoadImage is called only when fill bytes exist; with null or empty bytes the
                // picture still goes to WriteImagePart, with no image loaded.
                if (textBox.Fill.ImageBytes != null && textBox.Fill.ImageBytes.Length > 0)
                {
                    pic.LoadImage(textBox.Fill.ImageBytes);
                }
                pic.OwnerObject = textBox.Owner;
                string imgRelatId = string.Empty;
                imgRelatId = WriteImagePart(pic, false, (DocOleObject)null);
                _writer.WriteStartElement("a", "blipFill", _namespaces["a"]);
                _writer.WriteStartElement("a", "blip", _namespaces["a"]);
                _writer.WriteAttributeString("r", "embed", _namespaces["r"], imgRelatId);
                _writer.WriteEndElement();
                _writer.WriteEndElement();
            }
            else if (textBox.Fill.FillType == WelriTec.Fields.Shape.FillType.Solid && !textBox.Format.FillColor.IsEmpty)
            {
                // A solid fill is written only when FillColor is not empty; other fill types, or a
                // solid fill with an empty color, produce no fill element, so no fill is stated
                // for the box.
                _writer.WriteStartElement("a", "solidFill", _namespaces["a"]);
                _writer.WriteStartElement("a", "srgbClr", _namespaces["a"]);
                _writer.WriteAttributeString("val", ConvertColorToString(textBox.Format.FillColor));
                _writer.WriteEndElement();
                _writer.WriteEndElement();
            }
            #endregion

            #region Stroke
            // NoLine suppresses the whole ln element. Otherwise the width is rounded to EMUs, so
            // 0.75 points becomes 9525.
            if (!textBox.Format.NoLine)
            {
                _writer.WriteStartElement("a", "ln", _namespaces["a"]);
                _writer.WriteAttributeString("w", Math.Round(textBox.Format.LineWidth * 12700f).ToString());
                _writer.WriteAttributeString("cmpd", GetCompoundLine(textBox.Format.LineStyle));

                // Color and dash go together: with an empty LineColor neither solidFill nor
                // prstDash is written, so the dash style is dropped along with the color.
                if (!textBox.Format.LineColor.IsEmpty)
                {
                    _writer.WriteStartElement("a", "solidFill", _namespaces["a"]);
                    _writer.WriteStartElement("a", "srgbClr", _namespaces["a"]);
                    _writer.WriteAttributeString("val", ConvertColorToString(textBox.Format.LineColor));
                    _writer.WriteEndElement();
                    _writer.WriteEndElement();
                    _writer.WriteStartElement("a", "prstDash", _namespaces["a"]);
                    _writer.WriteAttributeString("val", GetDashStyle(textBox.Format.LineDashing));
                    _writer.WriteEndElement();
                }
                _writer.WriteEndElement();
            }
            #endregion

            _writer.WriteEndElement(); //spPr

            #region Text Box
            // Body items are written in order as the text box content, each through WritePara with
            // false as its second argument.
            _writer.WriteStartElement("wps", "txbx", _namespaces["wps"]);
            _writer.WriteStartElement("w", "txbxContent", _namespaces["w"]);
            for (int i = 0; i < textBox.Body.Items.Count; i++)
            {
                WritePara(textBox.Body.Items[i], false);
            }
            _writer.WriteEndElement();
            _writer.WriteEndElement();

            _writer.WriteStartElement("wps", "bodyPr", _namespaces["wps"]);
            _writer.WriteAttributeString("rot", "0");
            // Direction map: RightToLeft gives vert, LeftToRight gives vert270, RightToLeftRotated
            // gives eaVert, and every other value gives horz.
            switch (textBox.Format.LayoutFlowAlt)
            {
                case TextDirection.RightToLeft:
                    _writer.WriteAttributeString("vert", "vert");
                    break;
                case TextDirection.LeftToRight:
                    _writer.WriteAttributeString("vert", "vert270");
                    break;
                case TextDirection.RightToLeftRotated:
                    _writer.WriteAttributeString("vert", "eaVert");
                    break;
                default:
                    _writer.WriteAttributeString("vert", "horz");
                    break;
            }

            _writer.WriteAttributeString("wrap", GetWrapMode(textBox.Format.TextBoxWrapMode));

            //上下左右边距
            _writer.WriteAttributeString("lIns", Math.Round(textBox.Format.InternalMargin.Left * 12700f).ToString());
            // Each inset is rounded to whole EMUs, so a 7.2 point margin gives 91440.
            _writer.WriteAttributeString("tIns", Math.Round(textBox.Format.InternalMargin.Top * 12700f).ToString());
            _writer.WriteAttributeString("rIns", Math.Round(textBox.Format.InternalMargin.Right * 12700f).ToString());
            _writer.WriteAttributeString("bIns", Math.Round(textBox.Format.InternalMargin.Bottom * 12700f).ToString());

            // anchor is ctr for Center and b for Bottom; Top and any other value fall back to t.
            switch (textBox.Format.TextAnchor)
            {
                case ShapeVerticalAlignment.Center:
                    _writer.WriteAttributeString("anchor", "ctr");
                    break;
                case ShapeVerticalAlignment.Bottom:
                    _writer.WriteAttributeString("anchor", "b");
                    break;
                default:
                    _writer.WriteAttributeString("anchor", "t");
                    break;
            }
            _writer.WriteAttributeString("anchorCtr", "0");

            // upright is written only when TextUpRight is false; when it is true the attribute is
            // left out.
            if (!textBox.Format.TextUpRight)
            {
                _writer.WriteAttributeString("upright", "0");
            }

            // The autofit choice is a child element of bodyPr, so it must come after every bodyPr
            // attribute written above.
            if (!textBox.Format.IsFitShapeToText)
            {
                _writer.WriteStartElement("a", "noAutofit", _namespaces["a"]);
                _writer.WriteEndElement();
            }
            else
            {
                _writer.WriteStartElement("a", "spAutoFit", _namespaces["a"]);
                _writer.WriteEndElement();
            }

            _writer.WriteEndElement(); //bodyPr
            _writer.WriteEndElement(); //wsp
            _writer.WriteEndElement(); //graphicData
            _writer.WriteEndElement(); //graphic
            #endregion

            // Relative sizes are written only when the percentage is nonzero, and the value is
            // multiplied by 1000, so 50 becomes 50000. They follow graphic and still sit inside
            // the inline or anchor element.
            if (textBox.Format.WidthPercent != 0f)
            {
                _writer.WriteStartElement("wp14", "sizeRelH", "http://schemas.microsoft.com/office/word/2010/wordprocessingDrawing");
                _writer.WriteAttributeString("relativeFrom", GetRelationWidth(textBox.Format.RelationWidth));
                _writer.WriteElementString("pctWidth", "http://schemas.microsoft.com/office/word/2010/wordprocessingDrawing", (textBox.Format.WidthPercent * 1000f).ToString());
                _writer.WriteEndElement();
            }
            if (textBox.Format.HeightPercent != 0f)
            {
                _writer.WriteStartElement("wp14", "sizeRelV", "http://schemas.microsoft.com/office/word/2010/wordprocessingDrawing");
                _writer.WriteAttributeString("relativeFrom", GetRelationHeight(textBox.Format.RelationHeight));
                _writer.WriteElementString("pctHeight", "http://schemas.microsoft.com/office/word/2010/wordprocessingDrawing", (textBox.Format.HeightPercent * 1000f).ToString());
                _writer.WriteEndElement();
            }

            // Closes the inline or anchor element opened at the start, before the outer drawing is
            // closed.
            _writer.WriteEndElement();
            _writer.WriteEndElement(); //drawing
        }
        #endregion

    }
}
