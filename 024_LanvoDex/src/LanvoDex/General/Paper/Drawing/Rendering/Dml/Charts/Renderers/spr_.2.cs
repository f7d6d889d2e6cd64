/*
 * Places chart values on a polar plane. One axis's values become an angle and the other's a
 * distance from the centre of a circle, and each pair is turned into a screen point by building an
 * arc. The radius is half the smaller of ᜢ() and ᜤ(), and the centre is offset by jpf and jpi.
 * Those offsets are set in ᜄ(), which grows them so labels fit and then centres the circle, so
 * that call has to precede point conversion. The drawing overrides use the same conversion for
 * spokes, labels and grid polygons.
 */
using spr0;


using sprᥱ;

namespace LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.Renderers
{
    internal class spr᯦ : spr់
    {
        internal spr᯦(sprỜ firstAxis, sprỜ secondAxis, sprᣐ context, System.Drawing.RectangleF bounds, bool setting)
            : base(firstAxis, secondAxis, context, bounds)
        {ᜂ(setting);}

        public override DmlChartPlaneType ᜂ()
        {return DmlChartPlaneType.Polar;}

        /// <summary>
        /// Half the smaller extent keeps the circle inside both dimensions; ᜢ()=200, ᜤ()=150 gives
        /// 75.
        /// </summary>
        internal float ᜎ()
        {
            if (ᜢ() > ᜤ())
                return ᜤ() / 2f;
            else
                return ᜢ() / 2f;
        }

        /// <summary>
        /// With five radial values and radius 100 this is 25. The division is float, so a single
        /// value yields infinity rather than throwing.
        /// </summary>
        private float RadialLabelSpacing()
        {return ᜎ() / (joz.fxi().Length - 1);}

        private int RadialLabelInterval()
        {return sprឺ.ᜀ(RadialLabelSpacing(), joz.fxg(), jou);}

        private float RadialUnitLength()
        {return ᜎ() / joz.fxj();}

        /// <summary>
        /// A span of 4 from jos.fxj() gives 90 degrees per unit.
        /// </summary>
        private float DegreesPerUnit()
        {return 360f / jos.fxj();}

        /// <summary>
        /// When jpa is set, the second argument is the angle and the first the radius; otherwise
        /// they swap.
        /// </summary>
        public override System.Drawing.PointF ᜀ(float first, float second)
        {
            float angle;
            if (jpa)
                angle = second;
            else
                angle = first;

            float radius;
            if (jpa)
                radius = first;
            else
                radius = second;

            return PolarToPoint(angle, radius);
        }

        private System.Drawing.PointF PolarToPoint(float angle, float radius)
        {
            // Both values are shifted by their axis's ᜋ(), so that value maps to angle zero or the
            // centre.
            angle -= jos.ᜋ();
            radius -= joz.ᜋ();

            // When this check on the shifted radius holds, the centre is returned without building
            // an arc.
            if (pj.ᜀ(radius))
                return ᜁ();

            float degrees = angle * DegreesPerUnit();
            float distance = radius * RadialUnitLength();

            System.Drawing.PointF center = ᜁ();
            // The square box has side 2×distance around the centre. At 30 px per unit and radius
            // 2, the side is 120 and a 1-unit angle sweeps 90 degrees from -90.
            System.Drawing.RectangleF circle = new System.Drawing.RectangleF(center.X - distance, center.Y - distance, distance * 2f, distance * 2f);
            sprᮕ arc = new sprᮕ(circle, -90d, degrees);
            return arc.ᜀ();
        }

        public override System.Drawing.PointF ᜁ()
        {return new System.Drawing.PointF(jpf + ᜢ() / 2f, jpi + ᜤ() / 2f);}

        /// <summary>
        /// Each angular value gets a spoke from the centre out to radius joz.fxk(), followed by its
        /// non-radial label.
        /// </summary>
        protected override void ᜀ()
        {
            System.Drawing.PointF center = ᜁ();
            spr᷵[] values = jos.fxi();

            for (int i = 0; i < values.Length; i++)
            {
                spr᷵ value = values[i];
                System.Drawing.PointF end = PolarToPoint(value.ᜀ(), joz.fxk());
                ᜀ(center, end, joz.ᜊ());
                ᜁ(value, false);
            }
        }

        protected override void ᜆ()
        {
            for (int i = 0; i < joz.fxi().Length; i++)
            {
                // Only every RadialLabelInterval()-th radial value is labelled, starting at index
                // 0.
                if (i % RadialLabelInterval() == 0)
                    ᜁ(joz.fxi()[i], true);
            }
        }

