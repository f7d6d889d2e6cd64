/// <summary>
/// A PdfFunction built over a new, empty PdfDictionary, with nothing else added.
/// </summary>
internal class EmptyFunction : LanvoDex.Functions.PdfFunction
    {
        internal EmptyFunction()
            : base(new PdfDictionary())
        { }
    }
