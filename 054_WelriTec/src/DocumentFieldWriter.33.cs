/*
 * Writes one picture into the shared writer as a deep tree of nested elements. Element and
 * namespace names are looked up in namespaceMap, and the picture's size, crop, rotation,
 * transparency, brightness, contrast, chroma key and left border become scaled attribute values.
 * WritePicture drives the whole sequence and calls WriteFillStretch, WritePictureFields and
 * WritePictureLock at fixed points, so any output they produce lands at those depths. Every Start
 * call shown here, conditional ones included, is paired with an EndElement in the same branch. The
 * ToXmlValue overloads turn several enum types into attribute strings through switch statements.
 */
using System;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Formatting;

internal partial class DocumentFieldWriter : IDisposable
{
    private void WritePicture(DocPicture picture)
    {
        // The markup string is built before any element is opened and held until it is written as
        // the full attribute of the inner element that also holds the alpha, brightness and chroma
        // key children.
        string pictureMarkup = string.Empty;
        pictureMarkup = GetPictureMarkup(picture, false, null);
        // One id is drawn per picture and written as the first attribute of the opening element.
        int id = NextCommentId();
        writer.StartFullElement(BookmarkStart.b("", 12), BookmarkStart.b("", 12), namespaceMap[BookmarkStart.b("", 12)]);
        writer.WriteQualifiedAttribute(BookmarkStart.b("", 12), id.ToString());
        writer.WriteQualifiedAttribute(BookmarkStart.b("", 12), "");
        // A null AlternativeText omits the attribute entirely, while an empty string still writes
        // it with no value.
        if (picture.AlternativeText != null)
        {
            writer.WriteQualifiedAttribute(BookmarkStart.b("", 12), picture.AlternativeText);
        }
        // WritePictureFields runs while the first element is still open, so whatever it writes
        // becomes that element's content before EndElement closes it.
        WritePictureFields(picture);
        writer.EndElement();
        // WritePictureLock runs after the first element is closed and before the nested chain that
        // carries the image data opens.
        WritePictureLock(picture);
        writer.StartFullElement(BookmarkStart.b("", 12), BookmarkStart.b("", 12), namespaceMap[BookmarkStart.b("", 12)]);
        writer.StartFullElement(BookmarkStart.b("", 12), BookmarkStart.b("", 12), namespaceMap[BookmarkStart.b("", 12)]);
        writer.WriteQualifiedAttribute(BookmarkStart.b("", 12), namespaceMap[BookmarkStart.b("", 12)]);
        writer.StartFullElement(BookmarkStart.b("", 12), BookmarkStart.b("", 12), namespaceMap[BookmarkStart.b("", 12)]);
        writer.StartFullElement(BookmarkStart.b("", 12), BookmarkStart.b("", 12), namespaceMap[BookmarkStart.b("", 12)]);
        // When PreferRelative is true this element stays without the extra attribute; the same
        // test is repeated for the sibling element further down.
        if (!picture.PreferRelative)
        {
            writer.WriteQualifiedAttribute(BookmarkStart.b("", 12), BookmarkStart.b("", 12));
        }
        writer.StartFullElement(BookmarkStart.b("", 12), BookmarkStart.b("", 12), namespaceMap[BookmarkStart.b("", 12)]);
        writer.WriteQualifiedAttribute(BookmarkStart.b("", 12), BookmarkStart.b("", 12));
        writer.WriteQualifiedAttribute(BookmarkStart.b("", 12), "");
        writer.WriteQualifiedAttribute(BookmarkStart.b("", 12), "");
        writer.EndElement();
        writer.StartFullElement(BookmarkStart.b("", 12), BookmarkStart.b("", 12), namespaceMap[BookmarkStart.b("", 12)]);
        if (!picture.PreferRelative)
        {
            writer.WriteQualifiedAttribute(BookmarkStart.b("", 12), BookmarkStart.b("", 12));
        }
        writer.StartFullElement(BookmarkStart.b("", 12), BookmarkStart.b("", 12), namespaceMap[BookmarkStart.b("", 12)]);
        writer.WriteQualifiedAttribute(BookmarkStart.b("", 12), BookmarkStart.b("", 12));
        writer.WriteQualifiedAttribute(BookmarkStart.b("", 12), BookmarkStart.b("", 12));
        writer.EndElement();
        writer.EndElement();
        writer.EndElement();
        writer.StartFullElement(BookmarkStart.b("", 12), BookmarkStart.b("", 12), namespaceMap[BookmarkStart.b("", 12)]);
        writer.StartFullElement(BookmarkStart.b("", 12), BookmarkStart.b("", 12), namespaceMap[BookmarkStart.b("", 12)]);
        writer.WriteFullAttribute(BookmarkStart.b("", 12), BookmarkStart.b("", 12), namespaceMap[BookmarkStart.b("", 12)], pictureMarkup);
        // Alpha is written only for values in the range 0 up to, but not including, 100; negative
        // values and 100 or more produce no child. The value is multiplied by 1000, so 45.5
        // becomes 45500.
        if (picture.AlphaModFix >= 0f && picture.AlphaModFix < 100f)
        {
            writer.StartFullElement(BookmarkStart.b("", 12), BookmarkStart.b("", 12), namespaceMap[BookmarkStart.b("", 12)]);
            float alpha = picture.AlphaModFix * 1000f;
            writer.WriteQualifiedAttribute(BookmarkStart.b("", 12), alpha.ToString());
            writer.EndElement();
        }
        // The wrapper element opens only if at least one of the two values is non-zero. Each
        // attribute inside it is then written only for its own non-zero value, with the same
        // suffix string appended to the number.
        if (picture.Contrast != 0f || picture.Brightness != 0f)
        {
            writer.StartFullElement(BookmarkStart.b("", 12), BookmarkStart.b("", 12), namespaceMap[BookmarkStart.b("", 12)]);
            if (picture.Brightness != 0f)
            {
                float brightness = picture.Brightness;
                writer.WriteQualifiedAttribute(BookmarkStart.b("", 12), brightness.ToString() + BookmarkStart.b("", 12));
            }
            if (picture.Contrast != 0f)
            {
                float contrast = picture.Contrast;
                writer.WriteQualifiedAttribute(BookmarkStart.b("", 12), contrast.ToString() + BookmarkStart.b("", 12));
            }
            writer.EndElement();
        }
        System.Drawing.Color chromaKey = picture.ChromaKey;
        // A default System.Drawing.Color is empty, so an unset chroma key writes nothing.
        // Otherwise the same hex string is written into two separate nested branches.
        if (!chromaKey.IsEmpty)
        {
            string colorValue = ColorToHex(picture.ChromaKey);
            writer.StartFullElement(BookmarkStart.b("", 12), BookmarkStart.b("", 12), namespaceMap[BookmarkStart.b("", 12)]);
            writer.StartFullElement(BookmarkStart.b("", 12), BookmarkStart.b("", 12), namespaceMap[BookmarkStart.b("", 12)]);
            writer.StartFullElement(BookmarkStart.b("", 12), BookmarkStart.b("", 12), namespaceMap[BookmarkStart.b("", 12)]);
            writer.WriteQualifiedAttribute(BookmarkStart.b("", 12), colorValue);
            writer.EndElement();
            writer.EndElement();
            writer.StartFullElement(BookmarkStart.b("", 12), BookmarkStart.b("", 12), namespaceMap[BookmarkStart.b("", 12)]);
            writer.StartFullElement(BookmarkStart.b("", 12), BookmarkStart.b("", 12), namespaceMap[BookmarkStart.b("", 12)]);
            writer.WriteQualifiedAttribute(BookmarkStart.b("", 12), colorValue);
            writer.StartFullElement(BookmarkStart.b("", 12), BookmarkStart.b("", 12), namespaceMap[BookmarkStart.b("", 12)]);
            writer.WriteQualifiedAttribute(BookmarkStart.b("", 12), BookmarkStart.b("", 12));
            writer.EndElement();
            writer.EndElement();
            writer.EndElement();
            writer.EndElement();
        }
        // Closes the element that received the markup attribute, ending the alpha, brightness and
        // chroma key section.
        writer.EndElement();
        // The crop element is always written, even when all four crops are zero, in which case it
        // has no attributes.
        writer.StartFullElement(BookmarkStart.b("", 12), BookmarkStart.b("", 12), namespaceMap[BookmarkStart.b("", 12)]);
        if (picture.CropFromLeft != 0f)
        {
            // Each crop side is scaled by 100000 and rounded, so 0.125 becomes 12500. A zero side
            // is skipped rather than written as 0.
            int cropLeft = (int)Math.Round((double)(picture.CropFromLeft * 100000f));
            writer.WriteQualifiedAttribute(BookmarkStart.b("", 12), cropLeft.ToString());
        }
        if (picture.CropFromTop != 0f)
        {
            int cropTop = (int)Math.Round((double)(picture.CropFromTop * 100000f));
            writer.WriteQualifiedAttribute(BookmarkStart.b("", 12), cropTop.ToString());
        }
        if (picture.CropFromRight != 0f)
        {
            int cropRight = (int)Math.Round((double)(picture.CropFromRight * 100000f));
            writer.WriteQualifiedAttribute(BookmarkStart.b("", 12), cropRight.ToString());
        }
        if (picture.CropFromBottom != 0f)
        {
            int cropBottom = (int)Math.Round((double)(picture.CropFromBottom * 100000f));
            writer.WriteQualifiedAttribute(BookmarkStart.b("", 12), cropBottom.ToString());
        }
        writer.EndElement();
        // WriteFillStretch adds its two elements after the crop element closes, while the
        // enclosing element is still open; the following EndElement then closes that enclosing
        // element.
        WriteFillStretch(picture);
        writer.EndElement();
        writer.StartFullElement(BookmarkStart.b("", 12), BookmarkStart.b("", 12), namespaceMap[BookmarkStart.b("", 12)]);
        writer.WriteQualifiedAttribute(BookmarkStart.b("", 12), BookmarkStart.b("", 12));
        writer.StartFullElement(BookmarkStart.b("", 12), BookmarkStart.b("", 12), namespaceMap[BookmarkStart.b("", 12)]);
        // Rotation is multiplied by 60000 and rounded but kept as a double, so 90 is written as
        // 5400000. A rotation of zero writes no attribute.
        if (picture.Rotation != 0f)
        {
            double rotation = Math.Round((double)(picture.Rotation * 60000f));
            writer.WriteQualifiedAttribute(BookmarkStart.b("", 12), rotation.ToString());
        }
        writer.StartFullElement(BookmarkStart.b("", 12), BookmarkStart.b("", 12), namespaceMap[BookmarkStart.b("", 12)]);
        writer.WriteQualifiedAttribute(BookmarkStart.b("", 12), BookmarkStart.b("", 12));
        writer.WriteQualifiedAttribute(BookmarkStart.b("", 12), BookmarkStart.b("", 12));
        writer.EndElement();
        writer.StartFullElement(BookmarkStart.b("", 12), BookmarkStart.b("", 12), namespaceMap[BookmarkStart.b("", 12)]);
        // Width is scaled by WidthScale as a percentage and then by 12700. For example, Width 100
        // with WidthScale 50 gives 50 times 12700, which is 635000. Height follows the same steps
        // with HeightScale.
        int width = (int)Math.Round((double)(picture.Width * picture.WidthScale / 100f * 12700f));
        writer.WriteQualifiedAttribute(BookmarkStart.b("", 12), width.ToString());
        int height = (int)Math.Round((double)(picture.Height * picture.HeightScale / 100f * 12700f));
        writer.WriteQualifiedAttribute(BookmarkStart.b("", 12), height.ToString());
        writer.EndElement();
        writer.EndElement();
        writer.StartFullElement(BookmarkStart.b("", 12), BookmarkStart.b("", 12), namespaceMap[BookmarkStart.b("", 12)]);
        writer.WriteQualifiedAttribute(BookmarkStart.b("", 12), BookmarkStart.b("", 12));
        writer.StartFullElement(BookmarkStart.b("", 12), BookmarkStart.b("", 12), namespaceMap[BookmarkStart.b("", 12)]);
        writer.EndElement();
        writer.EndElement();
        // A border is written only when the border set is not default and the left side has a
        // style. Only the left side's style, width and color are read, and that one child stands
        // for the whole picture.
        if (!picture.Borders.IsDefault && picture.Borders.Left.BorderType != BorderStyle.None)
        {
            writer.StartElementInNamespace(BookmarkStart.b("", 12), namespaceMap[BookmarkStart.b("", 12)]);
            writer.WriteQualifiedAttribute(BookmarkStart.b("", 12), GetBorderStyleName2(picture.Borders.Left.BorderType));
            // Line width uses the same 12700 factor as the size, so 0.75 becomes 9525.
            float lineWidth = picture.Borders.Left.LineWidth * 12700f;
            writer.WriteQualifiedAttribute(BookmarkStart.b("", 12), lineWidth.ToString());
            writer.StartElementInNamespace(BookmarkStart.b("", 12), namespaceMap[BookmarkStart.b("", 12)]);
            writer.StartElementInNamespace(BookmarkStart.b("", 12), namespaceMap[BookmarkStart.b("", 12)]);
            writer.WriteQualifiedAttribute(BookmarkStart.b("", 12), ColorToHex(picture.Borders.Left.Color));
            writer.EndElement();
            writer.EndElement();
            writer.EndElement();
        }
        // These four EndElement calls close the chain of elements still open from the wrapper that
        // follows WritePictureLock, returning the writer to the depth it had when the picture
        // started.
        writer.EndElement();
        writer.EndElement();
        writer.EndElement();
        writer.EndElement();
    }

