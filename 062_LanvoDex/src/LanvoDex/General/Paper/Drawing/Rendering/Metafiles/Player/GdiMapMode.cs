namespace LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player
{
    /// <summary>
    /// The mapping modes of a metafile device context (held by no folder; written from its callers), with the numbers
    /// the GDI/WMF SetMapMode record carries (MM_TEXT 1 .. MM_ANISOTROPIC 8): 062 BoundsCalculator2 casts the record's
    /// 16-bit value to this type, MetafilePlayerBase.SetMapMode switches on it to pick the logical unit.
    /// </summary>
    internal enum GdiMapMode
    {
        Text = 1,
        LoMetric = 2,
        HiMetric = 3,
        LoEnglish = 4,
        HiEnglish = 5,
        Twips = 6,
        Isotropic = 7,
        Anisotropic = 8
    }
}
