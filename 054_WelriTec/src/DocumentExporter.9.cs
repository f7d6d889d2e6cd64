/*
 * Turns parts of an in-memory document into calls on the exporter's writer, each passing a tag or
 * attribute name, a namespaceMap entry or a value. WriteSections starts the body, hands each
 * section to WriteSection2, and that method sends the section's items through WriteBodyRegions to
 * WriteBodyRegion, which dispatches paragraphs, structured document tags and tables. Gradient
 * backgrounds are mapped to fixed angle, focus and type values. Permission ranges share the
 * LabelToIndex lookup, so a PermissionStart must be written before the PermissionEnd with the same
 * Id can find its number.
 */
using System;
using WelriTec;
using WelriTec.Documents;
using System.Drawing;
using WelriTec.Collections;
using WelriTec.Interface;
using WelriTec.Formatting;
using WelriTec.Fields;
using WelriTec.Fields.Shapes;
using System.Drawing.Drawing2D;
using System.Linq;

internal partial class DocumentExporter : IDisposable
{
    #region Private Methods

    /// <summary>
    /// Writes the shade.
    /// </summary>
    /// <param name="gradient">The gradient.</param>
    private void WriteBackgroundGradient(BackgroundGradient gradient)
    {
        GradientShadingStyle style = gradient.ShadingStyle;

        // Horizontal shading gets no angle value, and so does any style the switch does not list;
        // for example, Vertical passes "angle" with "270".
        if (gradient.ShadingStyle != GradientShadingStyle.Horizontal)
        {
            switch (style)
            {
                case GradientShadingStyle.Vertical:
                    this.writer.ᜂ("angle", "270");
                    break;
                case GradientShadingStyle.DiagonalUp:
                    this.writer.ᜂ("angle", "45");
                    break;
                case GradientShadingStyle.DiagonalDown:
                // DiagonalDown, FromCorner and FromCenter all share the 135 degree angle.
                case GradientShadingStyle.FromCorner:
                case GradientShadingStyle.FromCenter:
                    this.writer.ᜂ("angle", "135");
                    break;
            }
        }
        this.writer.ᜂ("rotate", "t");

        // FromCorner takes precedence over the variant, so FromCorner with ShadingMiddle still
        // gets "100%"; a variant not tested here, such as ShadingDown, writes no focus at all.
        if (gradient.ShadingStyle == GradientShadingStyle.FromCorner)
            this.writer.ᜂ("focus", "100%");
        else if (gradient.ShadingVariant == GradientShadingVariant.ShadingMiddle)
            this.writer.ᜂ("focus", "-50%");
        else if (gradient.ShadingVariant == GradientShadingVariant.ShadingOut)
            this.writer.ᜂ("focus", "50%");
        else if (gradient.ShadingVariant == GradientShadingVariant.ShadingUp)
            this.writer.ᜂ("focus", "100%");

        // Only FromCenter produces the radial type; every other style, Horizontal included, gets
        // plain "gradient".
        if (gradient.ShadingStyle == GradientShadingStyle.FromCenter)
            this.writer.ᜂ("type", "gradientRadial");
        else
            this.writer.ᜂ("type", "gradient");

        // A focus position is written for FromCenter, and for FromCorner only when either focus
        // coordinate is nonzero; a FromCorner focus of 0,0 skips both focusposition and focussize.
        if (style == GradientShadingStyle.FromCenter
            || (style == GradientShadingStyle.FromCorner && (gradient.FocusLeft != 0 || gradient.FocusTop != 0)))
        {
            if (style == GradientShadingStyle.FromCorner)
            {
                // FocusLeft 1 with FocusTop 0 gives "1", and 0 with 1 gives ",1"; any other
                // nonzero pair writes no focusposition, but focussize is still passed below.
                if (gradient.FocusLeft == 1 && gradient.FocusTop == 1)
                    this.writer.ᜂ("focusposition", "1,1");
                else if (gradient.FocusLeft == 1)
                    this.writer.ᜂ("focusposition", "1");
                else if (gradient.FocusTop == 1)
                    this.writer.ᜂ("focusposition", ",1");
            }
            else
                this.writer.ᜂ("focusposition", ".5,.5");
            this.writer.ᜂ("focussize", "");
        }

        // A second fill is written for every FromCorner gradient and for FromCenter only with the
        // ShadingDown variant, using the "center-shape-fill" namespace entry and a fixed 50%
        // focus, between the ᜃ and ᜁ calls.
        if (style == GradientShadingStyle.FromCorner
            || (style == GradientShadingStyle.FromCenter && gradient.ShadingVariant == GradientShadingVariant.ShadingDown))
        {
            this.writer.ᜃ("v:fill", namespaceMap["center-shape-fill"]);
            this.writer.ᜂ("type", "gradientTitle");
            this.writer.ᜂ("focus", "50%");
            this.writer.ᜁ();
        }
    }

