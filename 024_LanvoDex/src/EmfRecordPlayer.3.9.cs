/*
 * Turns a logical-pen record into a GDI+ Pen by splitting its style word into type, dash style,
 * end cap and join bits, converting geometric widths to device units and taking the miter limit
 * from the metafile HDC, then stores the pen in the object table at the record's handle index for
 * a later select record.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using LanvoDex.Native;

internal partial class EmfRecordPlayer : EmfRecordBase
{
    private void _CreatePenIndirect(IntPtr lParams)
    {
        Pen pen;

        LogPenRecord lg = (LogPenRecord)ReadStructure(lParams, typeof(LogPenRecord));

        // Get the pen info
        PS_PEN_TYPE loType = (PS_PEN_TYPE)(lg.lopnStyle & 0x000F0000);

        // Pen width
        float width;
        // Cosmetic pens keep the raw record width.
        width = lg.lopnWidth;

        // Geometric pens are measured in logical units
        if (loType == PS_PEN_TYPE.PS_GEOMETRIC)
            width = LogicalToDeviceWidth(width);

        // Create a pen with those infos
        Color colour = ColorTranslator.FromWin32((Int32)lg.lopnColor);
        pen = new Pen(colour, width);

        // Mitre
        float miterLimit;
        bool foundLimit = GdiNative.GetMiterLimit(GetGraphicsBuffer().getMetafileHDC(), out miterLimit);
        if (foundLimit)
            pen.MiterLimit = miterLimit;

        // Pen Style
        PS_PEN_STYLE pS = (PS_PEN_STYLE)(lg.lopnStyle & 0x000F);
        // Styles below PS_NULL are cast straight to DashStyle; styles above it leave the default
        // solid dash, and PS_NULL keeps the pen but makes it fully transparent.
        if (pS < PS_PEN_STYLE.PS_NULL)
            pen.DashStyle = (DashStyle)pS;
        else if (pS == PS_PEN_STYLE.PS_NULL)
            pen.Color = Color.Transparent;

        // Pen End Cap  Style
        PS_PEN_CAP_STYLE capStyle = (PS_PEN_CAP_STYLE)(lg.lopnStyle & 0x0F00);
        // Only EndCap is set; StartCap keeps the Pen default.
        if (capStyle == PS_PEN_CAP_STYLE.PS_ENDCAP_ROUND)
        {
            pen.EndCap = LineCap.Round;
        }
        else if (capStyle == PS_PEN_CAP_STYLE.PS_ENDCAP_SQUARE)
        {
            pen.EndCap = LineCap.Square;
        }
        else if (capStyle == PS_PEN_CAP_STYLE.PS_ENDCAP_FLAT)
        {
            pen.EndCap = LineCap.Flat;
        }

        // Join Style
        PS_PEN_JOIN_STYLE joinStyle = (PS_PEN_JOIN_STYLE)(lg.lopnStyle & 0xF000);
        // Join bits that match none of these cases leave the Pen's default LineJoin.
        switch (joinStyle)
        {
            case PS_PEN_JOIN_STYLE.PS_JOIN_BEVEL:
                pen.LineJoin = LineJoin.Bevel;
                break;
            case PS_PEN_JOIN_STYLE.PS_JOIN_MITER:
                pen.LineJoin = LineJoin.Miter;
                break;
            case PS_PEN_JOIN_STYLE.PS_JOIN_ROUND:
                pen.LineJoin = LineJoin.Round;
                break;
            default:
                break;
        }

        // Record the pen in the object table
        GetGraphicsBuffer().GetObjectTable().SetGDIObject(pen, lg.ihPen);
    }
}
