/*
 * Turns shape fill settings into brush objects: solid colors, patterned or picture images, radial
 * and linear gradients, and rotated textures. The image-based factories fall back to a solid brush
 * built from the fore color when neither the argument nor the fill has picture data. The gradient
 * factories first check IsSingleColor and return a solid brush when the gradient would be flat.
 * Otherwise ApplyGradientColors builds a stop list, either a six-stop ramp from fore to back color
 * or the fill's own stops padded to cover 0–1. MirrorStops then reshapes that list by the fill's
 * rotation before it is handed to the brush's color sink. The class holds no state.
 */
using System.Drawing;
using Spire.CompoundFile.Doc;
using WelriTec.Fields.Shape;


namespace Spire.CompoundFile.Doc
{
    internal static class GradientBrushFactory
    {
        /// <summary>
        /// The first color component is replaced only when it equals 255, becoming 255 × opacity
        /// truncated, so opacity 0.5 gives 127. A color whose component is already below 255 keeps
        /// it, and the opacity is ignored.
        /// </summary>
        private static ArgbColor ApplyOpacity(ArgbColor color, double opacity)
        {
            return new ArgbColor((color.__ne629fa6598d732768f7c726b() == 255) ? ((int)(255.0 * opacity)) : color.__ne629fa6598d732768f7c726b(), color);
        }

        internal static ColorBrush CreateSolidBrush(ArgbColor color, double opacity)
        {
            return new FlaggedNode(ApplyOpacity(color, opacity));
        }

        /// <summary>
        /// Data falls back to defaultData, and with neither present the result is a solid foreColor
        /// brush at full opacity. The image brush gets a four-entry array alternating two fixed
        /// ArgbColor values with foreColor and backColor, and its matrix is scaled by 0.75 on both
        /// axes, prepended.
        /// </summary>
        internal static ColorBrush CreateImageBrush(byte[] defaultData, byte[] data, ArgbColor foreColor, ArgbColor backColor)
        {
            if (data == null)
            {
                data = defaultData;
            }
            if (data == null)
            {
                return CreateSolidBrush(foreColor, 1.0);
            }
            ImageBrush ukException = new ImageBrush(data);
            ukException.__n624b60c58c9d8bfb6ff1886c(new ArgbColor[]
            {
                ArgbColor.__ndbae772db29058a88f9bd830,
                foreColor,
                ArgbColor.__n4fc82b26aecb47d2868c4efb,
                backColor
            });
            ((IBrush)ukException).__nd59eced1ded07f84c145592f().__n19581e27de7ced00ff1ce50b(0.75f, 0.75f, System.Drawing.Drawing2D.MatrixOrder.Prepend);
            return ukException;
        }

        /// <summary>
        /// The image brush clamps instead of tiling, takes the fill's opacity, and gets a matrix
        /// from layout.BuildFitMatrix. That matrix is fed by a value read from the detected image
        /// format and by the fill's dimension flag.
        /// </summary>
        internal static ColorBrush CreateFilledBrush(ShapeFill2 fill, byte[] data, ImageLayout layout)
        {
            if (data == null)
            {
                data = fill.GetPictureData();
            }
            if (data == null)
            {
                return CreateSolidBrush(ArgbColor.__ne7f6c011776e8db7cd330b54(fill.GetForeColorValue()), fill.GetOpacity());
            }
            ImageBrush ukException = new ImageBrush(data, System.Drawing.Drawing2D.WrapMode.Clamp);
            ukException.__n624b60c58c9d8bfb6ff1886c((float)fill.GetOpacity());
            ImageHolder guc = FormatDetector.__n5f9c4ab08cac7457e9111a30(data);
            ((IBrush)ukException).__n624b60c58c9d8bfb6ff1886c(layout.BuildFitMatrix(guc.__nc6f3ac57944a531490cd3990(), fill.GetHasFillDimension()));
            return ukException;
        }

        /// <summary>
        /// True only when the fill has no stops, fore and back colors have equal ARGB, and both
        /// opacities match. A fill with any stops is never treated as single-color, even if the
        /// stops are identical.
        /// </summary>
        private static bool IsSingleColor(ShapeFill2 fill)
        {
            return HasNoGradientStops(fill) && fill.GetForeColorValue().ToArgb() == fill.GetBackColorValue().ToArgb() && fill.GetOpacity() == fill.GetSecondaryOpacity();
        }

