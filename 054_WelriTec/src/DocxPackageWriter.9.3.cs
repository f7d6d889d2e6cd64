/*
 * Serializes parts of a document model to XML through the shared writer: the attributes of a
 * gradient background fill and its second colour, the document's sections with their paragraphs,
 * tables and structured document tags, and the property blocks of those tags. Element and
 * attribute names come from ColumnCollection.b lookups keyed by small integers. Element namespaces
 * come from namespaceMap. Sections flow from WriteDocumentSections through WriteSection and
 * WriteBodyRegions to WriteBodyRegion, which dispatches each region to the paragraph, table or tag
 * writer. The gradient methods only add attributes, so their caller must already have a start
 * element open on the writer.
 */
using System;
using System.Globalization;
using WelriTec;
using WelriTec.Collections;
using WelriTec.Fields;
using WelriTec.Documents;

internal partial class DocxPackageWriter : IDisposable
{
    /// <summary>
    /// Adds attributes to the element already open on the writer, choosing them from ShadingStyle
    /// and ShadingVariant. For some styles it ends by writing a child element, so no attributes
    /// should be added to the parent after this call.
    /// </summary>
    private void WriteBackgroundGradient(BackgroundGradient gradient)
    {
        const int key = 15;
        // Vertical and DiagonalUp each write their own attribute, while DiagonalDown, FromCorner
        // and FromCenter share one branch. Any other style writes nothing at this step.
        switch (gradient.ShadingStyle)
        {
            case GradientShadingStyle.Vertical:
                this.writer.WriteAttributeString(ColumnCollection.b("", key), ColumnCollection.b("", key));
                break;
            case GradientShadingStyle.DiagonalUp:
                this.writer.WriteAttributeString(ColumnCollection.b("", key), ColumnCollection.b("", key));
                break;
            case GradientShadingStyle.DiagonalDown:
            case GradientShadingStyle.FromCorner:
            case GradientShadingStyle.FromCenter:
                this.writer.WriteAttributeString(ColumnCollection.b("", key), ColumnCollection.b("", key));
                break;
        }
        // Written for every style, before the variant-dependent attribute.
        this.writer.WriteAttributeString(ColumnCollection.b("", key), ColumnCollection.b("", key));

        // FromCorner takes precedence over the variant, so a corner gradient writes this attribute
        // whatever ShadingVariant holds. Otherwise ShadingMiddle, ShadingOut and ShadingUp each
        // write one attribute, and any other variant, such as ShadingDown, writes none.
        if (gradient.ShadingStyle == GradientShadingStyle.FromCorner)
        {
            this.writer.WriteAttributeString(ColumnCollection.b("", key), ColumnCollection.b("", key));
        }
        else if (gradient.ShadingVariant == GradientShadingVariant.ShadingMiddle)
        {
            this.writer.WriteAttributeString(ColumnCollection.b("", key), ColumnCollection.b("", key));
        }
        else if (gradient.ShadingVariant == GradientShadingVariant.ShadingOut)
        {
            this.writer.WriteAttributeString(ColumnCollection.b("", key), ColumnCollection.b("", key));
        }
        else if (gradient.ShadingVariant == GradientShadingVariant.ShadingUp)
        {
            this.writer.WriteAttributeString(ColumnCollection.b("", key), ColumnCollection.b("", key));
        }

        // Exactly one of these two attributes is written, and FromCenter is the only style that
        // takes the second.
        if (gradient.ShadingStyle != GradientShadingStyle.FromCenter)
            this.writer.WriteAttributeString(ColumnCollection.b("", key), ColumnCollection.b("", key));
        else
            this.writer.WriteAttributeString(ColumnCollection.b("", key), ColumnCollection.b("", key));

        // Focus handling happens only for FromCorner and FromCenter gradients; every other style
        // is finished at this point.
        if (gradient.ShadingStyle == GradientShadingStyle.FromCorner)
        {
            // A focus of (0, 0) skips straight to the child element. For other focus values, (1,
            // 1) picks the first attribute, FocusLeft alone at 1.0 picks the second and FocusTop
            // alone at 1.0 the third. A focus such as (0.5, 0.5) picks none of the three. Exact
            // floating-point equality is used for these tests.
            if (gradient.FocusLeft != 0.0 || gradient.FocusTop != 0.0)
            {
                if (gradient.FocusLeft == 1.0 && gradient.FocusTop == 1.0)
                    this.writer.WriteAttributeString(ColumnCollection.b("", key), ColumnCollection.b("", key));
                else if (gradient.FocusLeft == 1.0)
                    this.writer.WriteAttributeString(ColumnCollection.b("", key), ColumnCollection.b("", key));
                else if (gradient.FocusTop == 1.0)
                    this.writer.WriteAttributeString(ColumnCollection.b("", key), ColumnCollection.b("", key));
                // Every non-zero focus also writes this attribute with an empty value, whichever
                // branch above ran.
                this.writer.WriteAttributeString(ColumnCollection.b("", key), "");
            }
            // Written for every FromCorner gradient, whether or not the focus is at the origin.
            this.WriteGradientFocusElement(key);
        }
        else if (gradient.ShadingStyle == GradientShadingStyle.FromCenter)
        {
            this.writer.WriteAttributeString(ColumnCollection.b("", key), ColumnCollection.b("", key));
            this.writer.WriteAttributeString(ColumnCollection.b("", key), "");
            // A FromCenter gradient gets the focus child only for ShadingDown; other variants end
            // with the two attributes above.
            if (gradient.ShadingVariant == GradientShadingVariant.ShadingDown)
                this.WriteGradientFocusElement(key);
        }
    }

