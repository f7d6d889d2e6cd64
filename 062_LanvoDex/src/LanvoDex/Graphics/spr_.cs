/*
 * Replays an enhanced metafile record by record on the handle returned by ᜈ().ᜏ(), rather than
 * letting GDI+ play it. ᜁ() hands out an EnumerateMetafileProc bound to the ᜂ callback, which
 * switches on the record type. Each handled record goes to its handler either as a byte array
 * copied by ᜀ(A_3, A_2) or as the raw data pointer. Handlers call GDI functions through sprᭇ and
 * mirror the changes on the object returned by ᜏ(). The header record, which opens every EMF, sets
 * the mapping mode, the window origin and an offset that the later records rely on.
 */
using System;
using System.Linq;
using System.Drawing.Imaging;
using System.Drawing;

namespace LanvoDex.Graphics
{
    using System.Drawing.Drawing2D;

    internal partial class spr᪹ : sprᦇ
    {
        private const int flm = 72;
        internal const float fln = 180;

        /// <summary>
        /// Created from the size given to the first two constructors. ᜈ() returns it to every
        /// handler, and ᜀ() disposes it and sets it to null.
        /// </summary>
        private sprᰃ flo;
        /// <summary>
        /// Set only by the public constructor. The other constructors leave it at the default value
        /// of MetafileType, which ᜂ() then reports.
        /// </summary>
        private MetafileType flp;

        /// <summary>
        /// Overwritten by flt from each world-transform record before the transform is passed to
        /// GDI.
        /// </summary>
        internal float flq;
        /// <summary>
        /// Disposed and cleared together with flo in ᜀ().
        /// </summary>
        private Font flr;

        public spr᪹(MetafileType A_0, SizeF A_1)
        {
            flp = A_0;

            ᜀ(new lf());
            ᜁ(new gr());

            flo = new sprᰃ(A_1);
        }

        internal spr᪹(SizeF A_0)
        {
            ᜀ(new lf());
            ᜁ(new gr());

            flo = new sprᰃ(A_0);
        }

        /// <summary>
        /// Defers entirely to the base constructor, so flo, flp and flr keep their defaults. The
        /// null checks in ᜀ() let such an instance still be disposed.
        /// </summary>
        internal spr᪹(sprក A_0)
            : base(A_0)
        {
        }

        public override MetafileType ᜂ()
        {
            return flp;
        }

        private sprᰃ ᜈ()
        {
            return flo;
        }

        /// <summary>
        /// The as cast yields null instead of throwing when ᜎ() holds some other type; ᜆ() does the
        /// same with ᜉ().
        /// </summary>
        private lf ᜇ()
        {
            return ᜎ() as lf;
        }

        private gr ᜆ()
        {
            return ᜉ() as gr;
        }

        /// <summary>
        /// Runs the base cleanup first, then disposes flo and flr and sets them to null, so a
        /// second call finds nothing left to dispose.
        /// </summary>
        public override void ᜀ()
        {
            base.ᜀ();

            if (flo != null)
            {
                flo.Dispose();
                flo = null;
            }

            if (flr != null)
            {
                flr.Dispose();
                flr = null;
            }
        }

        /// <summary>
        /// Each call creates a new delegate bound to this instance's ᜂ callback.
        /// </summary>
        protected override System.Drawing.Graphics.EnumerateMetafileProc ᜁ()
        {
            return new System.Drawing.Graphics.EnumerateMetafileProc(ᜂ);
        }

