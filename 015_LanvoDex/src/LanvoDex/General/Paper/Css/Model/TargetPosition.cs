namespace LanvoDex.General.Paper.Css.Model
{
    /// <summary>
    /// Target position choices numbered 0 (Above) to 3 (Back).
    /// </summary>
    internal enum TargetPosition : int
    {
        Above,
        Behind,
        Front,
        Back
    }
}