        private static bool HasNoGradientStops(ShapeFill2 fill)
        {
            return fill.GetGradientStops() == null || fill.GetGradientStops().Length == 0;
        }

        internal static ColorBrush CreateGradientBrush(GraphicsPath2 path, ShapeFill2 fill, PointF center)
        {
            if (IsSingleColor(fill))
            {
                return CreateSolidBrush(ArgbColor.__ne7f6c011776e8db7cd330b54(fill.GetForeColorValue()), fill.GetOpacity());
            }
            var cq = new GradientColorSource(path, center);
            ApplyGradientColors(fill, cq);
            return cq;
        }

        /// <summary>
        /// ApplyMultiStopGradient reads the first and last stop, so it is only reached when
        /// HasNoGradientStops has confirmed the array is non-empty.
        /// </summary>
        private static void ApplyGradientColors(ShapeFill2 fill, IColorSink sink)
        {
            if (HasNoGradientStops(fill))
            {
                ApplyTwoColorGradient(fill, sink);
                return;
            }
            ApplyMultiStopGradient(fill, sink);
        }

        private static void ApplyTwoColorGradient(ShapeFill2 fill, IColorSink sink)
        {
            ArgbColor color = ArgbColor.__ne7f6c011776e8db7cd330b54(fill.GetForeColorValue());
            // The end color is the back color blended with the fore color, not the raw back color.
            // The fore color takes the primary opacity and the end color takes the secondary one.
            ArgbColor color2 = PixelBlender.BlendPixels(ArgbColor.__ne7f6c011776e8db7cd330b54(fill.GetBackColorValue()), color);

            // adjust alpha
            color = ApplyOpacity(color, fill.GetOpacity());
            color2 = ApplyOpacity(color2, fill.GetSecondaryOpacity());

            // The four inner colors come from InterpolateColor, which is not a straight linear
            // blend, so the ramp bends slightly around its midpoint.
            GradientStop[] ciList = {new GradientStop(color, 0F), new GradientStop(InterpolateColor(color, color2, 0.2f), 0.2f),
                                                            new GradientStop(InterpolateColor(color, color2, 0.4f), 0.4f), new GradientStop(InterpolateColor(color, color2, 0.6f), 0.6f),
                                                            new GradientStop(InterpolateColor(color, color2, 0.8f), 0.8f), new GradientStop(color2, 1.0f)};

            sink.__n624b60c58c9d8bfb6ff1886c(MirrorStops(ciList, fill));
        }

        private static ArgbColor InterpolateColor(ArgbColor from, ArgbColor to, float ratio)
        {
            ratio = AngleHelper.__n5feceb66ffc86f38d952786c(ratio, 0, 1);
            return new ArgbColor(InterpolateComponent(from.__ne629fa6598d732768f7c726b(), to.__ne629fa6598d732768f7c726b(), ratio),
                                                InterpolateComponent(from.__n7902699be42c8a8e46fbbb45(), to.__n7902699be42c8a8e46fbbb45(), ratio),
                                                InterpolateComponent(from.__n19581e27de7ced00ff1ce50b(), to.__n19581e27de7ced00ff1ce50b(), ratio),
                                                InterpolateComponent(from.__ne7f6c011776e8db7cd330b54(), to.__ne7f6c011776e8db7cd330b54(), ratio));
        }

        /// <summary>
        /// Ratio is nudged by ±0.1 depending on which side of 0.5 + (from − to)/765 it lies;
        /// exactly on that line it is not nudged. For from 0, to 255 and ratio 0.2, the threshold
        /// is about 0.167, so ratio becomes 0.3 and the result is (int)76.5 = 76. Equal endpoints
        /// return early.
        /// </summary>
        private static int InterpolateComponent(int from, int to, float ratio)
        {
            if (to == from)
            {
                return from;
            }
            return (int)(from + (to - from) * (ratio + System.Math.Sign(ratio - (0.5f + ((from - to) / 765f))) * 0.1f));
        }

