/// <summary>
/// Read-only bitmap source exposing width, height and raw bytes through getter-style methods.
/// </summary>
internal interface IBitmapSource
{
    [System.Runtime.CompilerServices.SpecialName]
    int get_Width();

    [System.Runtime.CompilerServices.SpecialName]
    int get_Height();

    [System.Runtime.CompilerServices.SpecialName]
    byte[] get_Data();
}