    /// <summary>
    /// Opens two nested elements and writes the four components of the fill's stretch vector as
    /// attributes of the inner one. The components are written in the order Z, X, W, Y, and that
    /// order fixes the attribute order. Each component is skipped when zero and otherwise
    /// multiplied by 1000, so 0.25 becomes 250. If all four components are zero, the inner element
    /// is written with no attributes.
    /// </summary>
    private void WriteFillStretch(DocPicture picture)
    {
        Vector4 stretch = picture.Fill.Stretch;
        writer.StartFullElement(BookmarkStart.b("", 10), BookmarkStart.b("", 10), namespaceMap[BookmarkStart.b("", 10)]);
        writer.StartFullElement(BookmarkStart.b("", 10), BookmarkStart.b("", 10), namespaceMap[BookmarkStart.b("", 10)]);
        if (stretch.Z != 0f)
        {
            float z = stretch.Z * 1000f;
            writer.WriteQualifiedAttribute(BookmarkStart.b("", 10), z.ToString());
        }
        if (stretch.X != 0f)
        {
            float x = stretch.X * 1000f;
            writer.WriteQualifiedAttribute(BookmarkStart.b("", 10), x.ToString());
        }
        if (stretch.W != 0f)
        {
            float w = stretch.W * 1000f;
            writer.WriteQualifiedAttribute(BookmarkStart.b("", 10), w.ToString());
        }
        if (stretch.Y != 0f)
        {
            float y = stretch.Y * 1000f;
            writer.WriteQualifiedAttribute(BookmarkStart.b("", 10), y.ToString());
        }
        writer.EndElement();
        writer.EndElement();
    }