    /// <summary>
    /// Writes one empty child element with two attributes. It takes the caller's key so that its
    /// name lookups match the caller's.
    /// </summary>
    private void WriteGradientFocusElement(int key)
    {
        this.writer.WriteStartElement(ColumnCollection.b("", key), this.namespaceMap[ColumnCollection.b("", key)]);
        this.writer.WriteAttributeString(ColumnCollection.b("", key), ColumnCollection.b("", key));
        this.writer.WriteAttributeString(ColumnCollection.b("", key), ColumnCollection.b("", key));
        this.writer.WriteEndElement();
    }

    /// <summary>
    /// Adds one attribute for the gradient's second colour, or nothing when Color2 equals White.
    /// System.Drawing.Color equality also compares how a colour was created, so a white built with
    /// FromArgb does not match White and is still written.
    /// </summary>
    private void WriteGradientColors(BackgroundGradient gradient)
    {
        const int key = 15;
        if (gradient.Color2 == System.Drawing.Color.White) return;
        System.Drawing.Color color2 = gradient.Color2;
        // A name not starting with 'e' is written as a prefix followed by the ColorToHex result. A
        // name that does start with 'e' is read as carrying a hex number from its seventh
        // character on, and its sixth character chooses between two suffixes.
        if (color2.Name[0] != 'e')
        {
            this.writer.WriteAttributeString(ColumnCollection.b("", key), ColumnCollection.b("", key) + this.ColorToHex(gradient.Color2));
            return;
        }
        // Parses the name from index 6 on as hexadecimal; for example, a tail of "1F" gives 31. A
        // name with fewer than seven characters, or a tail that is not hex, makes Substring or
        // int.Parse throw.
        int mShadingType = int.Parse(gradient.Color2.Name.Substring(6), NumberStyles.HexNumber);
        if (gradient.Color2.Name[5] != '1')
            this.writer.WriteAttributeString(ColumnCollection.b("", key), ColumnCollection.b("", key) + mShadingType + ColumnCollection.b("", key));
        else
            this.writer.WriteAttributeString(ColumnCollection.b("", key), ColumnCollection.b("", key) + mShadingType + ColumnCollection.b("", key));
    }

    /// <summary>
    /// Metafile pictures set hasFooterRefs and all other pictures set adjd. Neither flag is cleared
    /// here, so each stays true once a matching picture has been passed in.
    /// </summary>
    private void TrackPictureType(DocPicture picture)
    {
        if (picture.IsMetaFile)
        {
            this.hasFooterRefs = true;
            return;
        }
        adjd = true;
    }

    /// <summary>
    /// Throws a plain Exception when there are no sections. Otherwise it wraps all sections in one
    /// element and writes them in collection order.
    /// </summary>
    private void WriteDocumentSections()
    {
        const int key = 19;
        if (this.adit.Sections.Count == 0)
            throw new Exception(ColumnCollection.b("", key));
        this.writer.WriteStartElement(ColumnCollection.b("", key), this.namespaceMap[ColumnCollection.b("", key)]);
        foreach (Section current in this.adit.Sections)
        {
            this.WriteSection(current);
        }
        this.writer.WriteEndElement();
    }

