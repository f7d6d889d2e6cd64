/*
 * Renders the context's outline (ryc) into a new CMapHandler raster through Page2.mti and reports
 * mti's result. The outline is temporarily moved by the origin, shifted so its rounded bounds
 * start at zero, and scaled by scaleX and scaleY when they are nonzero. Afterwards each change is
 * undone, so the outline ends where it started. The raster is stored in context.rxz only when mti
 * returns 0.
 */
using System.Runtime.CompilerServices;

internal class PathTransformer : BaseEntry {
    public PathTransformer() {
    }

    public int TransformPath(GraphicsContext2 context, PositionAccumulator origin, int scaleX, int scaleY) {
        int result = 0;
        LongRectangle bounds = new LongRectangle();
        StateHolder state = new StateHolder();
        CurveWalker outline = context.ryc;

        if (origin != null) {
            outline.Offset(origin.X, origin.Y);
        }

        outline.Emit(bounds);
        // Left and bottom are adjusted with htr and right and top with htq before the size is
        // computed.
        bounds.Left = FixedMath.htr(bounds.Left);
        bounds.Bottom = FixedMath.htr(bounds.Bottom);
        bounds.Right = FixedMath.htq(bounds.Right);
        bounds.aiid = FixedMath.htq(bounds.aiid);
        // Shifting right by 6 divides by 64, so a span of 640 gives width 10. Both values are cast
        // to uint, so a negative span would wrap.
        uint width = (uint) ((bounds.Right - bounds.Left) >> 6);
        uint height = (uint) ((bounds.aiid - bounds.Bottom) >> 6);

        if ((context.ryd & 1U) != 0U) {
            context.ryd = (uint) (context.ryd & 18446744073709551614UL);
        }

        uint pitch = width;
        // A scale of 0 means no scaling. With scaleX 3, width 10 becomes 30, and the pitch is
        // htq(30, 4).
        if (scaleX != 0) {
            width = (uint) (width * scaleX);
            pitch = FixedMath.htq(width, 4U);
        }
        if (scaleY != 0) {
            height *= (uint) scaleY;
        }

        CMapHandler raster = new CMapHandler();
        raster.pic = '\u0002';
        raster.pia = 256;
        raster.phy = (int) width;
        raster.phx = (int) height;
        raster.phz = (int) pitch;
        // Bit 0 of ryd is set here and stays set even when mti fails.
        context.ryd |= 1U;
        // This moves the outline so its adjusted bounds start at zero, while phv and phw keep the
        // original position in units of 64.
        outline.Offset(-bounds.Left, -bounds.Bottom);
        state.Parent = context.rxy;
        state.Handler = raster;
        state.Payload = outline;
        state.Depth = 1;
        state.Handler.phv = (int) (bounds.Left >> 6);
        state.Handler.phw = (int) (bounds.Bottom >> 6);

        // Scaling is applied in place to the shared outline points. It is reversed after mti by
        // integer division, which restores each value exactly unless the multiplication
        // overflowed.
        if (scaleX != 0) {
            for (int i = 0; i < outline.PointCount; i++) {
                outline.Points[i].X *= scaleX;
            }
        }
        if (scaleY != 0) {
            for (int i = 0; i < outline.PointCount; i++) {
                outline.Points[i].Y *= scaleY;
            }
        }

        Page2 page = new Page2();
        page.mrc = outline;
        result = page.mti(state);

        if (scaleX != 0) {
            for (int i = 0; i < outline.PointCount; i++) {
                outline.Points[i].X /= scaleX;
            }
        }
        if (scaleY != 0) {
            for (int i = 0; i < outline.PointCount; i++) {
                outline.Points[i].Y /= scaleY;
            }
        }

        // These offsets undo the bounds shift and then the origin shift, in the reverse of the
        // order they were applied.
        outline.Offset(bounds.Left, bounds.Bottom);
        if (result == 0) {
            context.rxz = raster;
        }

        if (outline != null && origin != null) {
            outline.Offset(-origin.X, -origin.Y);
        }
        return result;
    }
}
