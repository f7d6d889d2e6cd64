/*
 * Replays individual drawing records. Each handler marshals its record pointer into a struct
 * through this.ᜀ(record, type), turns the struct's fields into System.Drawing objects or
 * parameters, and applies them. While ᜈ().ᜑ() is true, shapes are added to the GraphicsPath from
 * ᜈ().ᜎ() instead of being drawn. Otherwise they are drawn through ᜏ(), first with the object from
 * ᜈ().ᜅ() and then with the one from ᜈ().ᜂ(), each only when non-null. Several handlers also make
 * the matching spr᷋ call on the handle from ᜈ().ᜏ(), so that state held on that handle follows the
 * same records.
 */
using System;
using System.Runtime.InteropServices;

using LanvoDex.Actions;
using LanvoDex.Native;
internal partial class spr᫉ : spr⃡
{
    /// <summary>
    /// Builds a System.Drawing.Region from the rectangles that follow the fixed header in data and
    /// hands it to ᜏ().ᜀ with a combine mode. The region starts empty, so an RGN_OR record holding
    /// rectangles A and B yields A ∪ B. An RGN_AND record stays empty no matter what it holds.
    /// </summary>
    private void ᜀ(byte[] data, nint record)
    {
        if (data == null)
        {
            throw new System.ArgumentNullException(PdfNamedAction.b("", 7));
        }
        Type t = typeof(cgb);
        // The header struct is read from the record pointer, while the rectangles are read from
        // the byte array, starting right after the header's marshalled size.
        cgb structure2 = (cgb)this.ᜀ(record, t);
        int count = Marshal.SizeOf(t);
        // A header whose ᜀ field is zero or negative ends the method before any region is built or
        // applied.
        if (structure2.ᜀ <= 0)
        {
            return;
        }
        int rectCount = structure2.ᜂ.ᜀ.ᜂ;
        int offset = count;
        // The byte span is capped by what data actually holds past the header, so an inflated
        // count in the header cannot make the loop run past the array.
        int length = System.Math.Min(rectCount * spr⃡.jse * 4, data.Length - offset);
        int rectSize = Marshal.SizeOf(typeof(cfm));
        System.Drawing.Region region = new System.Drawing.Region(System.Drawing.Rectangle.Empty);
        // position only counts bytes in steps of one marshalled cfm, while offset is what is
        // passed by reference to the reader. For example, a 32-byte span with a 16-byte cfm runs
        // two iterations.
        for (int position = 0; position < length; position += rectSize)
        {
            System.Drawing.RectangleF r = cfm.ᜁ(ᜀ(data, ref offset));
            LanvoDex.Native.COMBINE_RGN rectMode = (LanvoDex.Native.COMBINE_RGN)structure2.ᜁ;
            switch (rectMode)
            {
                case LanvoDex.Native.COMBINE_RGN.RGN_AND:
                    region.Intersect(r);
                    break;
                case LanvoDex.Native.COMBINE_RGN.RGN_OR:
                    region.Union(r);
                    break;
                case LanvoDex.Native.COMBINE_RGN.RGN_XOR:
                    region.Xor(r);
                    break;
                case LanvoDex.Native.COMBINE_RGN.RGN_DIFF:
                    region.Exclude(r);
                    break;
                // RGN_COPY resets the region to empty on every rectangle, so a copy record always
                // ends with an empty region.
                case LanvoDex.Native.COMBINE_RGN.RGN_COPY:
                    region = new System.Drawing.Region(System.Drawing.Rectangle.Empty);
                    break;
            }
        }
        LanvoDex.Native.COMBINE_RGN cOMBINE_RGN = (LanvoDex.Native.COMBINE_RGN)structure2.ᜁ;
        // Apart from RGN_COPY, the mode is cast straight to CombineMode, which relies on the
        // numeric values of COMBINE_RGN lining up with those of CombineMode.
        System.Drawing.Drawing2D.CombineMode mode = cOMBINE_RGN == LanvoDex.Native.COMBINE_RGN.RGN_COPY
            ? System.Drawing.Drawing2D.CombineMode.Replace
            : (System.Drawing.Drawing2D.CombineMode)(int)cOMBINE_RGN;
        ᜏ().ᜀ(region, mode);
        // The region is disposed right after the call, so ᜏ().ᜀ must not keep a reference to it.
        region.Dispose();
    }

