/*
 * Holds one glyph: its source character, its name, its advance vector and, optionally, an outline
 * path. The glyph owns the path and releases it in Dispose, after which Shape returns null. Only
 * the character can be changed after construction.
 */
using System;
using System.Text;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace LanvoDex.General.Render.Font
{
    public class PDFGlyph
    {
        #region --Fields--

        private char src;
        private string name;
        private PointF advance;
        private long[] codes;

        /// <summary>
        /// Null when the glyph was built with the three-argument constructor; otherwise this object
        /// owns the path until Dispose.
        /// </summary>
        private GraphicsPath shape;
        private bool unicodeEncoded;

        private PdfPageBase page;
        #endregion

        #region --Constructors--

        public PDFGlyph(char src, string name, GraphicsPath shape, PointF advance)
        {
            this.shape = shape;
            this.advance = advance;

            this.src = src;
            this.name = name;
        }

        /// <summary>
        /// Builds a glyph with no outline, so Shape returns null.
        /// </summary>
        public PDFGlyph(char src,string name,PointF advance)
        {
            this.advance = advance;

            this.src = src;
            this.name = name;
        }
        #endregion

        #region --Properties--
        public GraphicsPath Shape
        {
            get
            {
                return shape;
            }
        }

        public PointF Advance
        {
            get {
                return advance; 
            }
        }

        public char Char 
        {
            get{ 
                return src; 
            }
            set
            {
                src = value;
            }
        }

        public string Name 
        {
             get{ 
                return name; 
            }
        }

        public PdfPageBase Page 
        {
             get{ 
                return page; 
            }
        }
        #endregion

        #region Methods
        /// <summary>
        /// The text is only the glyph name, and a null name gives an empty string.
        /// </summary>
        public override string ToString()
        {
            StringBuilder builder = new StringBuilder();           
            builder.Append(name);
            return builder.ToString();
        }

        /// <summary>
        /// Setting the field to null lets a second call skip the path, and Shape returns null from
        /// then on.
        /// </summary>
        public void Dispose()
        {
            if (shape != null)
            {
                shape.Dispose();
                shape = null;
            }
        }
        #endregion
    }
}