        private static void ApplyMultiStopGradient(ShapeFill2 fill, IColorSink sink)
        {
            FontEntry[] points = fill.GetGradientStops();
            int ia = points.Length;
            GradientStop[] raw = new GradientStop[ia];
            for (int i = 0; i < ia; i++)
            {
                // The opacity runs linearly from the secondary opacity at position 0 to the
                // primary opacity at position 1. For secondary 0.2, primary 1.0 and position 0.5,
                // that gives 0.6, which ApplyOpacity then applies.
                double dlpos = (float)SizeCalculator.frc(points[i].rxj);
                double gdis = fill.GetSecondaryOpacity() + ((fill.GetOpacity() - fill.GetSecondaryOpacity()) * dlpos);
                var color = ApplyOpacity(ArgbColor.__ne7f6c011776e8db7cd330b54(points[i].rxi), gdis);
                raw[i] = new GradientStop(color, (float)dlpos);
            }

            // When the first stop lies after 0 or the last before 1, its color is repeated at 0 or
            // 1 so the list spans the whole range. Positions 0.25 and 0.75 become 0, 0.25, 0.75,
            // 1.
            bool padStart = raw[0].__nd4735e3a265e16eee03f5971() > 0f;
            bool padEnd = raw[raw.Length - 1].__nd4735e3a265e16eee03f5971() < 1f;

            int len = raw.Length;
            if (padStart)
            {
                len++;
            }
            if (padEnd)
            {
                len++;
            }

            GradientStop[] cs = raw;
            if (len > raw.Length)
            {
                cs = new GradientStop[len];
                int offset = 0;
                if (padStart)
                {
                    cs[0] = new GradientStop(raw[0].__n4e07408562bedb8b60ce05c1(), 0f);
                    offset++;
                }
                System.Array.Copy(raw, 0, cs, offset, raw.Length);
                if (padEnd)
                {
                    cs[len - 1] = new GradientStop(raw[raw.Length - 1].__n4e07408562bedb8b60ce05c1(), 1f);
                }
            }

            sink.__n624b60c58c9d8bfb6ff1886c(MirrorStops(cs, fill));
        }

        /// <summary>
        /// For shade fills the rotation is moved 100 toward zero, so a rotation of 0 becomes 100
        /// and a rotation of 50 becomes −50. A result of 0 leaves the stops unchanged, and 100
        /// reverses them with each position p mapped to 1 − p.
        /// </summary>
        private static GradientStop[] MirrorStops(GradientStop[] stops, ShapeFill2 fill)
        {
            float angle = fill.GetRotation();
            if (IsShadeFill(fill))
            {
                if (angle > 0f)
                {
                    angle -= 100.0f;
                }
                else
                {
                    angle += 100.0f;
                }
            }
            if (angle == 0f)
            {
                return stops;
            }

            int size = stops.Length;
            if (angle == 100f)
            {
                GradientStop[] result = new GradientStop[stops.Length];
                for (int i = 0; i < stops.Length; i++)
                {
                    result[stops.Length - 1 - i] = new GradientStop(stops[i].__n4e07408562bedb8b60ce05c1(), (1 - stops[i].__nd4735e3a265e16eee03f5971()));
                }
                return result;
            }

            angle *= 0.01f;
            float brfDist, arfDist;
            if (angle > 0.0)
            {
                brfDist = 1 - angle;
                arfDist = angle;
            }
            else
            {
                brfDist = -angle;
                arfDist = 1 + angle;
            }

            var cs = new GradientStop[size * 2];
            for (int i = 0; i < size; i++)
            {
                int idx = angle > 0 ? i : (size - 1 - i);

                GradientStop c = stops[idx];
                float rp = angle > 0 ? c.__nd4735e3a265e16eee03f5971() : 1f - c.__nd4735e3a265e16eee03f5971();
                float rp1 = rp * brfDist;
                float rp2 = 1f - rp * arfDist;

                cs[i] = new GradientStop(c.__n4e07408562bedb8b60ce05c1(), rp1);
                cs[cs.Length - 1 - i] = new GradientStop(c.__n4e07408562bedb8b60ce05c1(), rp2);
            }

            return cs;
        }

