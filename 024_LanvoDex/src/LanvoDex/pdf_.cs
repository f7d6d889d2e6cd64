/*
 * Lays out and draws a polar chart plane. Data points become positions on a circle around the plot
 * centre: the category sets the angle and the value sets the distance from the centre. ᜄ() sets
 * margins around the circle so the labels fit, and ᜁ() builds the centre from those margins, so
 * margins must be computed before any point is placed. The drawing methods then use ToPolarPoint
 * for the spokes, the label anchors and the polygon grid lines.
 */
using System;
using System.Drawing;
namespace LanvoDex {
    internal class sprᯨ : spr់ {
        /// <summary>
        /// The flag is passed to ᜂ only after the base constructor has stored the axes, context and
        /// bounds.
        /// </summary>
        internal sprᯨ(sprỜ primaryAxis,sprỜ secondaryAxis,sprᣐ context,RectangleF bounds,bool flag)
            : base(primaryAxis, secondaryAxis, context, bounds) {
            ᜂ(flag);
        }
        public override LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.Renderers.DmlChartPlaneType ᜂ() {
            return LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.Renderers.DmlChartPlaneType.Polar;
        }
        /// <summary>
        /// The radius is half the smaller side, so the circle always fits. For example, ᜢ()=400 and
        /// ᜤ()=300 give 150.
        /// </summary>
        internal float ᜎ() {
            return ᜢ() > ᜤ() ? ᜤ() / 2.0f : ᜢ() / 2.0f;
        }
        private float LabelSpacing() {
            // This is the radial distance between neighbouring value labels. For example, 5 labels
            // split the radius into 4 gaps.
            return ᜎ() / (jpo.fxx().Length - 1);
        }
        private int LabelInterval() {
            return sprឺ.ᜀ(LabelSpacing(), jpo.fxv(), jpj);
        }
        private float RadiusPerUnit() {
            return ᜎ() / jpo.fxy();
        }
        private float DegreesPerUnit() {
            return 360.0f / jph.fxy();
        }
        /// <summary>
        /// jpp decides which input is the category and which is the value before both go to
        /// ToPolarPoint.
        /// </summary>
        public override PointF ᜀ(float x,float y) {
            float num1 = jpp ? x : y;
            float num2 = jpp ? y : x;
            return ToPolarPoint(num1, num2);
        }
        private PointF ToPolarPoint(float category,float value) {
            // Both coordinates are shifted by their axis's ᜋ(), so that axis origin lands at angle
            // 0 and radius 0.
            category -= jph.ᜋ();
            value -= jpo.ᜋ();
            // When pg.ᜀ says the shifted value qualifies, the point is the centre, without
            // building a zero-size circle.
            if (pg.ᜀ(value)) {
                return ᜁ();
            }
            float num1 = category * DegreesPerUnit();
            float num2 = value * RadiusPerUnit();
            PointF pointF = ᜁ();
            // This is the square that bounds a circle of the value's radius around the centre.
            // sprᮗ gets it with a start of -90 and the category angle as the sweep.
            RectangleF rectangleF = new RectangleF(pointF.X - num2, pointF.Y - num2, num2 * 2f, num2 * 2f);
            return new sprᮗ(rectangleF, -90.0, num1).ᜀ();
        }
        public override PointF ᜁ() {
            return new PointF(jpu + ᜢ() / 2f, jpx + ᜤ() / 2f);
        }
        protected override void ᜀ() {
            PointF pointF = ᜁ();
            spr᷷[] categories = jph.fxx();
            for (int index = 0; index < categories.Length; ++index) {
                spr᷷ number = categories[index];
                // Each spoke runs from the centre to the point at jpo.fxz() on that category's
                // angle.
                PointF end = ToPolarPoint(number.ᜀ(), jpo.fxz());
                ᜀ(pointF, end, jpo.ᜊ());
                ᜁ(number, false);
            }
        }
        protected override void ᜆ() {
            for (int index = 0; index < jpo.fxx().Length; ++index) {
                // LabelInterval() is recomputed on every pass. Only value labels whose index is a
                // multiple of it are drawn.
                if (index % LabelInterval() == 0) {
                    ᜁ(jpo.fxx()[index], true);
                }
            }
        }
        protected override void ᜀ(spr᷷ label,bool isValueLabel) {
            sprỜ axis = isValueLabel ? jpo : jph;
            float category = isValueLabel ? jph.fxz() : label.ᜀ();
            float value = isValueLabel ? label.ᜀ() : jpo.fxz();
            PointF anchor = ToPolarPoint(category, value);
            PointF location = anchor;
            sprᯑ format = label.ᜀ(jpj.ᜆ(), axis.fxv(), axis.ᜊ(), jpj);
            if (isValueLabel) {
                // Value labels sit left of their anchor by their width plus jpl and are centred
                // vertically on it.
                location = new PointF(anchor.X - (format.ᜁ().Width + jpl), anchor.Y - format.ᜁ().Height / 2f);
            } else {
                float num = (label.ᜀ() - jph.ᜋ()) * DegreesPerUnit();
                // Category labels are placed by angle. At 0 they are centred above, below 180 to
                // the right, at 180 centred below, and below 360 to the left. Any other angle
                // leaves the label's corner at the anchor.
                if (num == 0f) {
                    location = new PointF(anchor.X - format.ᜁ().Width / 2f, anchor.Y - (format.ᜁ().Height + jpk));
                } else if (num > 0f && num < 180f) {
                    location = new PointF(anchor.X + jpk, anchor.Y - format.ᜁ().Height / 2f);
                } else if (num == 180f) {
                    location = new PointF(anchor.X - format.ᜁ().Width / 2f, anchor.Y + jpk);
                } else if (num > 180f && num < 360f) {
                    location = new PointF(anchor.X - format.ᜁ().Width - jpk, anchor.Y - format.ᜁ().Height / 2f);
                }
            }
            format.ᜀ().ᜀ().ᜀ(location.X, location.Y);
            jpj.ᜄ().ᜁ((bi)format.ᜀ());
        }
        protected override void ᜅ() {
        }
        protected override void ᜃ() {
            if (jpo.ᜩ() != null) {
                DrawGridLines(false);
            }
            if (jpo.fxq() != null) {
                DrawGridLines(true);
            }
        }
        /// <summary>
        /// Each grid value becomes a polygon with one vertex per category, so the grid forms a web
        /// rather than circles.
        /// </summary>
        private void DrawGridLines(bool major) {
            spr᷷[] values = major ? jpo.fxx() : jpo.ᜥ();
            spr᷼ lines = major ? jpo.fxq() : jpo.ᜩ();
            foreach (spr᷷ value in values) {
                PointF[] points = new PointF[jph.fxx().Length];
                for (int index = 0; index < jph.fxx().Length; ++index) {
                    spr᷷ number = jph.fxx()[index];
                    PointF pointF = ToPolarPoint(number.ᜀ(), value.ᜀ());
                    points[index] = pointF;
                }
                ᜁ(points, lines, major);
            }
        }
        protected override void ᜄ() {
            // The top margin jpx is reset to jps+jpk. jpu, jpw and jpt only grow through Math.Max.
            float labelOffset = jps + jpk;
            jpx = labelOffset;
            foreach (spr᷷ label in jph.fxx()) {
                float num1 = (label.ᜀ() - jph.ᜋ()) * DegreesPerUnit();
                double num2 = pg.ᜄ(num1);
                sprᯑ format = label.ᜀ(jpj.ᜆ(), jph.fxv(), jph.ᜊ(), jpj);
                float width = format.ᜁ().Width + jpk;
                if (num1 == 0f || num1 == 180f) {
                    // A label at 0 or 180 is centred on the vertical axis, so each side overhangs
                    // the circle by half its width minus the radius.
                    jpu = Math.Max(jpu, width / 2f - ᜎ());
                    jpw = Math.Max(jpw, width / 2f - ᜎ());
                }
                // This is how far the label sticks out beyond the circle's side edge. Where |sin|
                // is 1, the whole padded width is added.
                float num3 = width - (ᜎ() - (float) Math.Abs(Math.Sin(num2)) * ᜎ());
                if (num1 > 0f && num1 < 180f) {
                    jpw = Math.Max(jpw, num3);
                } else if (num1 > 180f && num1 < 360f) {
                    jpu = Math.Max(jpu, num3);
                }
                // ᜎ() + cos·ᜎ() is taken from labelOffset. The bottom margin reaches the full
                // labelOffset only where that sum is 0.
                float num4 = labelOffset - (ᜎ() + (float) Math.Cos(num2) * ᜎ());
                jpt = Math.Max(jpt, num4);
            }
            CenterPlotArea();
        }
        private void CenterPlotArea() {
            // This is half the free width left beyond the circle's diameter. For example, a width
            // of 300 with a radius of 100 gives 50.
            float num1 = (jpr.Width - ᜎ() * 2f) / 2f;
            float num2 = (jpr.Height - ᜎ() * 2f) / 2f;
            // Side margins are set to that value together only when both are smaller than it. This
            // centres the circle without cutting into a wider label margin.
            if (jpu < num1 && jpw < num1) {
                jpu = num1;
                jpw = num1;
            }
            if (jpx < num2 && jpt < num2) {
                jpx = num2;
                jpt = num2;
            }
        }
    }
}