    /// <summary>
    /// Writes the background.
    /// </summary>
    /// <param name="gradient">The gradient.</param>
    private void WriteBackgroundColor(BackgroundGradient gradient)
    {
        int colors;
        // No second color is written when Color2 equals Color.White; because System.Drawing.Color
        // equality also compares how the color was created, a white built from ARGB values is not
        // equal to Color.White and takes this branch.
        if (gradient.Color2 != Color.White)
        {
            // Color.Name is a known-color name such as "Red", or an eight-digit ARGB hex string
            // for colors built from values; names starting with 'e' take the parsing branch, and
            // all others are formatted by ColorToRgbString with a leading '#'.
            string color1 = gradient.Color2.Name;
            if (color1[0] == 'e')
            {
                colors = int.Parse(gradient.Color2.Name.Substring(6), System.Globalization.NumberStyles.HexNumber);
                string color2 = gradient.Color2.Name;
                if (color2[5] == '1')
                    this.writer.ᜂ("color2", "#" + colors + "ff");
                else
                    this.writer.ᜂ("color2", "#" + colors + "ff");
            }
            else
                this.writer.ᜂ("color2", "#" + ColorToRgbString(gradient.Color2));
        }
    }

    /// <summary>
    /// Records whether the picture is a metafile or a bitmap.
    /// </summary>
    /// <param name="picture">The picture.</param>
    private void TrackPictureKind(DocPicture picture)
    {
        // The flags are only ever set to true here, so after several pictures both can be true at
        // once.
        if (picture.IsMetaFile)
            this.containsMetaFile = true;
        else
            this.containsBitmap = true;
    }

    /// <summary>
    /// Writes the sections
    /// </summary>
    private void WriteSections()
    {
        // An empty document throws before anything is passed to the writer, so no body element is
        // started.
        if (document.Sections.Count == 0)
            throw new Exception("IOException_DocxWriteException_DocumentContainsNoSelection");

        this.writer.ᜃ("w:body", this.namespaceMap["body"]);
        // Sections are written in collection order, all inside the single body started above.
        foreach (Section section in document.Sections)
        {
            WriteSection2(section);
        }
        this.writer.ᜁ();
    }

    /// <summary>
    /// Writes the section
    /// </summary>
    /// <param name="section">The section.</param>
    private void WriteSection2(Section section)
    {
        // The flag is true only for the final section, detected by it having no next sibling.
        bool isSectionContainBookmark = false;

        if (section.NextSibling == null)
        {
            isSectionContainBookmark = true;
        }

        // Sections other than the last get a paragraph appended when they are empty or end in a
        // table; this changes the document being exported, while the last section is left as it
        // is.
        if (section.Body.ChildObjects.Count == 0 && !isSectionContainBookmark)
        {
            section.AddParagraph();
        }

        if (section.Body.ChildObjects.LastItem is Table && !isSectionContainBookmark)
        {
            section.AddParagraph();
        }

        WriteBodyRegions(section.Body.Items, isSectionContainBookmark);

        // Only the last section calls WriteSection, and it does so after its body items have been
        // written.
        if (isSectionContainBookmark)
        {
            WriteSection(section);
        }
    }

    /// <summary>
    /// Writes the body regions.
    /// </summary>
    /// <param name="regions">The regions.</param>
    /// <param name="isSectionContainBookmark">Whether the regions belong to the last section.</param>
    internal void WriteBodyRegions(BodyRegionCollection regions, bool isSectionContainBookmark)
    {
        // The last-section flag is passed through unchanged to every region.
        for (int i = 0; i < regions.Count; i++)
        {
            WriteBodyRegion(regions[i], isSectionContainBookmark);
        }
    }

    /// <summary>
    /// Writes the body region.
    /// </summary>
    /// <param name="region">The region.</param>
    /// <param name="isSectionContainBookmark">Whether the region belongs to the last section.</param>
    private void WriteBodyRegion(BodyRegion region, bool isSectionContainBookmark)
    {
        // A null entry stops the export with an ArgumentException whose message is "region".
        if (region == null)
            throw new ArgumentException("region");

        DocumentObjectType type = region.DocumentObjectType;
        // Paragraphs and structured document tags return early; tables are handled after the
        // switch, and any other object type is skipped without output.
        switch (type)
        {
            case DocumentObjectType.Paragraph:
                WriteParagraph(region as Paragraph, isSectionContainBookmark);
                return;
            case DocumentObjectType.StructureDocumentTag:
                WriteStructuredDocumentTag(region as StructureDocumentTag);
                return;
        }

        if (type == DocumentObjectType.Table)
            WriteTable(region as Table);
    }

    /// <summary>
    /// Writes the DocumentObject to InlineStructureDocumentTag
    /// </summary>
    /// <param name="element">The inline tag.</param>
    private void WriteStructureDocumentTag(WelriTec.Documents.StructureDocumentTagInline element)
    {
        // Output order is the tag properties, then an optional paragraph carrying only the break
        // character format, then all content items wrapped together by WriteParagraphItems2.
        this.writer.ᜃ("w:sdt", this.namespaceMap["inline-structuredocument-tag"]);
        WriteSdtProperties(element.SDTProperties);

        if (element.BreakCharacterFormat != null)
        {
            this.writer.ᜃ("w:p", this.namespaceMap["paragraph"]);
            WriteCharacterFormat2(element.BreakCharacterFormat);
            this.writer.ᜁ();
        }

        WriteParagraphItems2(element.SDTContent.Items);

        this.writer.ᜁ();
    }

