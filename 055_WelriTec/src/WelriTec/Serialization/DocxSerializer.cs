/*
 * Writes a DocPicture as nested DrawingML XML through nzz, and maps line cap, line join, line end
 * and line end width enum values to strings. SerializePicture opens and closes elements in a
 * strict nesting order, and calls SerializeDrawingProperties, SerializeGraphicFrameProperties and
 * SerializePictureStretch part-way through. Each of those calls must leave the writer at the same
 * element depth it found it, or the closing calls that follow would close the wrong elements.
 * Numeric picture properties are scaled to whole or fractional units before they are written, and
 * most optional attributes and elements are left out when their value is zero or empty. Element
 * and attribute names are all taken from ColumnCollection.b with the method's key, and namespaces
 * are looked up in odc by such a name.
 */
using System;
using System.Drawing;
using WelriTec.Collections;
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Core.DataStreamParser.Escher;

namespace WelriTec.Serialization
{
    /// <summary>
    /// Serializes Doc instance.
    /// </summary>
    internal partial class DocxSerializer : IDisposable
    {
        #region DrawingMl

        /// <summary>
        /// Serializes DocPicture object.
        /// </summary>
        /// <param name="picture">
        /// A picture.
        /// </param>
        private void SerializePicture(DocPicture picture)
        {
            int key = 5;
            string id = string.Empty;

            // The reference returned here is written later as the namespaced attribute of the
            // inner picture element, so it must be obtained before that element is opened.
            id = GetDrawingReferenceForShape(picture, false, null);

            // A new id is taken for each picture and written as the first attribute of the
            // non-visual properties element below.
            int shapeId = GetCNvPicId();
            nzz.WriteStartElement(ColumnCollection.b("", key), ColumnCollection.b("", key), odc[ColumnCollection.b("", key)]);
            nzz.WriteAttributeString(ColumnCollection.b("", key), shapeId.ToString());
            nzz.WriteAttributeString(ColumnCollection.b("", key), "");
            // The alternative text attribute is written only when the text is set; a null value
            // leaves the attribute out.
            if (picture.AlternativeText != null)
            {
                nzz.WriteAttributeString(ColumnCollection.b("", key), picture.AlternativeText);
            }
            // The drawing properties are written inside the element opened above, which is closed
            // right after the call returns.
            SerializeDrawingProperties(picture);
            nzz.WriteEndElement();
            SerializeGraphicFrameProperties(picture);

            // Three wrapper elements are opened here and stay open to the end of the method; the
            // last three WriteEndElement calls close them in reverse order.
            nzz.WriteStartElement(ColumnCollection.b("", key), ColumnCollection.b("", key), odc[ColumnCollection.b("", key)]);
            nzz.WriteStartElement(ColumnCollection.b("", key), ColumnCollection.b("", key), odc[ColumnCollection.b("", key)]);
            nzz.WriteAttributeString(ColumnCollection.b("", key), odc[ColumnCollection.b("", key)]);
            nzz.WriteStartElement(ColumnCollection.b("", key), ColumnCollection.b("", key), odc[ColumnCollection.b("", key)]);
            nzz.WriteStartElement(ColumnCollection.b("", key), ColumnCollection.b("", key), odc[ColumnCollection.b("", key)]);
            // The same PreferRelative test guards an attribute on two separate elements, so both
            // get it or neither does.
            if (!picture.PreferRelative)
            {
                nzz.WriteAttributeString(ColumnCollection.b("", key), ColumnCollection.b("", key));
            }

            nzz.WriteStartElement(ColumnCollection.b("", key), ColumnCollection.b("", key), odc[ColumnCollection.b("", key)]);
            nzz.WriteAttributeString(ColumnCollection.b("", key), ColumnCollection.b("", key));
            nzz.WriteAttributeString(ColumnCollection.b("", key), "");
            nzz.WriteAttributeString(ColumnCollection.b("", key), "");
            nzz.WriteEndElement();
            nzz.WriteStartElement(ColumnCollection.b("", key), ColumnCollection.b("", key), odc[ColumnCollection.b("", key)]);
            if (!picture.PreferRelative)
            {
                nzz.WriteAttributeString(ColumnCollection.b("", key), ColumnCollection.b("", key));
            }

            nzz.WriteStartElement(ColumnCollection.b("", key), ColumnCollection.b("", key), odc[ColumnCollection.b("", key)]);
            nzz.WriteAttributeString(ColumnCollection.b("", key), ColumnCollection.b("", key));
            nzz.WriteAttributeString(ColumnCollection.b("", key), ColumnCollection.b("", key));
            nzz.WriteEndElement();
            nzz.WriteEndElement();
            // This closes the element opened before the two PreferRelative blocks, leaving only
            // the three outer wrappers open.
            nzz.WriteEndElement();
            // The picture fill element opened here stays open until after SerializePictureStretch
            // and is closed just below that call.
            nzz.WriteStartElement(ColumnCollection.b("", key), ColumnCollection.b("", key), odc[ColumnCollection.b("", key)]);
            nzz.WriteStartElement(ColumnCollection.b("", key), ColumnCollection.b("", key), odc[ColumnCollection.b("", key)]);
            nzz.WriteAttributeString(ColumnCollection.b("", key), ColumnCollection.b("", key), odc[ColumnCollection.b("", key)], id);

            // Only values from 0 up to, but not including, 100 write the alpha element. A value of
            // 40 is written as 40000, while 100 or any negative value writes nothing.
            if (picture.AlphaModFix >= 0f && picture.AlphaModFix < 100f)
            {
                nzz.WriteStartElement(ColumnCollection.b("", key), ColumnCollection.b("", key), odc[ColumnCollection.b("", key)]);
                float alpha = picture.AlphaModFix * 1000f;
                nzz.WriteAttributeString(ColumnCollection.b("", key), alpha.ToString());
                nzz.WriteEndElement();
            }

            // The element is written when either brightness or contrast is nonzero, and inside it
            // each attribute appears only for its own nonzero value. The number is written with a
            // fixed suffix string appended.
            if (picture.Contrast != 0f || picture.Brightness != 0f)
            {
                nzz.WriteStartElement(ColumnCollection.b("", key), ColumnCollection.b("", key), odc[ColumnCollection.b("", key)]);
                if (picture.Brightness != 0f)
                {
                    nzz.WriteAttributeString(ColumnCollection.b("", key), picture.Brightness.ToString() + ColumnCollection.b("", key));
                }
                if (picture.Contrast != 0f)
                {
                    nzz.WriteAttributeString(ColumnCollection.b("", key), picture.Contrast.ToString() + ColumnCollection.b("", key));
                }
                nzz.WriteEndElement();
            }

            // Color.Empty means no chroma key, so the whole colour-change block is skipped.
            // Otherwise the colour is serialized once and the same string is used in both nested
            // colour elements.
            Color chromaKey = picture.ChromaKey;
            if (!chromaKey.IsEmpty)
            {
                string chromaKeyStr = SerializeColor(picture.ChromaKey);
                nzz.WriteStartElement(ColumnCollection.b("", key), ColumnCollection.b("", key), odc[ColumnCollection.b("", key)]);
                nzz.WriteStartElement(ColumnCollection.b("", key), ColumnCollection.b("", key), odc[ColumnCollection.b("", key)]);
                nzz.WriteStartElement(ColumnCollection.b("", key), ColumnCollection.b("", key), odc[ColumnCollection.b("", key)]);
                nzz.WriteAttributeString(ColumnCollection.b("", key), chromaKeyStr);
                nzz.WriteEndElement();
                nzz.WriteEndElement();
                nzz.WriteStartElement(ColumnCollection.b("", key), ColumnCollection.b("", key), odc[ColumnCollection.b("", key)]);
                nzz.WriteStartElement(ColumnCollection.b("", key), ColumnCollection.b("", key), odc[ColumnCollection.b("", key)]);
                nzz.WriteAttributeString(ColumnCollection.b("", key), chromaKeyStr);
                nzz.WriteStartElement(ColumnCollection.b("", key), ColumnCollection.b("", key), odc[ColumnCollection.b("", key)]);
                nzz.WriteAttributeString(ColumnCollection.b("", key), ColumnCollection.b("", key));
                nzz.WriteEndElement();
                nzz.WriteEndElement();
                nzz.WriteEndElement();
                nzz.WriteEndElement();
            }

            // This closes the element that holds the picture reference and its effects, so the
            // crop element after it is a sibling of that element.
            nzz.WriteEndElement();
            nzz.WriteStartElement(ColumnCollection.b("", key), ColumnCollection.b("", key), odc[ColumnCollection.b("", key)]);
            // Each crop side is written only when it is nonzero. The value is multiplied by 100000
            // and rounded, so 0.1 becomes 10000. Math.Round rounds halves to the even number.
            if (picture.CropFromLeft != 0f)
            {
                int cropLeft = (int)Math.Round((double)(picture.CropFromLeft * 100000f));
                nzz.WriteAttributeString(ColumnCollection.b("", key), cropLeft.ToString());
            }
            if (picture.CropFromTop != 0f)
            {
                int cropTop = (int)Math.Round((double)(picture.CropFromTop * 100000f));
                nzz.WriteAttributeString(ColumnCollection.b("", key), cropTop.ToString());
            }
            if (picture.CropFromRight != 0f)
            {
                int cropRight = (int)Math.Round((double)(picture.CropFromRight * 100000f));
                nzz.WriteAttributeString(ColumnCollection.b("", key), cropRight.ToString());
            }
            if (picture.CropFromBottom != 0f)
            {
                int cropBottom = (int)Math.Round((double)(picture.CropFromBottom * 100000f));
                nzz.WriteAttributeString(ColumnCollection.b("", key), cropBottom.ToString());
            }
            nzz.WriteEndElement();
            SerializePictureStretch(picture);
            // This closes the picture fill element opened before the picture reference.
            nzz.WriteEndElement();

            nzz.WriteStartElement(ColumnCollection.b("", key), ColumnCollection.b("", key), odc[ColumnCollection.b("", key)]);
            nzz.WriteAttributeString(ColumnCollection.b("", key), ColumnCollection.b("", key));
            nzz.WriteStartElement(ColumnCollection.b("", key), ColumnCollection.b("", key), odc[ColumnCollection.b("", key)]);
            // Rotation is written only when nonzero, multiplied by 60000 and rounded. For example,
            // 45 becomes 2700000. The value stays a double, so its string has no decimal point
            // only because rounding removed the fraction.
            if (picture.Rotation != 0f)
            {
                double rotation = Math.Round((double)(picture.Rotation * 60000f));
                nzz.WriteAttributeString(ColumnCollection.b("", key), rotation.ToString());
            }

            nzz.WriteStartElement(ColumnCollection.b("", key), ColumnCollection.b("", key), odc[ColumnCollection.b("", key)]);
            nzz.WriteAttributeString(ColumnCollection.b("", key), ColumnCollection.b("", key));
            nzz.WriteAttributeString(ColumnCollection.b("", key), ColumnCollection.b("", key));
            nzz.WriteEndElement();
            nzz.WriteStartElement(ColumnCollection.b("", key), ColumnCollection.b("", key), odc[ColumnCollection.b("", key)]);
            // Size is the base dimension times its percentage scale, converted at 12700 units per
            // point and rounded. For example, Width 72 with WidthScale 50 gives 36 × 12700 =
            // 457200.
            int width = (int)Math.Round((double)(picture.Width * picture.WidthScale / 100f * 12700f));
            nzz.WriteAttributeString(ColumnCollection.b("", key), width.ToString());
            int height = (int)Math.Round((double)(picture.Height * picture.HeightScale / 100f * 12700f));
            nzz.WriteAttributeString(ColumnCollection.b("", key), height.ToString());
            nzz.WriteEndElement();
            nzz.WriteEndElement();

            // This element holds one attribute and one empty child element, and it is written for
            // every picture whatever its properties.
            nzz.WriteStartElement(ColumnCollection.b("", key), ColumnCollection.b("", key), odc[ColumnCollection.b("", key)]);
            nzz.WriteAttributeString(ColumnCollection.b("", key), ColumnCollection.b("", key));
            nzz.WriteStartElement(ColumnCollection.b("", key), ColumnCollection.b("", key), odc[ColumnCollection.b("", key)]);
            nzz.WriteEndElement();
            nzz.WriteEndElement();

            // An outline is written only when the borders are not the default and the left border
            // has a style. Only the left border's dash style, width and colour are used, so the
            // other sides have no effect here.
            if (!picture.Borders.IsDefault && picture.Borders.Left.BorderType != BorderStyle.None)
            {
                // This call has no prefix argument, so the writer chooses the prefix for the
                // namespace given.
                nzz.WriteStartElement(ColumnCollection.b("", key), odc[ColumnCollection.b("", key)]);
                nzz.WriteAttributeString(ColumnCollection.b("", key), SerializeBorderDash(picture.Borders.Left.BorderType));
                // The width is scaled by 12700 as a float and not rounded; for example, 0.75 gives
                // 9525.
                float lineWidth = picture.Borders.Left.LineWidth * 12700f;
                nzz.WriteAttributeString(ColumnCollection.b("", key), lineWidth.ToString());
                nzz.WriteStartElement(ColumnCollection.b("", key), odc[ColumnCollection.b("", key)]);
                nzz.WriteStartElement(ColumnCollection.b("", key), odc[ColumnCollection.b("", key)]);
                nzz.WriteAttributeString(ColumnCollection.b("", key), SerializeColor(picture.Borders.Left.Color));
                nzz.WriteEndElement();
                nzz.WriteEndElement();
                nzz.WriteEndElement();
            }

            // These four calls close, innermost first, the shape properties element and the three
            // wrappers opened near the start of the method.
            nzz.WriteEndElement();
            nzz.WriteEndElement();
            nzz.WriteEndElement();
            nzz.WriteEndElement();
        }

