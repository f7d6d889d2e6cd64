// The pen settings' setters under the method names 062 PageRenderer4 and 024 LineFormat call (SetWidth, SetStartCap ...), each onto its property; LineFormat's SetDashArray passes the compound-line arrays (0..1 stripe positions), so it sets CompoundArray.
internal partial class PenSettings
{
    public void SetWidth(float value) { Width = value; }

    public void SetStartCap(System.Drawing.Drawing2D.LineCap value) { StartCap = value; }

    public void SetEndCap(System.Drawing.Drawing2D.LineCap value) { EndCap = value; }

    public void SetDashCap(System.Drawing.Drawing2D.DashCap value) { DashCapStyle = value; }

    public void SetJoin(System.Drawing.Drawing2D.LineJoin value) { LineJoin = value; }

    // 062 MfObjPenBase (the GDI pen object, EMF/WMF pen style bits) names the join and dash-style setters SetLineJoin/SetDashStyle.
    public void SetLineJoin(System.Drawing.Drawing2D.LineJoin value) { LineJoin = value; }

    public void SetDashStyle(System.Drawing.Drawing2D.DashStyle value) { DashStyle = value; }

    public void SetAlignment(System.Drawing.Drawing2D.PenAlignment value) { Alignment = value; }

    public void SetDashPattern(float[] value) { DashPattern = value; }

    public void SetDashArray(float[] value) { CompoundArray = value; }

    // The 062 pen's names (PsPen, an alias of PenSettings: 062 Graphics, RenderContext, PageRenderer5.CopyBrush, ShapeScaler), each onto the PenSettings member of the same job.
    public System.Drawing.Color BaseColor
    {
        get { return Tint; }
        set { Tint = value; }
    }

    public System.Drawing.Drawing2D.PenType Kind
    {
        get { return PenKind; }
        set { PenKind = value; }
    }

    public System.Drawing.Drawing2D.LineJoin Join
    {
        get { return LineJoin; }
        set { LineJoin = value; }
    }

    public System.Drawing.Drawing2D.DashCap DashEnd
    {
        get { return DashCapStyle; }
        set { DashCapStyle = value; }
    }

    public System.Drawing.Drawing2D.DashStyle Dashing
    {
        get { return DashStyle; }
        set { DashStyle = value; }
    }

    internal static System.Drawing.Pen CreatePen(PenSettings pen)
    {
        return ToPen(pen);
    }

    // 024 GdiPenObject (EMF pen style bits): the scrambled setters of dash style, start cap, line join and end cap.
    public void ygu(System.Drawing.Drawing2D.DashStyle value) { DashStyle = value; }

    public void ygu(System.Drawing.Drawing2D.LineCap value) { StartCap = value; }

    public void ygu(System.Drawing.Drawing2D.LineJoin value) { LineJoin = value; }

    public void ygx(System.Drawing.Drawing2D.LineCap value) { EndCap = value; }

    // 015 spr_.2 (pen from an annotation border style): the same setters under the scrambled names ᜀ (dash cap, start cap, line join) and ᜁ (end cap; dash pattern and offset below).
    public void ᜀ(System.Drawing.Drawing2D.DashCap value) { DashCapStyle = value; }

    public void ᜀ(System.Drawing.Drawing2D.LineCap value) { StartCap = value; }

    public void ᜀ(System.Drawing.Drawing2D.LineJoin value) { LineJoin = value; }

    public void ᜁ(System.Drawing.Drawing2D.LineCap value) { EndCap = value; }

    // 015 spr_.2: ᜁ also sets the dash pattern (the border's dash array) and the dash offset.
    public void ᜁ(float[] value) { DashPattern = value; }

    public void ᜁ(float value) { DashOffset = value; }
}