    /// <summary>
    /// Writes the permission start
    /// </summary>
    /// <param name="range">The perm start range.</param>
    internal void WritePermissionStart(PermissionStart range)
    {
        string rangeId = range.Id;
        // Each start draws a fresh number from NextTableNumber; a repeated Id overwrites its
        // entry, so two starts with Id "A" numbered 3 and then 7 leave "A" mapped to 7 for the
        // matching end.
        int orderId = this.NextTableNumber();

        if (LabelToIndex.ContainsKey(rangeId))
            LabelToIndex[rangeId] = orderId;
        else
            LabelToIndex.Add(rangeId, orderId);

        this.writer.ᜂ("w:permStart", "w:id", namespaceMap["permission-star-order"]);
        this.writer.ᜀ("w:permStart", "w:id", namespaceMap["permission-star-order"], orderId.ToString());

        // Negative column values are treated as unset and produce no colFirst or colLast
        // attribute.
        if (range.ColumnFirst >= 0)
            this.writer.ᜀ("w:permStart", "w:colFirst", namespaceMap["permission-star-order"], range.ColumnFirst.ToString());

        if (range.ColumnLast >= 0)
            this.writer.ᜀ("w:permStart", "w:colLast", namespaceMap["permission-star-order"], range.ColumnLast.ToString());

        // EditingGroup.None and DisplacedByCustomXml.None are never converted, so the converters'
        // empty results are not reached from here.
        if (range.EditorGroup != EditingGroup.None)
            this.writer.ᜀ("w:permStart", "w:edGrp", namespaceMap["permission-star-order"], ConvertEditingGroup(range.EditorGroup));

        if (range.DisplacedByCustomXml != DisplacedByCustomXml.None)
            this.writer.ᜀ("w:permStart", "w:displacedByCustomXml", namespaceMap["permission-star-order"], ConvertDisplacedByCustomXml(range.DisplacedByCustomXml));

        // An editor name is passed only when it is neither null nor empty.
        if (!String.IsNullOrEmpty(range.Editor) && !range.Editor.Equals(""))
            this.writer.ᜀ("w:permStart", "w:ed", namespaceMap["permission-star-order"], range.Editor);

        this.writer.ᜁ();
    }

    /// <summary>
    /// Writes the permission end.
    /// </summary>
    /// <param name="permEnd">The perm end.</param>
    internal void WritePermissionEnd(PermissionEnd permEnd)
    {
        // An end whose Id has no recorded start passes no id or displacement values, yet still
        // reaches the final ᜁ call.
        if (LabelToIndex.ContainsKey(permEnd.Id))
        {
            var order = LabelToIndex[permEnd.Id];
            this.writer.ᜂ("w:permEnd", "w:id", namespaceMap["permission-star-order"]);
            this.writer.ᜀ("w:permEnd", "w:id", namespaceMap["permission-star-order"], order.ToString());

            if (permEnd.DisplacedByCustomXml != DisplacedByCustomXml.None)
                this.writer.ᜀ("w:permEnd", "w:displacedByCustomXml", namespaceMap["permission-star-order"], ConvertDisplacedByCustomXml(permEnd.DisplacedByCustomXml));
        }

        this.writer.ᜁ();
    }

    /// <summary>
    /// Gets the displaced by custom XML string
    /// </summary>
    /// <param name="displaced">The displaced.</param>
    private string ConvertDisplacedByCustomXml(DisplacedByCustomXml displaced)
    {
        // Next and Prev map to "next" and "prev"; None and any other value return an empty string.
        switch (displaced)
        {
            case DisplacedByCustomXml.Next:
                return "next";
            case DisplacedByCustomXml.Prev:
                return "prev";
        }
        return "";
    }

    /// <summary>
    /// Gets the editor from editor role.
    /// </summary>
    /// <param name="group">The editor group.</param>
    private string ConvertEditingGroup(EditingGroup group)
    {
        // Each listed group maps to its lowercase name; None or any unlisted value returns an
        // empty string.
        switch (group)
        {
            case EditingGroup.Administrators:
                return "administrators";
            case EditingGroup.Contributors:
                return "contributors";
            case EditingGroup.Current:
                return "current";
            case EditingGroup.Editors:
                return "editors";
            case EditingGroup.Everyone:
                return "everyone";
            case EditingGroup.Owners:
                return "owners";
        }
        return "";
    }

    /// <summary>
    /// Writes the body item.
    /// </summary>
    /// <param name="collection">The collection.</param>
    private void WriteParagraphItems2(ParagraphItemCollection collection)
    {
        // The whole collection is placed inside a single "w:r" run before WriteParagraphItems
        // handles the individual items.
        this.writer.ᜃ("w:r", this.namespaceMap["run"]);
        WriteParagraphItems(collection);
        this.writer.ᜁ();
    }

    #endregion
}
