internal partial class spr᪼ : RendererBase, System.IDisposable
{
    /// <summary>
    /// Resolves the range's own CharacterFormat to a font and returns its metrics. When byr() is
    /// true it takes the ᜀ path, which yields a __ndf9c5f253ebabc29df565b46 font measured by ᜇ;
    /// otherwise ᜁ yields a System.Drawing.Font measured by ᜉ. The bounds rectangle starts as all
    /// zeros and is passed by ref only to satisfy the helpers' signatures; whatever they write into
    /// it is dropped. A null A_0 throws at the CharacterFormat access.
    /// </summary>
    internal FontMetrics ᜀ(WelriTec.Fields.TextRange A_0, bool A_1)
    {

        System.Drawing.RectangleF bounds;
        bounds = new System.Drawing.RectangleF();

        if (byr())
        {

            __ndf9c5f253ebabc29df565b46 pdfFont;

            pdfFont = ᜀ(A_0, A_0.CharacterFormat, ref bounds, A_1);
            return ᜇ(pdfFont);
        }

        System.Drawing.Font font = ᜁ(A_0, A_0.CharacterFormat, ref bounds, A_1);
        return ᜉ(font);

    }

    /// <summary>
    /// Same lookup with the flag fixed to false.
    /// </summary>
    internal FontMetrics ᜆ(WelriTec.Fields.TextRange A_0)
    {

        return ᜀ(A_0, false);

    }

    /// <summary>
    /// Without byr() the symbol's CharacterFormat.Font is measured directly, while the shape and
    /// paragraph overloads below first convert their format through ᜃ.
    /// </summary>
    internal FontMetrics ᜁ(WelriTec.Fields.Symbol A_0)
    {
        if (byr())
        {

            return ᜇ(ᜂ(A_0.CharacterFormat));
        }
        else
        {

            return ᜉ(A_0.CharacterFormat.Font);
        }

    }

    internal FontMetrics ᜁ(global::ShapeObject A_0)
    {
        if (byr())
        {

            return ᜇ(ᜂ(A_0.CharacterFormat));
        }
        else
        {

            return ᜉ(ᜃ(A_0.CharacterFormat));
        }

    }

    /// <summary>
    /// Measures the paragraph by its BreakCharacterFormat, so the result follows the formatting of
    /// the paragraph mark rather than any run inside it.
    /// </summary>
    internal FontMetrics ᜁ(WelriTec.Documents.Paragraph A_0)
    {
        if (byr())
        {

            return ᜇ(ᜂ(A_0.BreakCharacterFormat));
        }
        else
        {

            return ᜉ(ᜃ(A_0.BreakCharacterFormat));
        }

    }

    /// <summary>
    /// Memoized per Font: a hit in ᜆ() is returned as stored, so later changes to how metrics are
    /// built do not affect fonts already cached. On a miss the values are read from a new ew built
    /// from the font's name, size and style, and the entry is added once the struct is filled.
    /// Because the Font is the key, two Font objects count as the same entry only when Font
    /// equality says so.
    /// </summary>
    internal FontMetrics ᜉ(System.Drawing.Font A_0)
    {
        FontMetrics metrics;
        ew fontInfo;
        FontFamilyMetrics familyMetrics;

        if (ᜆ().ContainsKey(A_0))
        {

            return ᜆ()[A_0];
        }

        metrics = default(FontMetrics);
        fontInfo = new ew(A_0.Name, A_0.Size, A_0.Style);

        // Family-level values are stored once per FontFamily; a second font of the same family,
        // say Arial 10 after Arial 12, leaves the first entry untouched.
        if (!ᜇ().ContainsKey(A_0.FontFamily))
        {

            familyMetrics = default(FontFamilyMetrics);
            familyMetrics.ᜁ(fontInfo.ᜄ());
            familyMetrics.ᜀ(fontInfo.ᜐ().ᜄ().ᜀ());
            ᜇ().Add(A_0.FontFamily, familyMetrics);
        }

        metrics.ᜆ(fontInfo.ᜈ());
        metrics.ᜁ(fontInfo.ᜉ());
        metrics.ᜄ(fontInfo.ᜃ());
        // Stores the requested point size as given, not a size read back from ew.
        metrics.ᜀ((double)A_0.Size);

        metrics.ᜀ(fontInfo.ᜄ());
        metrics.ᜇ(fontInfo.ᜍ());

        // Reached only after the ContainsKey miss above, so Add cannot meet a duplicate key.
        ᜆ().Add(A_0, metrics);

        return metrics;
    }

