namespace WelriTec
{
    /// <summary>
    /// Footnote restart rule type.
    /// </summary>
    public enum FootnoteRestartRule
    {
        /// <summary>
        /// Never restart footnote numbering.
        /// </summary>
        DoNotRestart = 0,
        /// <summary>
        /// Restart footnote numbering on each page of the section.
        /// </summary>
        RestartSection = 1,
        /// <summary>
        /// Restart footnote numbering on each page of the document.
        /// </summary>
        RestartPage = 2,
        /// <summary>
        /// Alias of DoNotRestart: both are 0, so a switch cannot list both.
        /// </summary>
        Default = 0
    }
}