    /// <summary>
    /// Each named HeaderKind member has its own case. Any other value, such as a cast integer,
    /// takes the default branch and returns a string instead of throwing.
    /// </summary>
    private string ToXmlValue(HeaderKind value)
    {
        switch (value)
        {
            case HeaderKind.Default:
                return BookmarkStart.b("", 16);
            case HeaderKind.First:
                return BookmarkStart.b("", 16);
            case HeaderKind.Even:
                return BookmarkStart.b("", 16);
            default:
                return BookmarkStart.b("", 16);
        }
    }

    /// <summary>
    /// Maps the three named Source members through their own cases, and any unnamed value reaches
    /// the default return rather than an exception.
    /// </summary>
    private string ToXmlValue(Source value)
    {
        switch (value)
        {
            case Source.Default:
                return BookmarkStart.b("", 19);
            case Source.Embedded:
                return BookmarkStart.b("", 19);
            case Source.Linked:
                return BookmarkStart.b("", 19);
            default:
                return BookmarkStart.b("", 19);
        }
    }

    /// <summary>
    /// The five named Level10 members each have a case, and any value outside them falls to the
    /// default branch.
    /// </summary>
    private string ToXmlValue(Level10 value)
    {
        switch (value)
        {
            case Level10.First:
                return BookmarkStart.b("", 11);
            case Level10.Second:
                return BookmarkStart.b("", 11);
            case Level10.Third:
                return BookmarkStart.b("", 11);
            case Level10.Fourth:
                return BookmarkStart.b("", 11);
            case Level10.Fifth:
                return BookmarkStart.b("", 11);
            default:
                return BookmarkStart.b("", 11);
        }
    }

