using System;
using LanvoDex.Functions;

namespace LanvoDex.Graphics
{
    /// <summary>
    /// The base of the gradient brushes (PdfLinearGradientBrush, PdfRadialGradientBrush): a shading
    /// pattern (PatternType 2) whose shading dictionary the subclass fills with its coordinates, and
    /// whose function and colour space this class keeps in step. Written from its subclasses and the
    /// canvas; the brush selects the pattern by its resource name like the tiling brush.
    /// </summary>
    public abstract class PdfGradientBrush : PdfBrush, IPdfWrapper
    {
        private PdfDictionary patternDictionary;
        private PdfDictionary shading;
        private PdfFunction function;
        private PdfColorSpace colorSpace = PdfColorSpace.RGB;
        private Transform2 matrix;
        private PdfRGBColor background;
        private bool antiAlias;

        internal PdfGradientBrush(PdfDictionary shading)
        {
            if (shading == null)
            {
                throw new ArgumentNullException("shading");
            }
            patternDictionary = new PdfDictionary();
            patternDictionary.SetItem("Type", new PdfName("Pattern"));
            patternDictionary.SetItem("PatternType", new PdfNumber(2));
            Shading = shading;
        }

        internal PdfDictionary PatternDictionary
        {
            get { return patternDictionary; }
        }

        internal void SetPatternDictionary(PdfDictionary dictionary)
        {
            patternDictionary = dictionary;
        }

        /// <summary>The shading dictionary; setting it also puts it in the pattern.</summary>
        internal PdfDictionary Shading
        {
            get { return shading; }
            set
            {
                shading = value;
                patternDictionary.SetItem("Shading", value);
            }
        }

        /// <summary>Releases the function's stream (024 GlyphRenderer disposes the gradient brushes it builds for text).</summary>
        internal void Dispose()
        {
            if (function != null)
            {
                function.Dispose();
            }
        }

        /// <summary>The shading's /BBox (set from the radial brush's Rectangle).</summary>
        internal PdfArray BBox
        {
            get { return shading == null ? null : shading.GetItem("BBox") as PdfArray; }
            set
            {
                if (shading != null)
                {
                    shading.SetItem("BBox", value);
                }
            }
        }

        internal PdfFunction Function
        {
            get { return function; }
            set
            {
                function = value;
                if (value != null)
                {
                    shading.SetItem("Function", new PdfReferenceHolder(value.Dictionary));
                }
            }
        }

        /// <summary>The device colour space of the shading; changing it rebuilds the function.</summary>
        internal PdfColorSpace ColorSpace
        {
            get { return colorSpace; }
            set
            {
                bool changed = value != colorSpace || !shading.ContainsKey("ColorSpace");
                colorSpace = value;
                if (changed)
                {
                    shading.SetItem("ColorSpace", new PdfName(DeviceName(value)));
                    ResetFunction();
                }
            }
        }

        /// <summary>The pattern matrix; written into the pattern dictionary when it is set.</summary>
        internal Transform2 Matrix
        {
            get { return matrix; }
            set
            {
                matrix = value;
                if (value != null)
                {
                    patternDictionary.SetItem("Matrix", new PdfArray(value.Matrix.Elements));
                }
            }
        }

        public PdfRGBColor Background
        {
            get { return background; }
            set
            {
                background = value;
                shading.SetItem("Background", new PdfArray(new float[] { value.Red, value.Green, value.Blue }));
            }
        }

        public bool AntiAlias
        {
            get { return antiAlias; }
            set
            {
                antiAlias = value;
                shading.SetItem("AntiAlias", new PdfBoolean(value));
            }
        }

        /// <summary>Rebuilds the colour function for the current colour space.</summary>
        internal abstract void ResetFunction();

        internal void CloneBackgroundValue(PdfGradientBrush brush)
        {
            if (shading.ContainsKey("Background"))
            {
                brush.Background = background;
            }
        }

        internal void CloneAntiAliasingValue(PdfGradientBrush brush)
        {
            if (shading.ContainsKey("AntiAlias"))
            {
                brush.AntiAlias = antiAlias;
            }
        }

        PdfObject IPdfWrapper.Element
        {
            get { return patternDictionary; }
        }

        internal override bool MonitorChanges(PdfBrush brush, PdfStreamWriter streamWriter, PdfCanvas.ResourceLookup getResources, bool saveChanges, PdfColorSpace currentColorSpace)
        {
            return SelectPattern(brush, streamWriter, getResources, saveChanges, false);
        }

        internal override bool MonitorChanges(PdfBrush brush, PdfStreamWriter streamWriter, PdfCanvas.ResourceLookup getResources, bool saveChanges, PdfColorSpace currentColorSpace, bool check)
        {
            return SelectPattern(brush, streamWriter, getResources, saveChanges, check);
        }

        private bool SelectPattern(PdfBrush brush, PdfStreamWriter streamWriter, PdfCanvas.ResourceLookup getResources, bool saveChanges, bool stroke)
        {
            if (streamWriter == null)
            {
                throw new ArgumentNullException("streamWriter");
            }
            if (getResources == null)
            {
                throw new ArgumentNullException("getResources");
            }
            if (brush == this && !saveChanges)
            {
                return false;
            }
            PdfName name = getResources().GetResourceName(this);
            streamWriter.WriteStringAsName("Pattern", stroke);
            streamWriter.WriteListWithName(null, name, stroke);
            return true;
        }

        internal override void ResetChanges(PdfStreamWriter streamWriter)
        {
            streamWriter.SetFillColor(new PdfRGBColor((byte)0, (byte)0, (byte)0), PdfColorSpace.RGB, false);
        }

        private static string DeviceName(PdfColorSpace space)
        {
            switch (space)
            {
                case PdfColorSpace.CMYK:
                    return "DeviceCMYK";
                case PdfColorSpace.GrayScale:
                    return "DeviceGray";
                default:
                    return "DeviceRGB";
            }
        }
    }
}
