/*
 * Holds one glyph of a PDF font: the character it stands for, its name, an optional outline path
 * and the advance vector. All of these are set at construction and read back through properties,
 * and only Char can be changed afterwards. Dispose drops the path reference, so Shape then reads
 * null.
 */
using System;
using System.Windows;
using System.Text;
using LanvoDex.General.Render.Graphics;

namespace LanvoDex.General.Render.Font
{
    public class PDFGlyph
    {
        #region Fields
        private byte m_flags;
        private Char m_char;
        private int[] m_metrics;
        private Int64 m_sourceLocation;
        private string m_name;
        private string m_label;
        private int m_bitsPerPixel;
        private Point m_advance;
        private WPFGraphicsPath m_shape;
        private PdfPageBase m_Page;
        #endregion

        #region Construstors
        public PDFGlyph(Char src_0, string name_1, WPFGraphicsPath shape_2, Point advance_3)
        {
            m_shape = shape_2;
            m_advance = advance_3;
            m_char = src_0;
            m_name = name_1;

            
        }

        /// <summary>
        /// Builds a glyph with no outline, so Shape stays null and callers reading Shape must allow
        /// for that.
        /// </summary>
        public PDFGlyph(Char src_0, string name_1, Point advance_3)
        {
            m_advance = advance_3;
            m_char = src_0;
            m_name = name_1;
        }
        #endregion

        #region Property
        public WPFGraphicsPath Shape
        {
            get
            {
                return this.m_shape;
            }
        }

        public Point Advance
        {
            get
            {
                return this.m_advance;
            }
        }

        public Char Char
        {
            get { return m_char; }
            set { m_char = value; }
        }

        public string Name
        {
            get { return m_name; }
        }

        public PdfPageBase Page
        {
            get
            {
                return this.m_Page;
            }
        }
        #endregion
        #region Method
        /// <summary>
        /// Returns just the glyph name, and a null name yields an empty string because
        /// StringBuilder.Append ignores a null string.
        /// </summary>
        public override string ToString()
        {
            StringBuilder stringBuilder = new StringBuilder();
            stringBuilder.Append(this.m_name);
            return stringBuilder.ToString();
        }

        #endregion
        #region others
        /// <summary>
        /// Only releases the reference to the path; the path object itself is not disposed here,
        /// and the other fields keep their values.
        /// </summary>
        public void Dispose()
        {
            if (this.m_shape != null)
                this.m_shape = null;
        }
        #endregion
    }
}