    private void jtg(nint record)
    {
        Type t = typeof(cfl);
        cfl structure = (cfl)this.ᜀ(record, t);
        // Passes the record's ᜀ value unchanged as the mode argument of spr᷋.SetBkMode.
        spr᷋.SetBkMode(ᜈ().ᜏ(), structure.ᜀ);
    }

    private void jth(nint record)
    {
        Type t = typeof(cfl);
        cfl structure = (cfl)this.ᜀ(record, t);
        LanvoDex.Native.TA_TEXT_ALIGN textAlign = (LanvoDex.Native.TA_TEXT_ALIGN)structure.ᜀ;
        ᜈ().ᜀ(textAlign);
    }

    private void jti(nint record)
    {
        Type t = typeof(sprᨯ);
        sprᨯ structure = (sprᨯ)this.ᜀ(record, t);
        // FromWin32 reads the int as a COLORREF laid out as 0x00BBGGRR, so 0x000000FF becomes pure
        // red.
        System.Drawing.Color color = System.Drawing.ColorTranslator.FromWin32(structure.ᜀ);
        ᜈ().ᜁ(color);
    }

    private void jtj(nint record)
    {
        Type t = typeof(sprᨯ);
        sprᨯ structure = (sprᨯ)this.ᜀ(record, t);
        System.Drawing.Color backColor = System.Drawing.ColorTranslator.FromWin32(structure.ᜀ);
        ᜈ().ᜀ(backColor);
    }

    private void jtk(nint record)
    {
        Type t = typeof(cgc);
        cgc structure = (cgc)this.ᜀ(record, t);
        // ᜄ() runs before the new transform is handed to spr᷋.SetWorldTransform, and the call's
        // success flag is passed to spr⃡.ᜀ.
        ᜄ();
        bool flag = spr᷋.SetWorldTransform(ᜈ().ᜏ(), ref structure.ᜀ);
        spr⃡.ᜀ(flag);
    }

    /// <summary>
    /// Creates a Pen from a pen record and registers it under the record's ᜀ field, which serves as
    /// the index for later lookups through ᜈ().ᜇ().
    /// </summary>
    private void jtl(nint record)
    {
        Type t = typeof(cgd);
        cgd structure = (cgd)this.ᜀ(record, t);
        int clr = structure.ᜁ.ᜂ;
        System.Drawing.Color color = System.Drawing.ColorTranslator.FromWin32(clr);
        System.Drawing.Pen newPen = new System.Drawing.Pen(color);
        System.Drawing.Point widthPixels = sprᦌ.ᜁ(structure.ᜁ.ᜁ);
        // Point.IsEmpty is true only when both X and Y are zero, so a zero-width pen gets a width
        // of 1. Otherwise only the X component is scaled through ᜄ.
        if (!widthPixels.IsEmpty)
        {
            newPen.Width = ᜄ((float)widthPixels.X);
        }
        else
        {
            newPen.Width = 1f;
        }
        LanvoDex.Native.PS_PEN_STYLE iStyle = (LanvoDex.Native.PS_PEN_STYLE)(int)structure.ᜁ.ᜀ;
        // PS_NULL keeps the pen but makes it transparent. PS_INSIDEFRAME keeps the default solid
        // dash style. Any other style is cast straight to DashStyle, which relies on the two enums
        // sharing numeric values.
        if (iStyle == LanvoDex.Native.PS_PEN_STYLE.PS_NULL)
        {
            newPen.Color = System.Drawing.Color.Transparent;
        }
        else if (iStyle != LanvoDex.Native.PS_PEN_STYLE.PS_INSIDEFRAME)
        {
            System.Drawing.Drawing2D.DashStyle style = (System.Drawing.Drawing2D.DashStyle)(int)structure.ᜁ.ᜀ;
            newPen.DashStyle = style;
        }
        int cmdId = structure.ᜀ;
        ᜈ().ᜇ().ᜀ((object)newPen, cmdId);
    }

