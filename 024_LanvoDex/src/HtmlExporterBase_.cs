internal abstract partial class HtmlExporterBase
{
    #region Document parts

    /// <summary>
    /// BeginDocument calls these in order: header, HTML start, title, then styles.
    /// </summary>
    protected abstract void WriteHeaderSection();
    protected abstract void WriteHtmlStart();

    protected abstract void WriteStyles();
    protected abstract string GetTitle();
    #endregion

}
