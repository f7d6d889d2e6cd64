/*
 * Lays out a polar (radar) chart plane: category values become angles and value-axis values become
 * distances from a centre point. ToPolarPoint does the mapping, and the spoke, grid-ring and label
 * drawing all go through it. ᜄ sets the margin fields jue, jug, juh and jud from the category
 * label sizes, then CenterPlot balances them. ᜁ places the centre from jue and juh, so those
 * margins set where every later point falls.
 */
using System;
using System.Drawing;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.Renderers;
 
// ReSharper disable CheckNamespace
internal class sprᯭ : sprះ
{
    internal sprᯭ(sprᰙ firstAxis, sprᰙ secondAxis, sprᣓ context, RectangleF bounds, bool swapCoordinates)
            : base(firstAxis, secondAxis, context, bounds)
    {
            ᜂ(swapCoordinates);
    }
 
 
 
        public override DmlChartPlaneType ᜂ() 
        { 
            return DmlChartPlaneType.Polar; 
        }
 
        /// <summary>
        /// The radius is half the smaller of ᜢ() and ᜤ(); for 300 and 200 it is 100.
        /// </summary>
        internal float ᜎ()
        {
            return ᜢ() > ᜤ() ? ᜤ() / 2 : ᜢ() / 2;
        }
 
        private float GetRadialLabelSpacing()
        {
            // The radius divided by the gaps between value ticks: radius 100 with 5 ticks gives
            // 25.
            return ᜎ() / (jty.cni().Length - 1);
        }
 
        private int GetRadialLabelStep()
        {
            return qa.ᜀ(GetRadialLabelSpacing(), jty.cng(), jtt);
        }
 
        private float GetRadiusPerUnit()
        {
            return ᜎ() / jty.cnj();
        }
 
 
        private float GetDegreesPerCategory()
        {
            // With 6 categories each one sweeps 60 degrees.
            return (360f / jtr.cnj());
        }
 
        public override PointF ᜀ(float x, float y)
        {
            float angleValue;
            float radiusValue;
            // jtz decides which input is the angle; the other becomes the radius.
            angleValue = jtz ? x : y;
            radiusValue = jtz ? y : x;
            return ToPolarPoint(angleValue, radiusValue);
        }
 
        private PointF ToPolarPoint(float angleValue, float radiusValue)
        {
 
            // Both values are shifted by their axis's ᜋ() first, so the axis start sits at angle 0
            // and at the centre.
            angleValue -= jtr.ᜋ();
            radiusValue -= jty.ᜋ();
            // When ex.ᜀ accepts the shifted radius, the centre is returned without building an
            // arc.
            if (ex.ᜀ(radiusValue))
            {
                return ᜁ();
            }
            float sweep = angleValue * GetDegreesPerCategory();
            float radius = radiusValue * GetRadiusPerUnit();
            var center = ᜁ();
            var circle = new RectangleF(center.X - radius, center.Y - radius, radius * 2, radius * 2);
            // The arc starts at -90 degrees, so angle 0 is the top spoke: category 2 of 6 sweeps
            // 120 degrees from there.
            var arc = new sprᮕ(circle, -90, sweep);
            return arc.ᜀ();
        }
 
        public override PointF ᜁ()
        {
            return new PointF(jue + ᜢ() / 2, juh + ᜤ() / 2);
        }
 
 
        protected override void ᜀ()
        {
            var center = ᜁ();
            var categories = jtr.cni();
            for (var i = 0; i<categories.Length; i++)
            {
                var category = categories[i];
                // Each spoke runs from the centre out to the radius of jty.cnk().
                var end = ToPolarPoint(category.ᜀ(), jty.cnk());
                ᜀ(center, end, jty.ᜊ());
                ᜁ(category, false);
            }
        }
 
        protected override void ᜆ()
        {
            for (var i = 0; i < jty.cni().Length; i++)
            {
                // Only every GetRadialLabelStep()-th value tick gets a label, so labels that would
                // overlap are skipped.
                if (i % GetRadialLabelStep() != 0) continue;
                ᜁ(jty.cni()[i], true);
            }
        }
 
