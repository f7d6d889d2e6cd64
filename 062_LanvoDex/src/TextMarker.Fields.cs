// The fields of 015 TextMarker (a positioned text label element: location, priority, label, visibility); its only half (TextMarker.cs) reads and writes them, no folder declares them.
internal partial class TextMarker
{
    private System.Drawing.PointF ajvi;

    private int ajvg;

    private string ajvh;

    private bool ajvj;
}
