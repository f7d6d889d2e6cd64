/*
 * Applies a DrawingML preset dash type to a PenSettings object. The System variants map onto the
 * GDI+ DashStyle enumeration, Solid sets DashStyle.Solid, and the remaining presets assign one of
 * six float arrays as the pen's DashPattern. Those arrays are built once in the static
 * constructor. GetDocument copies only DashType into a new instance.
 */
using System;

internal partial class PenDashStyle : DocumentHolder {
    public LanvoDex.General.Paper.Drawing.Rendering.Dml.Outlines.DmlPresetDashType DashType {
        get {
            return this.xua;
        }
        set {
            this.xua = value;
        }
    }

    public override void SetDocument(PenSettings pen) {
        // A DashType value not listed in these cases falls through the switch to the
        // ArgumentOutOfRangeException.
        switch (this.DashType) {
        case LanvoDex.General.Paper.Drawing.Rendering.Dml.Outlines.DmlPresetDashType.Solid:
            pen.DashStyle = System.Drawing.Drawing2D.DashStyle.Solid;
            return;
        case LanvoDex.General.Paper.Drawing.Rendering.Dml.Outlines.DmlPresetDashType.Dash:
            pen.DashPattern = xtv;
            return;
        case LanvoDex.General.Paper.Drawing.Rendering.Dml.Outlines.DmlPresetDashType.DashDot:
            pen.DashPattern = xtu;
            return;
        case LanvoDex.General.Paper.Drawing.Rendering.Dml.Outlines.DmlPresetDashType.Dot:
            pen.DashPattern = xtw;
            return;
        case LanvoDex.General.Paper.Drawing.Rendering.Dml.Outlines.DmlPresetDashType.LargeDash:
            pen.DashPattern = xtz;
            return;
        case LanvoDex.General.Paper.Drawing.Rendering.Dml.Outlines.DmlPresetDashType.LargeDashDot:
            pen.DashPattern = xty;
            return;
        case LanvoDex.General.Paper.Drawing.Rendering.Dml.Outlines.DmlPresetDashType.LargeDashDotDot:
            pen.DashPattern = xtx;
            return;
        case LanvoDex.General.Paper.Drawing.Rendering.Dml.Outlines.DmlPresetDashType.SystemDash:
            pen.DashStyle = System.Drawing.Drawing2D.DashStyle.Dash;
            return;
        case LanvoDex.General.Paper.Drawing.Rendering.Dml.Outlines.DmlPresetDashType.SystemDashDot:
            pen.DashStyle = System.Drawing.Drawing2D.DashStyle.DashDot;
            return;
        case LanvoDex.General.Paper.Drawing.Rendering.Dml.Outlines.DmlPresetDashType.SystemDashDotDot:
            pen.DashStyle = System.Drawing.Drawing2D.DashStyle.DashDotDot;
            return;
        case LanvoDex.General.Paper.Drawing.Rendering.Dml.Outlines.DmlPresetDashType.SystemDot:
            pen.DashStyle = System.Drawing.Drawing2D.DashStyle.Dot;
            return;
        }
        throw new ArgumentOutOfRangeException();
    }

    public override DocumentHolder GetDocument() {
        // The copy shares nothing with the source except the DashType enum value.
        PenDashStyle result = new PenDashStyle();
        result.DashType = this.DashType;
        return result;
    }

    public PenDashStyle() {
    }

    /// <summary>
    /// Arrays pair with cases as Dash {4,3}, DashDot {4,3,1,3}, Dot {1,3}, LargeDash {8,3},
    /// LargeDashDot {8,3,1,3} and LargeDashDotDot {8,3,1,3,1,3}; the large forms raise the leading
    /// 4 to 8, while every 3 and 1 stays the same.
    /// </summary>
    static PenDashStyle() {
        PenDashStyle.xtu = new float[]
        {
            4f,
            3f,
            1f,
            3f
        };
        PenDashStyle.xtv = new float[]
        {
            4f,
            3f
        };
        PenDashStyle.xtw = new float[]
        {
            1f,
            3f
        };
        PenDashStyle.xtx = new float[]
        {
            8f,
            3f,
            1f,
            3f,
            1f,
            3f
        };
        PenDashStyle.xty = new float[]
        {
            8f,
            3f,
            1f,
            3f
        };
        PenDashStyle.xtz = new float[]
        {
            8f,
            3f
        };
    }
}
