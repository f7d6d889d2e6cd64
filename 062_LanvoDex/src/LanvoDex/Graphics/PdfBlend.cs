using System;

namespace LanvoDex.Graphics
{
    /// <summary>
    /// Represents a blend factors for multicolor blends.
    /// </summary>
    /// <example>
    /// <code lang="cs" source="..\create_widgets.cs" region="example"/>
    /// </example>
    public sealed class PdfBlend : PdfBlendBase
    {
        private readonly string errorMessage;
        private float[] _factors;

        /// <summary>
        /// Initializes a new instance of the <see cref="PdfBlend"/> class.
        /// </summary>
        public PdfBlend() : base()
        {

        }

        /// <summary>
        /// Initializes a new instance of the <see cref="PdfBlend"/> class with the specified number of factors and positions.
        /// </summary>
        /// <param name="count">The number of factors and positions used in the new <see cref="PdfBlend"/>.</param>
        public PdfBlend(int count) : base(count)
        {

        }

        /// <summary>
        /// Factors for multicolor blends.
        /// </summary>
        /// <returns>Returns an array of factors.</returns>
        public float[] Factors 
        {
            get 
            {
                return _factors;
            }
            set 
            {
                if (value == null) throw new ArgumentNullException(SR.GetString("IDS_GRAPHICS_VALUENULL"));
                _factors = SetArray(value) as float[];
            }
        }

        internal PdfColorBlend BuildColorBlend(PdfRGBColor[] rgbColors, PdfColorSpace colorSpace)
        {
            PdfColorBlend result;
            float[] positions;
            PdfRGBColor[] colors;
            if (rgbColors == null) throw new ArgumentNullException();
            if (Positions == null) 
            {
                Positions = new float[1];
            }
            result = new PdfColorBlend(Count);
            positions = Positions;
            colors = null;
            if (positions.Length != 1) 
            {
                PdfRGBColor firstColor = rgbColors[0];
                PdfRGBColor secondColor = rgbColors[1];
                colors = new PdfRGBColor[Count];
                int i = 0, count = Count;
                while (i < count) 
                {
                    colors[i] = InterpolateColor(_factors[i], firstColor, secondColor, colorSpace);
                    i++;
                }
            }else 
            {
                positions = new float[3];
                positions[0] = 0.0f;
                positions[1] = Positions[0];
                positions[2] = 1.0f;
                colors = new PdfRGBColor[3];
                colors[0] = rgbColors[0];
                colors[1] = rgbColors[0];
                colors[2] = rgbColors[1];
            }
            result.Positions = positions;
            result.Colors = colors;
            return result;
        }

        internal PdfBlend CloneBlend() 
        {
            PdfBlend result = MemberwiseClone() as PdfBlend;
            if (_factors != null) 
            {
                result.Factors = _factors.Clone() as float[];
            }
            if (Positions != null) 
            {
                result.Positions = Positions.Clone() as float[];
            }
            return result;
        }

        // 015 PdfLinearGradientBrush's name of CloneBlend (015 PdfRadialGradientBrush calls CloneBlend).
        internal PdfBlend Clone()
        {
            return CloneBlend();
        }
    }
}
