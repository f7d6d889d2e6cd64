// The field half of 015 PenDashStyle (its other half is held nowhere): the preset dash kind of DashType and the dash patterns its static constructor fills (dash-dot, dash, dot, long dash-dot-dot, long dash-dot, long dash).
internal partial class PenDashStyle
{
    private LanvoDex.General.Paper.Drawing.Rendering.Dml.Outlines.DmlPresetDashType xua;
    private static readonly float[] xtu;
    private static readonly float[] xtv;
    private static readonly float[] xtw;
    private static readonly float[] xtx;
    private static readonly float[] xty;
    private static readonly float[] xtz;
}