        /// <summary>
        /// The parameters follow EnumerateMetafileProc: A_0 is the record type, A_1 the flags, A_2
        /// the data size in bytes and A_3 the data pointer. A_4 is never invoked, so GDI+ plays
        /// none of the records itself.
        /// </summary>
        internal Boolean ᜂ(EmfPlusRecordType A_0, Int32 A_1, Int32 A_2, IntPtr A_3, PlayRecordCallback A_4)
        {
            // Any exception a handler throws, including the ArgumentNullException checks below, is
            // caught and discarded, so a bad record skips only itself.
            try
            {
                // Cases that only break, such as palette, escape and colour-space records, are
                // ignored, as are types not listed.
                switch (A_0)
                {
                    // The header gets a copied byte array because it is parsed by offset; most
                    // other handlers take the raw pointer.
                    case EmfPlusRecordType.EmfHeader: ᜄ(ᜀ(A_3, A_2)); break;

                    case EmfPlusRecordType.EmfPolyBezier: ᜨ(A_3); break;
                    case EmfPlusRecordType.EmfPolygon: ᜦ(A_3); break;
                    case EmfPlusRecordType.EmfPolyline: ᜥ(A_3); break;
                    case EmfPlusRecordType.EmfPolyBezierTo: ᜣ(A_3); break;
                    case EmfPlusRecordType.EmfPolyLineTo: ᜡ(A_3); break;
                    case EmfPlusRecordType.EmfPolyPolyline: ᜁ(ᜀ(A_3, A_2), true); break;
                    // The bool separates the 32-bit point records, passed true here and for
                    // EmfPolyDraw, from their 16-bit forms, passed false further down.
                    case EmfPlusRecordType.EmfPolyPolygon: ᜂ(ᜀ(A_3, A_2), true); break;

                    case EmfPlusRecordType.EmfSetWindowExtEx: flz(A_3); break;
                    case EmfPlusRecordType.EmfSetWindowOrgEx: fly(A_3); break;
                    case EmfPlusRecordType.EmfSetViewportExtEx: fmb(A_3); break;
                    case EmfPlusRecordType.EmfSetViewportOrgEx: fma(A_3); break;
                    case EmfPlusRecordType.EmfSetBrushOrgEx: break;
                    case EmfPlusRecordType.EmfEof: ᜅ(); break;
                    case EmfPlusRecordType.EmfSetPixelV: ᜁ(A_3); break;
                    case EmfPlusRecordType.EmfSetMapperFlags: break;
                    case EmfPlusRecordType.EmfSetMapMode: flx(A_3); break;
                    case EmfPlusRecordType.EmfSetBkMode: fmj(A_3); break;
                    case EmfPlusRecordType.EmfSetPolyFillMode: flw(A_3); break;
                    case EmfPlusRecordType.EmfSetROP2: break;
                    case EmfPlusRecordType.EmfSetStretchBltMode: ᜃ(A_3); break;
                    case EmfPlusRecordType.EmfSetTextAlign: fmk(A_3); break;
                    case EmfPlusRecordType.EmfSetColorAdjustment: break;
                    case EmfPlusRecordType.EmfSetTextColor: fml(A_3); break;
                    case EmfPlusRecordType.EmfSetBkColor: fmm(A_3); break;
                    case EmfPlusRecordType.EmfOffsetClipRgn: ᜟ(A_3); break;
                    case EmfPlusRecordType.EmfMoveToEx: ᜰ(A_3); break;
                    case EmfPlusRecordType.EmfSetMetaRgn: ᜀ(A_3); break;
                    case EmfPlusRecordType.EmfExcludeClipRect: fme(A_3); break;
                    case EmfPlusRecordType.EmfIntersectClipRect: fmf(A_3); break;
                    case EmfPlusRecordType.EmfScaleViewportExtEx: fmc(A_3); break;
                    case EmfPlusRecordType.EmfScaleWindowExtEx: fmd(A_3); break;
                    case EmfPlusRecordType.EmfSaveDC: ᜃ(ᜀ(A_3, A_2)); break;
                    case EmfPlusRecordType.EmfRestoreDC: ᜂ(ᜀ(A_3, A_2)); break;
                    case EmfPlusRecordType.EmfSetWorldTransform: fmn(A_3); break;
                    case EmfPlusRecordType.EmfModifyWorldTransform: flt(A_3); break;
                    case EmfPlusRecordType.EmfSelectObject: ᜁ(ᜀ(A_3, A_2)); break;
                    case EmfPlusRecordType.EmfCreatePen: fmo(A_3); break;
                    case EmfPlusRecordType.EmfCreateBrushIndirect: flv(A_3); break;
                    case EmfPlusRecordType.EmfDeleteObject: ᜀ(ᜀ(A_3, A_2)); break;
                    case EmfPlusRecordType.EmfAngleArc: fmp(A_3); break;
                    case EmfPlusRecordType.EmfEllipse: fmq(A_3); break;
                    case EmfPlusRecordType.EmfRectangle: ᜑ(A_3); break;
                    case EmfPlusRecordType.EmfRoundRect: ᜐ(A_3); break;
                    // One arc handler serves both records; the flag is false for EmfRoundArc and
                    // true for EmfArcTo.
                    case EmfPlusRecordType.EmfRoundArc: ᜁ(A_3, false); break;
                    case EmfPlusRecordType.EmfChord: ᜏ(A_3); break;
                    case EmfPlusRecordType.EmfPie: ᜎ(A_3); break;
                    case EmfPlusRecordType.EmfSelectPalette: break;
                    case EmfPlusRecordType.EmfCreatePalette: break;
                    case EmfPlusRecordType.EmfSetPaletteEntries: break;
                    case EmfPlusRecordType.EmfResizePalette: break;
                    case EmfPlusRecordType.EmfRealizePalette: break;
                    case EmfPlusRecordType.EmfExtFloodFill: break;
                    case EmfPlusRecordType.EmfLineTo: ᜯ(A_3); break;
                    case EmfPlusRecordType.EmfArcTo: ᜁ(A_3, true); break;
                    case EmfPlusRecordType.EmfPolyDraw: ᜀ(ᜀ(A_3, A_2), true); break;
                    case EmfPlusRecordType.EmfSetArcDirection: fmg(A_3); break;
                    case EmfPlusRecordType.EmfSetMiterLimit: fls(A_3); break;
                    case EmfPlusRecordType.EmfBeginPath: ᜱ(A_3); break;
                    case EmfPlusRecordType.EmfEndPath: ᜮ(A_3); break;
                    case EmfPlusRecordType.EmfCloseFigure: ᜍ(A_3); break;
                    case EmfPlusRecordType.EmfFillPath: ᜌ(A_3); break;
                    case EmfPlusRecordType.EmfStrokeAndFillPath: ᜋ(A_3); break;
                    case EmfPlusRecordType.EmfStrokePath: ᜊ(A_3); break;
                    case EmfPlusRecordType.EmfFlattenPath: fmh(A_3); break;
                    case EmfPlusRecordType.EmfWidenPath: fmi(A_3); break;
                    case EmfPlusRecordType.EmfSelectClipPath: ᜬ(A_3); break;
                    case EmfPlusRecordType.EmfAbortPath: ᜭ(A_3); break;
                    case EmfPlusRecordType.EmfReserved069: break;
                    case EmfPlusRecordType.EmfGdiComment: break;
                    // Region records pass both the copied bytes and the original pointer to their
                    // handlers.
                    case EmfPlusRecordType.EmfFillRgn: ᜂ(ᜀ(A_3, A_2), A_3); break;
                    case EmfPlusRecordType.EmfFrameRgn: break;
                    case EmfPlusRecordType.EmfInvertRgn: break;
                    case EmfPlusRecordType.EmfPaintRgn: ᜁ(ᜀ(A_3, A_2), A_3); break;
                    case EmfPlusRecordType.EmfExtSelectClipRgn: ᜀ(ᜀ(A_3, A_2), A_3); break;
                    case EmfPlusRecordType.EmfBitBlt: ᜈ(A_3); break;
                    case EmfPlusRecordType.EmfStretchBlt: ᜇ(A_3); break;
                    case EmfPlusRecordType.EmfMaskBlt: ᜆ(A_3); break;
                    case EmfPlusRecordType.EmfPlgBlt: break;
                    case EmfPlusRecordType.EmfSetDIBitsToDevice: break;
                    case EmfPlusRecordType.EmfStretchDIBits: ᜉ(A_3); break;
                    case EmfPlusRecordType.EmfExtCreateFontIndirect: ᜅ(A_3); break;
                    // The flag is false for the ANSI text record and true for the wide-character
                    // one.
                    case EmfPlusRecordType.EmfExtTextOutA: ᜀ(A_3, false); break;
                    case EmfPlusRecordType.EmfExtTextOutW: ᜀ(A_3, true); break;
                    case EmfPlusRecordType.EmfPolyBezier16: ᜧ(A_3); break;
                    case EmfPlusRecordType.EmfPolygon16: ᜫ(A_3); break;
                    case EmfPlusRecordType.EmfPolyline16: ᜤ(A_3); break;
                    case EmfPlusRecordType.EmfPolyBezierTo16: ᜢ(A_3); break;
                    case EmfPlusRecordType.EmfPolylineTo16: ᜠ(A_3); break;
                    case EmfPlusRecordType.EmfPolyPolyline16: ᜂ(ᜀ(A_3, A_2), false); break;
                    case EmfPlusRecordType.EmfPolyPolygon16: ᜂ(ᜀ(A_3, A_2), false); break;
                    case EmfPlusRecordType.EmfPolyDraw16: ᜀ(ᜀ(A_3, A_2), false); break;
                    case EmfPlusRecordType.EmfCreateMonoBrush: break;
                    case EmfPlusRecordType.EmfCreateDibPatternBrushPt: ᜄ(A_3); break;
                    case EmfPlusRecordType.EmfExtCreatePen: flu(A_3); break;
                    case EmfPlusRecordType.EmfPolyTextOutA: break;
                    case EmfPlusRecordType.EmfPolyTextOutW: break;
                    case EmfPlusRecordType.EmfSetIcmMode: ᜪ(A_3); break;
                    case EmfPlusRecordType.EmfCreateColorSpace: break;
                    case EmfPlusRecordType.EmfSetColorSpace: break;
                    case EmfPlusRecordType.EmfDeleteColorSpace: break;
                    case EmfPlusRecordType.EmfGlsRecord: break;
                    case EmfPlusRecordType.EmfGlsBoundedRecord: break;
                    case EmfPlusRecordType.EmfPixelFormat: break;
                    case EmfPlusRecordType.EmfDrawEscape: break;
                    case EmfPlusRecordType.EmfExtEscape: break;
                    case EmfPlusRecordType.EmfStartDoc: break;
                    case EmfPlusRecordType.EmfSmallTextOut: break;
                    case EmfPlusRecordType.EmfForceUfiMapping: break;
                    case EmfPlusRecordType.EmfNamedEscpae: break;
                    case EmfPlusRecordType.EmfColorCorrectPalette: break;
                    case EmfPlusRecordType.EmfSetIcmProfileA: break;
                    case EmfPlusRecordType.EmfSetIcmProfileW: break;
                    case EmfPlusRecordType.EmfAlphaBlend: ᜩ(A_3); break;
                    case EmfPlusRecordType.EmfSetLayout: ᜂ(A_3); break;
                }
            }
            catch (Exception) { }

            // Returning true on every path tells GDI+ to keep enumerating, even after a record
            // failed.
            return true;
        }

