using System;
using System.Drawing;

namespace LanvoDex.Graphics
{
    /// <summary>
    /// Defines a radial gradient brush.
    /// </summary>
    /// <example>This example demonstrates how to fill an ellipse using a radial gradient brush.
    /// <code lang="C#">
    /// PdfSection section = page.Section;
    /// PdfRadialGradientBrush brush = new PdfRadialGradientBrush(new PointF(20f, 20f),
    /// 25f, new PointF(40f, 40f), 25f, new PdfRGBColor(200, 70, 200, 100),
    /// new PdfRGBColor(100, 200, 200, 180));
    /// PdfGraphicsState state = graphics.Save();
    /// graphics.SetClip(section.PageSettings.Bounds);
    /// graphics.FillEllipse(brush, new RectangleF(0f, 0f, 200f, 200f));
    /// graphics.Restore(state);
    /// </code>
    /// </example>
    public class PdfRadialGradientBrush : PdfGradientBrush
    {
        #region Fields

        private bool _isDefaultBlend;
        private PointF _startPoint;
        private byte[] _domain;
        private float[] _coords;
        private float _startRadius;
        private float[] _extend;
        private PointF _endPoint;
        private float _endRadius;
        private PdfRGBColor[] _linearColors;
        private PdfColorBlend _interpolationColors;
        private PdfBlend _blend;
        private RectangleF _rectangle;
        private string _patternName;
        private float[] _emperic_coords;
        #endregion

        #region Constructors
        /// <summary>
        /// Initializes a new instance of the <see cref="PdfRadialGradientBrush"/> class.
        /// </summary>
        /// <param name="centreStart">Center of the beginning gradient.</param>
        /// <param name="radiusStart">The beginning radius.</param>
        /// <param name="centreEnd">Center of the ending gradient.</param>
        /// <param name="radiusEnd">The ending radius.</param>
        /// <param name="colorStart">The first boundary color.</param>
        /// <param name="colorEnd">The second boundary color.</param>
        public PdfRadialGradientBrush(PointF centreStart, float radiusStart,
            PointF centreEnd, float radiusEnd, PdfRGBColor colorStart,
            PdfRGBColor colorEnd)
            : this(colorStart, colorEnd)
        {
            if (radiusStart < 0)
                throw new ArgumentOutOfRangeException("radiusStart");
            if (radiusEnd < 0)
                throw new ArgumentOutOfRangeException("radiusEnd");
            this._endPoint = centreEnd;
            this._startPoint = centreStart;
            this._startRadius = radiusStart;
            this._endRadius = radiusEnd;
            NormalizeRadii(_startPoint, _endPoint, ref _startRadius, ref _endRadius);
            InitShadingDictionary(_startPoint, _endPoint, _startRadius, _endRadius);
        }

