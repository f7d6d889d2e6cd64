using System;

using LanvoDex;
using LanvoDex.Graphics;
using LanvoDex.AutomaticFields;

namespace LanvoDex.AutomaticFields
{
    public class PdfCompositeField : PdfMultipleValueField
    {
        #region Fields

        string m_text = string.Empty;
        PdfAutomaticField[] m_list;
        #endregion

        #region Properties


        /// <summary>
        /// Gets or sets the text.
        /// </summary>
        /// <value>The text.</value>
        public string Text
        {
            get
            {
                return m_text;
            }
            set
            {
                if (value == null)
                {
                    throw new ArgumentNullException("text");
                }
                m_text = value;
            }
        }
        /// <summary>
        /// Gets or sets the automatic fields.
        /// </summary>
        /// <value>The automatic fields.</value>
        public PdfAutomaticField[] AutomaticFields
        {
            get { return m_list; }
            set { m_list = value; }
        }

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="PdfCompositeField"/> class.
        /// </summary>
        public PdfCompositeField()
        {
            // no code
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="PdfCompositeField"/> class.
        /// </summary>
        /// <param name="font">A <see cref="PdfFont"/>.</param>
        public PdfCompositeField(PdfFontBase font)
            : base(font)
        {
            // no code
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="PdfCompositeField"/> class.
        /// </summary>
        /// <param name="font">A <see cref="PdfFont"/>.</param>
        /// <param name="brush">A <see cref="PdfBrush"/>.</param>
        public PdfCompositeField(PdfFontBase font, PdfBrush brush)
            : base(font, brush)
        {
            // no ocde
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="PdfCompositeField"/> class.
        /// </summary>
        /// <param name="font">A <see cref="PdfFont"/>.</param>
        /// <param name="text">The text.</param>

        public PdfCompositeField(PdfFontBase font, string text)
            : base(font)
        {
            Text = text;
        }
        /// <summary>
        /// Initializes a new instance of the <see cref="PdfCompositeField"/> class.
        /// </summary>
        /// <param name="font">A <see cref="PdfFont"/>.</param>
        /// <param name="brush">A <see cref="PdfBrush"/>.</param>
        /// <param name="text">The text.</param>
        public PdfCompositeField(PdfFontBase font, PdfBrush brush, string text)
            : base(font, brush)
        {
            Text = text;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="PdfCompositeField"/> class.
        /// </summary>
        /// <param name="text">The text.</param>
        /// <param name="list">The list.</param>

        public PdfCompositeField(string text, params PdfAutomaticField[] list)
        {
            m_list = list;
            Text = text;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="PdfCompositeField"/> class.
        /// </summary>
        /// <param name="font">The font.</param>
        /// <param name="text">The text.</param>
        /// <param name="list">The list.</param>
        public PdfCompositeField(PdfFontBase font, string text, params PdfAutomaticField[] list)
            : base(font)
        {
            Text = text;
            m_list = list;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="PdfCompositeField"/> class.
        /// </summary>
        /// <param name="font">The font.</param>
        /// <param name="brush">The brush.</param>
        /// <param name="text">The text.</param>
        /// <param name="list">The list.</param>
        public PdfCompositeField(PdfFontBase font, PdfBrush brush, string text, params PdfAutomaticField[] list)
            : base(font, brush)
        {
            Text = text;
            m_list = list;
        }
        #endregion

        #region Overrides


        /// <summary>
        /// Gets the value.
        /// </summary>
        /// <param name="graphics">The graphics.</param>
        protected internal override string GetValue(PdfCanvas graphics)
        {
            if (m_list != null && m_list.Length > 0)
            {
                string[] values = new string[m_list.Length];
                int index = 0;
                foreach (var item in m_list)
                {
                    values[index++] = item.GetValue(graphics);
                }
                return string.Format(m_text, values);
            }
            return m_text;
        }
        #endregion
    }
}