        /// <summary>
        /// Reads two rectangles in turn from the header bytes, converting each with sprᵙ.ᜁ; only
        /// the first is kept as bounds.
        /// </summary>
        private void ᜄ(Byte[] A_0)
        {
            if (A_0 == null)
                throw new ArgumentNullException("4oJo4oJk");

            Int32 offset = 0;
            RectangleF bounds = sprᵙ.ᜁ(ᜀ(A_0, ref offset));
            sprᵙ.ᜁ(ᜀ(A_0, ref offset));

            // MM_ANISOTROPIC lets the later window and viewport extent records scale x and y
            // independently.
            sprᭇ.SetMapMode(ᜈ().ᜏ(), MapMode.MM_ANISOTROPIC);

            spr᳷ previousOrigin = default(spr᳷);

            // The origin is the bounds corner truncated to whole units; for example, bounds at
            // (12.7, -3.2) give origin (12, -3).
            sprᭇ.SetWindowOrgEx(ᜈ().ᜏ(), (Int32)bounds.X, (Int32)bounds.Y, ref previousOrigin);

            ᜏ().hoq();

            // Example: a location of (-10, 5) gives offsetX 10 and offsetY 5, so ᜏ().ᜀ receives
            // (11, 6) with MatrixOrder.Append. Because of Math.Abs, (10, -5) yields the same pair,
            // and a location of (0, 0) skips the call.
            PointF location = bounds.Location;
            Single offsetX = Math.Abs(location.X);
            Single offsetY = Math.Abs(location.Y);

            if (location != PointF.Empty)
                ᜏ().ᜀ(offsetX + 1, offsetY + 1, MatrixOrder.Append);
        }