    /// <summary>
    /// The last section is the one with no NextSibling. Only that section is passed to
    /// WriteSection2, after its content, and the same flag goes down to every body region.
    /// </summary>
    private void WriteSection(Section section)
    {
        bool isLastSection = section.NextSibling == null;
        // A section that is not the last and is empty, or ends in a table, gets a paragraph
        // appended. This changes the document model itself, not only the output. An empty body
        // gains its paragraph from the first check before the table check runs.
        if (section.Body.ChildObjects.Count == 0 && !isLastSection)
            section.AddParagraph();
        if (section.Body.ChildObjects.LastItem is Table && !isLastSection)
            section.AddParagraph();
        this.WriteBodyRegions(section.Body.Items, isLastSection);
        if (isLastSection)
            this.WriteSection2(section);
    }

    /// <summary>
    /// Writes regions in index order with the same last-section flag; an empty collection writes
    /// nothing.
    /// </summary>
    internal void WriteBodyRegions(BodyRegionCollection regions, bool isLastSection)
    {
        for (int i = 0; i < regions.Count; i++)
        {
            this.WriteBodyRegion(regions[i], isLastSection);
        }
    }

    /// <summary>
    /// A null region throws ArgumentException. The as casts rely on DocumentObjectType matching the
    /// runtime type, and regions of any other type are skipped without output.
    /// </summary>
    private void WriteBodyRegion(BodyRegion region, bool isLastSection)
    {
        const int key = 8;
        if (region == null)
            throw new ArgumentException(ColumnCollection.b("", key));
        switch (region.DocumentObjectType)
        {
            case DocumentObjectType.Paragraph:
                this.WriteParagraph(region as Paragraph, isLastSection);
                break;
            case DocumentObjectType.StructureDocumentTag:
                this.WriteSdt(region as StructureDocumentTag);
                break;
            case DocumentObjectType.Table:
                this.WriteTable(region as Table);
                break;
        }
    }

    /// <summary>
    /// Like WriteSdt, it writes properties first and then an optional element for
    /// BreakCharacterFormat. Its content is written as paragraph items through WriteSdtContentItems
    /// rather than as a body.
    /// </summary>
    private void WriteInlineSdt(StructureDocumentTagInline sdt)
    {
        const int key = 13;
        this.writer.WriteStartElement(ColumnCollection.b("", key), this.namespaceMap[ColumnCollection.b("", key)]);
        this.WriteSdtProperties2(sdt.SDTProperties);
        if (sdt.BreakCharacterFormat != null)
        {
            this.writer.WriteStartElement(ColumnCollection.b("", key), this.namespaceMap[ColumnCollection.b("", key)]);
            this.WriteCharacterFormat(sdt.BreakCharacterFormat);
            this.writer.WriteEndElement();
        }
        this.WriteSdtContentItems(sdt.SDTContent.Items);
        this.writer.WriteEndElement();
    }

    /// <summary>
    /// The wrapping element is written even when the collection is empty.
    /// </summary>
    private void WriteSdtContentItems(ParagraphItemCollection items)
    {
        const int key = 18;
        this.writer.WriteStartElement(ColumnCollection.b("", key), this.namespaceMap[ColumnCollection.b("", key)]);
        this.WriteParagraphItems(items);
        this.writer.WriteEndElement();
    }

    /// <summary>
    /// For typed tags (anything but None or RichText), the tag's bookmark start is written before
    /// the tag element and its bookmark end after it, so the bookmark encloses the whole tag.
    /// inBookmark is set only when a start is written, but it is reset to false at the end for
    /// every tag.
    /// </summary>
    private void WriteSdt(StructureDocumentTag sdt)
    {
        const int key = 15;
        if (sdt.SDTProperties.SDTType != SdtType.None && sdt.SDTProperties.SDTType != SdtType.RichText)
        {
            BookmarkStart bookmarkStart = sdt.GetBookmarkStart() as BookmarkStart;
            if (bookmarkStart != null)
            {
                this.inBookmark = true;
                this.WriteBookmarkStart(bookmarkStart);
            }
        }
        this.writer.WriteStartElement(ColumnCollection.b("", key), this.namespaceMap[ColumnCollection.b("", key)]);
        this.WriteSdtProperties2(sdt.SDTProperties);
        if (sdt.BreakCharacterFormat != null)
        {
            this.writer.WriteStartElement(ColumnCollection.b("", key), this.namespaceMap[ColumnCollection.b("", key)]);
            this.WriteCharacterFormat(sdt.BreakCharacterFormat);
            this.writer.WriteEndElement();
        }
        this.WriteBody(sdt.SDTContent);
        this.writer.WriteEndElement();
        if (sdt.SDTProperties.SDTType != SdtType.None && sdt.SDTProperties.SDTType != SdtType.RichText)
        {
            BookmarkEnd bookmarkEnd = sdt.GetBookmarkEnd() as BookmarkEnd;
            if (bookmarkEnd != null)
                this.WriteBookmarkEnd(bookmarkEnd);
        }
        this.inBookmark = false;
    }

