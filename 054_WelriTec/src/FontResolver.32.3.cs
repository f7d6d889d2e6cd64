internal partial class FontResolver : PageLayouter, System.IDisposable {
    /// <summary>
    /// Resolves a font name that may carry a "-bolditalic" or "-italicbold" marker. When a marker
    /// is found, the text before it becomes the family name and a style flag is OR-ed into A_2. The
    /// full original string is kept as LookupFont's second name. Otherwise the name goes through
    /// ResolveFont and then ApplySubstitution. For example, "Arial,-BoldItalic" lowercases to
    /// "arial,-bolditalic". The prefix "Arial," loses its trailing comma to give "Arial", and
    /// LookupFont("Arial", "Arial,-BoldItalic", ...) runs with Bold added.
    /// </summary>
    private FontHandle ResolveStyledFont(string A_0, float A_1, System.Drawing.FontStyle A_2, WelriTec.Formatting.CharacterFormat A_3) {
        string d = A_0.ToLower();
        if (d == "") {
            return ResolveFont("-bolditalic", A_1, A_2, A_3);
        }
        if (d == "") {
            return ResolveFont("-bolditalic", A_1, A_2, A_3);
        }
        if (d.Contains("-bolditalic")) {
            A_2 |= System.Drawing.FontStyle.Bold;
            // The marker is searched for in the lowercased copy so it matches in any casing, but
            // the prefix is cut from A_0 so the family name keeps its own casing.
            string f = A_0.Substring(0, d.IndexOf("-bolditalic")).Trim();
            // At most one trailing and one leading punctuation character, such as the comma or
            // hyphen between the family and the marker, is removed. The length check keeps an
            // empty prefix from being indexed.
            if (f.Length > 0) {
                if (char.IsPunctuation(f[f.Length - 1])) {
                    f = f.Substring(0, f.Length - 1);
                }
            }
            // Length is checked again because removing the trailing character can leave nothing,
            // as with a prefix of just ",".
            if (f.Length > 0) {
                if (char.IsPunctuation(f[0])) {
                    f = f.Substring(1, f.Length - 1);
                }
            }
            // The marker branches return here without ApplySubstitution, so the document's
            // substitution table is consulted only for names that reach the code below.
            return LookupFont(f, A_0, A_1, A_2);
        }
        if (d.Contains("-italicbold")) {
            A_2 |= System.Drawing.FontStyle.Italic;
            string e = A_0.Substring(0, d.IndexOf("-italicbold")).Trim();
            if (e.Length > 0) {
                if (char.IsPunctuation(e[e.Length - 1])) {
                    e = e.Substring(0, e.Length - 1);
                }
            }
            if (e.Length > 0) {
                if (char.IsPunctuation(e[0])) {
                    e = e.Substring(1, e.Length - 1);
                }
            }
            return LookupFont(e, A_0, A_1, A_2);
        }
        FontHandle v;
        if (!string.IsNullOrEmpty(A_0)) {
            v = ResolveFont(A_0, A_1, A_2, A_3);
        }
        else {
            v = ResolveFont("", A_1, A_2, A_3);
        }
        // Substitution runs after the first resolve because it compares the requested name with
        // the name of the font that was actually built.
        ApplySubstitution(A_3, A_0, ref v);
        return v;
    }
    /// <summary>
    /// Replaces the handle when the document's FontSubstitutionTable has an entry for the requested
    /// name and the built font's name differs from it, for instance when another family was used
    /// instead. The comparison is case-sensitive. The replacement keeps the first handle's size and
    /// style. Nothing changes when the format has no Document or the name is not in the table.
    /// </summary>
    private void ApplySubstitution(WelriTec.Formatting.CharacterFormat A_0, string A_1, ref FontHandle A_2) {
        if (A_0.Document != null) {
            if (A_0.Document.FontSubstitutionTable.ContainsKey(A_1)) {
                if (A_1 != A_2.GetName()) {
                    A_2 = ResolveFont(A_0.Document.FontSubstitutionTable[A_1], A_2.GetSize(), A_2.GetStyle(), A_0);
                }
            }
        }
    }
    /// <summary>
    /// The same string is passed as both names, so LookupFont's retry with a second name never runs
    /// from here, and A_3 plays no part in the lookup.
    /// </summary>
    private FontHandle ResolveFont(string A_0, float A_1, System.Drawing.FontStyle A_2, WelriTec.Formatting.CharacterFormat A_3) {
        return LookupFont(A_0, A_0, A_1, A_2);
    }
    /// <summary>
    /// Looks up a cached handle by the key of the requested name, size and style. On a miss it
    /// builds a handle, and if the built name does not match the request it retries with A_1 when
    /// A_1 differs. If the name still does not match and private fonts are configured, the matching
    /// descriptor's Load is called. The handle is then cached under the key of the name it really
    /// carries, and an existing entry is never overwritten.
    /// </summary>
    private FontHandle LookupFont(string A_0, string A_1, float A_2, System.Drawing.FontStyle A_3) {
        string v = BuildFontKey(A_0, A_2, A_3);
        if (GetFontCache().ContainsKey(v)) {
            return GetFontCache()[v];
        }
        FontHandle f = CreateFontHandle(A_0, A_2, A_3);
        string lowercaseName = A_0.ToLower();
        // The match is case-insensitive, so a request for "arial" accepts a built font named
        // "Arial". An empty built name always counts as a mismatch.
        if (f.GetName().ToLower() == "" || !f.GetName().ToLower().Equals(lowercaseName)) {
            if (!string.IsNullOrEmpty(A_1) && !A_0.Equals(A_1)) {
                f = CreateFontHandle(A_1, A_2, A_3);
                lowercaseName = A_1.ToLower();
            }
        }
        if (f.GetName().ToLower() == "" || !f.GetName().ToLower().Equals(lowercaseName)) {
            if (PdfParameters() != null) {
                if (PdfParameters().PrivateFontList.Count > 0) {
                    // The private font list is keyed by lowercase names, and the fallback name A_1
                    // is preferred when it is present.
                    string name = !string.IsNullOrEmpty(A_1) ? A_1 : A_0;
                    // The styled key (name plus style suffix) is tried first, and the plain
                    // lowercase name only when the styled key is absent.
                    string p = name.ToLower() + GetStyleSuffix(A_3);
                    if (PdfParameters().PrivateFontList.ContainsKey(p)) {
                        FontDescriptor d = PdfParameters().PrivateFontList[p];
                        d.Load();
                    }
                    else if (PdfParameters().PrivateFontList.ContainsKey(name.ToLower())) {
                        FontDescriptor d = PdfParameters().PrivateFontList[name.ToLower()];
                        d.Load();
                    }
                }
            }
        }
        // The key uses the built font's actual name, which may differ from the requested one after
        // a fallback.
        v = BuildFontKey(f.GetName(), A_2, A_3);
        if (!GetFontCache().ContainsKey(v)) {
            GetFontCache().Add(v, f);
        }
        return f;
    }
    private FontHandle CreateFontHandle(string A_0, float A_1, System.Drawing.FontStyle A_2) {
        return new FontBuilder(A_0, A_1, A_2).Build();
    }
    /// <summary>
    /// The Font's own name is used for both names, so no retry with a second name takes place.
    /// </summary>
    private FontHandle ResolveFromFont(System.Drawing.Font A_0) {
        return LookupFont(A_0.Name, A_0.Name, A_0.Size, A_0.Style);
    }
    /// <summary>
    /// Returns FontName by default, FontNameFarEast for the EastAsia hint and FontNameBidi for
    /// ComplexScript. A null format yields an empty string.
    /// </summary>
    private string GetFontName(WelriTec.Formatting.CharacterFormat A_0, WelriTec.Documents.FontTypeHint A_1) {
        string v;
        if (A_0 != null) {
            v = A_0.FontName;
            switch (A_1) {
                case WelriTec.Documents.FontTypeHint.EastAsia:
                    v = A_0.FontNameFarEast;
                    break;
                case WelriTec.Documents.FontTypeHint.ComplexScript:
                    v = A_0.FontNameBidi;
                    break;
            }
        }
        else {
            v = "";
        }
        return v;
    }
    /// <summary>
    /// Uses the same hint selection as GetFontName, but reads the names from a RunProperties
    /// through its getters.
    /// </summary>
    private string GetFontNameFromSet(RunProperties A_0, WelriTec.Documents.FontTypeHint A_1) {
        string v;
        if (A_0 != null) {
            v = A_0.GetFontName();
            switch (A_1) {
                case WelriTec.Documents.FontTypeHint.EastAsia:
                    v = A_0.GetFarEastFontName();
                    break;
                case WelriTec.Documents.FontTypeHint.ComplexScript:
                    v = A_0.GetBidiFontName();
                    break;
            }
        }
        else {
            v = A_0.DefaultFontName;
        }
        return v;
    }
    /// <summary>
    /// Center maps to Center and Right to Far. Every other alignment, including Left and justified
    /// values, stays Near.
    /// </summary>
    private System.Drawing.StringAlignment GetStringAlignment(WelriTec.Formatting.ParagraphFormat A_0) {
        System.Drawing.StringAlignment dr = System.Drawing.StringAlignment.Near;
        if (A_0.HorizontalAlignment == WelriTec.Documents.HorizontalAlignment.Center) {
            dr = System.Drawing.StringAlignment.Center;
        }
        else if (A_0.HorizontalAlignment == WelriTec.Documents.HorizontalAlignment.Right) {
            dr = System.Drawing.StringAlignment.Far;
        }
        return dr;
    }
    /// <summary>
    /// Black is used when the border colour is empty or its ARGB value is zero (transparent black),
    /// so such borders still draw visibly. The width comes from LineWidth.
    /// </summary>
    private System.Drawing.Pen CreateBorderPen(WelriTec.Formatting.Border A_0) {
        System.Drawing.Color pl = System.Drawing.Color.Black;
        System.Drawing.Color eg = A_0.Color;
        if (!eg.IsEmpty) {
            if (A_0.Color.ToArgb() != 0) {
                pl = A_0.Color;
            }
        }
        System.Drawing.Pen ep = new System.Drawing.Pen(pl, A_0.LineWidth);
        WelriTec.Documents.BorderStyle ku = A_0.BorderType;
        switch (ku) {
            case WelriTec.Documents.BorderStyle.Double:
                // Double borders get a width of at least 1.5. The compound array draws two bands,
                // covering 0 to 0.3 and 0.7 to 1 of the pen width, with a gap between them.
                if (ep.Width < 1.5f) {
                    ep.Width = 1.5f;
                }
                ep.CompoundArray = new float[] { 0f, 0.3f, 0.7f, 1f };
                break;
            case WelriTec.Documents.BorderStyle.Dot:
                // GDI+ dash lengths are multiples of the pen width, so on a 2-unit pen {1, 2}
                // gives 2-unit dots with 4-unit gaps.
                ep.DashPattern = new float[] { 1f, 2f };
                break;
            case WelriTec.Documents.BorderStyle.DashLargeGap:
                ep.DashPattern = new float[] { 3f, 5f };
                break;
            case WelriTec.Documents.BorderStyle.DotDash:
                ep.DashPattern = new float[] { 4f, 3f, 1f, 3f };
                break;
            case WelriTec.Documents.BorderStyle.DotDotDash:
                ep.DashPattern = new float[] { 8f, 3f, 1f, 3f, 1f, 3f };
                break;
            case WelriTec.Documents.BorderStyle.Triple:
                ep.Width = 1.5f;
                ep.CompoundArray = new float[] { 0f, 0.1f, 0.9f, 1f };
                break;
            case WelriTec.Documents.BorderStyle.DashSmallGap:
                ep.DashPattern = new float[] { 3f, 3f };
                break;
            case WelriTec.Documents.BorderStyle.Outset:
                ep.Alignment = System.Drawing.Drawing2D.PenAlignment.Outset;
                break;
            case WelriTec.Documents.BorderStyle.Inset:
                ep.Alignment = System.Drawing.Drawing2D.PenAlignment.Inset;
                break;
        }
        // Square caps extend each end by half the width, so segments meeting at a corner overlap
        // instead of leaving a notch.
        ep.StartCap = System.Drawing.Drawing2D.LineCap.Square;
        ep.EndCap = System.Drawing.Drawing2D.LineCap.Square;
        return ep;
    }
    /// <summary>
    /// Computes the space left inside the table cell that holds A_0. The paragraph is found through
    /// an inline content control when one owns A_0, and the cell through a block content control
    /// when one owns the paragraph. It starts from the cell width minus the left and right padding
    /// plus margin. For a TextRange in a cell whose direction is not TopToBottom, it uses the cell
    /// height minus the top and bottom instead. Paragraph margins, offset and, when included,
    /// indent are then subtracted. Example: width 200, left 5+2, right 5+2, spacing 0 gives 186,
    /// and a paragraph offset of 10 leaves 176.
    /// </summary>
    internal float GetAvailableHeight(WelriTec.DocumentObject A_0) {
        WelriTec.Documents.Paragraph v;
        if (A_0.Owner is WelriTec.Documents.SDTInlineContent) {
            v = (A_0.Owner as WelriTec.Documents.SDTInlineContent).OwnerParagraph;
        }
        else {
            v = A_0.Owner as WelriTec.Documents.Paragraph;
        }
        WelriTec.TableCell cell;
        if (v.Owner is WelriTec.Documents.SDTContent) {
            cell = (v.Owner as WelriTec.Documents.SDTContent).GetOwnerCell();
        }
        else {
            cell = v.OwnerTextBody as WelriTec.TableCell;
        }
        CellLayout mw = ((LayoutItem2)cell).GetLayoutInfo() as CellLayout;
        float cellSpacing = 0f;
        // Zero or negative spacing is treated as no spacing, so it never enlarges the insets.
        if (cell.OwnerRow.OwnerTable.TableFormat.CellSpacingEx > 0f) {
            cellSpacing = cell.OwnerRow.OwnerTable.TableFormat.CellSpacingEx;
        }
        float v15 = mw.GetWidth();
        CellMetrics metrics = ((LayoutItem2)cell).GetLayoutInfo();
        float ka = (float)(metrics.GetPaddings().GetLeft() + metrics.GetMargins().GetLeft() - cellSpacing);
        float w = (float)(metrics.GetPaddings().GetRight() + metrics.GetMargins().GetRight() - cellSpacing);
        float a = (float)(metrics.GetPaddings().GetTop() + metrics.GetMargins().GetTop() - cellSpacing);
        float bottom = (float)(metrics.GetPaddings().GetBottom() + metrics.GetMargins().GetBottom() - cellSpacing);
        v15 = v15 - ka - w;
        if (cell.CellFormat.TextDirection != WelriTec.Documents.TextDirection.TopToBottom) {
            if (A_0 is WelriTec.Fields.TextRange) {
                v15 = (float)(((LayoutItem2)cell).GetLayoutInfo() as CellContext).GetHeight() - a - bottom;
            }
        }
        BaseDocumentFormatter formatter = ((LayoutItem2)v).GetLayoutInfo() as BaseDocumentFormatter;
        if (formatter.IncludesIndent()) {
            v15 -= (float)(formatter.GetMargins().GetLeft() + formatter.GetMargins().GetRight() + formatter.GetIndent() + formatter.GetOffset());
        }
        else {
            v15 -= (float)(formatter.GetMargins().GetLeft() + formatter.GetMargins().GetRight() + formatter.GetOffset());
        }
        return v15;
    }
    /// <summary>
    /// Returns A_0 itself when it fits within A_1 by A_2 or when UsePsCoversion is set. Otherwise
    /// the whole image is stretched into a new bitmap of exactly the bounds, without keeping the
    /// aspect ratio. Example: 500x50 into 400x100 becomes 400x100. The caller owns the new bitmap,
    /// and the source is left as it is.
    /// </summary>
    private System.Drawing.Image ResizeImage(System.Drawing.Image A_0, float A_1, float A_2) {
        if (A_0.Width <= A_1 && A_0.Height <= A_2) {
            return A_0;
        }
        if (UsePsCoversion()) {
            return A_0;
        }
        int a = A_0.Width, b = A_0.Height;
        // Bounds are truncated to whole pixels and raised to at least 1, because a Bitmap cannot
        // be zero or negative in size.
        int c = 0, d = 0, e = 0, p = 0, s = (int)A_1, Af = (int)A_2;
        if (s <= 0) {
            s = 1;
        }
        if (Af <= 0) {
            Af = 1;
        }
        System.Drawing.Bitmap C = new System.Drawing.Bitmap(s, Af, System.Drawing.Imaging.PixelFormat.Format24bppRgb);
        // The source resolution is copied so the new bitmap keeps the source's DPI.
        C.SetResolution(A_0.HorizontalResolution, A_0.VerticalResolution);
        using (System.Drawing.Graphics D = System.Drawing.Graphics.FromImage(C)) {
            // The 24bpp format has no alpha channel, so transparent source pixels end up white.
            D.Clear(System.Drawing.Color.White);
            D.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.HighQualityBicubic;
            D.DrawImage(A_0, new System.Drawing.Rectangle(e, p, s, Af),
            new System.Drawing.Rectangle(c, d, a, b), System.Drawing.GraphicsUnit.Pixel);
        }
        return C;
    }
}
