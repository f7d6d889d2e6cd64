using System;
using System.Collections.Generic;
using System.Windows;
using LanvoDex.General.Render.Graphics;


using System.Windows.Media;
namespace LanvoDex.General.Render.Font
{
	/// <summary>
	/// Represents Type 3 font and provides its parameters.
	/// </summary>
	public class Type3Font : PDFFontViewer
	{

		#region Constructors
		/// <summary>
		/// Create Instance of Type3Font.
		/// </summary>
		/// <param name="baseFont">The PostScript name of the font.</param>
		/// <param name="dictionary">Type3 font dictionary.</param>
		/// <param name="resources">Resources added to the font's key map.</param>
		/// <param name="descriptor">Font's descriptor.</param>
		internal Type3Font(string baseFont, PdfObject dictionary, PdfFontOptions resources, PDFFontDescriptor descriptor) : base(baseFont, descriptor)
		{
			FontsByKey = new Dictionary<PdfNameObject, PdfObject>();
			fontDictionary = dictionary;
			if (resources != null)
				FillResourceMap(FontsByKey, (PdfDictionary)resources);
			PdfObject fontMatrix = ResolveFontObject(dictionary, LanvoDex.Actions.PdfNamedAction.DecodeString("", 5));
			if (fontMatrix is PdfReference)
				fontMatrix = (fontMatrix as PdfReference).GetOrCreateObject() as PdfArray;
			float[] matrix = new float[6];
			for (int i = 0; i < 6; i++)
				matrix[i] = ((fontMatrix as PdfArray).GetItem(i) as PdfNumber).FloatValue();
			GlyphMatrix = new Matrix(matrix[0], matrix[1], matrix[2], matrix[3], matrix[4], matrix[5]);
			if (Descriptor != null)
				GlyphMatrix.TranslatePrepend(0, -Descriptor.FontBBox.Height);
			PdfDictionary fontResources = ResolveFontObject(dictionary, LanvoDex.Actions.PdfNamedAction.DecodeString("", 5)) as PdfDictionary;
			if (fontResources != null)
				FillResourceMap(FontsByKey, fontResources);
			PdfObject charProcessing = ResolveFontObject(dictionary, LanvoDex.Actions.PdfNamedAction.DecodeString("", 5));
			if (charProcessing != null)
			{
				if (charProcessing is PdfReference)
					CharProcs = (charProcessing as PdfReference).GetOrCreateObject() as PdfDictionary;
				else
					CharProcs = charProcessing as PdfDictionary;
			}
			FontBounds = GetBoundingBox(ResolveFontObject(dictionary, LanvoDex.Actions.PdfNamedAction.DecodeString("", 5)));
			PdfObject widthsObject = ResolveFontObject(dictionary, LanvoDex.Actions.PdfNamedAction.DecodeString("", 5));
			PdfArray widths = null;
			if (widthsObject is PdfArray)
				widths = widthsObject as PdfArray;
			else
				widths = (widthsObject as PdfReference).GetOrCreateObject() as PdfArray;
			Widths = new float[widths.ItemCount()];
			for (int i = 0; i < widths.ItemCount(); i++)
				Widths[i] = (widths.GetItem(i) as PdfNumber).FloatValue();
			FirstCharCode = (ResolveFontObject(dictionary, LanvoDex.Actions.PdfNamedAction.DecodeString("", 5)) as PdfNumber).IntValue();
			LastCharCode = (ResolveFontObject(dictionary, LanvoDex.Actions.PdfNamedAction.DecodeString("", 5)) as PdfNumber).IntValue();
		}
		#endregion

		#region InternalField

		internal FontResources Renderer;
		internal Dictionary<PdfNameObject, PdfObject> FontsByKey;
		internal PdfDictionary CharProcs;
		internal System.Windows.Rect FontBounds;
		internal Matrix GlyphMatrix;
        internal Matrix ReferenceMatrix;
        internal float[] Widths;
        internal int FirstCharCode;
        /// <summary>
        /// Last char.
        /// </summary>
        internal int LastCharCode;

        private PdfObject fontDictionary;
        private IDictionary<string, Type3FontGraphics> m_glyphType3;
        private float extraWordSpace;
      	/// <summary>
		/// Font Color Argb.
		/// </summary>
		private int fontColorArgb;

		/// <summary>
		/// Gets or sets the font color Argb.
		/// </summary>
		internal int FontColorArgb 
		{
			get
			{
                return fontColorArgb;
			}
			set
			{
                fontColorArgb = value;
			}
		}
        #endregion

        #region Properties
        /// <summary>
        /// Gets the index of the first character defined in the glyph widths table.
        /// </summary>
        public int FirstChar
        {
            get
            {
                return FirstCharCode;
            }
        }
        /// <summary>
        /// Gets or sets the amount of extra space (in unscaled text space units) to insert
        ///  after each glyph before the glyph of the next character.
        /// </summary>
        internal float CharacterSpacing
        {
            set
            {
                extraWordSpace = value;
            }
        }
        /// <summary>
        /// Gets the index of the last character defined in the glyph widths table.
        /// </summary>
        public int LastChar
        {
            get
            {
                return LastCharCode;
            }
        }