    /// <summary>
    /// Flat, Round and Square each have a case; any other LineCapStyle value uses the default
    /// return.
    /// </summary>
    private string ToXmlValue(LineCapStyle value)
    {
        switch (value)
        {
            case LineCapStyle.Flat:
                return BookmarkStart.b("", 15);
            case LineCapStyle.Round:
                return BookmarkStart.b("", 15);
            case LineCapStyle.Square:
                return BookmarkStart.b("", 15);
            default:
                return BookmarkStart.b("", 15);
        }
    }

    /// <summary>
    /// None, Open and Closed each have a case, and values outside those three are answered by the
    /// default branch.
    /// </summary>
    private string ToXmlValue(LineEndMode value)
    {
        switch (value)
        {
            case LineEndMode.None:
                return BookmarkStart.b("", 16);
            case LineEndMode.Open:
                return BookmarkStart.b("", 16);
            case LineEndMode.Closed:
                return BookmarkStart.b("", 16);
            default:
                return BookmarkStart.b("", 16);
        }
    }

    /// <summary>
    /// The three named Group2 members each have a case, and an unnamed value still returns a string
    /// through the default branch.
    /// </summary>
    private string ToXmlValue(Group2 value)
    {
        switch (value)
        {
            case Group2.First:
                return BookmarkStart.b("", 2);
            case Group2.Second:
                return BookmarkStart.b("", 2);
            case Group2.Third:
                return BookmarkStart.b("", 2);
            default:
                return BookmarkStart.b("", 2);
        }
    }
}