    /// <summary>
    /// The character format comes first. Optional children then follow for a non-zero Id, a
    /// non-empty Alias or Tag, the placeholder and bibliography flags, and non-default lock
    /// settings. WriteSdtProperties runs next, and the method ends with WriteSdtControl for typed
    /// tags. Each absent option is skipped rather than written empty.
    /// </summary>
    private void WriteSdtProperties2(SDTProperties properties)
    {
        const int key = 19;
        this.writer.WriteStartElement(ColumnCollection.b("", key), this.namespaceMap[ColumnCollection.b("", key)]);
        this.WriteCharacterFormat(properties.CharacterFormat);
        if (properties.Id != 0m)
        {
            this.writer.WriteStartElement(ColumnCollection.b("", key), this.namespaceMap[ColumnCollection.b("", key)]);
            // The decimal Id is formatted with the current culture, which only matters for values
            // that carry a fractional scale.
            this.writer.WriteAttributeString(ColumnCollection.b("", key), ColumnCollection.b("", key), this.namespaceMap[ColumnCollection.b("", key)], properties.Id.ToString());
            this.writer.WriteEndElement();
        }
        if (properties.Alias != null && properties.Alias != string.Empty)
        {
            this.writer.WriteStartElement(ColumnCollection.b("", key), this.namespaceMap[ColumnCollection.b("", key)]);
            this.writer.WriteAttributeString(ColumnCollection.b("", key), ColumnCollection.b("", key), this.namespaceMap[ColumnCollection.b("", key)], properties.Alias);
            this.writer.WriteEndElement();
        }
        if (!string.IsNullOrEmpty(properties.Tag))
        {
            this.writer.WriteStartElement(ColumnCollection.b("", key), this.namespaceMap[ColumnCollection.b("", key)]);
            this.writer.WriteAttributeString(ColumnCollection.b("", key), ColumnCollection.b("", key), this.namespaceMap[ColumnCollection.b("", key)], properties.Tag);
            this.writer.WriteEndElement();
        }
        if (properties.IsShowingPlaceHolder)
        {
            this.writer.WriteStartElement(ColumnCollection.b("", key), this.namespaceMap[ColumnCollection.b("", key)]);
            this.writer.WriteEndElement();
        }
        if (properties.Bibliograph)
        {
            this.writer.WriteStartElement(ColumnCollection.b("", key), this.namespaceMap[ColumnCollection.b("", key)]);
            this.writer.WriteEndElement();
        }
        if (properties.LockSettings != default(LockSettingsType))
            this.WriteLockSettings(properties.LockSettings);
        this.WriteSdtProperties(properties);
        // Only SdtType.None skips the control child; RichText still gets one, unlike the bookmark
        // handling in WriteSdt.
        if (properties.SDTType != SdtType.None)
            this.WriteSdtControl(properties);
        this.writer.WriteEndElement();
    }

    /// <summary>
    /// Writes up to three optional children: building block type and category, each only when
    /// non-empty and carried in a namespaced attribute, then an empty marker when IsUnique is set.
    /// With nothing set it writes nothing, so any enclosing element belongs to the caller.
    /// </summary>
    private void WriteSdtDocPart(SdtDocPart docPart)
    {
        const int key = 2;
        if (!string.IsNullOrEmpty(docPart.BuildingBlockType))
        {
            this.writer.WriteStartElement(ColumnCollection.b("", key), this.namespaceMap[ColumnCollection.b("", key)]);
            this.writer.WriteAttributeString(ColumnCollection.b("", key), this.namespaceMap[ColumnCollection.b("", key)], docPart.BuildingBlockType);
            this.writer.WriteEndElement();
        }
        if (!string.IsNullOrEmpty(docPart.BuildingBlockCategory))
        {
            this.writer.WriteStartElement(ColumnCollection.b("", key), this.namespaceMap[ColumnCollection.b("", key)]);
            this.writer.WriteAttributeString(ColumnCollection.b("", key), this.namespaceMap[ColumnCollection.b("", key)], docPart.BuildingBlockCategory);
            this.writer.WriteEndElement();
        }
        if (docPart.IsUnique)
        {
            this.writer.WriteStartElement(ColumnCollection.b("", key), this.namespaceMap[ColumnCollection.b("", key)]);
            this.writer.WriteEndElement();
        }
    }
}
