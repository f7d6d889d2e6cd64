namespace LanvoDex.General.Paper.Css.Model
{
    /// <summary>
    /// Table layout modes; Fixed, not Auto, is 0 and the default.
    /// </summary>
    internal enum TableLayout : int
    {
        Fixed,
        Auto
    }
}