        private PdfRadialGradientBrush(PdfRGBColor colorStart, PdfRGBColor colorEnd)
            : base(new PdfResourceMap())
        {
            _linearColors = new PdfRGBColor[] { colorStart, colorEnd };
            _interpolationColors = new PdfColorBlend(2);
            _interpolationColors.Positions = new float[] { 0f, 1f };
            _interpolationColors.Colors = _linearColors;
            InitColorBlend(0);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="PdfRadialGradientBrush"/> class.
        /// </summary>
        /// <param name="centreStart">Center of the beginning gradient.</param>
        /// <param name="radiusStart">The beginning radius.</param>
        /// <param name="centreEnd">Center of the ending gradient.</param>
        /// <param name="radiusEnd">The ending radius.</param>
        /// <param name="colors">The colors to use in a gradient.</param>
        /// <param name="positions">The locations (relative to the gradient axis) to
        /// use for the corresponding colors in a gradient.</param>
        public PdfRadialGradientBrush(PointF centreStart, float radiusStart,
            PointF centreEnd, float radiusEnd, PdfRGBColor[] colors,
            float[] positions) : base(new PdfResourceMap())
        {
            if (radiusStart < 0)
                throw new ArgumentOutOfRangeException("radiusStart");
            if (radiusEnd < 0)
                throw new ArgumentOutOfRangeException("radiusEnd");
            this._endPoint = centreEnd;
            this._startPoint = centreStart;
            this._startRadius = radiusStart;
            this._endRadius = radiusEnd;
            NormalizeRadii(_startPoint, _endPoint, ref _startRadius, ref _endRadius);
            InitShadingDictionary(_startPoint, _endPoint, _startRadius, _endRadius);
            _linearColors = colors;
            _interpolationColors = new PdfColorBlend(colors.Length);
            _emperic_coords = positions;
            _interpolationColors.Positions = positions;
            _interpolationColors.Colors = _linearColors;
            InitColorBlend(3);
        }
        #endregion
        #region Methods
        private void InitShadingDictionary(PointF start,
            PointF end, float startRadius, float endRadius)
        {
            PdfArray coords = new PdfArray();
            coords.Add(new PdfNumber(start.X));
            coords.Add(new PdfNumber(PdfCanvas.ToPdfYCoordinate(start.Y)));
            coords.Add(new PdfNumber(startRadius));
            coords.Add(new PdfNumber(end.X));
            coords.Add(new PdfNumber(PdfCanvas.ToPdfYCoordinate(end.Y)));
            coords.Add(new PdfNumber(endRadius));
            Shading.SetItem("Coords", coords);
        }

        private void InitColorBlend(int shadingType)
        {
            ColorSpace = this.ColorSpace;
            switch (shadingType)
            {
                case 0:
                    Function = _interpolationColors.CreateSampledFunction(ColorSpace);
                    break;
                case 2:
                    Function = _interpolationColors.CreateInterpolationFunction(
                        _linearColors[0], _linearColors[1]);
                    break;
                case 3:
                    Function = _interpolationColors.CreateStitchingFunction(
                        _linearColors, _emperic_coords);
                    break;
            }
            Shading.SetItem("BitsPerCoordinate", new PdfNumber(3));
        }
        #endregion

        #region Properties
        /// <summary>
        /// Gets or sets a <see cref="PdfBlend"/> that specifies positions and factors that
        /// define a custom falloff for the gradient.
        /// </summary>
        public PdfBlend Blend
        {
            get
            {
                return _blend;
            }
            set
            {
                if (value == null)
                    throw new ArgumentNullException();
                if (this._linearColors == null)
                    throw new NotSupportedException();
                _blend = value;
                _interpolationColors = _blend.BuildColorBlend(_linearColors, ColorSpace);
                ResetFunction();
            }
        }

        /// <summary>
        /// Gets or sets a <see cref="PdfColorBlend"/> that defines a multicolor linear gradient.
        /// </summary>
        public PdfColorBlend InterpolationColors
        {
            get
            {
                return _interpolationColors;
            }
            set
            {
                if (value == null)
                    throw new ArgumentNullException();
                _interpolationColors = value;
            }
        }

        /// <summary>
        /// Gets or sets the two <see cref="PdfRGBColor"/> objects that define the linear gradient.
        /// </summary>
        public PdfRGBColor[] LinearColors
        {
            get
            {
                return _linearColors;
            }
            set
            {
                if (value == null)
                    throw new ArgumentNullException();
                if (value.Length < 2)
                    throw new ArgumentException();
                if (_linearColors == null)
                {
                    _linearColors = new PdfRGBColor[] { value[0], value[1] };
                }
                else
                {
                    _linearColors[0] = value[0];
                    _linearColors[1] = value[1];
                }
                if (_blend != null)
                {
                    _interpolationColors = _blend.BuildColorBlend(_linearColors, ColorSpace);
                }
                else
                {
                    _interpolationColors = new PdfColorBlend(2);
                    _interpolationColors.Colors = _linearColors;
                    _interpolationColors.Positions = new float[] { 0f, 1f };
                }
                ResetFunction();
            }
        }

        /// <summary>
        /// Gets or sets the rectangle object that specifies the boundaries of the radial gradient.
        /// </summary>
        public RectangleF Rectangle
        {
            get
            {
                return _rectangle;
            }
            set
            {
                _rectangle = value;
                BBox = PdfArray.FromRectangle(value);
            }
        }

        /// <summary>
        /// Specifies whether to extend color past the starting endpoint
        /// and past ending endpoint of gradient.
        /// </summary>
        public PdfExtend Extend
        {
            get
            {
                PdfExtend extend = PdfExtend.None;
                PdfArray extendArray = Shading.GetItem("Extend") as PdfArray;
                if (extendArray != null)
                {
                    PdfActionState startExtend = extendArray.GetItem(0) as PdfActionState;
                    PdfActionState endExtend = extendArray.GetItem(1) as PdfActionState;
                    if (startExtend.Enabled)
                        extend |= PdfExtend.Start;
                    if (endExtend.Enabled)
                        extend |= PdfExtend.End;
                }
                return extend;
            }
            set
            {
                PdfActionState startExtend;
                PdfActionState endExtend;

                PdfArray array = Shading.GetItem("Extend") as PdfArray;
                if (array == null)
                {
                    startExtend = new PdfActionState(false);
                    endExtend = new PdfActionState(false);
                    array = new PdfArray();
                    array.Add(startExtend);
                    array.Add(endExtend);
                    Shading.SetItem("Extend", array);
                }
                else
                {
                    startExtend = array.GetItem(0) as PdfActionState;
                    endExtend = array.GetItem(1) as PdfActionState;
                }

                startExtend.Enabled = (((int)value & (int)PdfExtend.Start) > 0);
                endExtend.Enabled = (((int)value & (int)PdfExtend.End) > 0);
            }
        }
        #endregion

        #region Overrides

        /// <summary>
        /// Creates an exact copy of this <see cref="PdfRadialGradientBrush"/>.
        /// </summary>
        /// <returns>PdfBrush that represents the cloned <see cref="PdfRadialGradientBrush"/>.
        /// </returns>
        public override PdfBrush Clone()
        {
            PdfRadialGradientBrush brush = (PdfRadialGradientBrush)MemberwiseClone();
            brush.SetPatternDictionary(new PdfResourceMap(PatternDictionary));
            brush.Shading = new PdfResourceMap();
            brush.InitColorBlend(Function.FunctionType.IntValue);
            brush.InitShadingDictionary(_startPoint, _endPoint, _startRadius, _endRadius);
            if (Matrix != null)
                brush.Matrix = Matrix.Duplicate();
            if (_linearColors != null)
                brush._linearColors = this._linearColors.Clone() as PdfRGBColor[];
            if (Blend != null)
                brush.Blend = Blend.CloneBlend();
            else if (InterpolationColors != null)
                brush.InterpolationColors = InterpolationColors.DeepCopy();
            brush.Extend = this.Extend;
            CloneBackgroundValue(brush);
            CloneAntiAliasingValue(brush);
            return brush;
        }

        internal override void ResetFunction()
        {
            Function = _interpolationColors.CreateSampledFunction(ColorSpace);
        }

        internal void NormalizeRadii(PointF start, PointF end, ref float startRadius, ref float endRadius)
        {
            float dist = end.X - start.X;
            float dist2 = end.Y - start.Y;
            float dia = (float)Math.Sqrt(dist * dist + dist2 * dist2);

            if (dia == 0)
            {
                startRadius = 0;
                return;
            }

            if (dist < 0 && dist2 > 0)
            {
                if (endRadius < startRadius)
                    startRadius = endRadius;
                endRadius = 0;
            }
            else if (dist < 0 && dist2 < 0)
            {
                if (startRadius > endRadius)
                    endRadius = startRadius;
                startRadius = 0;
            }
            else if (dist > 0 && dist2 < 0)
            {
                if (startRadius > endRadius)
                    endRadius = startRadius;
                startRadius = 0;
            }
            else if (dist > 0 && dist2 > 0)
            {
                if (endRadius < startRadius)
                    startRadius = endRadius;
                endRadius = 0;
            }
        }

        #endregion
    }
}