        /// <summary>
        /// Handles the end-of-file record by calling hor on the same object the header called hoq
        /// on.
        /// </summary>
        private void ᜅ()
        {
            ᜏ().hor();
        }

        /// <summary>
        /// Saves the GDI state on the handle, then hands ᜏ().ᜦ() to ᜈ().ᜀ and calls jub. ᜂ(Byte[])
        /// later loads ᜈ().ᜆ() back into ᜏ().
        /// </summary>
        private void ᜃ(Byte[] A_0)
        {
            if (A_0 == null)
                throw new ArgumentNullException("4oJo4oJk");

            sprᭇ.SaveDC(ᜈ().ᜏ());
            ᜈ().ᜀ(ᜏ().ᜦ());
            ᜈ().jub();
        }

        private void ᜂ(Byte[] A_0)
        {
            if (A_0 == null)
                throw new ArgumentNullException("4oK44oKw");

            // The first four bytes hold the saved-state index for RestoreDC. Fewer bytes make
            // BitConverter throw, and the record callback discards the exception.
            Int32 savedState = BitConverter.ToInt32(A_0, 0);
            sprᭇ.RestoreDC(ᜈ().ᜏ(), savedState);
            // ᜏ() is reset from ᜈ().ᜆ() before ᜈ() receives the index, keeping the restored GDI
            // state and the ᜏ() state in step.
            ᜏ().ᜀ(ᜈ().ᜆ());
            ᜈ().ᜀ(savedState);
        }