    /// <summary>
    /// Thin float view of one field of the cached metrics; the first call for a font fills the
    /// cache through ᜉ.
    /// </summary>
    internal float ᜇ(System.Drawing.Font A_0)
    {

        return (float)(ᜉ(A_0).ᜎ());
    }

    internal float ᜈ(System.Drawing.Font A_0)
    {

        return (float)(ᜉ(A_0).ᜂ());
    }

    /// <summary>
    /// Returns family-level metrics for a System.Drawing.Font; a null font yields the default
    /// struct and touches no cache. On a miss it stores the family entry and, if the font has no
    /// per-font entry yet, fills that too with the same values ᜉ would build, so a later ᜉ call for
    /// this font hits the cache.
    /// </summary>
    private FontFamilyMetrics ᜂ(System.Drawing.Font A_0)
    {

        FontFamilyMetrics familyMetrics;
        familyMetrics = default(FontFamilyMetrics);

        if (A_0 != null)
        {

            if (ᜇ().ContainsKey(A_0.FontFamily))
            {

                return (ᜇ()[A_0.FontFamily]);
            }

            ew fontInfo;
            fontInfo = new ew(A_0.Name, A_0.Size, A_0.Style);

            familyMetrics.ᜁ(fontInfo.ᜐ().ᜄ().ᜃ());
            familyMetrics.ᜀ(fontInfo.ᜐ().ᜄ().ᜀ());
            ᜇ().Add(A_0.FontFamily, familyMetrics);

            if (!ᜆ().ContainsKey(A_0))
            {
                FontMetrics metrics;
                metrics = default(FontMetrics);
                metrics.ᜆ(fontInfo.ᜈ());
                metrics.ᜁ(fontInfo.ᜉ());
                metrics.ᜄ(fontInfo.ᜃ());
                metrics.ᜀ((double)A_0.Size);
                metrics.ᜀ(fontInfo.ᜄ());
                metrics.ᜇ(fontInfo.ᜍ());
                ᜆ().Add(A_0, metrics);
            }
        }
        // On a miss this is the freshly stored struct; for a null font it is still the default
        // value.
        return familyMetrics;
    }

    /// <summary>
    /// Float accessors over the cached metrics of a __ndf9c5f253ebabc29df565b46 font; each call
    /// goes through ᜇ and so fills its cache on first use.
    /// </summary>
    private float ᜂ(__ndf9c5f253ebabc29df565b46 A_0)
    {

        return (float)(ᜇ(A_0).ᜇ());
    }

    private float ᜁ(__ndf9c5f253ebabc29df565b46 A_0)
    {

        return (float)(ᜇ(A_0).ᜈ());
    }

    internal float ᜅ(__ndf9c5f253ebabc29df565b46 A_0)
    {

        return (float)(ᜇ(A_0).ᜎ());
    }

    /// <summary>
    /// Same memo pattern as ᜉ, but kept in the separate ᜄ() map and read straight from the font
    /// object's own accessors with no ew wrapper. A font measured on both paths gets two
    /// independent entries.
    /// </summary>
    internal FontMetrics ᜇ(__ndf9c5f253ebabc29df565b46 A_0)
    {

        FontMetrics metrics;

        if (ᜄ().ContainsKey(A_0))
        {

            return ᜄ()[A_0];
        }
        else
        {
            metrics = default(FontMetrics);
            metrics.ᜆ(A_0.ᜃ());
            metrics.ᜁ(A_0.__n01485efd6a05ab365aec7ee8());
            metrics.ᜄ(A_0.ᜏ());
            metrics.ᜀ((double)A_0.ᜑ());
            metrics.ᜀ(A_0.ᜊ().__n7e6de8310002e8a3b1672ab1());
            metrics.ᜇ(A_0.ᜋ());
            ᜄ().Add(A_0, metrics);
            return metrics;
        }

    }

    internal float ᜆ(__ndf9c5f253ebabc29df565b46 A_0)
    {

        return (float)(ᜇ(A_0).ᜂ());
    }