    private void jtm(nint record)
    {
        Type t = typeof(cgf);
        cgf structure = (cgf)this.ᜀ(record, t);
        int radius = structure.ᜁ;
        // The bounding box is the square around the center. A center of (10,20) with radius 5
        // gives X=5, Y=15 and a 10 by 10 box.
        System.Drawing.RectangleF rectangleF = System.Drawing.RectangleF.Empty;
        rectangleF.X = structure.ᜀ.vcs - radius;
        rectangleF.Y = structure.ᜀ.vct - radius;
        rectangleF.Width = 2 * radius;
        rectangleF.Height = 2 * radius;
        System.Drawing.PointF startPoint = ᜈ().ᜃ();
        // The zero-sweep spr᷋.AngleArc call is bracketed by two reads of ᜈ().ᜃ(), and those two
        // points become the connecting line that is added before the arc.
        bool moved = spr᷋.AngleArc(ᜈ().ᜏ(), structure.ᜀ.vcs, structure.ᜀ.vct, structure.ᜁ, structure.ᜂ, 0f);
        spr⃡.ᜀ(moved);
        System.Drawing.PointF arcStart = ᜈ().ᜃ();
        // Both angles are negated to flip their direction of rotation. A start of 90 with a sweep
        // of 45 becomes -90 and -45.
        float startAngle = -structure.ᜂ;
        float sweepAngle = -structure.ᜃ;
        rectangleF = ᜁ(rectangleF);
        startPoint = ᜁ(startPoint);
        arcStart = ᜁ(arcStart);
        if (ᜈ().ᜑ())
        {
            ᜈ().ᜎ().AddLine(startPoint, arcStart);
            ᜈ().ᜎ().AddArc(rectangleF, startAngle, sweepAngle);
        }
        else if (ᜈ().ᜂ() != null)
        {
            System.Drawing.PointF[] pointFs = new System.Drawing.PointF[] { startPoint, arcStart };
            ᜏ().ᜀ(ᜈ().ᜂ(), pointFs);
            ᜏ().ᜁ(ᜈ().ᜂ(), rectangleF, startAngle, sweepAngle);
        }
        // The full AngleArc is replayed at the end with the real sweep, after the managed drawing
        // is done.
        spr᷋.AngleArc(ᜈ().ᜏ(), structure.ᜀ.vcs, structure.ᜀ.vct, radius, structure.ᜂ, structure.ᜃ);
    }

    private void jtn(nint record)
    {
        System.Type t = typeof(cgg);
        cgg structure = (cgg)this.ᜀ(record, t);
        System.Drawing.RectangleF rectangleF = ᜁ(cfm.ᜁ(structure.ᜀ));
        if (ᜈ().ᜑ())
        {
            ᜈ().ᜎ().AddEllipse(rectangleF);
            return;
        }
        // In drawing mode, the ᜅ object is used before the ᜂ object, so the second one's output
        // lands on top of the first.
        if (ᜈ().ᜅ() != null)
        {
            ᜏ().ᜀ(ᜈ().ᜅ(), rectangleF);
        }
        if (ᜈ().ᜂ() != null)
        {
            ᜏ().ᜀ(ᜈ().ᜂ(), rectangleF);
        }
    }

    private void ᜑ(nint record)
    {
        System.Type t = typeof(cgg);
        cgg structure = (cgg)this.ᜀ(record, t);
        System.Drawing.RectangleF rectangleF = ᜁ(cfm.ᜁ(structure.ᜀ));
        // The single rectangle is wrapped in an array because the ᜏ().ᜀ overload used here takes
        // an array of rectangles.
        System.Drawing.RectangleF[] rects = new System.Drawing.RectangleF[1] { rectangleF };
        if (ᜈ().ᜑ())
        {
            ᜈ().ᜎ().AddRectangle(rectangleF);
            return;
        }
        if (ᜈ().ᜅ() != null)
        {
            ᜏ().ᜀ(ᜈ().ᜅ(), rects);
        }
        if (ᜈ().ᜂ() != null)
        {
            ᜏ().ᜀ(ᜈ().ᜂ(), rects);
        }
    }

