// The resource strings 015 PdfCalRGBColorSpace reads as SR.GetString(SR.X) (held by no folder): the name of the
// CalRGB colour space family and of the entries of its dictionary (ISO 32000-1, 8.6.5.3), which the class writes
// into the colour space array and names in its argument exceptions. The constant is the text, so GetString
// hands it back as it is.
internal static partial class SR
{
    public const string CalRGB = "CalRGB";
    public const string CalibarationWhitePoint = "WhitePoint";
    public const string CalibarationBlackPoint = "BlackPoint";
    public const string CalibarationCalBlackPoint = "BlackPoint";
    public const string CalibarationGamma = "Gamma";
    public const string CalibarationMatrix = "Matrix";

    internal static string GetString(string name)
    {
        return name;
    }
}