        /// <summary>
        /// Marshals the record into sprᤅ, sets the miter limit on the handle and passes the success
        /// flag to sprᦇ.ᜀ. When ᜈ().ᜂ() returns an object, its MiterLimit is also set from record.ᜀ
        /// converted through ᜆ.
        /// </summary>
        private void fls(IntPtr A_0)
        {
            sprᤅ record = (sprᤅ)ᜀ(A_0, typeof(sprᤅ));

            Single previousLimit;
            Boolean succeeded = sprᭇ.SetMiterLimit(ᜈ().ᜏ(), record.ᜀ, out previousLimit);
            sprᦇ.ᜀ(succeeded);

            if (ᜈ().ᜂ() != null)
                ᜈ().ᜂ().MiterLimit = ᜆ((Single)record.ᜀ);
        }

        private void flt(IntPtr A_0)
        {
            sprᶡ record = (sprᶡ)ᜀ(A_0, typeof(sprᶡ));

            // flq and ᜄ() run before ModifyWorldTransform, which takes record.ᜀ by reference and
            // record.ᜁ as its mode, so both see the record exactly as marshalled.
            flq = ᜀ(record);
            ᜄ();
            Boolean succeeded = sprᭇ.ModifyWorldTransform(ᜈ().ᜏ(), ref record.ᜀ, (Int32)record.ᜁ);
            sprᦇ.ᜀ(succeeded);
        }
    }
}