    /// <summary>
    /// Builds a rounded rectangle as four edges joined by four quarter arcs, running clockwise from
    /// the left edge. The corner box uses the full corner width and height from structure.ᜁ, while
    /// the straight edges are inset by half of each.
    /// </summary>
    private void ᜐ(nint record)
    {
        Type t = typeof(cgh);
        cgh structure = (cgh)this.ᜀ(record, t);
        float num = structure.ᜁ.vda / 2f;
        float num2 = structure.ᜁ.ᜁ / 2f;
        System.Drawing.RectangleF rect = cfm.ᜁ(structure.ᜀ);
        System.Drawing.Drawing2D.GraphicsPath graphicsPath = new System.Drawing.Drawing2D.GraphicsPath();
        num = ᜄ(num);
        num2 = ᜃ(num2);
        rect = ᜁ(rect);
        float num3 = rect.X;
        // For rect (0,0,100,50) with corner 20 by 10, num is 10 and num2 is 5. The left edge runs
        // from (0,45) up to (0,5), and the first arc sits in the box (0,0,20,10).
        float num4 = rect.Bottom - num2;
        float num5 = num3;
        float num6 = rect.Y + num2;
        graphicsPath.AddLine(num3, num4, num5, num6);
        float num7 = 180f;
        float num8 = 90f;
        System.Drawing.RectangleF rectangle = System.Drawing.RectangleF.Empty;
        rectangle.Location = rect.Location;
        rectangle.Width = ᜄ(structure.ᜁ.vda);
        rectangle.Height = ᜃ(structure.ᜁ.ᜁ);
        graphicsPath.AddArc(rectangle, num7, num8);
        num3 = rect.X + num;
        num4 = rect.Y;
        num5 = rect.Right - num;
        num6 = num4;
        graphicsPath.AddLine(num3, num4, num5, num6);
        num7 = -90f;
        num8 = 90f;
        rectangle.X = rect.Right - rectangle.Width;
        rectangle.Y = rect.Y;
        graphicsPath.AddArc(rectangle, num7, num8);
        num3 = rect.Right;
        num4 = rect.Y + num2;
        num5 = num3;
        num6 = rect.Bottom - num2;
        graphicsPath.AddLine(num3, num4, num5, num6);
        num7 = 0f;
        num8 = 90f;
        rectangle.X = rect.Right - rectangle.Width;
        rectangle.Y = rect.Bottom - rectangle.Height;
        graphicsPath.AddArc(rectangle, num7, num8);
        num3 = rect.Right - num;
        num4 = rect.Bottom;
        num5 = rect.X + num;
        num6 = num4;
        graphicsPath.AddLine(num3, num4, num5, num6);
        num7 = 90f;
        num8 = 90f;
        rectangle.X = rect.X;
        rectangle.Y = rect.Bottom - rectangle.Height;
        graphicsPath.AddArc(rectangle, num7, num8);
        if (ᜈ().ᜑ())
        {
            ᜈ().ᜎ().AddPath(graphicsPath, connect: false);
        }
        else
        {
            if (ᜈ().ᜅ() != null)
            {
                ᜏ().ᜀ(ᜈ().ᜅ(), graphicsPath);
            }
            if (ᜈ().ᜂ() != null)
            {
                ᜏ().ᜀ(ᜈ().ᜂ(), graphicsPath);
            }
        }
        // The path is disposed right after use, whether it was added to the current path or drawn.
        graphicsPath.Dispose();
    }

