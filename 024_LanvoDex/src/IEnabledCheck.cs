/// <summary>
/// Reports an enabled flag, and PdfString and PdfName values are cast to it.
/// </summary>
internal interface IEnabledCheck
{
    [System.Runtime.CompilerServices.SpecialName]
    bool IsEnabled();
}
