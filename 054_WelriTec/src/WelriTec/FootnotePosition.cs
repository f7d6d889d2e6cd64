namespace WelriTec
{
    /// <summary>
    /// footnote position type;
    /// </summary>
    public enum FootnotePosition
    {
            /// <summary>
            /// Support for print footnote at end of section.
            /// </summary>
            PrintAsEndOfSection,
            /// <summary>
            /// Support for print footnote at bottom of page.
            /// </summary>
            PrintAtBottomOfPage,
            /// <summary>
            /// Support for print footnote immediately beneath text.
            /// </summary>
            PrintImmediatelyBeneathText,
            /// <summary>
            /// Support for print footnote at end of document.
            /// </summary>
            PrintAsEndOfDocument,
    }
}
