internal partial class sprᬶ : System.IDisposable {
    /// <summary>
    /// Builds a text box's shape attributes from its format in a fixed order. Positioning and
    /// sizing parts are gathered into one style string and written with a single nzz.ᜂ call. Wrap
    /// polygon, adjustment, fill, line and cell or overlap settings are then written as separate
    /// calls. Finally the work passes to ᜀ(A_0), unless NoLine ends the method early.
    /// </summary>
    private void ᜁ(WelriTec.Formatting.TextBoxFormat A_0) {
        // Every lookup through ColumnCollection.b in this method uses this same key, 6.
        int stringKey = 6;
        // An origin or alignment local left empty means its part is omitted later, because each is
        // appended only when its Length is nonzero.
        string horizontalOrigin = string.Empty;
        string verticalOrigin = string.Empty;
        string horizontalAlignment = string.Empty;
        string verticalAlignment = string.Empty;
        System.Text.StringBuilder style = new System.Text.StringBuilder();
        // A Column horizontal origin and a Paragraph vertical origin are skipped here, so they
        // never add a part to the style string.
        if (A_0.HorizontalOrigin != WelriTec.Documents.HorizontalOrigin.Column) {
            horizontalOrigin = ᜁ(A_0.HorizontalOrigin);
        }
        if (A_0.VerticalOrigin != WelriTec.Documents.VerticalOrigin.Paragraph) {
            verticalOrigin = ᜁ(A_0.VerticalOrigin);
        }
        if (A_0.HorizontalAlignment != WelriTec.ShapeHorizontalAlignment.None) {
            // Alignment text is the enum member name in lower case; for example, a member named
            // Center gives "center".
            horizontalAlignment = A_0.HorizontalAlignment.ToString().ToLower();
        }
        if (A_0.VerticalAlignment != WelriTec.ShapeVerticalAlignment.None) {
            verticalAlignment = A_0.VerticalAlignment.ToString().ToLower();
        }
        // Only wrapping styles other than Inline get this leading part.
        if (A_0.TextWrappingStyle != WelriTec.Documents.TextWrappingStyle.Inline) {
            style.Append(WelriTec.Collections.ColumnCollection.b("", stringKey));
        }
        style.Append(WelriTec.Collections.ColumnCollection.b("", stringKey));
        // Position and size values are formatted with the current culture's ToString. Each result
        // then has one looked-up string replaced by another before it is appended.
        style.Append(A_0.HorizontalPosition.ToString().Replace(WelriTec.Collections.ColumnCollection.b("", stringKey), WelriTec.Collections.ColumnCollection.b("", stringKey)));
        style.Append(WelriTec.Collections.ColumnCollection.b("", stringKey));
        style.Append(A_0.VerticalPosition.ToString().Replace(WelriTec.Collections.ColumnCollection.b("", stringKey), WelriTec.Collections.ColumnCollection.b("", stringKey)));
        style.Append(WelriTec.Collections.ColumnCollection.b("", stringKey));
        style.Append(A_0.Width.ToString().Replace(WelriTec.Collections.ColumnCollection.b("", stringKey), WelriTec.Collections.ColumnCollection.b("", stringKey)));
        style.Append(WelriTec.Collections.ColumnCollection.b("", stringKey));
        style.Append(A_0.Height.ToString().Replace(WelriTec.Collections.ColumnCollection.b("", stringKey), WelriTec.Collections.ColumnCollection.b("", stringKey)));
        style.Append(WelriTec.Collections.ColumnCollection.b("", stringKey));
        // A nonzero OrderIndex takes precedence and is wrapped between two looked-up strings.
        // IsBelowText adds its part only when OrderIndex is zero.
        if (A_0.OrderIndex != 0L) {
            style.Append(WelriTec.Collections.ColumnCollection.b("", stringKey) + A_0.OrderIndex.ToString() + WelriTec.Collections.ColumnCollection.b("", stringKey));
        } else if (A_0.IsBelowText) {
            style.Append(WelriTec.Collections.ColumnCollection.b("", stringKey));
        }
        // The origin and alignment parts computed at the top are appended here, in this order,
        // each after its own prefix.
        if (horizontalOrigin.Length != 0) {
            style.Append(WelriTec.Collections.ColumnCollection.b("", stringKey));
            style.Append(horizontalOrigin);
        }
        if (verticalOrigin.Length != 0) {
            style.Append(WelriTec.Collections.ColumnCollection.b("", stringKey));
            style.Append(verticalOrigin);
        }
        if (horizontalAlignment.Length != 0) {
            style.Append(WelriTec.Collections.ColumnCollection.b("", stringKey));
            style.Append(horizontalAlignment);
        }
        if (verticalAlignment.Length != 0) {
            style.Append(WelriTec.Collections.ColumnCollection.b("", stringKey));
            style.Append(verticalAlignment);
        }
        // Whether key 1986 is present in ShapePr decides if the percentage is written, not its
        // value. A LeftPercent of 2.5 is written as 25.
        if (A_0.ParentTextBox.ShapePr.HasKey(1986)) {
            style.Append(WelriTec.Collections.ColumnCollection.b("", stringKey));
            style.Append(A_0.LeftPercent * 10f);
        }
        if (A_0.ParentTextBox.ShapePr.HasKey(1987)) {
            style.Append(WelriTec.Collections.ColumnCollection.b("", stringKey));
            style.Append(A_0.TopPercent * 10f);
        }
        // A TextAnchor of None adds nothing; any other value goes through the vertical alignment
        // mapping below.
        if (A_0.TextAnchor != WelriTec.ShapeVerticalAlignment.None) {
            style.Append(WelriTec.Collections.ColumnCollection.b("", stringKey));
            style.Append(ᜁ(A_0.TextAnchor));
        }
        // Rotation is formatted with the invariant culture, unlike the position and size values
        // above, and is written only when nonzero.
        if (A_0.Rotation != 0f) {
            style.Append(WelriTec.Collections.ColumnCollection.b("", stringKey));
            style.Append(A_0.Rotation.ToString(System.Globalization.CultureInfo.InvariantCulture));
        }
        // The wrap mode part is appended unconditionally, so every style string carries it.
        style.Append(WelriTec.Collections.ColumnCollection.b("", stringKey));
        style.Append(ᜀ(A_0.TextBoxWrapMode));
        // Percentage widths are written only when strictly positive. For example, a WidthPercent
        // of 50 writes 500, then the lower-cased text for RelationWidth.
        if (A_0.WidthPercent > 0f) {
            style.Append(WelriTec.Collections.ColumnCollection.b("", stringKey));
            style.Append((A_0.WidthPercent * 10f).ToString().ToLower());
            style.Append(WelriTec.Collections.ColumnCollection.b("", stringKey));
            style.Append(ᜁ(A_0.RelationWidth).ToLower());
        }
        if (A_0.HeightPercent > 0f) {
            style.Append(WelriTec.Collections.ColumnCollection.b("", stringKey));
            style.Append((A_0.HeightPercent * 10f).ToString().ToLower());
            style.Append(WelriTec.Collections.ColumnCollection.b("", stringKey));
            style.Append(ᜁ(A_0.RelationHeight).ToLower());
        }
        // Stored extra style properties are appended verbatim, each after a prefix, in collection
        // order.
        if (A_0.HasDocxProps) {
            foreach (string property in A_0.DocxStyleProps) {
                style.Append(WelriTec.Collections.ColumnCollection.b("", stringKey) + property);
            }
        }
        // The style string is written once, after all its parts are collected. Everything below
        // goes through separate nzz calls.
        nzz.ᜂ(WelriTec.Collections.ColumnCollection.b("", stringKey), style.ToString());
        // A null or empty wrap polygon writes no entry at all.
        if (A_0.WrapPolygon != null && A_0.WrapPolygon.Length > 0) {
            string wrapPolygon = ᜀ(A_0.WrapPolygon);
            nzz.ᜂ(WelriTec.Collections.ColumnCollection.b("", stringKey), wrapPolygon);
        }
        // Adjustment's Count is read directly, so Adjustment must not be null here.
        if (A_0.Adjustment.Count > 0) {
            string adjustment = ᜀ(A_0.Adjustment);
            nzz.ᜂ(WelriTec.Collections.ColumnCollection.b("", stringKey), adjustment);
        }
        // The fill type is read once and reused for both the entry below and the colour choice.
        WelriTec.Documents.BackgroundType fillType = A_0.FillEfects.Type;
        if (fillType == WelriTec.Documents.BackgroundType.NoBackground) {
            nzz.ᜂ(WelriTec.Collections.ColumnCollection.b("", stringKey), WelriTec.Collections.ColumnCollection.b("", stringKey));
        } else {
            nzz.ᜂ(WelriTec.Collections.ColumnCollection.b("", stringKey), WelriTec.Collections.ColumnCollection.b("", stringKey));
        }
        // A Gradient fill uses the gradient's first colour, and a Color fill uses FillColor. An
        // empty colour writes nothing, and other fill types write no colour entry.
        if (fillType == WelriTec.Documents.BackgroundType.Color || fillType == WelriTec.Documents.BackgroundType.Gradient) {
            System.Drawing.Color fillColor = fillType == WelriTec.Documents.BackgroundType.Gradient ? A_0.FillEfects.Gradient.Color1 : A_0.FillColor;
            if (!fillColor.IsEmpty) {
                nzz.ᜂ(WelriTec.Collections.ColumnCollection.b("", stringKey), WelriTec.Collections.ColumnCollection.b("", stringKey) + ᜀ(fillColor));
            }
        }
        // LineColor is compared with Color.Empty, and LineWidth must be positive before either
        // line entry is written.
        if (A_0.LineColor != System.Drawing.Color.Empty) {
            nzz.ᜂ(WelriTec.Collections.ColumnCollection.b("", stringKey), WelriTec.Collections.ColumnCollection.b("", stringKey) + ᜀ(A_0.LineColor));
        }
        if (A_0.LineWidth > 0f) {
            nzz.ᜂ(WelriTec.Collections.ColumnCollection.b("", stringKey), A_0.LineWidth.ToString().Replace(WelriTec.Collections.ColumnCollection.b("", stringKey), WelriTec.Collections.ColumnCollection.b("", stringKey)) + WelriTec.Collections.ColumnCollection.b("", stringKey));
        }
        // These two settings are written through nzz.ᜁ, with a middle value taken from odc by a
        // looked-up string. They are written only when the option is disabled.
        if (!A_0.IsAllowInCell) {
            nzz.ᜁ(WelriTec.Collections.ColumnCollection.b("", stringKey), odc[WelriTec.Collections.ColumnCollection.b("", stringKey)], WelriTec.Collections.ColumnCollection.b("", stringKey));
        }
        if (!A_0.AllowOverlap) {
            nzz.ᜁ(WelriTec.Collections.ColumnCollection.b("", stringKey), odc[WelriTec.Collections.ColumnCollection.b("", stringKey)], WelriTec.Collections.ColumnCollection.b("", stringKey));
        }
        // When NoLine is set, one entry is written and the method returns, so the final ᜀ(A_0)
        // call is skipped.
        if (A_0.NoLine) {
            nzz.ᜂ(WelriTec.Collections.ColumnCollection.b("", stringKey), WelriTec.Collections.ColumnCollection.b("", stringKey));
            return;
        }
        ᜀ(A_0);
    }
    /// <summary>
    /// Joins the points into one string. Each point contributes ᜂ() and ᜁ() separated by a
    /// looked-up string, and the same string goes between points but not after the last. For
    /// example, two points give a1 S b1 S a2 S b2, and an empty array gives an empty string.
    /// </summary>
    private string ᜀ(wh[] A_0) {
        int stringKey = 1;
        System.Text.StringBuilder result = new System.Text.StringBuilder();
        int count = A_0.Length;
        for (int i = 0; i < count; i++) {
            // This check for the last element is what drops the trailing separator.
            if (i + 1 != count) {
                result.Append(string.Concat(A_0[i].ᜂ(), WelriTec.Collections.ColumnCollection.b("", stringKey), A_0[i].ᜁ(), WelriTec.Collections.ColumnCollection.b("", stringKey)));
            } else {
                result.Append(string.Concat(A_0[i].ᜂ(), WelriTec.Collections.ColumnCollection.b("", stringKey), A_0[i].ᜁ()));
            }
        }
        return result.ToString();
    }
    /// <summary>
    /// Joins the integers with a separator looked up with key 19, leaving none after the last item.
    /// For example, 3 and 7 give 3, the separator, then 7, and an empty list gives an empty string.
    /// </summary>
    private string ᜀ(System.Collections.Generic.List<int> A_0) {
        int stringKey = 19;
        System.Text.StringBuilder result = new System.Text.StringBuilder();
        int count = A_0.Count;
        for (int i = 0; i < count; i++) {
            if (i + 1 != count) {
                result.Append(string.Concat(A_0[i], WelriTec.Collections.ColumnCollection.b("", stringKey)));
            } else {
                result.Append(A_0[i]);
            }
        }
        return result.ToString();
    }
    /// <summary>
    /// Maps the wrap mode to text, handling None on its own branch. Every other mode takes the
    /// second return.
    /// </summary>
    private string ᜀ(WelriTec.TextBoxWrapMode A_0) {
        int stringKey = 3;
        if (A_0 == WelriTec.TextBoxWrapMode.None) {
            return WelriTec.Collections.ColumnCollection.b("", stringKey);
        }
        return WelriTec.Collections.ColumnCollection.b("", stringKey);
    }
    /// <summary>
    /// Center and Bottom each have a case. Top, None and any other value fall through to the
    /// default string.
    /// </summary>
    private string ᜁ(WelriTec.ShapeVerticalAlignment A_0) {
        int stringKey = 8;
        switch (A_0) {
        case WelriTec.ShapeVerticalAlignment.Center:
            return WelriTec.Collections.ColumnCollection.b("", stringKey);
        case WelriTec.ShapeVerticalAlignment.Bottom:
            return WelriTec.Collections.ColumnCollection.b("", stringKey);
        default:
            return WelriTec.Collections.ColumnCollection.b("", stringKey);
        }
    }
    /// <summary>
    /// Left, Right and All each have a case, and any other value returns the default string.
    /// </summary>
    private string ᜀ(WelriTec.Documents.LineBreakClear A_0) {
        int stringKey = 13;
        switch (A_0) {
        case WelriTec.Documents.LineBreakClear.Left:
            return WelriTec.Collections.ColumnCollection.b("", stringKey);
        case WelriTec.Documents.LineBreakClear.Right:
            return WelriTec.Collections.ColumnCollection.b("", stringKey);
        case WelriTec.Documents.LineBreakClear.All:
            return WelriTec.Collections.ColumnCollection.b("", stringKey);
        default:
            return WelriTec.Collections.ColumnCollection.b("", stringKey);
        }
    }
    /// <summary>
    /// Page, Column, Character and the four margin-area origins each have a case. Any value outside
    /// these seven falls through to the default string.
    /// </summary>
    private string ᜁ(WelriTec.Documents.HorizontalOrigin A_0) {
        int stringKey = 13;
        switch (A_0) {
        case WelriTec.Documents.HorizontalOrigin.Page:
            return WelriTec.Collections.ColumnCollection.b("", stringKey);
        case WelriTec.Documents.HorizontalOrigin.Column:
            return WelriTec.Collections.ColumnCollection.b("", stringKey);
        case WelriTec.Documents.HorizontalOrigin.Character:
            return WelriTec.Collections.ColumnCollection.b("", stringKey);
        case WelriTec.Documents.HorizontalOrigin.LeftMarginArea:
            return WelriTec.Collections.ColumnCollection.b("", stringKey);
        case WelriTec.Documents.HorizontalOrigin.RightMarginArea:
            return WelriTec.Collections.ColumnCollection.b("", stringKey);
        case WelriTec.Documents.HorizontalOrigin.InnerMarginArea:
            return WelriTec.Collections.ColumnCollection.b("", stringKey);
        case WelriTec.Documents.HorizontalOrigin.OuterMarginArea:
            return WelriTec.Collections.ColumnCollection.b("", stringKey);
        default:
            return WelriTec.Collections.ColumnCollection.b("", stringKey);
        }
    }
}
