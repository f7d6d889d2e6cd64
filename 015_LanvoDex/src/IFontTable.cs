/// <summary>
/// Managed resource exposing an IBitmapSource2 and a double array from Decode.
/// </summary>
internal interface IFontTable : ManagedResource
{
    [System.Runtime.CompilerServices.SpecialName]
    IBitmapSource2 Source();

    [System.Runtime.CompilerServices.SpecialName]
    double[] Decode();
}