        /// <summary>
        /// The path carries a ClipRegion child whose boolean setter is set to true before geometry
        /// is assigned. In the first branch, the bounds are transformed by shape.esa() before the
        /// center is located from focus and brightness. In the behind-text branch, the center is
        /// located in the plain bounds and then moved with esa() about a point derived from the
        /// bounds.
        /// </summary>
        internal static ColorBrush CreateLayoutBrush(ShapeObject shape, SizeF size)
        {
            ShapeFill2 hm = shape.Fill();
            GraphicsPath2 bs = new GraphicsPath2();
            ClipRegion mg = new ClipRegion();
            mg.__nd6d824abba4afde81129c71d(true);
            ((IContentGroup)bs).__nd6d824abba4afde81129c71d(mg);
            RectangleF bounds = new RectangleF(0, 0, size.Width, size.Height);

            PointF cc;

            if (!shape.IsBehindText())
            {
                var nb = GeometryHelper2.__n6b86b273ff34fce19d6b804e(bounds, (float)shape.esa());

                cc = GeometryHelper2.__n5feceb66ffc86f38d952786c((float)hm.GetFocus(), (float)hm.GetBrightness(), nb);
                mg.__n29db0c6782dbd5000559ef4d(nb);
            }
            else
            {
                cc = GeometryHelper2.__n5feceb66ffc86f38d952786c((float)hm.GetFocus(), (float)hm.GetBrightness(), bounds);
                cc = GeometryHelper2.__n6b86b273ff34fce19d6b804e(cc, GeometryHelper2.__n6b86b273ff34fce19d6b804e(bounds), (float)shape.esa());
                var cp = GeometryHelper2.__n5feceb66ffc86f38d952786c(bounds, (float)shape.esa());
                mg.__n8c1f1046219ddd216a023f79(cp);
            }

            return CreateGradientBrush(bs, hm, cc);
        }

        internal static ColorBrush CreateTransformedBrush(ShapeObject shape, SizeF size)
        {
            ShapeFill2 hm = shape.Fill();
            // Returns null when FillUtil.uok accepts the size, so callers must handle a null
            // brush.
            if (FillUtil.uok(size))
            {
                return null;
            }

            if (IsSingleColor(hm))
            {
                return CreateSolidBrush(ArgbColor.__ne7f6c011776e8db7cd330b54(hm.GetForeColorValue()), hm.GetOpacity());
            }

            RectangleF bounds = new RectangleF(0, 0, size.Width, size.Height);
            // The gradient angle is negated and offset by −90, so angle 0 gives −90 and angle 45
            // gives −135. Behind text, the matrix rotation also includes esk(). Otherwise esk() is
            // applied to the bounds before the −sa transform that yields the brush rectangle.
            var sa = -(float)hm.GetAngle() - 90f;
            float wa = (float)shape.esk();
            RectangleF nb;
            TransformMatrix mx = new TransformMatrix();

            if (shape.IsBehindText())
            {
                mx.__n2c624232cdd221771294dfbb(wa + sa, GeometryHelper2.__n6b86b273ff34fce19d6b804e(bounds));
                nb = GeometryHelper2.__n6b86b273ff34fce19d6b804e(bounds, -sa);
            }
            else
            {
                mx.__n2c624232cdd221771294dfbb(sa, GeometryHelper2.__n6b86b273ff34fce19d6b804e(bounds));
                RectangleF rotated = GeometryHelper2.__n6b86b273ff34fce19d6b804e(bounds, wa);
                nb = GeometryHelper2.__n6b86b273ff34fce19d6b804e(rotated, -sa);
            }

            var nmx = new CustomShapeBrush(nb);
            ((IBrush)nmx).__n624b60c58c9d8bfb6ff1886c(mx);
            ApplyGradientColors(hm, nmx);
            return nmx;
        }

        /// <summary>
        /// Picture data falls back to the fill, then to a solid fore-color brush. The rotation is
        /// prepended to the image brush's matrix.
        /// </summary>
        internal static ColorBrush CreateTexturedBrush(ShapeFill2 fill, byte[] data, float rotation)
        {
            if (data == null)
            {
                data = fill.GetPictureData();
            }

            if (data == null)
            {
                return CreateSolidBrush(ArgbColor.__ne7f6c011776e8db7cd330b54(fill.GetForeColorValue()), fill.GetOpacity());
            }

            ImageBrush ukException = new ImageBrush(data);
            ((IBrush)ukException).__nd59eced1ded07f84c145592f().__n2c624232cdd221771294dfbb(rotation, System.Drawing.Drawing2D.MatrixOrder.Prepend);
            return ukException;
        }

        /// <summary>
        /// Only the three shade fill types qualify, and only when the angle truncated to int is
        /// −135, −90 or −45. Truncation means −45.7 still counts.
        /// </summary>
        internal static bool IsShadeFill(ShapeFill2 fill)
        {
            switch (fill.GetFillType())
            {
                case FillType.Shade:
                case FillType.ShadeScale:
                case FillType.ShadeTitle:
                    var angle = (int) fill.GetAngle();
                    return angle == -135 || angle == -90 || angle == -45;
                default:
                    return false;
            }
        }
    }
}