        protected override void ᜀ(spr᷵ value, bool isRadial)
        {
            float angle;
            if (isRadial)
                angle = jos.fxk();
            else
                angle = value.ᜀ();

            float radius;
            if (isRadial)
                radius = value.ᜀ();
            else
                radius = joz.fxk();

            System.Drawing.PointF anchor = PolarToPoint(angle, radius);
            System.Drawing.PointF location = anchor;

            sprỜ axis;
            if (isRadial)
                axis = joz;
            else
                axis = jos;

            sprᯏ label = value.ᜀ(jou.ᜆ(), axis.fxg(), axis.ᜊ(), jou);

            // Radial labels sit left of the anchor by their width plus jow and are centred
            // vertically.
            if (isRadial)
                location = new System.Drawing.PointF(anchor.X - (label.ᜁ().Width + jow), anchor.Y - label.ᜁ().Height / 2f);
            else
            {
                float degrees = (value.ᜀ() - jos.ᜋ()) * DegreesPerUnit();
                // Angular labels go above at 0, right between 0 and 180, below at 180 and left up
                // to 360. Any other value, such as 360 or a negative, keeps the label at the
                // anchor.
                if (degrees == 0f)
                    location = new System.Drawing.PointF(anchor.X - label.ᜁ().Width / 2f, anchor.Y - (label.ᜁ().Height + jov));
                else if (degrees > 0f && degrees < 180f)
                    location = new System.Drawing.PointF(anchor.X + jov, anchor.Y - label.ᜁ().Height / 2f);
                else if (degrees == 180f)
                    location = new System.Drawing.PointF(anchor.X - label.ᜁ().Width / 2f, anchor.Y + jov);
                else if (degrees > 180f && degrees < 360f)
                    location = new System.Drawing.PointF(anchor.X - label.ᜁ().Width - jov, anchor.Y - label.ᜁ().Height / 2f);
            }
            label.ᜀ().ᜀ().ᜀ(location.X, location.Y);
            jou.ᜄ().ᜁ(label.ᜀ());
        }

        protected override void ᜅ()
        {}

        protected override void ᜃ()
        {
            // Major and minor grid lines are drawn only when their line format is present.
            if (joz.fxb() != null)
                DrawGridLines(true);
            if (joz.ᜩ() != null)
                DrawGridLines(false);
        }

        private void DrawGridLines(bool major)
        {
            spr᷵[] values;
            if (major)
                values = joz.fxi();
            else
                values = joz.ᜥ();

            spr᷺ lineFormat;
            if (major)
                lineFormat = joz.fxb();
            else
                lineFormat = joz.ᜩ();

            // Each radial value yields a polygon with one vertex per angular value at that radius.
            foreach (spr᷵ value in values)
            {
                System.Drawing.PointF[] points = new System.Drawing.PointF[jos.fxi().Length];
                for (int i = 0; i < jos.fxi().Length; i++)
                {
                    spr᷵ category = jos.fxi()[i];
                    points[i] = PolarToPoint(category.ᜀ(), value.ᜀ());
                }

                ᜁ(points, lineFormat, major);
            }
        }

        protected override void ᜄ()
        {
            // Layout restarts jpi from jpd plus jov before the margins are grown.
            float top = jpd + jov;
            jpi = top;

            foreach (spr᷵ value in jos.fxi())
            {
                float degrees = (value.ᜀ() - jos.ᜋ()) * DegreesPerUnit();
                double radians = pj.ᜄ(degrees);
                sprᯏ label = value.ᜀ(jou.ᜆ(), jos.fxg(), jos.ᜊ(), jou);
                float labelWidth = label.ᜁ().Width + jov;
                if (degrees == 0f || degrees == 180f)
                {
                    // At 0 and 180 degrees a label is centred on its anchor, so half its width
                    // beyond the radius grows both side margins.
                    jpf = System.Math.Max(jpf, labelWidth / 2f - ᜎ());
                    jph = System.Math.Max(jph, labelWidth / 2f - ᜎ());
                }
                // ᜎ()−|sin|·ᜎ() is the room left at the side. With radius 100 at 30 degrees it is
                // 50, so an 80-wide label overflows by 30.
                float sideOverflow = labelWidth - (ᜎ() - (float)System.Math.Abs(System.Math.Sin(radians)) * ᜎ());
                if (degrees > 0f && degrees < 180f)
                    jph = System.Math.Max(jph, sideOverflow);
                else if (degrees > 180f && degrees < 360f)
                    jpf = System.Math.Max(jpf, sideOverflow);
                // With top 20 and radius 100, a 180-degree value gives cos −1 and an overflow of
                // 20.
                float topOverflow = top - (ᜎ() + (float)System.Math.Cos(radians) * ᜎ());
                jpe = System.Math.Max(jpe, topOverflow);
            }
            CenterPlot();
        }

        private void CenterPlot()
        {
            // Each margin is raised to at least half the space left by the diameter; a width of
            // 300 with radius 100 gives 50.
            float horizontalMargin = (jpc.Width - ᜎ() * 2f) / 2f;
            float verticalMargin = (jpc.Height - ᜎ() * 2f) / 2f;
            if (jpf < horizontalMargin)
                jpf = horizontalMargin;
            if (jph < horizontalMargin)
                jph = horizontalMargin;
            if (jpe < verticalMargin)
                jpe = verticalMargin;
            if (!(jpi < verticalMargin))
                return;
            jpi = verticalMargin;
        }
    }
}