    private void ᜏ(nint record)
    {
        Type t = typeof(sprᱶ);
        sprᱶ structure = (sprᱶ)this.ᜀ(record, t);
        System.Drawing.RectangleF rectangleF = ᜁ(cfm.ᜁ(structure.ᜀ));
        float num = (rectangleF.Left + rectangleF.Right) / 2f;
        float num2 = (rectangleF.Top + rectangleF.Bottom) / 2f;
        System.Drawing.PointF pointF = ᜁ(sprᦌ.ᜀ(structure.ᜁ));
        System.Drawing.PointF pointF2 = ᜁ(sprᦌ.ᜀ(structure.ᜂ));
        // The two angles come from ᜀ(center, point). The sweep is then forced into the range from
        // -360 up to but not including 0. For example, 30 and 120 give 90, which becomes -270.
        // Equal angles give 0, which becomes -360, a full ellipse.
        float num3 = ᜀ(num, num2, pointF.X, pointF.Y);
        float num4 = ᜀ(num, num2, pointF2.X, pointF2.Y);
        num4 -= num3;
        if (num4 >= 0f)
        {
            num4 -= 360f;
        }
        System.Drawing.Drawing2D.GraphicsPath graphicsPath = new System.Drawing.Drawing2D.GraphicsPath();
        graphicsPath.AddArc(rectangleF, num3, num4);
        // CloseFigure joins the arc's end back to its start with a straight line, which closes the
        // chord.
        graphicsPath.CloseFigure();
        if (ᜈ().ᜑ())
        {
            ᜈ().ᜎ().AddPath(graphicsPath, connect: false);
        }
        else
        {
            if (ᜈ().ᜅ() != null)
            {
                ᜏ().ᜀ(ᜈ().ᜅ(), graphicsPath);
            }
            if (ᜈ().ᜂ() != null)
            {
                ᜏ().ᜀ(ᜈ().ᜂ(), graphicsPath);
            }
        }
        graphicsPath.Dispose();
    }

    private void ᜎ(nint record)
    {
        Type t = typeof(sprᱶ);
        sprᱶ structure = (sprᱶ)this.ᜀ(record, t);
        // Unlike the chord and arc handlers, this one truncates the rectangle to integers first,
        // so both the center and AddPie use whole-number bounds.
        System.Drawing.Rectangle rectangle = System.Drawing.Rectangle.Truncate(ᜁ(cfm.ᜁ(structure.ᜀ)));
        float num = (rectangle.Left + rectangle.Right) / 2f;
        float num2 = (rectangle.Top + rectangle.Bottom) / 2f;
        System.Drawing.PointF pointF = ᜁ(sprᦌ.ᜀ(structure.ᜁ));
        System.Drawing.PointF pointF2 = ᜁ(sprᦌ.ᜀ(structure.ᜂ));
        float num3 = ᜀ(num, num2, pointF.X, pointF.Y);
        float num4 = ᜀ(num, num2, pointF2.X, pointF2.Y);
        num4 -= num3;
        if (num4 >= 0f)
        {
            num4 -= 360f;
        }
        if (ᜈ().ᜑ())
        {
            ᜈ().ᜎ().AddPie(rectangle, num3, num4);
            return;
        }
        if (ᜈ().ᜅ() != null)
        {
            ᜏ().ᜀ(ᜈ().ᜅ(), rectangle.X, rectangle.Y, rectangle.Width, rectangle.Height, num3, num4);
        }
        if (ᜈ().ᜂ() != null)
        {
            ᜏ().ᜀ(ᜈ().ᜂ(), (System.Drawing.RectangleF)rectangle, num3, num4);
        }
    }