        /// <summary>
        /// Writes the stretch element and its fill rectangle child inside the open picture fill
        /// element. Each side of picture.Fill.Stretch is written only when nonzero, multiplied by
        /// 1000 as a float, so 5 becomes 5000. With all four sides at zero, the child is written
        /// with no attributes. The method closes both elements it opens, so the caller's depth is
        /// unchanged.
        /// </summary>
        private void SerializePictureStretch(DocPicture picture)
        {
            int key = 13;
            var stretch = picture.Fill.Stretch;

            nzz.WriteStartElement(ColumnCollection.b("", key), ColumnCollection.b("", key), odc[ColumnCollection.b("", key)]);
            nzz.WriteStartElement(ColumnCollection.b("", key), ColumnCollection.b("", key), odc[ColumnCollection.b("", key)]);
            if (stretch.Left != 0f)
            {
                float left = stretch.Left * 1000f;
                nzz.WriteAttributeString(ColumnCollection.b("", key), left.ToString());
            }
            if (stretch.Top != 0f)
            {
                float top = stretch.Top * 1000f;
                nzz.WriteAttributeString(ColumnCollection.b("", key), top.ToString());
            }
            if (stretch.Right != 0f)
            {
                float right = stretch.Right * 1000f;
                nzz.WriteAttributeString(ColumnCollection.b("", key), right.ToString());
            }
            if (stretch.Bottom != 0f)
            {
                float bottom = stretch.Bottom * 1000f;
                nzz.WriteAttributeString(ColumnCollection.b("", key), bottom.ToString());
            }
            nzz.WriteEndElement();
            nzz.WriteEndElement();
        }