    /// <summary>
    /// Builds a fresh StringFormat per call from a copy of GenericTypographic, so the shared
    /// typographic instance is never modified. MeasureTrailingSpaces makes measured widths include
    /// trailing spaces, which GenericTypographic leaves out, and NoClip lets glyphs draw past the
    /// layout rectangle. A null format or one without Bidi stays left-to-right.
    /// </summary>
    private System.Drawing.StringFormat ᜁ(WelriTec.Formatting.CharacterFormat A_0)
    {

        System.Drawing.StringFormat format;
        format = new System.Drawing.StringFormat(System.Drawing.StringFormat.GenericTypographic);
        format.FormatFlags = format.FormatFlags | System.Drawing.StringFormatFlags.MeasureTrailingSpaces;
        format.FormatFlags = format.FormatFlags | System.Drawing.StringFormatFlags.NoClip;
        format.Trimming = System.Drawing.StringTrimming.Word;
        if (A_0 != null)
        {
            if (A_0.Bidi)
            {
                format.FormatFlags = format.FormatFlags | System.Drawing.StringFormatFlags.DirectionRightToLeft;
            }
        }
        return format;
    }
    private System.Drawing.StringFormat ᜀ()
    {

        return ᜁ((WelriTec.Formatting.CharacterFormat)null);
    }

    /// <summary>
    /// A new brush per call; the caller owns it and must dispose it.
    /// </summary>
    private System.Drawing.SolidBrush ᜀ(System.Drawing.Color A_0)
    {
        return new System.Drawing.SolidBrush(A_0);
    }

    /// <summary>
    /// Resolves the text color. When ᜄ(cao) is true, the color comes from the character format of
    /// can's paragraph style, or black if there is none; otherwise it is A_0.TextColor. An empty
    /// color, or in the second branch an alpha of zero, marks the color as automatic, and only then
    /// do the background rules below apply.
    /// </summary>
    private System.Drawing.Color ᜀ(WelriTec.Formatting.CharacterFormat A_0)
    {

        System.Drawing.Color color;
        color = System.Drawing.Color.Black;
        bool useDefault;
        useDefault = false;

        int id;
        id = 11;

        if (ᜄ(cao))
        {
            if (can != null && can.ParaStyle != null)
            {
                color = can.ParaStyle.CharacterFormat.TextColor;
            }
            else
            {
                color = System.Drawing.Color.Black;
            }
            useDefault = color == System.Drawing.Color.Empty;
        }
        else
        {
            System.Drawing.Color textColor;
            textColor = A_0.TextColor;
            if (textColor.IsEmpty || textColor.A <= 0)
            {
                useDefault = true;
            }
            else
            {
                color = A_0.TextColor;
            }
        }

        // Explicit colors are returned as they are, and an automatic color without a range or
        // owner paragraph stays black.
        if (!useDefault || cao == null || cao.OwnerParagraph == null)
        {
            return color;
        }

        // The automatic color starts black and is switched to opaque white by each background test
        // below that passes ᜦ.ᜀ. No later step turns it back to black, so one passing test is
        // enough.
        color = System.Drawing.Color.Black;
        if (cao.OwnerParagraph.IsInCell)
        {
            // IsInCell is taken to mean the owner text body is a TableCell; its CellFormat
            // supplies the shading checked next.
            WelriTec.Formatting.CellFormat cellFormat = (cao.OwnerParagraph.OwnerTextBody as WelriTec.TableCell).CellFormat;
            System.Drawing.Color cellBackColor;
            cellBackColor = cellFormat.BackColor;
            if (!cellBackColor.IsEmpty)
            {
                if (ᜦ.ᜀ(cellFormat.BackColor))
                {
                    color = System.Drawing.Color.FromArgb(255, 255, 255, 255);
                }
            }

            // A textured cell is tested on its fore color, except when the texture's name contains
            // the string from BookmarkStart.b with id. In every other case, a cell with no back
            // color falls back to the fill color of an enclosing sprḩ found three Owner levels up.
            if (cellFormat.TextureStyle != WelriTec.TextureStyle.TextureNone
                && !cellFormat.TextureStyle.ToString().Contains(WelriTec.BookmarkStart.b("", id))
                && !cellFormat.ForeColor.IsEmpty
                && ᜦ.ᜀ(cellFormat.ForeColor))
            {
                color = System.Drawing.Color.FromArgb(255, 255, 255, 255);
            }
            else
            {
                System.Drawing.Color backColor;
                backColor = cellFormat.BackColor;
                if (backColor.IsEmpty)
                {
                    if (cao.OwnerParagraph.Owner.Owner.Owner is sprḩ)
                    {
                        sprḩ textBoxOwner = cao.OwnerParagraph.Owner.Owner.Owner as sprḩ;
                        if (ᜦ.ᜀ(textBoxOwner.TextBox.Format.FillColor))
                        {
                            color = System.Drawing.Color.FromArgb(255, 255, 255, 255);
                        }
                    }
                }
            }
        }

        // The paragraph's own back color is tested last, both inside and outside cells.
        System.Drawing.Color paragraphBackColor;
        paragraphBackColor = cao.OwnerParagraph.Format.BackColor;
        if (!paragraphBackColor.IsEmpty)
        {
            if (ᜦ.ᜀ(cao.OwnerParagraph.Format.BackColor))
            {
                color = System.Drawing.Color.FromArgb(255, 255, 255, 255);
            }
        }
        return color;
    }

