/*
 * Computes, for one hatch line, its two endpoints in kmz and a four-point path in the pen-like
 * object kmy, choosing a vertical, horizontal or sloped case from kmw and kmv. The pen is created
 * once in the constructor and rebuilt on each DrawHatching call. When addToClip is set, the
 * finished path and a color child are appended to the clip's anww list.
 */
using System;
using System.Drawing;
using LanvoDex.General.Render.ViewLayer;

internal class HatchPatternLine : StrokeShapeBase
{
    public HatchPatternLine(float value1, float value2, float value3, float value4, float value5, float value6, Color color)
        : base(value1, value2, value3, value4, value5, value6, color)
    {
        kmy = RendererFactory.CreatePen(LayerType.PS);
    }

    /// <summary>
    /// kmw of zero gives a vertical line at x = kmt spanning the full height, kmv of zero a
    /// horizontal one at y = kmu across the width, and any other pair a sloped line solved at x = 0
    /// and x = width.
    /// </summary>
    public override void DrawHatching(ClipElement clip, float width, float height, bool addToClip)
    {
        float num;
        float num2;
        if (kmw == 0f)
        {
            kmz[0] = new PointF(kmt, 0f);
            kmz[1] = new PointF(kmt, height);
            kmy.__n7902699be42c8a8e46fbbb45(kmt, 0f);
            kmy.__n2c624232cdd221771294dfbb(kmt, height);
            kmy.__n2c624232cdd221771294dfbb(kmr, height);
            kmy.__n2c624232cdd221771294dfbb(kmr, 0f);
        }
        else if (kmv == 0f)
        {
            kmz[0] = new PointF(0f, kmu);
            kmz[1] = new PointF(width, kmu);
            kmy.__n7902699be42c8a8e46fbbb45(0f, kmu);
            kmy.__n2c624232cdd221771294dfbb(width, kmu);
            kmy.__n2c624232cdd221771294dfbb(width, kms);
            kmy.__n2c624232cdd221771294dfbb(0f, kms);
        }
        else
        {
            float mint2 = kna(kmt, kmu, kmv, kmw);
            // Example: kna returning 10, kmw = 2, kmv = 1 and width = 100 give num = -5 and num2 =
            // -(10 + 100) / 2 = -55, so kmz holds (0, -5) and (100, -55).
            num = 0f - mint2 / kmw;
            num2 = -(mint2 + width * kmv) / kmw;
            kmz[0] = new PointF(0f, (float)Math.Round(num));
            kmz[1] = new PointF(width, (float)Math.Round(num2));
            // The path edge along the line is shifted by one unit, down when kms is nonzero and up
            // when it is zero, while kmz keeps the rounded unshifted points.
            if (kms != 0f)
            {
                kmy.__n7902699be42c8a8e46fbbb45(0f, num - 1f);
                kmy.__n2c624232cdd221771294dfbb(width, num2 - 1f);
                kmy.__n2c624232cdd221771294dfbb(width, kms);
                kmy.__n2c624232cdd221771294dfbb(0f, kms);
            }
            else
            {
                kmy.__n7902699be42c8a8e46fbbb45(0f, num + 1f);
                kmy.__n2c624232cdd221771294dfbb(width, num2 + 1f);
                kmy.__n2c624232cdd221771294dfbb(width, kms);
                kmy.__n2c624232cdd221771294dfbb(0f, kms);
            }
        }
        // When addToClip is false, only kmz and kmy change and the clip is left untouched.
        if (addToClip)
        {
            clip.anww.Add(kmy.__n108c995b953c8a35561103e2());
            clip.anww.Add(new ChildInfo(ArgbColor.abhg(kmx)));
        }
    }
}
