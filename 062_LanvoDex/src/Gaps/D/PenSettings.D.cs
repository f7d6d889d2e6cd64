// The pen settings' setters under the method names 062 PageRenderer4 and 024 LineFormat call (SetWidth, SetStartCap ...), each onto its property; LineFormat's SetDashArray passes the compound-line arrays (0..1 stripe positions), so it sets CompoundArray.
internal partial class PenSettings
{
    public void SetWidth(float value) { Width = value; }

    public void SetStartCap(System.Drawing.Drawing2D.LineCap value) { StartCap = value; }

    public void SetEndCap(System.Drawing.Drawing2D.LineCap value) { EndCap = value; }

    public void SetDashCap(System.Drawing.Drawing2D.DashCap value) { DashCapStyle = value; }

    public void SetJoin(System.Drawing.Drawing2D.LineJoin value) { LineJoin = value; }

    public void SetAlignment(System.Drawing.Drawing2D.PenAlignment value) { Alignment = value; }

    public void SetDashPattern(float[] value) { DashPattern = value; }

    public void SetDashArray(float[] value) { CompoundArray = value; }
}