        protected override void ᜀ(sprᷪ label, bool isValueLabel)
        {
            // Value labels sit on the spoke at angle jtr.cnk(), at their own radius; category
            // labels sit at their own angle at radius jty.cnk().
            var axis = (isValueLabel) ? jty : jtr;
            var angleValue = isValueLabel ? jtr.cnk() : label.ᜀ();
            var radiusValue = isValueLabel ? label.ᜀ() : jty.cnk();
            PointF anchor = ToPolarPoint(angleValue, radiusValue);
            PointF location = anchor;
            var text = label.ᜀ(jtt.ᜆ(), axis.cng(), axis.ᜊ(), jtt);
            if (isValueLabel)
            {
                // Value labels go left of the spoke, a gap of jtv from it, and are centred
                // vertically.
                location = new PointF(anchor.X - (text.ᜁ().Width + jtv), anchor.Y - text.ᜁ().
                    Height / 2);
            }
            else
            {
                float angle = (label.ᜀ() - jtr.ᜋ()) * GetDegreesPerCategory();
                // Category labels go above the top spoke, right of spokes on the right half, below
                // the bottom spoke and left on the left half; any other angle leaves the label on
                // the anchor.
                if (angle == 0)
                {
                    location = new PointF(anchor.X - text.ᜁ().
                        Width / 2, anchor.Y - (text.ᜁ().
                            Height + jtu));
                }
                else if (angle > 0 && angle < 180)
                {
                    location = new PointF(anchor.X + jtu, anchor.Y - text.ᜁ().
                            Height / 2);
                }
                else if (angle == 180)
                {
                    location = new PointF(anchor.X - text.ᜁ().
                        Width / 2, anchor.Y + jtu);
                }
                else if (angle > 180 && angle < 360)
                {
                    location = new PointF(anchor.X - text.ᜁ().Width - jtu, anchor.Y - text.ᜁ().
                        Height / 2);
                }
            }
            text.ᜀ().ᜀ().ᜀ(location.X, location.Y);
            jtt.ᜄ().ᜁ((cp)text.ᜀ());
        }
 
        protected override void ᜅ()
        {
            // Does nothing for this plane.
            return;
        }
 
        protected override void ᜃ()
        {
            if(jty.ᜩ()!=null)
                DrawGridLines(false);
            if(jty.cnb()!=null)
                DrawGridLines(true);
        }
 

        private void DrawGridLines(bool major)
        {
            // Major rings use the labelled ticks cni(); minor rings use ᜥ().
            var ticks = major ? jty.cni() : jty.ᜥ();
            var lineStyle = major ? jty.cnb() : jty.ᜩ();

            foreach (var tick in ticks)
            {
                // Each ring joins one point per category at the tick's radius, giving a polygon.
                var points = new PointF[jtr.cni().Length];
                for (var i = 0; i < jtr.cni().Length; i++)
                {
                    var category = jtr.cni()[i];
                    var point = ToPolarPoint(category.ᜀ(), tick.ᜀ());
                    points[i] = point;
                }
                ᜁ(points, lineStyle, major);
            }
        }
 
        protected override void ᜄ()
        {
            var top = juc + jtu;
            juh = top;
            var categories = jtr.cni();
            for (var i = 0; i < categories.Length; i++)
            {
                var category = categories[i];
                var angle = (category.ᜀ() - jtr.ᜋ()) * GetDegreesPerCategory();
                var radians = ex.ᜄ(angle);
                var text = category.ᜀ(jtt.ᜆ(), jtr.cng(), jtr.ᜊ(), jtt);
                var width = text.ᜁ().Width + jtu;
                if (angle == 0 || angle == 180)
                {
                    // Labels at 0 or 180 degrees are centred, so half their width beyond the
                    // radius widens both side margins.
                    jue = Math.Max(jue, width/2 - ᜎ());
                    jug = Math.Max(jug, width/2 - ᜎ());
                }
                // Overflow is the label width minus the room beside the spoke end: radius 100 at
                // 30 degrees leaves 50, so a 70-wide label overflows by 20.
                var overflow = width - (ᜎ() - (float)Math.Abs(Math.Sin(radians)) * ᜎ());
                if (angle > 0 && angle < 180)
                {
                    jug = Math.Max(jug, overflow);
                }
                else if (angle > 180 && angle < 360)
                {
                    jue = Math.Max(jue, overflow);
                }
                // With top 10 and radius 100, the label at 180 degrees (cos -1) gives 10.
                var bottom = top - (ᜎ() + (float)Math.Cos(radians) * ᜎ());
                jud = Math.Max(jud, bottom);
            }
            // Run last, after every label has raised the margins.
            CenterPlot();
        }
 
        private void CenterPlot()
        {
            // The gap that would centre the circle: width 400 with radius 100 gives 100.
            var horizontal = (jub.Width - ᜎ()*2)/2;
            var vertical = (jub.Height - ᜎ()*2)/2;
            // Both sides are set to it only when it already covers both margins, so label room is
            // never reduced.
            if (jue < horizontal && jug < horizontal)
            {
                jue = horizontal;
                jug = horizontal;
            }
            if (juh < vertical && jud < vertical)
            {
                juh = vertical;
                jud = vertical;
            }
        }
}
