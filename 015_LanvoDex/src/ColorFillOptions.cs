/*
 * Holds a fixed set of fill options (an enabled flag, an alternate flag and a color space) that
 * are set once in the constructor and read back through the IColorState getters. The font passed
 * in is stored, but none of the getters shown here return it.
 */
using System.Drawing.Imaging;
using LanvoDex.General.Render.ViewLayer.Entities;
using LanvoDex.General.Render.ViewLayer.IndependentLayer;

internal class ColorFillOptions : IColorState
    {
        private FontFile fontFile;
        private bool enabled;
        private bool alternate;
        private IColorSpace colorSpace;

        public ColorFillOptions(FontFile font, bool isEnabled, bool isAlternate, IColorSpace space)
            : base()
        {
            fontFile = font;
            alternate = isAlternate;
            enabled = isEnabled;
            colorSpace = space;
        }

        public bool IsEnabled()
        {
            return enabled;
        }

        public bool IsAlternate()
        {
            return alternate;
        }

        public IColorSpace GetColorSpace()
        {
            return colorSpace;
        }
  }