    /// <summary>
    /// Replaces the font A_2 in place when the requested name A_1 differs from the name A_2 ended
    /// up with and the document's FontSubstitutionTable has an entry for A_1. The new font keeps
    /// A_2's size and style and is built by ᜃ. Without a document, or with matching names, A_2 is
    /// left unchanged.
    /// </summary>
    private void ᜀ(WelriTec.Formatting.CharacterFormat A_0, string A_1, ref System.Drawing.Font A_2)
    {
        if (A_0.Document != null)
        {
            if (A_1 != A_2.Name)
            {
                if (A_0.Document.FontSubstitutionTable.ContainsKey(A_1))
                {
                    A_2 = ᜃ(A_0.Document.FontSubstitutionTable[A_1], A_2.Size, A_2.Style, A_0);
                }
            }
        }
    }

    /// <summary>
    /// Returns true when the range's paragraph begins with a TableOfContent, or with a hyperlink
    /// field whose bookmark name starts with the prefix from BookmarkStart.b. In a paragraph marked
    /// IsTOCPara it also returns true when such an item comes anywhere before the range. A null
    /// range or owner paragraph gives false.
    /// </summary>
    internal bool ᜄ(WelriTec.Fields.TextRange A_0)
    {

        if (A_0 != null && A_0.OwnerParagraph != null)
        {

            if (A_0.OwnerParagraph.ChildObjects.FirstItem != null)
            {

                if (A_0.OwnerParagraph.ChildObjects.FirstItem is WelriTec.Fields.TableOfContent)
                {

                    return true;
                }
                else if (A_0.OwnerParagraph.ChildObjects.FirstItem is WelriTec.Fields.Field)
                {
                    if ((A_0.OwnerParagraph.ChildObjects.FirstItem as WelriTec.Fields.Field).Type == WelriTec.FieldType.FieldHyperlink)
                    {
                        if (new WelriTec.Hyperlink(A_0.OwnerParagraph.ChildObjects.FirstItem as WelriTec.Fields.Field).BookmarkName != null)
                        {

                            if (new WelriTec.Hyperlink(A_0.OwnerParagraph.ChildObjects.FirstItem as WelriTec.Fields.Field).BookmarkName.StartsWith(WelriTec.BookmarkStart.b("", 5)))
                            {

                                return true;
                            }
                        }
                    }
                }
            }
        }

        if (A_0 != null)
        {
            if (A_0.OwnerParagraph != null)
            {
                if (A_0.OwnerParagraph.IsTOCPara)
                {

                    WelriTec.Documents.Paragraph child;
                    child = A_0.OwnerParagraph;
                    int ownerParaIndex;
                    // A range missing from its paragraph's children gives -1, so the loop never
                    // runs; only items before the range are examined.
                    ownerParaIndex = child.ChildObjects.IndexOf(A_0);
                    int i;
                    i = 0;
                    while (i < ownerParaIndex)
                    {

                        if (child.ChildObjects[i] is WelriTec.Fields.TableOfContent)
                        {

                            return true;
                        }
                        else if (child.ChildObjects[i] is WelriTec.Fields.Field)
                        {

                            if ((child.ChildObjects[i] as WelriTec.Fields.Field).Type == WelriTec.FieldType.FieldHyperlink)
                            {

                                if (new WelriTec.Hyperlink(child.ChildObjects[i] as WelriTec.Fields.Field).BookmarkName != null)
                                {

                                    if (new WelriTec.Hyperlink(child.ChildObjects[i] as WelriTec.Fields.Field).BookmarkName.StartsWith(WelriTec.BookmarkStart.b("", 5)))
                                    {

                                        return true;
                                    }
                                }
                            }
                        }
                        i++;
                    }
                }
            }
        }


        return false;
    }

