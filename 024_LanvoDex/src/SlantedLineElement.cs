/// <summary>
/// Computes a straight line across a drawing area of the given width and height, and a closed
/// four-corner path bounded by that line. The line's two endpoints go into knh. When requested, the
/// path and a brush of color knf are appended to a path list.
/// </summary>
internal class SlantedLineElement : DrawingElement
{
    public SlantedLineElement(float limitX, float limitY, float pointX, float pointY, float coefficientX, float coefficientY, System.Drawing.Color color)
    : base(limitX, limitY, pointX, pointY, coefficientX, coefficientY, color)
    {
        kng = LayerFactory.amfg(LanvoDex.General.Render.ViewLayer.LayerType.PS);
    }

    public override void WriteOperators(BrushedPathList paths, float width, float height, bool write)
    {
        // kne is tested before knd, so when both are zero the line is vertical at x = knb, and the
        // path spans from knb to kmz.
        if (kne == 0f)
        {
            knh[0] = new System.Drawing.PointF(knb, 0f);
            knh[1] = new System.Drawing.PointF(knb, height);
            kng.__n7902699be42c8a8e46fbbb45(knb, 0f);
            kng.__n2c624232cdd221771294dfbb(knb, height);
            kng.__n2c624232cdd221771294dfbb(kmz, height);
            kng.__n2c624232cdd221771294dfbb(kmz, 0f);
        }
        else if (knd == 0f)
        {
            knh[0] = new System.Drawing.PointF(0f, knc);
            knh[1] = new System.Drawing.PointF(width, knc);
            kng.__n7902699be42c8a8e46fbbb45(0f, knc);
            kng.__n2c624232cdd221771294dfbb(width, knc);
            kng.__n2c624232cdd221771294dfbb(width, kna);
            kng.__n2c624232cdd221771294dfbb(0f, kna);
        }
        else
        {
            // In the general case, y = -(offset + x·knd) / kne. For example, offset 10, knd 2, kne
            // -5 and width 100 give startY 2 and endY 42. Only the knh endpoints are rounded.
            float offset = kni(knb, knc, knd, kne);
            float startY = -offset / kne;
            float endY = -(offset + width * knd) / kne;
            knh[0] = new System.Drawing.PointF(0f, (float)System.Math.Round(startY));
            knh[1] = new System.Drawing.PointF(width, (float)System.Math.Round(endY));
            // The path edge moves one unit off the line toward the side that closes at kna: it
            // subtracts 1 when kna is nonzero and adds 1 when kna is zero.
            if (kna != 0f)
            {
                kng.__n7902699be42c8a8e46fbbb45(0f, startY - 1f);
                kng.__n2c624232cdd221771294dfbb(width, endY - 1f);
                kng.__n2c624232cdd221771294dfbb(width, kna);
                kng.__n2c624232cdd221771294dfbb(0f, kna);
            }
            else
            {
                kng.__n7902699be42c8a8e46fbbb45(0f, startY + 1f);
                kng.__n2c624232cdd221771294dfbb(width, endY + 1f);
                kng.__n2c624232cdd221771294dfbb(width, kna);
                kng.__n2c624232cdd221771294dfbb(0f, kna);
            }
        }

        // When write is false, only knh and the layer path are updated.
        if (write)
        {
            paths.items.Add(kng.__n108c995b953c8a35561103e2());
            paths.items.Add(new BrushHandle(ColorValue.abhk(knf)));
        }
    }
}
