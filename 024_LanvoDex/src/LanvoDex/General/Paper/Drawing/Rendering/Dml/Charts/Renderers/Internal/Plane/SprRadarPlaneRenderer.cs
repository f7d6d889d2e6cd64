/*
 * Lays out and draws a radar chart plane: categories of the axis in juz are spread evenly around a
 * circle starting at the top, and values of the axis in jvg set the distance from the centre.
 * Every point comes from GetPolarPoint, which offsets both values by their axis's ᜋ(), scales them
 * to an angle and a radius, and takes the point returned by an arc. The spokes, labels and
 * gridline polygons all call GetPolarPoint directly. ᜄ works out margins from the category label
 * sizes, then AdjustMargins centres the circle when the labels need less room than is free.
 */
using System.Drawing;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.Renderers;

namespace LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.Renderers.Internal.Plane
{
    #region Using
    using System;

    #endregion

    /// <summary>
    /// Represents the renderer for radar plane.
    /// </summary>
    internal class SprRadarPlaneRenderer : sprំ
    {
        #region Construction
        internal SprRadarPlaneRenderer(sprᰘ primaryAxis, sprᰘ secondaryAxis, sprᣒ chart, RectangleF layoutArea, bool layoutRect)
            : base(primaryAxis, secondaryAxis, chart, layoutArea)
        {
            // The layoutRect flag is handed to the base ᜂ(bool) once the base constructor has
            // stored the axes, chart and area.
            this.ᜂ(layoutRect);
        }
        #endregion

        #region Override
        public override DmlChartPlaneType ᜂ()
        {
            return DmlChartPlaneType.Polar;
        }

        /// <summary>
        /// The radius is half of the smaller of ᜢ() and ᜤ(). For example, 300 and 200 give 100.
        /// </summary>
        internal float ᜎ()
        {
            if (ᜢ() <= ᜤ())
                return ᜢ() / 2;

            return ᜤ() / 2;
        }

        /// <summary>
        /// The distance between two labels of the radial axis.
        /// </summary>
        float GetLabelSpacing()
        {
            // The radius is divided by the number of gaps between the jvg.cpa() entries. With 5
            // entries and a radius of 100, the spacing is 25.
            return ᜎ() / (jvg.cpa().Length - 1);
        }
        int GetLabelInterval()
        {
            float val = GetLabelSpacing();

            return sprឳ.ᜀ(val, jvg.coy(), jvb);
        }

        float GetValueScale()
        {
            // This is the length per value unit. A radius of 100 with jvg.cpb() of 50 gives 2 per
            // unit.
            return ᜎ() / jvg.cpb();
        }

        /// <summary>
        /// The angle between two categories in degrees.
        /// </summary>
        float GetCategoryAngle()
        {
            // With juz.cpb() of 6, each category step is 60 degrees.
            return (360f / juz.cpb());
        }
        public override PointF ᜀ(float x, float y)
        {
            float valRadar;
            float valAngle;

            // jvh decides which coordinate is the angle. When it is set, x is the angle and y the
            // distance; otherwise the two are swapped.
            if (jvh)
            {
                valAngle = x;
                valRadar = y;
            }
            else
            {
                valAngle = y;
                valRadar = x;
            }
            return GetPolarPoint(valAngle, valRadar);
        }

        PointF GetPolarPoint(float value1, float value2)
        {
            // Subtracting ᜋ() puts the first category at angle 0 and that axis's ᜋ() value at
            // distance 0.
            value1 -= juz.ᜋ();
            value2 -= jvg.ᜋ();

            // When ew.ᜀ accepts the offset distance, the centre is returned without building an
            // arc.
            if (ew.ᜀ(value2))
                return ᜁ();

            float angle = value1 * GetCategoryAngle();
            float radarRange = value2 * GetValueScale();
            PointF pointCenter = ᜁ();
            RectangleF rectangle =
                new RectangleF(pointCenter.X - radarRange, pointCenter.Y - radarRange, radarRange * 2, radarRange * 2);

            // The arc starts at -90 degrees, straight up in screen coordinates, and sweeps by the
            // category angle. Its ᜀ() point on the circle of radius radarRange is the result.
            sprᮔ arc =
                new sprᮔ(rectangle, -90d, (double)angle);

            return arc.ᜀ();
        }

        public override PointF ᜁ()
        {
            // The centre is the layout offset (jvm, jvp) plus half of each dimension.
            return new PointF(jvm + ᜢ() / 2, jvp + ᜤ() / 2);
        }

