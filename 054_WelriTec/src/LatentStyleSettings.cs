internal class LatentStyleSettings {

    internal LatentStyleSettings Duplicate() {
        LatentStyleSettings copy = (LatentStyleSettings)MemberwiseClone();
        copy.styles = styles.Clone();
        return copy;
    }

#if WELRITEC_LATENTSTYLESETTINGS_MATCHES_UNUSED // called by nothing built; its getters ᜆ/ᜂ/ᜀ/ᜃ of the latent style are hashed names no named twin settles
    internal bool MatchesStyle(sprᨛ style) {
        return style.ᜆ() == GetIsCustom()
            && style.ᜂ() == GetIsPrimary()
            && style.ᜀ() == GetIsVisible()
            && style.ᜅ() == GetPriority()
            && style.ᜃ() == GetIsSemiHidden();
    }
#endif

    internal bool GetIsCustom() {
        return isCustom;
    }

    internal void SetIsCustom(bool value) {
        isCustom = value;
    }

    internal bool GetIsPrimary() {
        return isPrimary;
    }

    internal void SetIsPrimary(bool value) {
        isPrimary = value;
    }

    internal bool GetIsVisible() {
        return isVisible;
    }

    internal void SetIsVisible(bool value) {
        isVisible = value;
    }

    internal int GetPriority() {
        return priority;
    }

    internal void SetPriority(int value) {
        priority = value;
    }

    internal bool GetIsSemiHidden() {
        return isSemiHidden;
    }

    internal void SetIsSemiHidden(bool value) {
        isSemiHidden = value;
    }

    internal int GetSortOrder() {
        return sortOrder;
    }

    internal void SetSortOrder(int value) {
        sortOrder = value;
    }

    internal StyleCollection2 GetStyles() {
        return styles;
    }

    internal void ResetStyles() {
        priority = 0;
        isVisible = false;
        isSemiHidden = false;
        styles.Clear();
        AddStyle(WelriTec.Documents.StyleIdentifier.Normal, 0, false, false, true);
        AddStyle(WelriTec.Documents.StyleIdentifier.Heading1, 0, false, false, true);
        AddStyle(WelriTec.Documents.StyleIdentifier.Heading2, 0, true, true, true);
        AddStyle(WelriTec.Documents.StyleIdentifier.Heading3, 0, true, true, true);
        AddStyle(WelriTec.Documents.StyleIdentifier.Heading4, 0, true, true, true);
        AddStyle(WelriTec.Documents.StyleIdentifier.Heading5, 0, true, true, true);
        AddStyle(WelriTec.Documents.StyleIdentifier.Heading6, 0, true, true, true);
        AddStyle(WelriTec.Documents.StyleIdentifier.Heading7, 0, true, true, true);
        AddStyle(WelriTec.Documents.StyleIdentifier.Heading8, 0, true, true, true);
        AddStyle(WelriTec.Documents.StyleIdentifier.Heading9, 0, true, true, true);
        AddStyle(WelriTec.Documents.StyleIdentifier.Caption, 0, true, true, true);
        AddStyle(WelriTec.Documents.StyleIdentifier.Title, 0, false, false, true);
        AddStyle(WelriTec.Documents.StyleIdentifier.Subtitle, 0, false, false, true);
        AddStyle(WelriTec.Documents.StyleIdentifier.Strong, 0, false, false, true);
        AddStyle(WelriTec.Documents.StyleIdentifier.Emphasis, 0, false, false, true);
        AddExtendedStyles();
    }

    internal void RegisterBuiltInStyles() {
        styles.Clear();
        AddStyle(WelriTec.Documents.StyleIdentifier.Normal, 0, false, false, true);
        AddStyle(WelriTec.Documents.StyleIdentifier.Heading1, 9, false, false, true);
        AddStyle(WelriTec.Documents.StyleIdentifier.Heading2, 9, true, true, true);
        AddStyle(WelriTec.Documents.StyleIdentifier.Heading3, 9, true, true, true);
        AddStyle(WelriTec.Documents.StyleIdentifier.Heading4, 9, true, true, true);
        AddStyle(WelriTec.Documents.StyleIdentifier.Heading5, 9, true, true, true);
        AddStyle(WelriTec.Documents.StyleIdentifier.Heading6, 9, true, true, true);
        AddStyle(WelriTec.Documents.StyleIdentifier.Heading7, 9, true, true, true);
        AddStyle(WelriTec.Documents.StyleIdentifier.Heading8, 9, true, true, true);
        AddStyle(WelriTec.Documents.StyleIdentifier.Heading9, 9, true, true, true);
        AddStyle(WelriTec.Documents.StyleIdentifier.Toc1, 39, true, true, false);
        AddStyle(WelriTec.Documents.StyleIdentifier.Toc2, 39, true, true, false);
        AddStyle(WelriTec.Documents.StyleIdentifier.Toc3, 39, true, true, false);
        AddStyle(WelriTec.Documents.StyleIdentifier.Toc4, 39, true, true, false);
        AddStyle(WelriTec.Documents.StyleIdentifier.Toc5, 39, true, true, false);
        AddStyle(WelriTec.Documents.StyleIdentifier.Toc6, 39, true, true, false);
        AddStyle(WelriTec.Documents.StyleIdentifier.Toc7, 39, true, true, false);
        AddStyle(WelriTec.Documents.StyleIdentifier.Toc8, 39, true, true, false);
        AddStyle(WelriTec.Documents.StyleIdentifier.Toc9, 39, true, true, false);
        AddStyle(WelriTec.Documents.StyleIdentifier.Caption, 35, true, true, true);
        AddStyle(WelriTec.Documents.StyleIdentifier.Title, 10, false, false, true);
        AddStyle(WelriTec.Documents.StyleIdentifier.DefaultParagraphFont, 1, true, true, false);
        AddStyle(WelriTec.Documents.StyleIdentifier.Subtitle, 11, false, false, true);
        AddStyle(WelriTec.Documents.StyleIdentifier.Strong, 22, false, false, true);
        AddStyle(WelriTec.Documents.StyleIdentifier.Emphasis, 20, false, false, true);
        AddStyle(WelriTec.Documents.StyleIdentifier.TableGrid, 59, false, false, false);
        AddExtendedStyles();
    }

    private void AddExtendedStyles() {
        AddStyle(WelriTec.Documents.StyleIdentifier.PlaceholderText, 99, true, false, false);
        AddStyle(WelriTec.Documents.StyleIdentifier.NoSpacing, 1, false, false, true);
        AddStyle(WelriTec.Documents.StyleIdentifier.LightShading, 60, false, false, false);
        AddStyle(WelriTec.Documents.StyleIdentifier.LightList, 61, false, false, false);
        AddStyle(WelriTec.Documents.StyleIdentifier.LightGrid, 62, false, false, false);
        AddStyle(WelriTec.Documents.StyleIdentifier.MediumShading1, 63, false, false, false);
        AddStyle(WelriTec.Documents.StyleIdentifier.MediumShading2, 64, false, false, false);
        AddStyle(WelriTec.Documents.StyleIdentifier.MediumList1, 65, false, false, false);
        AddStyle(WelriTec.Documents.StyleIdentifier.MediumList2, 66, false, false, false);
        AddStyle(WelriTec.Documents.StyleIdentifier.MediumGrid1, 67, false, false, false);
        AddStyle(WelriTec.Documents.StyleIdentifier.MediumGrid2, 68, false, false, false);
        AddStyle(WelriTec.Documents.StyleIdentifier.MediumGrid3, 69, false, false, false);
        AddStyle(WelriTec.Documents.StyleIdentifier.DarkList, 70, false, false, false);
        AddStyle(WelriTec.Documents.StyleIdentifier.ColorfulShading, 71, false, false, false);
        AddStyle(WelriTec.Documents.StyleIdentifier.ColorfulList, 72, false, false, false);
        AddStyle(WelriTec.Documents.StyleIdentifier.ColorfulGrid, 73, false, false, false);
        AddStyle(WelriTec.Documents.StyleIdentifier.LightShadingAccent1, 60, false, false, false);
        AddStyle(WelriTec.Documents.StyleIdentifier.LightListAccent1, 61, false, false, false);
        AddStyle(WelriTec.Documents.StyleIdentifier.LightGridAccent1, 62, false, false, false);
        AddStyle(WelriTec.Documents.StyleIdentifier.MediumShading1Accent1, 63, false, false, false);
        AddStyle(WelriTec.Documents.StyleIdentifier.MediumShading2Accent1, 64, false, false, false);
        AddStyle(WelriTec.Documents.StyleIdentifier.MediumList1Accent1, 65, false, false, false);
        AddStyle(WelriTec.Documents.StyleIdentifier.Revision, 99, true, false, false);
        AddStyle(WelriTec.Documents.StyleIdentifier.ListParagraph, 34, false, false, true);
        AddStyle(WelriTec.Documents.StyleIdentifier.Quote, 29, false, false, true);
        AddStyle(WelriTec.Documents.StyleIdentifier.IntenseQuote, 30, false, false, true);
        AddStyle(WelriTec.Documents.StyleIdentifier.MediumList2Accent1, 66, false, false, false);
        AddStyle(WelriTec.Documents.StyleIdentifier.MediumGrid1Accent1, 67, false, false, false);
        AddStyle(WelriTec.Documents.StyleIdentifier.MediumGrid2Accent1, 68, false, false, false);
        AddStyle(WelriTec.Documents.StyleIdentifier.MediumGrid3Accent1, 69, false, false, false);
        AddStyle(WelriTec.Documents.StyleIdentifier.DarkListAccent1, 70, false, false, false);
        AddStyle(WelriTec.Documents.StyleIdentifier.ColorfulShadingAccent1, 71, false, false, false);
        AddStyle(WelriTec.Documents.StyleIdentifier.ColorfulListAccent1, 72, false, false, false);
        AddStyle(WelriTec.Documents.StyleIdentifier.ColorfulGridAccent1, 73, false, false, false);
        AddStyle(WelriTec.Documents.StyleIdentifier.LightShadingAccent2, 60, false, false, false);
        AddStyle(WelriTec.Documents.StyleIdentifier.LightListAccent2, 61, false, false, false);
        AddStyle(WelriTec.Documents.StyleIdentifier.LightGridAccent2, 62, false, false, false);
        AddStyle(WelriTec.Documents.StyleIdentifier.MediumShading1Accent2, 63, false, false, false);
        AddStyle(WelriTec.Documents.StyleIdentifier.MediumShading2Accent2, 64, false, false, false);
        AddStyle(WelriTec.Documents.StyleIdentifier.MediumList1Accent2, 65, false, false, false);
        AddStyle(WelriTec.Documents.StyleIdentifier.MediumList2Accent2, 66, false, false, false);
        AddStyle(WelriTec.Documents.StyleIdentifier.MediumGrid1Accent2, 67, false, false, false);
        AddStyle(WelriTec.Documents.StyleIdentifier.MediumGrid2Accent2, 68, false, false, false);
        AddStyle(WelriTec.Documents.StyleIdentifier.MediumGrid3Accent2, 69, false, false, false);
        AddStyle(WelriTec.Documents.StyleIdentifier.DarkListAccent2, 70, false, false, false);
        AddStyle(WelriTec.Documents.StyleIdentifier.ColorfulShadingAccent2, 71, false, false, false);
        AddStyle(WelriTec.Documents.StyleIdentifier.ColorfulListAccent2, 72, false, false, false);
        AddStyle(WelriTec.Documents.StyleIdentifier.ColorfulGridAccent2, 73, false, false, false);
        AddStyle(WelriTec.Documents.StyleIdentifier.LightShadingAccent3, 60, false, false, false);
        AddStyle(WelriTec.Documents.StyleIdentifier.LightListAccent3, 61, false, false, false);
        AddStyle(WelriTec.Documents.StyleIdentifier.LightGridAccent3, 62, false, false, false);
        AddStyle(WelriTec.Documents.StyleIdentifier.MediumShading1Accent3, 63, false, false, false);
        AddStyle(WelriTec.Documents.StyleIdentifier.MediumShading2Accent3, 64, false, false, false);
        AddStyle(WelriTec.Documents.StyleIdentifier.MediumList1Accent3, 65, false, false, false);
        AddStyle(WelriTec.Documents.StyleIdentifier.MediumList2Accent3, 66, false, false, false);
        AddStyle(WelriTec.Documents.StyleIdentifier.MediumGrid1Accent3, 67, false, false, false);
        AddStyle(WelriTec.Documents.StyleIdentifier.MediumGrid2Accent3, 68, false, false, false);
        AddStyle(WelriTec.Documents.StyleIdentifier.MediumGrid3Accent3, 69, false, false, false);
        AddStyle(WelriTec.Documents.StyleIdentifier.DarkListAccent3, 70, false, false, false);
        AddStyle(WelriTec.Documents.StyleIdentifier.ColorfulShadingAccent3, 71, false, false, false);
        AddStyle(WelriTec.Documents.StyleIdentifier.ColorfulListAccent3, 72, false, false, false);
        AddStyle(WelriTec.Documents.StyleIdentifier.ColorfulGridAccent3, 73, false, false, false);
        AddStyle(WelriTec.Documents.StyleIdentifier.LightShadingAccent4, 60, false, false, false);
        AddStyle(WelriTec.Documents.StyleIdentifier.LightListAccent4, 61, false, false, false);
        AddStyle(WelriTec.Documents.StyleIdentifier.LightGridAccent4, 62, false, false, false);
        AddStyle(WelriTec.Documents.StyleIdentifier.MediumShading1Accent4, 63, false, false, false);
        AddStyle(WelriTec.Documents.StyleIdentifier.MediumShading2Accent4, 64, false, false, false);
        AddStyle(WelriTec.Documents.StyleIdentifier.MediumList1Accent4, 65, false, false, false);
        AddStyle(WelriTec.Documents.StyleIdentifier.MediumList2Accent4, 66, false, false, false);
        AddStyle(WelriTec.Documents.StyleIdentifier.MediumGrid1Accent4, 67, false, false, false);
        AddStyle(WelriTec.Documents.StyleIdentifier.MediumGrid2Accent4, 68, false, false, false);
        AddStyle(WelriTec.Documents.StyleIdentifier.MediumGrid3Accent4, 69, false, false, false);
        AddStyle(WelriTec.Documents.StyleIdentifier.DarkListAccent4, 70, false, false, false);
        AddStyle(WelriTec.Documents.StyleIdentifier.ColorfulShadingAccent4, 71, false, false, false);
        AddStyle(WelriTec.Documents.StyleIdentifier.ColorfulListAccent4, 72, false, false, false);
        AddStyle(WelriTec.Documents.StyleIdentifier.ColorfulGridAccent4, 73, false, false, false);
        AddStyle(WelriTec.Documents.StyleIdentifier.LightShadingAccent5, 60, false, false, false);
        AddStyle(WelriTec.Documents.StyleIdentifier.LightListAccent5, 61, false, false, false);
        AddStyle(WelriTec.Documents.StyleIdentifier.LightGridAccent5, 62, false, false, false);
        AddStyle(WelriTec.Documents.StyleIdentifier.MediumShading1Accent5, 63, false, false, false);
        AddStyle(WelriTec.Documents.StyleIdentifier.MediumShading2Accent5, 64, false, false, false);
        AddStyle(WelriTec.Documents.StyleIdentifier.MediumList1Accent5, 65, false, false, false);
        AddStyle(WelriTec.Documents.StyleIdentifier.MediumList2Accent5, 66, false, false, false);
        AddStyle(WelriTec.Documents.StyleIdentifier.MediumGrid1Accent5, 67, false, false, false);
        AddStyle(WelriTec.Documents.StyleIdentifier.MediumGrid2Accent5, 68, false, false, false);
        AddStyle(WelriTec.Documents.StyleIdentifier.MediumGrid3Accent5, 69, false, false, false);
        AddStyle(WelriTec.Documents.StyleIdentifier.DarkListAccent5, 70, false, false, false);
        AddStyle(WelriTec.Documents.StyleIdentifier.ColorfulShadingAccent5, 71, false, false, false);
        AddStyle(WelriTec.Documents.StyleIdentifier.ColorfulListAccent5, 72, false, false, false);
        AddStyle(WelriTec.Documents.StyleIdentifier.ColorfulGridAccent5, 73, false, false, false);
        AddStyle(WelriTec.Documents.StyleIdentifier.LightShadingAccent6, 60, false, false, false);
        AddStyle(WelriTec.Documents.StyleIdentifier.LightListAccent6, 61, false, false, false);
        AddStyle(WelriTec.Documents.StyleIdentifier.LightGridAccent6, 62, false, false, false);
        AddStyle(WelriTec.Documents.StyleIdentifier.MediumShading1Accent6, 63, false, false, false);
        AddStyle(WelriTec.Documents.StyleIdentifier.MediumShading2Accent6, 64, false, false, false);
        AddStyle(WelriTec.Documents.StyleIdentifier.MediumList1Accent6, 65, false, false, false);
        AddStyle(WelriTec.Documents.StyleIdentifier.MediumList2Accent6, 66, false, false, false);
        AddStyle(WelriTec.Documents.StyleIdentifier.MediumGrid1Accent6, 67, false, false, false);
        AddStyle(WelriTec.Documents.StyleIdentifier.MediumGrid2Accent6, 68, false, false, false);
        AddStyle(WelriTec.Documents.StyleIdentifier.MediumGrid3Accent6, 69, false, false, false);
        AddStyle(WelriTec.Documents.StyleIdentifier.DarkListAccent6, 70, false, false, false);
        AddStyle(WelriTec.Documents.StyleIdentifier.ColorfulShadingAccent6, 71, false, false, false);
        AddStyle(WelriTec.Documents.StyleIdentifier.ColorfulListAccent6, 72, false, false, false);
        AddStyle(WelriTec.Documents.StyleIdentifier.ColorfulGridAccent6, 73, false, false, false);
        AddStyle(WelriTec.Documents.StyleIdentifier.SubtleEmphasis, 19, false, false, true);
        AddStyle(WelriTec.Documents.StyleIdentifier.IntenseEmphasis, 21, false, false, true);
        AddStyle(WelriTec.Documents.StyleIdentifier.SubtleReference, 31, false, false, true);
        AddStyle(WelriTec.Documents.StyleIdentifier.IntenseReference, 32, false, false, true);
        AddStyle(WelriTec.Documents.StyleIdentifier.BookTitle, 33, false, false, true);
        AddStyle(WelriTec.Documents.StyleIdentifier.Bibliography, 37, true, true, false);
        AddStyle(WelriTec.Documents.StyleIdentifier.TocHeading, 39, true, true, true);
    }

    private void AddStyle(WelriTec.Documents.StyleIdentifier identifier, int stylePriority, bool semiHidden, bool unhideWhenUsed, bool primary) {
        styles.Add(new LatentStyle(identifier, false, primary, semiHidden, stylePriority, unhideWhenUsed));
    }

    public LatentStyleSettings() {
    }

    private bool isCustom;

    private bool isPrimary;

    private bool isVisible = true;

    private int priority = 99;

    private bool isSemiHidden = true;

    private int sortOrder = 267;

    private StyleCollection2 styles = new StyleCollection2();
}