        #endregion

        #region Overrides

        /// <summary>
        /// Gets the PDF glyph for the specified character code.
        /// </summary>
        /// <param name="src">The character code.</param>
        /// <param name="name">The name of a character.</param>
        /// <param name="type">The type of encoding cmap.</param>
        /// <returns>The PDFGlyph object.</returns>
        protected internal override PDFGlyph GetGlyph(char src, string name, TypeEncodingCmap type)
        {
            if (name == null)
                throw new ArgumentException("name" + (int)src);
            PdfObject glyf = CharProcs.TryGetValue(name);
            if (glyf == null)
                return new PDFGlyph(src, name, new WPFGraphicsPath(), new Point(0, 0));
            Type3FontGraphics temp = null;
            if (m_glyphType3 == null)
                m_glyphType3 = new Dictionary<string, Type3FontGraphics>();
            string hashCode = src + LanvoDex.Actions.PdfNamedAction.DecodeString("", 16) + FontColorArgb.ToString();
            float wi = 0;
            PDFGlyph glyphITrans;
            try
            {
                if (Renderer != null)
                {
                    m_glyphType3.TryGetValue(hashCode, out temp);
                    PdfObject glyphStream = glyf is PdfReference ? (glyf as PdfReference).GetOrCreateObject() : glyf;
                    if (temp != null)
                    {
                        Renderer.Invoke(glyphStream, fontDictionary as PdfDictionary, GlyphMatrix, temp, ref wi);
                    }
                    else
                    {
                        temp = Renderer.Invoke(glyphStream, fontDictionary as PdfDictionary, GlyphMatrix, temp, ref wi);
                        if (temp != null)
                        {
                            string key = src + LanvoDex.Actions.PdfNamedAction.DecodeString("", 16) + temp.FontColorArgb.ToString();
                            if (!m_glyphType3.ContainsKey(key))
                                m_glyphType3.Add(src + LanvoDex.Actions.PdfNamedAction.DecodeString("", 16) + temp.FontColorArgb.ToString(), temp);
                        }
                    }
                }
                float x = GetCharWidth(src);
                var glyphLocation = new Point(x, FontBounds.Y);
                GlyphMatrix.TranslatePrepend(glyphLocation.X, glyphLocation.Y);
                if (extraWordSpace != 0f)
                {
                    float spacing = wi == 0f ? extraWordSpace : extraWordSpace / wi;
                    GlyphMatrix = new Matrix(GlyphMatrix.M11, GlyphMatrix.M12, GlyphMatrix.M21, GlyphMatrix.M22, GlyphMatrix.OffsetX + spacing, GlyphMatrix.OffsetY);
                }
                glyphLocation = new Point(GlyphMatrix.OffsetX, GlyphMatrix.OffsetY);
                glyphITrans = new PDFGlyph(src, name, glyphLocation);
            }
            catch (System.IO.IOException)
            {
                glyphITrans = null;
            }
            return glyphITrans;
        }
        /// <summary>
        /// Gets the PDF glyph for the specified character code.
        /// </summary>
        /// <param name="src">The character code.</param>
        /// <param name="name">The name of a character.</param>
        /// <returns>The PDFGlyph object.</returns>
        protected internal override PDFGlyph GetGlyph(char src, string name)
        {           
            if (name == null)
                throw new ArgumentException("name" + (int)src);
            PdfObject gl;
            gl = CharProcs.TryGetValue(name);
            if (gl == null)
                return new PDFGlyph(src, name, new WPFGraphicsPath(), new Point(0, 0));
            PDFGlyph glyphU;
            try
            {
                float x = GetCharWidth(src);
                var glyphLocation = new Point(FontBounds.Left + x, FontBounds.Y);
                GlyphMatrix.TranslatePrepend(glyphLocation.X, glyphLocation.Y);
                glyphLocation = new Point(GlyphMatrix.OffsetX, GlyphMatrix.OffsetY);
                glyphU = new PDFGlyph(src, name, glyphLocation);
            }
            catch (System.IO.IOException)
            {
                glyphU = null;
            }
            return glyphU;
        }
        /// <summary>
        /// Returns TTF font object if present else returns null.
        /// </summary>
        /// <returns>The <see cref="TrueTypeRenderFont"/> object or null.</returns>
        internal override TrueTypeRenderFont GetRenderTTFont()
        {
            return null;
        }

        /// <summary>
        /// Gets the width of the specified character code, or zero if the code lies outside the widths table.
        /// </summary>
        private float GetCharWidth(char src)
        {
            int index = src - FirstCharCode;
            if (Widths == null || index < 0 || index >= Widths.Length)
                return 0f;
            return Widths[index];
        }

        #endregion
    }
}
