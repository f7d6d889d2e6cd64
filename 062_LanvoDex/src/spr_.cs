/*
 * Handles individual GDI-style drawing records, each taking either a pointer to a record structure
 * or a byte array. Some handlers only forward values to native calls on sprᭇ, such as map mode,
 * window and viewport origin and extent, scaling, path bracketing and ICM mode. Others build
 * System.Drawing pens, brushes and paths and either register them through ᜈ().ᜇ() or draw through
 * ᜏ(). Path state connects the handlers: ᜱ creates a GraphicsPath and passes true to ᜈ().ᜀ, ᜮ and
 * ᜭ pass false, and while ᜈ().ᜑ() is true the line and polygon handlers append to ᜈ().ᜎ() instead
 * of drawing. ᜬ then turns that path into a clip.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using LanvoDex.Native;

internal partial class spr᪹ : sprᦇ
{

    #region Methods

    /// <summary>
    /// Converts a pen record into a Pen by decoding the GDI pen-style bit fields (type, dash style,
    /// end cap and join), then registers the pen under flPenDesc.ᜀ.
    /// </summary>
    void flu(IntPtr A_0)
    {
        float num;
        bool fMiterLimitValid;
        PS_PEN_STYLE nUnitStyle;
        PS_PEN_CAP_STYLE eudtStyleCap;
        PS_PEN_JOIN_STYLE eudtStyleJoin;
        Pen pen = null;
        sprᣒ flPenDesc = default(sprᣒ);

        flPenDesc = (sprᣒ)ᜀ(A_0, (ValueType)flPenDesc);

        // The type field selects cosmetic or geometric. Only geometric widths pass through ᜄ;
        // cosmetic widths keep the raw record value.
        PS_PEN_TYPE lPenStyle = (PS_PEN_TYPE)(flPenDesc.ᜅ & 0xF0000);
        float flWidth = flPenDesc.ᜆ;

        if (lPenStyle == PS_PEN_TYPE.PS_GEOMETRIC)
        {
            flWidth = ᜄ(flWidth);
        }

        pen = new Pen(
            ColorTranslator.FromWin32(flPenDesc.ᜈ),
            flWidth
        );

        // The native miter limit is copied only when the query succeeds; otherwise the Pen keeps
        // its default.
        fMiterLimitValid = sprᭇ.GetMiterLimit(ᜈ().ᜏ(), out num);
        if (fMiterLimitValid)
        {
            pen.MiterLimit = num;
        }

        nUnitStyle = (PS_PEN_STYLE)(flPenDesc.ᜅ & 0xF);
        // GDI styles 0 to 4 (solid, dash, dot, dash-dot, dash-dot-dot) have the same numbers in
        // DashStyle, so a direct cast works. Style 5 is the null pen, shown by a transparent
        // color. Higher styles keep the default solid line.
        if ((int)nUnitStyle < 5)
        {
            pen.DashStyle = (DashStyle)nUnitStyle;
        }
        else if ((int)nUnitStyle == 5)
        {
            pen.Color = Color.Transparent;
        }

        // Cap and join values outside the three listed cases leave the Pen's defaults unchanged.
        eudtStyleCap = (PS_PEN_CAP_STYLE)(flPenDesc.ᜅ & 0xF00);
        switch (eudtStyleCap)
        {
            case PS_PEN_CAP_STYLE.PS_ENDCAP_ROUND:
                pen.EndCap = LineCap.Round;
                break;
            case PS_PEN_CAP_STYLE.PS_ENDCAP_SQUARE:
                pen.EndCap = LineCap.Square;
                break;
            case PS_PEN_CAP_STYLE.PS_ENDCAP_FLAT:
                pen.EndCap = LineCap.Flat;
                break;
            default:
                break;
        }

        eudtStyleJoin = (PS_PEN_JOIN_STYLE)(flPenDesc.ᜅ & 0xF000);
        switch (eudtStyleJoin)
        {
            case PS_PEN_JOIN_STYLE.PS_JOIN_ROUND:
                pen.LineJoin = LineJoin.Round;
                break;
            case PS_PEN_JOIN_STYLE.PS_JOIN_BEVEL:
                pen.LineJoin = LineJoin.Bevel;
                break;
            case PS_PEN_JOIN_STYLE.PS_JOIN_MITER:
                pen.LineJoin = LineJoin.Miter;
                break;
            default:
                break;
        }

        ᜈ().ᜇ().ᜀ((object)pen, flPenDesc.ᜀ);
    }

    /// <summary>
    /// Reads a 32-bit key at offset 0, looks it up through ᜈ().ᜇ().ᜂ and passes the result to
    /// ᜈ().ᜀ. When the object is an sprᤒ, its ᜁ() value is also stored in flr. A null array throws.
    /// </summary>
    void ᜁ(byte[] A_0)
    {
        int h;
        object a;

        if (A_0 != null)
        {
            h = BitConverter.ToInt32(A_0, 0);
            a = ᜈ().ᜇ().ᜂ(h);
            ᜈ().ᜀ(a);
            if (a is sprᤒ)
            {
                flr = (a as sprᤒ).ᜁ();
            }
        }
        else
        {
            throw new ArgumentNullException();
        }

    }
    /// <summary>
    /// Reads a 32-bit key at offset 0, resolves it through ᜈ().ᜇ().ᜃ and passes the result to
    /// ᜈ().ᜁ. A null array throws.
    /// </summary>
    void ᜀ(byte[] A_0)
    {
        int lplogpen;
        object newpen;
        if (A_0 != null)
        {
            lplogpen = BitConverter.ToInt32(A_0, 0);
            newpen = ᜈ().ᜇ().ᜃ(lplogpen);
            ᜈ().ᜁ(newpen);
        }
        else {
            throw new ArgumentNullException();
        }
        
    }

    /// <summary>
    /// Builds a brush from a brush record. Only solid, null and hatched styles produce a brush; any
    /// other style leaves it null, and nothing is registered.
    /// </summary>
    void flv(IntPtr A_0)
    {
        Brush brush = null;

        Type strBrush = typeof(sprᷢ);
        sprᷢ lplogbrush = (sprᷢ)ᜀ(A_0, strBrush);
        Color color = ColorTranslator.FromWin32(lplogbrush.ᜁ.ᜁ);

        switch (lplogbrush.ᜁ.ᜀ) {
            case BS_BRUSH_STYLE.BS_SOLID:
                brush = new SolidBrush( color );
                break;
            case BS_BRUSH_STYLE.BS_NULL:
                // Color.Empty has an alpha of 0, so the null brush paints nothing visible.
                brush = new SolidBrush( Color.Empty );
                break;
            case BS_BRUSH_STYLE.BS_HATCHED:
                // The hatch index is cast directly. GDI hatch values 0 to 5 share their numbers
                // with the first six HatchStyle members. The background color comes from the
                // current native background color when the record is read.
                HatchStyle brushStyle = (HatchStyle)(int)lplogbrush.ᜁ.ᜂ;
                int background = sprᭇ.GetBkColor(ᜈ().ᜏ());
                Color backgroundColor = ColorTranslator.FromWin32(background);
                brush = new HatchBrush(
                    brushStyle,
                    color,
                    backgroundColor
                );
                break;
        }

        if (brush != null)
        {
            int brushAddress = lplogbrush.ᜀ;
            ᜈ().ᜇ().ᜀ( (object)brush, brushAddress );
        }
    }

    void flw(IntPtr A_0)
    {
        Type strFillMode = typeof(sprᢏ);
        sprᢏ ig = (sprᢏ)ᜀ(A_0, strFillMode);
        // GDI numbers fill modes from 1 (alternate = 1, winding = 2), while FillMode starts at 0.
        // For example, a record value of 2 becomes 1, which is Winding.
        FillMode mode = (FillMode)(ig.ᜀ - 1);
        ᜈ().ᜀ(mode);
    }
    
    /// <summary>
    /// Decodes a poly-polygon record: a polygon count, a point count, the per-polygon counts, then
    /// the points. A_1 is forwarded to the point reader. num is the running byte offset and is
    /// advanced by each reader.
    /// </summary>
    void ᜂ( byte[] A_0, bool A_1 )
    {
        int num;
        int cPolys;
        int cPoints;
        int i;

        if (A_0 == null)
        {
            throw new ArgumentNullException();
        }

        num = 0;
        int flPoly_cntSize = sprᦇ.flh;
        ᜀ(A_0, ref num);
        cPolys = BitConverter.ToInt32(A_0, num);
        num += flPoly_cntSize;
        cPoints = BitConverter.ToInt32(A_0, num);
        num += flPoly_cntSize;

        // Rejects negative counts and counts that cannot fit in the remaining entries. The sum is
        // taken as long so two large counts cannot overflow. For example, 24 bytes left with flh =
        // 4 gives 6 entries, so cPolys 2 plus cPoints 5 throws.
        long remainingEntries = (long)(A_0.Length - num) / flPoly_cntSize;
        if (cPolys < 0 || cPoints < 0 || (long)cPolys + cPoints > remainingEntries)
        {
            throw new ArgumentException();
        }

        int[] polyCounts = ᜀ(A_0, cPolys, ref num);
        Point[] lpPoints = ᜀ(A_0, cPoints, ref num, A_1);
        int curPoint = 0;

        GraphicsPath graphicsPath = new GraphicsPath(ᜈ().ᜄ());

        for (i = 0; i < cPolys; i++)
        {
            int numPoints = polyCounts[i];
            // Each polygon's count is checked against the points still unused, so a bad count
            // throws instead of reading past lpPoints.
            if (numPoints < 0 || numPoints > lpPoints.Length - curPoint)
            {
                throw new ArgumentException();
            }
            PointF[] polyPoints = new PointF[numPoints];
            int pointIndex = 0;
            bool hasDistinctPoints = false;
            int lastIndex = curPoint + numPoints;

            for (int cPolyInd = curPoint; cPolyInd < lastIndex; cPolyInd++)
            {
                PointF point = lpPoints[cPolyInd];
                polyPoints[pointIndex] = point;
                // A polygon is added only if some point differs from the one before it. For
                // example, a three-point polygon made of one repeated point is skipped, but
                // curPoint still moves past its points.
                if (pointIndex > 0 && polyPoints[pointIndex - 1] != point)
                {
                    hasDistinctPoints = true;
                }
                pointIndex++;
            }

            curPoint += pointIndex;
            if (hasDistinctPoints)
            {
                graphicsPath.AddPolygon(polyPoints);
                graphicsPath.CloseFigure();
            }
        }

        // In path mode the shapes are appended to the stored path and nothing is drawn.
        if (ᜈ().ᜑ())
        {
            ᜈ().ᜎ().AddPath(graphicsPath, false);
        }
        else
        {
            if (ᜈ().ᜅ() != null)
            {
                // A winding fill uses the path itself, while other fill modes go through a Region
                // built from it.
                if (ᜈ().ᜄ() == FillMode.Winding)
                {
                    ᜏ().ᜀ(ᜈ().ᜅ(), graphicsPath);
                }
                else
                {
                    ᜏ().ᜀ(ᜈ().ᜅ(), new Region(graphicsPath));
                }
            }

            if (ᜈ().ᜂ() != null)
            {
                ᜏ().ᜀ(new Pen(ᜈ().ᜅ()), graphicsPath);
            }
        }

        // The temporary path is disposed even in path mode, which is valid because AddPath copies
        // its figures into the target path.
        graphicsPath.Dispose();
    }

    void flx(IntPtr A_0)
    {
        Type strMapMode = typeof(sprᢏ);
        sprᢏ ig = (sprᢏ)ᜀ(A_0, strMapMode);
        sprᭇ.SetMapMode(ᜈ().ᜏ(), ig.ᜀ);
    }

    void fly(IntPtr A_0)
    {
        Type strPts = typeof(sprά);
        sprά pts = (sprά)ᜀ(A_0, strPts);
        sprᰍ vecPt1 = pts.ᜀ;
        spr᳷ vecPt2 = default(spr᳷);
        sprᭇ.SetWindowOrgEx(ᜈ().ᜏ(), vecPt1.ntu, vecPt1.ᜁ , ref vecPt2);
    }

    void flz(IntPtr A_0)
    {
        Type strPts = typeof(sprά);
        sprά pts = (sprά)ᜀ(A_0, strPts);
        sprᰍ vecPt = pts.ᜀ;
        sprᰍ vecPt2 = default(sprᰍ);
        sprᭇ.SetWindowExtEx(ᜈ().ᜏ(), vecPt.ntu, vecPt.ᜁ, ref vecPt2);
    }

    void fma(IntPtr A_0)
    {
        Type strPts = typeof(sprឹ);
        sprឹ pts = (sprឹ)ᜀ(A_0, strPts);
        spr᳷ vecPt1 = pts.ᜀ;
        spr᳷ vecPt2 = default(spr᳷);
        sprᭇ.SetViewportOrgEx(ᜈ().ᜏ(), vecPt1.ntl, vecPt1.ntm, ref vecPt2);
    }

    void fmb(IntPtr A_0)
    {
        Type strPts = typeof(sprά);
        sprά pts = (sprά)ᜀ(A_0, strPts);
        sprᰍ vecPt = pts.ᜀ;
        sprᰍ vecPt2 = default(sprᰍ);
        sprᭇ.SetViewportExtEx(ᜈ().ᜏ(), vecPt.ntu, vecPt.ᜁ, ref vecPt2);
    }

    /// <summary>
    /// True only when both components are at most 1. For example, (1, 0) gives true and (2, 1)
    /// gives false.
    /// </summary>
    bool ᜀ(sprᰍ A_0)
    {
        return (A_0.ntu <= 1) && (A_0.ᜁ <= 1);
    }

    /// <summary>
    /// fmc and fmd pass the record's four fields to the native scaling call and hand the success
    /// flag to sprᦇ.ᜀ.
    /// </summary>
    void fmc(IntPtr A_0)
    {
        Type strScaleVPExt = typeof(sprḗ);
        sprḗ scale = (sprḗ)ᜀ(A_0, strScaleVPExt);
        sprᰍ rawSize = default(sprᰍ);

        bool num;

        num = sprᭇ.ScaleViewportExtEx(
            ᜈ().ᜏ(),
            scale.ᜀ,
            scale.ᜁ,
            scale.ᜂ,
            scale.ᜃ,
            ref rawSize
        );

        sprᦇ.ᜀ(num);
    }

    void fmd(IntPtr A_0)
    {
        Type strScaleVPExt = typeof(sprḗ);
        sprḗ scale = (sprḗ)ᜀ(A_0, strScaleVPExt);
        sprᰍ rawSize = default(sprᰍ);

        bool num;

        num = sprᭇ.ScaleWindowExtEx(
            ᜈ().ᜏ(),
            scale.ᜀ,
            scale.ᜁ,
            scale.ᜂ,
            scale.ᜃ,
            ref rawSize
        );

        sprᦇ.ᜀ(num);
    }

    void ᜱ(IntPtr A_0)
    {
        bool flag;

        // Starts a native path, then stores a new GraphicsPath using the current fill mode and
        // passes true, so later line and polygon records are collected into it.
        flag = sprᭇ.BeginPath(ᜈ().ᜏ());
        sprᦇ.ᜀ(flag);

        FillMode nFillMode;

        nFillMode = ᜈ().ᜄ();

        ᜈ().ᜀ(new GraphicsPath(nFillMode));
        ᜈ().ᜀ(true);
    }

    void ᜰ(IntPtr A_0)
    {
        Type strPts = typeof(sprᵆ);
        sprᵆ position = (sprᵆ)ᜀ(A_0, strPts);
        spr᳷ vecPt = position.ᜀ;

        ᜈ().ᜀ(spr᳷.ᜀ(vecPt));
    }

    /// <summary>
    /// Draws from the position returned by ᜈ().ᜃ() to the record's point. The native LineTo
    /// receives the raw coordinates, while the managed points go through ᜁ and are shifted by half
    /// the pen width. For example, a width-3 pen shifts both points by 1.5. Without a pen the shift
    /// is 0.
    /// </summary>
    void ᜯ(IntPtr A_0)
    {
        Type strPts = typeof(sprᵆ);
        sprᵆ position = (sprᵆ)ᜀ(A_0, strPts);
        spr᳷ vecPt = position.ᜀ;

        PointF oldWPos = ᜈ().ᜃ();
        PointF newWPos = new PointF(vecPt.ntl, vecPt.ntm);
        float halfWidth = ᜈ().ᜂ() != null ? ᜈ().ᜂ().Width / 2f : 0f;

        oldWPos = ᜁ(oldWPos);
        oldWPos.X += halfWidth;
        oldWPos.Y += halfWidth;
        newWPos = ᜁ(newWPos);
        newWPos.X += halfWidth;
        newWPos.Y += halfWidth;

        bool flag = sprᭇ.LineTo(ᜈ().ᜏ(), vecPt.ntl, vecPt.ntm);
        sprᦇ.ᜀ(flag);

        // In path mode the line is added to the stored path, and the handler returns before
        // drawing.
        if (ᜈ().ᜑ())
        {
            ᜈ().ᜎ().AddLine(oldWPos, newWPos);
            return;
        }

        if (ᜈ().ᜂ() != null)
        {
            PointF[] linePoints = new PointF[] { oldWPos, newWPos };
            ᜏ().ᜀ(ᜈ().ᜂ(), linePoints);
        }
    }

    /// <summary>
    /// Ends the native path and passes false. The stored path is kept so ᜬ can use it afterwards.
    /// </summary>
    void ᜮ(IntPtr A_0)
    {
        bool flag;

        flag = sprᭇ.EndPath(ᜈ().ᜏ());
        sprᦇ.ᜀ(flag);
        ᜈ().ᜀ(false);
    }

    void ᜭ(IntPtr A_0)
    {
        bool flag;

        flag = sprᭇ.AbortPath(ᜈ().ᜏ());
        sprᦇ.ᜀ(flag);
        // Clears the stored path only if one exists, then leaves path mode.
        GraphicsPath currentPath = ᜈ().ᜎ();
        if (currentPath != null)
        {
            ᜈ().ᜀ((GraphicsPath)null);
        }
        ᜈ().ᜀ(false);
    }

    void ᜬ(IntPtr A_0)
    {
        COMBINE_RGN nCombineMode = default(COMBINE_RGN);

        Type strSelClipPath = typeof(sprᢏ);
        sprᢏ intValue = (sprᢏ)ᜀ(A_0, strSelClipPath);
        bool flag = sprᭇ.SelectClipPath(ᜈ().ᜏ(), intValue.ᜀ);
        sprᦇ.ᜀ(flag);
        GraphicsPath clipPath = ᜈ().ᜎ();
        if (clipPath != null)
        {
            nCombineMode = (COMBINE_RGN)intValue.ᜀ;
            // GDI uses RGN_AND to RGN_DIFF (1 to 4) with the same numbers as CombineMode Intersect
            // to Exclude. RGN_COPY (5) must become Replace (0), because 5 in CombineMode means
            // Complement.
            int combineMode = nCombineMode == COMBINE_RGN.RGN_COPY ? 0 : (int)nCombineMode;
            ᜏ().ᜀ(clipPath, (CombineMode)combineMode);
        }
    }

    void ᜫ(IntPtr A_0)
    {
        GraphicsPath path = null;
        Color fillColor = default( Color );

        vu polygon = default(vu);
        polygon = (vu)ᜀ(A_0, (ValueType)polygon);
        PointF[] points = ᜁ(polygon.ᜂ);

        // Any exception while adding or drawing is caught and discarded, so the handler always
        // returns normally.
        try
        {
            if (ᜈ().ᜑ())
            {
                ᜈ().ᜎ().AddPolygon(points);
            }
            else
            {
                path = new GraphicsPath(ᜈ().ᜄ());
                path.AddPolygon(points);

                if (ᜈ().ᜅ() != null)
                {
                    ᜏ().ᜀ(ᜈ().ᜅ(), path);
                    // The vertical extent is reported only when the polygon was filled.
                    ᜁ(points);
                }

                if (ᜈ().ᜂ() != null)
                {
                    fillColor = ᜈ().ᜂ().Color;
                    // A pen with zero alpha draws no outline, which covers the null pen made
                    // transparent in flu.
                    if (fillColor.A != 0)
                    {
                        ᜏ().ᜀ(ᜈ().ᜂ(), path);
                    }
                }

                path.Dispose();
            }
        }
        catch (Exception)
        {
        }
    }

    /// <summary>
    /// Finds the smallest and largest Y and passes an sprᦻ built from the minimum and an inclusive
    /// height to ᜆ().ᜂ. For example, Ys of 10, 4 and 7 give (4, 7). Arrays with fewer than two
    /// points are ignored.
    /// </summary>
    void ᜁ(PointF[] A_0)
    {
        if (A_0 == null || A_0.Length < 2)
        {
            return;
        }

        float minY = A_0[0].Y;
        float maxY = A_0[0].Y;

        for (int i = 1; i < A_0.Length; i++)
        {
            // The else branch is safe because both bounds start at the first point, so one value
            // can never be both a new maximum and a new minimum.
            if (A_0[i].Y > maxY)
            {
                maxY = A_0[i].Y;
            }
            else if (A_0[i].Y < minY)
            {
                minY = A_0[i].Y;
            }
        }

        sprᦻ extent = new sprᦻ(minY, maxY - minY + 1f);
        ᜆ().ᜂ(extent);
    }

    void ᜪ(IntPtr A_0)
    {
        Type strIcmMode = typeof(sprᢏ);
        sprᢏ ig = (sprᢏ)ᜀ(A_0, strIcmMode);
        sprᭇ.SetICMMode(ᜈ().ᜏ(), ig.ᜀ);
    }

    #endregion

}
