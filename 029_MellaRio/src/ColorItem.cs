/*
 * Wraps a ColorSpec together with the workbook taken from the token it was built from. A stored
 * colour is resolved to a System.Drawing.Color only on read, through that workbook. A Color
 * assigned through the property is stored as an RGB-mode ARGB value. Style is kept alongside, and
 * nothing here reads it.
 */
using System.Drawing;

internal class ColorItem
    {

        private ColorSpec colorSpec;
        private CellFlagKind style;
        private Workbook3 workbook;

        internal ColorItem(ArrayToken token)
            {
            colorSpec = new ColorSpec(false);
            workbook = token.Workbook;
            }
        /// <summary>
        /// Copies the workbook, the colour spec and the style from source, so this item resolves
        /// colours against the same workbook.
        /// </summary>
        internal void CopyFrom(ColorItem source)
            {
          workbook = source.workbook;
            colorSpec = source.colorSpec;
            style = source.style;
            }

        internal ColorSpec Holder
            {
            get
                {
                return colorSpec;
                }
            set
                {
                colorSpec = value;
                }
            }

        public Color Color
            {
            get
                {
                return colorSpec.ToColor(workbook);
                }
            set
                {
                // Assigning a Color always switches the spec to RGB mode, whatever mode it held
                // before.
                colorSpec.SetMode(ColorMode.Rgb, value.ToArgb());
                }
            }

        public CellFlagKind Style
            {
            get
                {
                return style;
                }
            set
                {
                style = value;
                }
            }
    }