        /// <summary>
        /// Serializes LineCap.
        /// </summary>
        /// <param name="type">Type of line cap</param>
        /// <returns>Serialized String</returns>
        private string SerializeLineCap(LineCap type)
        {
            // Round and Flat each return their own string. Square and any other value share the
            // default branch and get the same string.
            int key = 0;
            switch (type)
            {
                case LineCap.Round:
                    return ColumnCollection.b("", key);
                case LineCap.Flat:
                    return ColumnCollection.b("", key);
                case LineCap.Square:
                default:
                    return ColumnCollection.b("", key);
            }
        }

        /// <summary>
        /// Serializes LineJoin.
        /// </summary>
        /// <param name="type">Type of line join</param>
        /// <returns>Serialized String</returns>
        private string SerializeLineJoin(LineJoin type)
        {
            // Bevel and Round each return their own string. Miter and any other value share the
            // default branch.
            int key = 2;
            switch (type)
            {
                case LineJoin.Bevel:
                    return ColumnCollection.b("", key);
                case LineJoin.Round:
                    return ColumnCollection.b("", key);
                case LineJoin.Miter:
                default:
                    return ColumnCollection.b("", key);
            }
        }

        /// <summary>
        /// Serializes LineEnd.
        /// </summary>
        /// <param name="type">Type of line end</param>
        /// <returns>Serialized String</returns>
        private string SerializeLineEnd(LineEnd type)
        {
            // Each of the five arrow styles returns its own string. Any other value, including one
            // with no arrow, falls to the default string.
            int key = 8;
            switch (type)
            {
                case LineEnd.ArrowEnd:
                    return ColumnCollection.b("", key);
                case LineEnd.ArrowStealthEnd:
                    return ColumnCollection.b("", key);
                case LineEnd.ArrowDiamondEnd:
                    return ColumnCollection.b("", key);
                case LineEnd.ArrowOvalEnd:
                    return ColumnCollection.b("", key);
                case LineEnd.ArrowOpenEnd:
                    return ColumnCollection.b("", key);
                default:
                    return ColumnCollection.b("", key);
            }
        }

        /// <summary>
        /// Serializes LineEndWidth.
        /// </summary>
        /// <param name="type">Width of line end</param>
        /// <returns>Serialized String</returns>
        private string SerializeLineEndWidth(LineEndWidth type)
        {
            // Narrow and wide arrows each return their own string. Medium width and any other
            // value share the default branch.
            int key = 18;
            switch (type)
            {
                case LineEndWidth.NarrowArrow:
                    return ColumnCollection.b("", key);
                case LineEndWidth.WideArrow:
                    return ColumnCollection.b("", key);
                case LineEndWidth.MediumWidthArrow:
                default:
                    return ColumnCollection.b("", key);
            }
        }

        #endregion
    }
}
