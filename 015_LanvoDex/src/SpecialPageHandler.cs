/// <summary>
/// Exposes a PdfArray2, either a new empty one or one passed in, through IProvider2. IsEnabled
/// always returns true. Content() and OnChanged both run the PrepareContent hook, Content() before
/// returning the array, and the array-taking constructor runs ResetState. Both hooks are empty
/// here.
/// </summary>
internal class SpecialPageHandler : IProvider2
{
    private PdfFileWriter writer;
    private PdfArray2 array;
    [System.Runtime.CompilerServices.SpecialName]
    public bool IsEnabled() { return true; }
    internal SpecialPageHandler(PdfFileWriter fileWriter)
    {
        writer = fileWriter;
        array = new PdfArray2();
    }

    internal SpecialPageHandler(PdfArray2 items, PdfFileWriter fileWriter)
    {
        writer = fileWriter;
        array = items;
        ResetState();
    }

    private void OnChanged(object sender, PayloadEventArgs e)
    {
        PrepareContent();
    }

    [System.Runtime.CompilerServices.SpecialName]
    IEnabledState IProvider2.Content()
    {
        PrepareContent();
        return array;
    }

    protected virtual void PrepareContent()
    {
    }

    protected virtual void ResetState()
    {
    }
}