    /// <summary>
    /// Adjusts the draw rectangle for sub/superscript and returns the point size to use.
    /// Superscript lifts Y by a tenth of ᜇ for the range. Subscript lowers it by Font.Height minus
    /// Font.Height/1.5: a height of 18 moves it down 6. Both shrink the size by 1.5, so 12pt
    /// becomes 8pt; normal text returns the size with the rectangle unchanged.
    /// </summary>
    internal float ᜀ(WelriTec.Fields.TextRange A_0, WelriTec.Formatting.CharacterFormat A_1, ref System.Drawing.RectangleF A_2)
    {

        float size;
        size = A_1.Font.SizeInPoints;
        float top;
        top = A_2.Top;
        switch (A_1.SubSuperScript)
        {

            case WelriTec.Documents.SubSuperScript.SuperScript:
                A_2.Y = (float)(top - (ᜇ(A_0)) * 0.1f);
                size /= 1.5f;
                break;
            case WelriTec.Documents.SubSuperScript.SubScript:
                int height;
                height = A_1.Font.Height;
                A_2.Y = (float)(top + (height - (height / 1.5f)));
                size /= 1.5f;
                break;
        }

        return size;
    }

    internal float ᜀ(WelriTec.Documents.SubSuperScript A_0, System.Drawing.Font A_1, ref System.Drawing.RectangleF A_2)
    {

        return ᜀ(A_0, A_1, ref A_2, false);
    }

    /// <summary>
    /// When A_3 is true the size is kept and only Y moves. Superscript raises Y by the full font's
    /// ᜇ value minus that of the reduced font. Subscript lowers Y by the reduced font's ᜈ metric.
    /// The temporary font is disposed after measuring, but its metrics stay in the ᜉ cache under
    /// that Font.
    /// </summary>
    internal float ᜀ(WelriTec.Documents.SubSuperScript A_0, System.Drawing.Font A_1, ref System.Drawing.RectangleF A_2, bool A_3)
    {

        float size;
        size = A_1.SizeInPoints;
        float top;
        top = A_2.Top;
        switch (A_0)
        {

            case WelriTec.Documents.SubSuperScript.SuperScript:
                float fullAscent;
                fullAscent = ᜇ(A_1);
                if (!A_3)
                {
                    size /= 1.5f;
                }
                using (System.Drawing.Font smallFont = new System.Drawing.Font(A_1.Name, size, A_1.Style))
                {
                    float smallAscent;
                    smallAscent = ᜇ(smallFont);
                    A_2.Y = (float)(top - (fullAscent - smallAscent));
                }
                break;
            case WelriTec.Documents.SubSuperScript.SubScript:
                if (!A_3)
                {
                    size /= 1.5f;
                }
                using (System.Drawing.Font smallFont = new System.Drawing.Font(A_1.Name, size, A_1.Style))
                {
                    FontMetrics metrics;
                    metrics = ᜉ(smallFont);
                    A_2.Y = (float)(top + (metrics.ᜈ()));
                }
                break;
        }
        return size;
    }

    internal float ᜀ(WelriTec.Documents.SubSuperScript A_0, __ndf9c5f253ebabc29df565b46 A_1, ref System.Drawing.RectangleF A_2)
    {

        return ᜀ(A_0, A_1, ref A_2, false);
    }

    /// <summary>
    /// Same placement rules as the System.Drawing overload, applied to a
    /// __ndf9c5f253ebabc29df565b46 font. The reduced-size font is built by ᜀ from A_1's ᜀ() and ᜂ()
    /// values, and measurements come from the ᜇ cache.
    /// </summary>
    internal float ᜀ(WelriTec.Documents.SubSuperScript A_0, __ndf9c5f253ebabc29df565b46 A_1, ref System.Drawing.RectangleF A_2, bool A_3)
    {
        float size;
        size = A_1.ᜑ();
        float top;
        top = A_2.Top;
        switch (A_0)
        {

            case WelriTec.Documents.SubSuperScript.SuperScript:
                float fullAscent;
                fullAscent = ᜅ(A_1);
                if (!A_3)
                {
                    size /= 1.5f;
                }
                __ndf9c5f253ebabc29df565b46 smallFont;
                smallFont = ᜀ(A_1.ᜀ(), size, A_1.ᜂ());
                float smallAscent;
                smallAscent = ᜅ(smallFont);
                A_2.Y = (float)(top - (fullAscent - smallAscent));
                break;
            case WelriTec.Documents.SubSuperScript.SubScript:
                if (!A_3)
                {
                    size /= 1.5f;
                }
                __ndf9c5f253ebabc29df565b46 subFont;
                subFont = ᜀ(A_1.ᜀ(), size, A_1.ᜂ());
                FontMetrics metrics;
                metrics = ᜇ(subFont);
                A_2.Y = (float)(top + (metrics.ᜈ()));
                break;
        }
        return size;
    }
}
