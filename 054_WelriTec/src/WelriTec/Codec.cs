namespace WelriTec
{
    /// <summary>
    /// The picture format of an image (GuidKeyedRecord, IImage.Codec): the values 0 to 7 are those of MS-ODRAW MSOBLIPTYPE
    /// (msoblipERROR, msoblipUNKNOWN, msoblipEMF, msoblipWMF, msoblipPICT, msoblipJPEG, msoblipPNG, msoblipDIB).
    /// </summary>
    internal enum Codec : int
    {
        Error = 0,
        Unknown = 1,
        Emf = 2,
        Wmf = 3,
        Pict = 4,
        Jpeg = 5,
        Png = 6,
        Dib = 7
    }
}
