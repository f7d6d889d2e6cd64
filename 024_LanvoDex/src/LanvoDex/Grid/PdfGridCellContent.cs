/*
 * Stores the pieces of one grid cell entry as plain read/write properties over private fields,
 * with no validation, copying or derived values. Each getter returns exactly what was last set, so
 * anything never assigned keeps its C# default: null for references, an empty size and false.
 */
using LanvoDex.Graphics;
using System.Drawing;

namespace LanvoDex.Grid
{
    public class PdfGridCellContent
    {
        string _text;
        PdfBrush _brush;
        PdfFontBase _font;
        PdfImage _image;
        /// <summary>
        /// Stays SizeF.Empty, with zero width and height, until a caller assigns ImageSize.
        /// </summary>
        SizeF _imageSize;
        /// <summary>
        /// Backs ImageNewline and is false unless set, since the class has no constructor that
        /// initializes it.
        /// </summary>
        bool _imageNewLine;
        PdfStringFormat _stringFormat;

        public string Text
        {
            set { _text = value; }
            get { return _text; }
        }
        public PdfBrush Brush
        {
            set { _brush = value; }
            get { return _brush; }
        }

        public PdfFontBase Font
        {
            set { _font = value; }
            get { return _font; }
        }

        public PdfImage Image
        {
            set { _image = value; }
            get { return _image; }
        }

        public SizeF ImageSize
        {
            set
            {
                _imageSize = value;
            }
            get
            {
                return _imageSize;
            }
        }

        public bool ImageNewline
        {
            set
            {
                _imageNewLine = value;
            }
            get
            {
                return _imageNewLine;
            }
        }
        public PdfStringFormat StringFormat
        {
            set
            {
                _stringFormat = value;
            }
            get
            {
                return _stringFormat;
            }
        }
    }
}
