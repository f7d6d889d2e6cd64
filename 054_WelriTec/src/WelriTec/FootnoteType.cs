namespace WelriTec
{
    /// <summary>
    /// footnote type;
    /// </summary>
    public enum FootnoteType
    {
            /// <summary>
            /// Footnote kind;
            /// </summary>
            Footnote,
            /// <summary>
            /// endnote kind;
            /// </summary>
            Endnote,
    }
}
