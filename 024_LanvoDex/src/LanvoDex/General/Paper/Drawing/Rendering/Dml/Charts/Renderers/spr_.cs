/*
 * Lays out and draws a polar chart plane: categories spread evenly around a circle and values run
 * outward from its center as a radius. ToPolarPoint is the single mapping from (category, value)
 * to screen space, and it is shared by the axis spokes, both kinds of labels and the grid
 * polygons. The outer radius is derived from the plot size, and ljd/ljf/ljg/ljc act as the
 * left/right/top/bottom margins around it. ᜂ widens those margins so category labels fit outside
 * the circle, then centers the circle in lja.
 */
using System;
using System.Linq;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.Models;
using System.Drawing;
using LanvoDex.General.Paper.Drawing.Brushes;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Shapes;
using LanvoDex.General.Paper.Drawing.GdiPlus.Transforms;
using System.Drawing.Drawing2D;
using SD = System.Drawing;

namespace LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.Renderers
{
    internal class spr᷺ : sprᶊ
    {
        internal spr᷺(ob A_0, ob A_1, aay A_2, RectangleF A_3, bool A_4)
            : base(A_0, A_1, A_2, A_3)
        {
            ᜂ(A_4);
        }

        #region Properties

        public override DmlChartPlaneType ᜉ()
        {
            return DmlChartPlaneType.Polar;
        }
        /// <summary>
        /// Half of the smaller plot dimension, so the circle fits both ways; e.g. 300 by 200 gives
        /// a radius of 100.
        /// </summary>
        internal float ᜎ() //outer radius
        {
            return ᜢ() > ᜤ() ? ᜤ() / 2 : ᜢ() / 2;
        }

        /// <summary>
        /// Pixel gap between adjacent value ticks along a radius; e.g. radius 100 with 5 ticks
        /// gives 25.
        /// </summary>
        private float ValueLabelSpacing()
        {
            return ᜎ() / (lix.him().Length - 1);
        }

        private int ValueLabelInterval()
        {
            return acq.ᜀ(ValueLabelSpacing(), lix.hik(), lis);
        }

        private float RadiusPerValue() //y
        {
            return ᜎ() / lix.hin();
        }

        private float DegreesPerCategory() //x
        {
            return 360f / liq.hin();
        }
        #endregion //Properties

        #region Methods
        /// <summary>
        /// When liy is set the two inputs are swapped, so the value always ends up as the radius.
        /// </summary>
        public override PointF ᜇ(float A_0, float A_1)
        {
            float _x = liy ? A_0 : A_1;
            float _y = liy ? A_1 : A_0;
            return ToPolarPoint(_x, _y);
        }
        /// <summary>
        /// Both inputs are shifted by their axis' ᜋ() offset first, so the first category sits at
        /// angle 0 and that value sits at the center.
        /// </summary>
        private PointF ToPolarPoint(float A_0, float A_1)
        {
            A_0 -= liq.ᜋ();
            A_1 -= lix.ᜋ();
            // A radius at or near zero maps straight to the center, so no arc is built for an
            // empty circle.
            if (sprἔ.ᜀ((double)A_1))
            {
                return ᜈ();
            }
            // For example, with 4 categories each one takes 90 degrees, and category offset 2
            // lands at 180, the bottom of the circle.
            var _a = A_0 * DegreesPerCategory();
            var _radius = A_1 * RadiusPerValue();
            var _center = ᜈ();

            RectangleF _circle = new RectangleF(_center.X - _radius, _center.Y - _radius, _radius * 2, _radius * 2);
            // The arc starts at -90 degrees (straight up in GDI+), so angles grow clockwise from
            // the top.
            var _path = new sprᵻ(_circle, -90, _a);
            return _path.ᜀ();
        }
        public override PointF ᜈ()
        {
            return new PointF(ljd + ᜢ() / 2, ljg + ᜤ() / 2);
        }
        /// <summary>
        /// Draws one spoke per category from the center out to the hio() value, then that
        /// category's label.
        /// </summary>
        protected override void ᜀ()
        {
            var _center = ᜈ();
            foreach (var _point in liq.him())
            {
                var _axisPoint = ToPolarPoint(_point.ᜀ(), lix.hio());
                ᜀ(_center, _axisPoint, lix.ᜊ());
                ᜁ(_point, false);
            }
        }
        protected override void ᜄ()
        {
            for (int _i = 0; _i < lix.him().Length; _i++)
            {
                // Only every ValueLabelInterval-th tick gets a label, which keeps the text from
                // overlapping on a short radius.
                if (_i % ValueLabelInterval() == 0)
                {
                    ᜁ(lix.him()[_i], true);
                }
            }
        }
        /// <summary>
        /// A_1 true places a value label along the first category's spoke; false places a category
        /// label at the outer hio() value.
        /// </summary>
        protected override void ᜀ(qn A_0, bool A_1)
        {
            ob _parent = A_1 ? lix : liq;
            float _x = A_1 ? liq.hio() : A_0.ᜀ();
            float _y = A_1 ? A_0.ᜀ() : lix.hio();
            var _point = ToPolarPoint(_x, _y);
            PointF _location = _point;
            var _plabel = A_0.ᜀ(lis.ᜆ(), _parent.hik(), _parent.ᜊ(), lis);
            if (A_1)
            {
                // Value labels go left of their point, offset by label width plus liu and
                // vertically centered.
                _location = new PointF(_point.X - (_plabel.ᜁ().Width + liu), _point.Y - _plabel.ᜁ().Height / 2);
            }
            else
            {
                float _angle = (A_0.ᜀ() - liq.ᜋ()) * DegreesPerCategory();
                // Category labels are pushed away from the circle by lit: above at the top, right
                // on the right half, below at the bottom and left on the left half.
                if (_angle == 0)
                {
                    _location = new PointF(_point.X - _plabel.ᜁ().Width / 2, _point.Y - (_plabel.ᜁ().Height + lit));
                }
                else if (_angle > 0 && _angle < 180)
                {
                    _location = new PointF(_point.X + lit, _point.Y - _plabel.ᜁ().Height / 2);
                }
                else if (_angle == 180)
                {
                    _location = new PointF(_point.X - _plabel.ᜁ().Width / 2, _point.Y + lit);
                }
                else if (_angle > 180 && _angle < 360)
                {
                    _location = new PointF(_point.X - _plabel.ᜁ().Width - lit, _point.Y - _plabel.ᜁ().Height / 2);
                }
            }
            _plabel.ᜀ().ᜀ().ᜀ(_location.X, _location.Y);
            lis.ᜄ().ᜁ(_plabel.ᜀ());
        }
        protected override void ᜃ()
        {
            // This plane has nothing to draw for this step.
            return;
        }
        protected override void ᜁ()
        {
            if (lix.ᜩ() != null)
            {
                DrawGridLines(false);
            }
            if (lix.hif() != null)
            {
                DrawGridLines(true);
            }
        }
        /// <summary>
        /// Each tick becomes a closed web shape by joining that value's point on every category
        /// spoke, not a circle.
        /// </summary>
        private void DrawGridLines(bool A_0)
        {
            var _ticks = A_0 ? lix.him() : lix.ᜥ();
            var _strokeBrush = A_0 ? lix.hif() : lix.ᜩ();
            foreach (var _tick in _ticks)
            {
                PointF[] _points = new PointF[liq.him().Length];
                for (int _i = 0; _i < liq.him().Length; _i++)
                {
                    var _cat = liq.him()[_i];
                    _points[_i] = ToPolarPoint(_cat.ᜀ(), _tick.ᜀ());
                }
                ᜁ(_points, _strokeBrush, A_0);
            }
        }