    /// <summary>
    /// Shared by the arc and arc-to records. When arcTo is true, a line from the point returned by
    /// ᜈ().ᜃ() to the point computed from the record comes before the arc. It appears both in the
    /// path and in the drawn output.
    /// </summary>
    private void ᜁ(nint record, bool arcTo)
    {
        Type t = typeof(sprᱶ);
        sprᱶ structure = (sprᱶ)this.ᜀ(record, t);
        System.Drawing.RectangleF rectangleF = ᜁ(cfm.ᜁ(structure.ᜀ));
        float num = (rectangleF.Left + rectangleF.Right) / 2f;
        float num2 = (rectangleF.Top + rectangleF.Bottom) / 2f;
        System.Drawing.PointF pointF = ᜁ(sprᦌ.ᜀ(structure.ᜁ));
        System.Drawing.PointF pointF2 = ᜁ(sprᦌ.ᜀ(structure.ᜂ));
        float num9 = ᜀ(num, num2, pointF.X, pointF.Y);
        float num10 = ᜀ(num, num2, pointF2.X, pointF2.Y);
        num10 -= num9;
        if (num10 >= 0f)
        {
            num10 -= 360f;
        }
        System.Drawing.PointF first = System.Drawing.PointF.Empty;
        System.Drawing.PointF second = System.Drawing.PointF.Empty;
        if (arcTo)
        {
            first = ᜁ(ᜈ().ᜃ());
            second = ᜀ(cfm.ᜂ(structure.ᜀ), sprᦌ.ᜁ(structure.ᜁ));
            second = ᜁ(second);
        }
        if (ᜈ().ᜑ())
        {
            if (arcTo)
            {
                ᜈ().ᜎ().AddLine(first, second);
            }
            ᜈ().ᜎ().AddArc(rectangleF, num9, num10);
        }
        else if (ᜈ().ᜂ() != null)
        {
            if (arcTo)
            {
                System.Drawing.PointF[] points = new System.Drawing.PointF[] { first, second };
                ᜏ().ᜀ(ᜈ().ᜂ(), points);
            }
            ᜏ().ᜁ(ᜈ().ᜂ(), rectangleF, num9, num10);
        }
        // The native Arc and ArcTo calls receive the record's raw coordinates, not the values
        // passed through ᜁ that the managed drawing used.
        System.Drawing.Point start = sprᦌ.ᜁ(structure.ᜁ);
        System.Drawing.Point end = sprᦌ.ᜁ(structure.ᜂ);
        if (arcTo)
        {
            spr᷋.ArcTo(ᜈ().ᜏ(), structure.ᜀ.vcw, structure.ᜀ.vcx, structure.ᜀ.vcy, structure.ᜀ.vcz, start.X, start.Y, end.X, end.Y);
        }
        else
        {
            spr᷋.Arc(ᜈ().ᜏ(), structure.ᜀ.vcw, structure.ᜀ.vcx, structure.ᜀ.vcy, structure.ᜀ.vcz, start.X, start.Y, end.X, end.Y);
        }
    }

    private void ᜍ(nint record)
    {
        // Outside path mode the record does nothing. Inside it, the managed path and the native
        // handle both close the current figure, which keeps them in step.
        if (ᜈ().ᜑ())
        {
            ᜈ().ᜎ().CloseFigure();
            spr᷋.CloseFigure(ᜈ().ᜏ());
        }
    }

    /// <summary>
    /// The record struct is read only to consume it, and its value is discarded.
    /// </summary>
    private void ᜌ(nint record)
    {
        System.Type t = typeof(sprᰴ);
        _ = (sprᰴ)this.ᜀ(record, t);
        // Managed filling only happens once path mode has ended and a path exists. FillMode is
        // taken from ᜈ().ᜄ() only when there is an ᜅ object to fill with.
        if (ᜈ().ᜎ() != null && !ᜈ().ᜑ())
        {
            ᜈ().ᜎ().CloseAllFigures();
            if (ᜈ().ᜅ() != null)
            {
                ᜈ().ᜎ().FillMode = ᜈ().ᜄ();
                ᜏ().ᜀ(ᜈ().ᜅ(), ᜈ().ᜎ());
            }
        }
        spr᷋.FillPath(ᜈ().ᜏ());
        // The stored path is cleared after both the managed and native fills, so a later fill
        // record with no new path draws nothing in managed code.
        ᜈ().ᜀ((System.Drawing.Drawing2D.GraphicsPath)null);
    }

    private void ᜋ(nint record)
    {
        System.Type t = typeof(sprᰴ);
        _ = (sprᰴ)this.ᜀ(record, t);
        if (ᜈ().ᜎ() != null && !ᜈ().ᜑ())
        {
            ᜈ().ᜎ().CloseAllFigures();
            // Unlike the fill-only handler, FillMode is set here whenever there is a path. The
            // path is then drawn with the ᜅ object and the ᜂ object, each only when present.
            ᜈ().ᜎ().FillMode = ᜈ().ᜄ();
            if (ᜈ().ᜅ() != null)
            {
                ᜏ().ᜀ(ᜈ().ᜅ(), ᜈ().ᜎ());
            }
            if (ᜈ().ᜂ() != null)
            {
                ᜏ().ᜀ(ᜈ().ᜂ(), ᜈ().ᜎ());
            }
        }
        spr᷋.StrokeAndFillPath(ᜈ().ᜏ());
        ᜈ().ᜀ((System.Drawing.Drawing2D.GraphicsPath)null);
    }
}