        protected override void ᜀ()
        {
            PointF center = this.ᜁ();
            // For each category, the centre and that category's point at jvg.cpc() go to ᜀ, and
            // then the category label is placed.
            foreach (sprᷩ cat in this.juz.cpa())
            {
                PointF toPoint = GetPolarPoint(cat.ᜀ(), jvg.cpc());
                ᜀ(center, toPoint, jvg.ᜊ());

                ᜁ(cat, false);
            }
        }
        protected override void ᜆ()
        {
            for (int i = 0; i < jvg.cpa().Length; i++)
            {
                // Only every GetLabelInterval()-th entry of jvg.cpa() gets a label, counting from
                // index 0.
                if (i % GetLabelInterval() != 0)
                    continue;

                ᜁ(jvg.cpa()[i], true);
            }
        }
        protected override void ᜀ(sprᷩ value, bool radial)
        {
            sprᰘ axis = juz;
            float categoryValue = value.ᜀ();
            float val = jvg.cpc();

            if (radial)
            {
                axis = jvg;
                categoryValue = juz.cpc();
                val = value.ᜀ();
            }

            PointF anchor = GetPolarPoint(categoryValue, val);
            PointF point = anchor;
            sprᯒ af = value.ᜀ(jvb.ᜆ(), axis.coy(), axis.ᜊ(), jvb);
            // Radial labels sit left of their anchor by jvd and are centred vertically.
            if (radial)
            {
                point = new PointF(anchor.X - (af.ᜁ().Width + jvd), anchor.Y - af.ᜁ().Height / 2);
            }
            else
            {
                // Category labels are placed by angle. At 0 they sit above the anchor, from 0 to
                // 180 to its right, at 180 below it, and from 180 to 360 to its left. With 4
                // categories, the second one is at 90 degrees and its label starts jvc to the
                // right. Any other angle leaves the label at the anchor.
                float angle = (value.ᜀ() - juz.ᜋ()) * GetCategoryAngle();
                if (angle == 0)
                {
                    point = new PointF(anchor.X - af.ᜁ().Width / 2, anchor.Y - (af.ᜁ().Height + jvc));
                }
                else if (angle > 0 && angle < 180)
                {
                    point = new PointF(anchor.X + jvc, anchor.Y - af.ᜁ().Height / 2);
                }
                else if (angle == 180)
                {
                    point = new PointF(anchor.X - af.ᜁ().Width / 2, anchor.Y + jvc);
                }
                else if (angle > 180 && angle < 360)
                {
                    point = new PointF(anchor.X - af.ᜁ().Width - jvc, anchor.Y - af.ᜁ().Height / 2);
                }
            }

            // The label's ᜀ().ᜀ() is moved to the computed point, and the label is added to
            // jvb.ᜄ().
            af.ᜀ().ᜀ().ᜀ(point.X, point.Y);
            jvb.ᜄ().ᜁ((cm)af.ᜀ());
        }

        protected override void ᜅ()
        {
        }

        protected override void ᜃ()
        {
            // Only one set of gridlines is drawn. The ᜩ style with the ᜥ levels wins over the cot
            // style with the cpa levels when both are set.
            if (jvg.ᜩ() != null)
                DrawGridLines(false);
            else if (jvg.cot() != null)
                DrawGridLines(true);
        }

        void DrawGridLines(bool major)
        {
            sprᷩ[] pattern;
            spr᭙ style;
            if (major)
            {
                pattern = jvg.cpa();
                style = jvg.cot();
            }
            else
            {
                pattern = jvg.ᜥ();
                style = jvg.ᜩ();
            }

            // Each level becomes one closed shape with a point per category, drawn by ᜁ with the
            // chosen style.
            foreach (sprᷩ level in pattern)
            {
                PointF[] pts = new PointF[juz.cpa().Length];
                for (int i = 0; i < juz.cpa().Length; i++)
                {
                    sprᷩ cat = juz.cpa()[i];

                    // Like the spokes and labels, this calls GetPolarPoint directly, so the jvh
                    // swap does not apply.
                    PointF point = GetPolarPoint(cat.ᜀ(), level.ᜀ());
                    pts[i] = point;
                }

                ᜁ(pts, style, major);
            }
        }

        /// <summary>
        /// Calculates the margins needed by the category labels.
        /// </summary>
        protected override void ᜄ()
        {
            float titleHeight = jvk + jvc;
            // The top margin starts at the title height, jvk plus the jvc gap.
            jvp = titleHeight;

            // calculate dimension of labels for max and min value
            foreach (sprᷩ cat in juz.cpa())
            {
                float angle = (cat.ᜀ() - juz.ᜋ()) * GetCategoryAngle();
                double angleRad = ew.ᜄ(angle);
                // calculate dimensions
                sprᯒ ah = cat.ᜀ(jvb.ᜆ(), juz.coy(), juz.ᜊ(), jvb);
                float labelInfoWidth = ah.ᜁ().Width + jvc;

                // Labels at 0 and 180 degrees are centred horizontally, so each side needs half
                // the label width beyond the radius.
                if (angle == 0 || angle == 180)
                {
                    jvm = System.Math.Max(jvm, labelInfoWidth / 2 - ᜎ());
                    jvo = System.Math.Max(jvo, labelInfoWidth / 2 - ᜎ());
                }

                // This is the label width minus the horizontal gap between the label's anchor and
                // the circle's side. At 30 degrees, with a radius of 100 and a width of 60, it is
                // 60 − (100 − 50) = 10. At 90 degrees the full width is needed.
                float tempWidth = labelInfoWidth - (ᜎ() - (float)System.Math.Abs(System.Math.Sin(angleRad)) * ᜎ());
                if (angle > 0 && angle < 180)
                {
                    jvo = System.Math.Max(jvo, tempWidth);
                }
                else if (angle > 180 && angle < 360)
                {
                    jvm = System.Math.Max(jvm, tempWidth);
                }

                // At 180 degrees the cosine is −1, so the bottom margin needs the full title
                // height.
                float tempHeight = titleHeight - (ᜎ() + ((float)System.Math.Cos(angleRad) * ᜎ()));
                jvl = System.Math.Max(jvl, tempHeight);
            }

            AdjustMargins();
        }

        private void AdjustMargins()
        {
            RectangleF rect = jvj;
            // diffx is half of the width of jvj left over after the circle's diameter. diffy below
            // does the same for the height.
            float diffx = (rect.Width - ᜎ() * 2) / 2;
            rect = jvj;
            float diffy = (rect.Height - ᜎ() * 2) / 2;

            // When both margins on an axis are smaller than that half, both are raised to it,
            // which centres the circle along that axis.
            if (jvm < diffx && jvo < diffx)
            {
                jvm = diffx;
                jvo = diffx;
            }
            if (jvp < diffy && jvl < diffy)
            {
                jvp = diffy;
                jvl = diffy;
            }

        }
        #endregion
    }
}
