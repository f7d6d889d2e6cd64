/*
 * Carries the metrics of one font at one size and turns them into ascent, descent, leading and
 * line height for a given string format. Metric fields are in thousandths of the font size.
 * Subscript or superscript formatting shrinks the size by a per-font factor before scaling.
 */
using System;
using LanvoDex.Graphics;

internal class TextLayoutInfo : ICloneable
    {
        public float Ascender;
        public float Descender;
        public bool IsEmbedded;
        public short Weight;
        public short Stretch;
        public string FontName;
        internal string FamilyName;
        public string Encoding;
        public float FontSize;
        public float Tracking;
        public int GlyphIndex;
        public int CharCode;
        public int Leading;
        public float SubScriptFactor;
        public float SuperScriptFactor;

        private ElementSequence _widthTable = null;
        #region method
        /// <summary>
        /// 得到字符上行高度
        /// </summary>
        /// <returns>返回字符上行高度</returns>
        
        public float GetAscent(PdfStringFormat stringFormat)
        {
           
            // Example: Ascender 800 at FontSize 12 with no subscript or superscript gives 0.8 × 12
            // = 9.6.
            return (Ascender * 0.001f) * GetScaledFontSize(stringFormat);
        }

        /// <summary>
        /// 得到字符下行高度
        /// </summary>
        /// <returns>返回字符下行高度</returns>
        
        public float GetDescent(PdfStringFormat stringFormat)
        {
    
            return (Descender * 0.001f) * GetScaledFontSize(stringFormat);
        }

        /// <summary>
        /// 得到行间距
        /// </summary>
        /// <returns>返回行间距</returns>
        
        public float GetLeading(PdfStringFormat stringFormat)
        {
      
            return (Leading * 0.001f) * GetScaledFontSize(stringFormat);
        }

        /// <summary>
        /// 得到行高
        /// </summary>
        /// <returns>返回行高</returns>
        
        public float GetLineHeight(PdfStringFormat stringFormat)
        {
   
            // Abs lets the descent add to the height whatever its sign. For example, Ascender 800,
            // Descender -200 and Leading 0 at size 10 give 8 + 2 + 0 = 10.
            return GetAscent(stringFormat) + System.Math.Abs(GetDescent(stringFormat)) + GetLeading(stringFormat);
        }

        /// <summary>
        /// 根据上下标设置求出该字符文字的字号系数
        /// </summary>
        /// <param name="stringFormat"></param>
        /// <returns></returns>
        
        public float GetScaledFontSize(PdfStringFormat stringFormat)
        {
      

            float fontHeight = FontSize;
            if (stringFormat != null)
            {

                // Only SuperScript and SubScript change the size; other values and a null format
                // keep FontSize. Example: FontSize 12 with SuperScriptFactor 1.5 gives 8.
                PdfSubSuperScript ss = stringFormat.SubSuperScript;

                switch (ss)
                {

                    case PdfSubSuperScript.SuperScript:
                        fontHeight /= SuperScriptFactor;
                        break;
                    case PdfSubSuperScript.SubScript:
                        fontHeight /= SubScriptFactor;
                        break;
                }
            }
            return fontHeight;
        }

        /// <summary>
        /// 拷贝当前实例
        /// </summary>
        /// <returns>返回当前实例的拷贝</returns>
        
        public object Clone()
        {
       
            TextLayoutInfo pdfCol = (TextLayoutInfo)this.MemberwiseClone();
            // The width table is replaced with its own clone rather than shared, while the other
            // fields are copied by MemberwiseClone.
            pdfCol.WidthTable = this.WidthTable.Clone();
            return pdfCol;

        }

        #endregion

        #region properties
        /// <summary>
        /// 字宽表
        /// </summary>
        public ElementSequence WidthTable
        {
            get
            {
                return _widthTable;
            }
            set
            {
                _widthTable = value;
            }
        }
        #endregion
    }