        protected override void ᜂ()
        {
            // The top margin starts at ljb plus the label gap and is then fixed as ljg.
            float _top = ljb + lit;
            ljg = _top;
            foreach (var _cat in liq.him())
            {
                var _catAngle = (_cat.ᜀ() - liq.ᜋ()) * DegreesPerCategory();
                var _catAngleRad = sprἔ.ᜄ(_catAngle);
                var catLabel = _cat.ᜀ(lis.ᜆ(), liq.hik(), liq.ᜊ(), lis);
                float _right = catLabel.ᜁ().Width + lit;
                if (_catAngle == 0 || _catAngle == 180)
                {
                    // Labels at the top or bottom are centered on the spoke, so half their width
                    // counts against the radius on both sides.
                    ljd = Math.Max(ljd, _right / 2 - ᜎ());
                    ljf = Math.Max(ljf, _right / 2 - ᜎ());
                }
                // The part of a side label's width that sticks out past the circle's edge, given
                // how far across the spoke reaches (|sin| times the radius).
                var _X = _right - (ᜎ() - (float)Math.Abs(Math.Sin(_catAngleRad)) * ᜎ());
                if (_catAngle > 0 && _catAngle < 180)
                {
                    ljf = Math.Max(ljf, _X);
                }
                else if (_catAngle > 180 && _catAngle < 360)
                {
                    ljd = Math.Max(ljd, _X);
                }
                var _Y = _top - (ᜎ() + (float)Math.Cos(_catAngleRad) * ᜎ());
                ljc = Math.Max(ljc, _Y);
            }
            CenterPlotArea();
        }
        private void CenterPlotArea()
        {
            // Half the leftover width beside the circle; e.g. width 400 with radius 150 gives 50.
            var _areaWidth = (lja.Width - ᜎ() * 2) / 2;
            var _areaHeight = (lja.Height - ᜎ() * 2) / 2;
            // Both margins are raised only when neither label margin needs more, which centers the
            // circle without clipping labels.
            if (ljd < _areaWidth && ljf < _areaWidth)
            {
                ljd = _areaWidth;
                ljf = _areaWidth;
            }
            if (ljg < _areaHeight && ljc < _areaHeight)
            {
                ljg = _areaHeight;
                ljc = _areaHeight;
            }
        }

        #endregion //Methods
    }
}
