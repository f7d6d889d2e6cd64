/*
 * Holds one color as a value type that keeps RGB bytes and CMYK fractions in step with each other,
 * and turns that color into PDF content-stream text or a PdfArray of components. Setting an RGB
 * byte recalculates CMYK through AssignCmyk. Setting a CMYK component clamps it to 0–1 and
 * rebuilds the RGB bytes through AssignRgb. Either kind of setter also marks the color as filled,
 * which separates it from the empty default. The internal Get…String and Append… entry points
 * switch on PdfColorSpace to pick a formatter. The RGB and gray formatters cache their text in
 * static dictionaries under a Monitor lock, so many threads can share one set of strings.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using System.Threading;

namespace LanvoDex.Graphics
{
    /// <summary>
    /// A struct, so every copy carries its own channel values, while the string caches are static
    /// and shared by all instances. The RGB bytes and CMYK floats stay consistent only through the
    /// property setters and constructors that call AssignCmyk or AssignRgb.
    /// </summary>
    public struct PdfRGBColor
    {
        /// <summary>
        /// Shared by every RGB formatter. The key packs red, green and blue into the low 24 bits,
        /// and 0x1000000 is added for fill, so a fill string and a stroke string for the same color
        /// never collide.
        /// </summary>
        private static Dictionary<int, object> s_rgbStrings;
        /// <summary>
        /// Gray fill strings keyed by the float gray value. The monitor on this dictionary also
        /// guards s_grayStrokeStrings.
        /// </summary>
        private static Dictionary<float, object> s_grayFillStrings;
        private static Dictionary<float, object> s_grayStrokeStrings;
        /// <summary>
        /// default(PdfRGBColor), whose m_isFilled is false, so Empty.IsEmpty is true.
        /// </summary>
        private static PdfRGBColor s_empty;

        private byte m_red;

        private float m_cyan;

        private byte m_green;

        private float m_magenta;

        private byte m_blue;

        private float m_yellow;

        private float m_black;

        private float m_gray;

        private byte m_alpha;

        /// <summary>
        /// False in any default-initialized struct. Constructors and setters turn it on, and
        /// IsEmpty reports its inverse.
        /// </summary>
        private bool m_isFilled;

        /// <summary>
        /// Gets the Empty.
        /// </summary>
        /// <value>The empty.</value>
        public static PdfRGBColor Empty {
            // Returns the zeroed instance built in the static constructor. Because it is a struct,
            // callers get their own copy.
            get { return s_empty; }
        }

        public bool IsEmpty {
            // A color counts as empty until a setter runs or a constructor with nonzero alpha
            // fills it. The string producers return nothing for an empty color.
            get { return !m_isFilled; }
        }

        public byte BlueByte {
            get { return m_blue; }
            // Recalculates all four CMYK fields from the current three bytes, so CMYK always
            // reflects the latest RGB write. m_gray is not touched.
            set {
                m_blue = value;
                this.AssignCmyk(m_red, m_green, m_blue);
                m_isFilled = true;
            }
        }

        /// <summary>
        /// Gets normalized Blue.
        /// </summary>
        /// <value>The blue.</value>
        public float Blue {
            // Scales the byte to 0–1. For example, 51 gives 0.2.
            get { return BlueByte / 255f; }
        }

        public float Cyan {
            get { return m_cyan; }
            // Values outside 0–1 are clamped, so 1.2 is stored as 1 and -0.1 as 0. The three RGB
            // bytes are then rebuilt from all four stored CMYK fields.
            set
            {
                if (value > 1f) {
                    m_cyan = 1f;
                } else if (value < 0f) {
                    m_cyan = 0f;
                } else {
                    m_cyan = value;
                }
                this.AssignRgb(m_cyan, m_magenta, m_yellow, m_black);
                m_isFilled = true;
            }
        }

        public byte GreenByte {
            get { return m_green; }
            // Each RGB byte write triggers a full RGB-to-CMYK conversion, so setting red, green
            // and blue one after another converts three times. Only the last conversion matters.
            set {
                m_green = value;
                this.AssignCmyk(m_red, m_green, m_blue);
                m_isFilled = true;
            }
        }

        /// <summary>
        /// Gets normalized Green.
        /// </summary>
        /// <value>The green.</value>
        public float Green {
            get { return GreenByte / 255f; }
        }

        /// <summary>
        /// Gets normalized color.
        /// </summary>
        /// <value>The gray.</value>
        public float Gray {
            // Averages the three bytes and scales the result to 0–1. Red 255 with green and blue 0
            // gives 255/765, about 0.333.
            get { return (m_red + m_green + m_blue) / 765f; }
            // The clamped value is stored in m_gray and written to all three bytes with
            // truncation, so 0.5 becomes 127.5 and then byte 127. Each byte setter already reruns
            // AssignCmyk; the explicit call afterwards repeats it with the final bytes.
            set
            {
                if (value > 1f) {
                    m_gray = 1f;
                } else if (value < 0f){
                    m_gray = 0f;
                } else {
                    m_gray = value;
                }
                RedByte = (byte)(m_gray * 255f);
                GreenByte = (byte)(m_gray * 255f);
                BlueByte = (byte)(m_gray * 255f);
                this.AssignCmyk(m_red, m_green, m_blue);
                m_isFilled = true;
            }
        }

        public float Black {
            get { return m_black; }
            // Clamps black to 0–1 like the other CMYK setters, then derives RGB from all four
            // components. A black of 1 gives RGB 0,0,0 whatever the other components are.
            set
            {
                if (value > 1f) {
                    m_black = 1f;
                } else if (value < 0f){
                    m_black = 0f;
                } else {
                    m_black = value;
                }
                this.AssignRgb(m_cyan, m_magenta, m_yellow, m_black);
                m_isFilled = true;
            }
        }

        public float Magenta {
            get { return m_magenta; }
            set
            {
                if (value > 1f) {
                    m_magenta = 1f;
                } else if (value < 0f){
                    m_magenta = 0f;
                } else {
                    m_magenta = value;
                }
                this.AssignRgb(m_cyan, m_magenta, m_yellow, m_black);
                m_isFilled = true;
            }
        }

        public byte RedByte {
            get { return m_red; }
            set {
                m_red = value;
                this.AssignCmyk(m_red, m_green, m_blue);
                m_isFilled = true;
            }
        }

        /// <summary>
        /// Gets normalized Red.
        /// </summary>
        /// <value>The red.</value>
        public float Red {
            get { return RedByte / 255f; }
        }

        public float Yellow {
            get { return m_yellow; }
            set
            {
                if (value > 1f) {
                    m_yellow = 1f;
                } else if (value < 0f){
                    m_yellow = 0f;
                } else {
                    m_yellow = value;
                }
                this.AssignRgb(m_cyan, m_magenta, m_yellow, m_black);
                m_isFilled = true;
            }
        }

        internal byte Alpha {
            get { return m_alpha; }
            // Any assignment marks the color filled, even an alpha of 0. The byte constructors, by
            // contrast, treat alpha 0 as empty.
            set
            {
                if (value < 0){
                    m_alpha = 0;
                } else if (m_alpha != value) {
                    m_alpha = value;
                }
                m_isFilled = true;
            }
        }

        /// <summary>
        /// Copies the channels through the public getters, so m_gray receives the average computed
        /// from the RGB bytes rather than the source's stored m_gray. Filled state is derived again
        /// from alpha, so copying a color whose alpha is 0 yields an empty color.
        /// </summary>
        public PdfRGBColor(PdfRGBColor color)
        {
            m_red = color.RedByte;
            m_cyan = color.Cyan;
            m_green = color.GreenByte;
            m_magenta = color.Magenta;
            m_blue = color.BlueByte;
            m_yellow = color.Yellow;
            m_black = color.Black;
            m_gray = color.Gray;
            m_alpha = color.m_alpha;
            m_isFilled = (m_alpha != 0);
        }

        /// <summary>
        /// Chains to the ARGB constructor, which already marks alpha 0 as empty. The extra check
        /// also treats anything equal to System.Drawing.Color.Empty, or matching its zero ARGB
        /// components, as empty.
        /// </summary>
        public PdfRGBColor(System.Drawing.Color color) : this(color.A, color.R, color.G, color.B)
        {
            if (color.Equals(System.Drawing.Color.Empty) || ColorsEqual(color, System.Drawing.Color.Empty)) {
                m_isFilled = false;
            }
        }

        /// <summary>
        /// The gray is clamped to 0–1 and truncated into each RGB byte, so 0.5 gives 127. The same
        /// value is stored directly in each CMYK field and in m_gray without calling AssignCmyk.
        /// The color is opaque and filled.
        /// </summary>
        public PdfRGBColor(float gray)
        {
            if (gray > 1f){
                gray = 1f;
            } else if (gray < 0f){
                gray = 0f;
            }
            m_red = (byte)(gray * 255f);
            m_green = (byte)(gray * 255f);
            m_blue = (byte)(gray * 255f);
            m_cyan = gray;
            m_magenta = gray;
            m_yellow = gray;
            m_black = gray;
            m_gray = gray;
            m_alpha = 255;
            m_isFilled = true;
        }

        /// <summary>
        /// Opaque RGB. Alpha 255 makes the result filled.
        /// </summary>
        public PdfRGBColor(byte red, byte green, byte blue) : this(255, red, green, blue)
        {
        }

        /// <summary>
        /// Scales each fraction by 255 and truncates. For example, 0.5 gives 127 and 1 gives 255.
        /// Inputs outside 0–1 are not clamped before the cast.
        /// </summary>
        internal PdfRGBColor(float red, float green, float blue) : this((byte)(red * 255f), (byte)(green * 255f), (byte)(blue * 255f))
        {
        }

        /// <summary>
        /// The CMYK inputs are stored as given, without clamping. AssignRgb then fills the RGB
        /// bytes from them. The color is opaque and filled.
        /// </summary>
        public PdfRGBColor(float cyan, float magenta, float yellow, float black)
        {
            m_red = 0;
            m_cyan = cyan;
            m_green = 0;
            m_magenta = magenta;
            m_blue = 0;
            m_yellow = yellow;
            m_black = black;
            m_gray = 0f;
            m_alpha = 255;
            m_isFilled = true;
            this.AssignRgb(cyan, magenta, yellow, black);
        }

        /// <summary>
        /// All CMYK and gray fields start at 0 before AssignCmyk replaces the CMYK ones. A struct
        /// constructor must assign every field first. m_gray stays 0 here.
        /// </summary>
        internal PdfRGBColor(byte alpha, byte red, byte green, byte blue)
        {
            m_black = 0f;
            m_cyan = 0f;
            m_magenta = 0f;
            m_yellow = 0f;
            m_gray = 0f;
            m_red = red;
            m_green = green;
            m_blue = blue;
            m_alpha = alpha;
            m_isFilled = (m_alpha != 0);
            this.AssignCmyk(red, green, blue);
        }

        public int ToArgb()
        {
            // Color.FromArgb with three arguments produces an opaque color, so the result always
            // has alpha 0xFF no matter what m_alpha holds.
            return CreateColor(RedByte, GreenByte, BlueByte).ToArgb();
        }

        private static System.Drawing.Color CreateColor(int red, int green, int blue)
        {
            return System.Drawing.Color.FromArgb(red, green, blue);
        }

        public static implicit operator PdfRGBColor(System.Drawing.Color color)
        {
            PdfRGBColor result = new PdfRGBColor(color);
            return result;
        }

        public static implicit operator System.Drawing.Color(PdfRGBColor color)
        {
            // Unlike ToArgb, this conversion carries the stored alpha into the
            // System.Drawing.Color.
            System.Drawing.Color result = System.Drawing.Color.FromArgb(color.Alpha, color.RedByte, color.GreenByte, color.BlueByte);
            return result;
        }

        public static bool operator ==(PdfRGBColor colour1, PdfRGBColor colour2)
        {
            return colour1.Equals(colour2);
        }

        public static bool operator !=(PdfRGBColor colour1, PdfRGBColor colour2)
        {
            return !(colour1 == colour2);
        }

        public override bool Equals(object obj)
        {
            // Boxed PdfRGBColor values go to the typed overload. Any other object falls back to
            // ValueType.Equals.
            if (obj is PdfRGBColor) {
                return Equals((PdfRGBColor)obj);
            }
            return base.Equals(obj);
        }

        /// <summary>
        /// Two empty colors are equal whatever their channel values. Otherwise every stored
        /// channel, including the float CMYK and gray fields, must match exactly. The flag records
        /// any difference, and its inverse is returned. The filled state itself is not compared.
        /// </summary>
        public bool Equals(PdfRGBColor colour)
        {
            bool flag = false;
            if (IsEmpty && colour.IsEmpty)
            {
                flag = true;
            }
            else
            {
                flag |= m_black != colour.m_black;
                flag |= m_cyan != colour.m_cyan;
                flag |= m_magenta != colour.m_magenta;
                flag |= m_yellow != colour.m_yellow;
                flag |= m_gray != colour.m_gray;
                flag |= m_red != colour.m_red;
                flag |= m_green != colour.m_green;
                flag |= m_blue != colour.m_blue;
                flag |= m_alpha != colour.m_alpha;
            }
            return !flag;
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        /// <summary>
        /// Formats the normalized RGB components followed by "rg" for fill or "RG" for stroke. It
        /// uses the invariant culture so the decimal separator is always a period. The result is
        /// cached under the packed key. For example, red 255, green 128, blue 0 as fill gives key
        /// 0xFF8000 + 0x1000000. The text begins "1 0.50…", since 128/255 is about 0.502.
        /// </summary>
        private string GetRgbString(bool fill)
        {
            string result;
            byte red = this.RedByte;
            byte green = this.GreenByte;
            byte blue = this.BlueByte;
            int key = (red << 16) + (green << 8) + blue;
            if (fill)
            {
                key += 16777216;
            }
            bool lockTaken = false;
            try
            {
                // The lock is taken with the lockTaken flag, so the finally block releases it only
                // if it was acquired. The cache lookup and insert happen under one lock, so the
                // key check and the write are atomic.
                Monitor.Enter(s_rgbStrings, ref lockTaken);
                // All RGB formatters share this dictionary and its key scheme. Whichever one first
                // stores a string for a key supplies that string to the others for the same color
                // and fill mode.
                object cached = s_rgbStrings.ContainsKey(key) ? s_rgbStrings[key] : null;
                if (cached == null)
                {
                    float redValue = red / 255f;
                    float greenValue = green / 255f;
                    float blueValue = blue / 255f;
                    string str = string.Format(CultureInfo.InvariantCulture, "{0} {1} {2} {3}\r\n",
                        new object[]{
                            redValue,
                            greenValue,
                            blueValue,
                            fill ? "rg" : "RG",
                            LanvoDex.Actions.PdfNamedAction.b("", 12)});
                    s_rgbStrings[key] = str;
                    result = str;
                }
                else
                {
                    result = cached.ToString();
                }
            }
            finally
            {
                if (lockTaken)
                {
                    Monitor.Exit(s_rgbStrings);
                }
            }
            return result;
        }

        private string GetNormalizedRgbString(bool fill)
        {
            // This branch runs only when each byte is 0 or 1. Those values are multiplied up to 0
            // or 255, so bytes 1,0,1 are emitted as 255,0,255. Any other color goes to
            // GetRawRgbString.
            if (RedByte <= 1 && RedByte >= 0 && GreenByte <= 1 && GreenByte >= 0 &&
                BlueByte <= 1 && BlueByte >= 0) {
                byte red = Convert.ToByte(RedByte * 255);
                byte green = Convert.ToByte(GreenByte * 255);
                byte blue = Convert.ToByte(BlueByte * 255);
                int key = (red << 16) + (green << 8) + blue;
                if (fill) {
                    key += 0x1000000;
                }
                string str;
                bool lockTaken = false;
                try
                {
                    Monitor.Enter(s_rgbStrings, ref lockTaken);
                    if (s_rgbStrings.ContainsKey(key)) {
                        str = s_rgbStrings[key].ToString();
                    } else {
                        float redValue = red / 255f;
                        float greenValue = green / 255f;
                        float blueValue = blue / 255f;
                        str = string.Format(CultureInfo.InvariantCulture, "{0} {1} {2} {3}\r\n",
                            new object[]{
                                redValue,
                                greenValue,
                                blueValue,
                                fill ? "rg" : "RG",
                                LanvoDex.Actions.PdfNamedAction.b("", 8)});
                        s_rgbStrings[key] = str;
                    }
                }
                finally
                {
                    if (lockTaken)
                    {
                        Monitor.Exit(s_rgbStrings);
                    }
                }
                return str;
            }
            return GetRawRgbString(fill);
        }

        /// <summary>
        /// Writes the byte values themselves, from 0 to 255, instead of fractions. The result
        /// shares the RGB cache key with the normalized formatters.
        /// </summary>
        private string GetRawRgbString(bool fill)
        {
            string str;
            byte red = this.RedByte;
            byte green = this.GreenByte;
            byte blue = this.BlueByte;
            int key = (red << 16) + (green << 8) + blue;
            if (fill)
            {
                key += 16777216;
            }
            bool lockTaken = false;
            try
            {
                Monitor.Enter(s_rgbStrings, ref lockTaken);
                object cached = s_rgbStrings.ContainsKey(key) ? s_rgbStrings[key] : null;
                if (cached == null)
                {
                    float redValue = red;
                    float greenValue = green;
                    float blueValue = blue;
                    str = string.Format(CultureInfo.InvariantCulture, "{0} {1} {2} {3} {4}\r\n",
                        new object[]{
                            redValue,
                            greenValue,
                            blueValue,
                            fill ? LanvoDex.Actions.PdfNamedAction.b(" ", 3) : LanvoDex.Actions.PdfNamedAction.b(" ", 3),
                            LanvoDex.Actions.PdfNamedAction.b(" ", 3)
                        });
                    s_rgbStrings[key] = str;
                }
                else
                {
                    str = cached.ToString();
                }
            }
            finally
            {
                if (lockTaken)
                {
                    Monitor.Exit(s_rgbStrings);
                }
            }
            return str;
        }

        /// <summary>
        /// Caches by the float Gray average in separate fill and stroke dictionaries. The format
        /// pattern and operator text come from PdfNamedAction.b.
        /// </summary>
        private string GetGrayString(bool fill)
        {
            string str;
            float gray = Gray;
            bool lockTaken = false;
            try
            {
                // Both gray dictionaries are guarded by this one monitor, so a lookup or insert in
                // the stroke dictionary is also serialized.
                Monitor.Enter(s_grayFillStrings, ref lockTaken);
                object cached;
                if (fill)
                {
                    cached = s_grayFillStrings.ContainsKey(gray) ? s_grayFillStrings[gray] : null;
                }
                else
                {
                    cached = s_grayStrokeStrings.ContainsKey(gray) ? s_grayStrokeStrings[gray] : null;
                }
                if (cached != null)
                {
                    str = cached.ToString();
                }
                else
                {
                    CultureInfo culture = CultureInfo.InvariantCulture;
                    string format = LanvoDex.Actions.PdfNamedAction.b("", 7);
                    object[] args = new object[]{gray, null, null};
                    string str2 = fill ? LanvoDex.Actions.PdfNamedAction.b("", 7) : LanvoDex.Actions.PdfNamedAction.b("", 7);
                    args[1] = str2;
                    args[2] = LanvoDex.Actions.PdfNamedAction.b("", 7);
                    // The invariant culture keeps the gray value's decimal separator
                    // culture-independent before the string is cached for later calls.
                    str = string.Format(culture, format, args);
                    if (fill)
                    {
                        s_grayFillStrings[gray] = str;
                    }
                    else
                    {
                        s_grayStrokeStrings[gray] = str;
                    }
                }
            }
            finally
            {
                if (lockTaken)
                {
                    Monitor.Exit(s_grayFillStrings);
                }
            }
            return str;
        }

        /// <summary>
        /// Same 0-or-1 byte test and scaling as GetNormalizedRgbString, but with a five-slot
        /// format. Other colors fall back to the raw byte formatter. The result shares the RGB
        /// cache.
        /// </summary>
        private string GetRgbFillString(bool fill)
        {
            if (RedByte <= 1 && RedByte >= 0 && GreenByte <= 1 && GreenByte >= 0 &&
                BlueByte <= 1 && BlueByte >= 0) {
                byte red = Convert.ToByte(RedByte * 255);
                byte green = Convert.ToByte(GreenByte * 255);
                byte blue = Convert.ToByte(BlueByte * 255);
                int key = (red << 16) + (green << 8) + blue;
                if (fill) {
                    key += 16777216;
                }
                string str;
                bool lockTaken = false;
                try
                {
                    Monitor.Enter(s_rgbStrings, ref lockTaken);
                    object cached = s_rgbStrings.ContainsKey(key) ? s_rgbStrings[key] : null;
                    if (cached == null)
                    {
                        float redValue = red / 255f;
                        float greenValue = green / 255f;
                        float blueValue = blue / 255f;
                        str = string.Format(CultureInfo.InvariantCulture, "{0} {1} {2} {3} {4}\r\n",
                            new object[]{
                                redValue,
                                greenValue,
                                blueValue,
                                fill ? LanvoDex.Actions.PdfNamedAction.b(" ", 12) : LanvoDex.Actions.PdfNamedAction.b(" ", 12),
                                LanvoDex.Actions.PdfNamedAction.b(" ", 12)
                            });
                        s_rgbStrings[key] = str;
                    }
                    else
                    {
                        str = cached.ToString();
                    }
                }
                finally
                {
                    if (lockTaken)
                    {
                        Monitor.Exit(s_rgbStrings);
                    }
                }
                return str;
            }
            return GetRawRgbString(fill);
        }

        /// <summary>
        /// Builds the string on every call without caching. The four stored CMYK fractions and two
        /// PdfNamedAction.b strings are formatted with the invariant culture.
        /// </summary>
        private string GetCmykFillString(bool fill)
        {
            CultureInfo invariantCulture = CultureInfo.InvariantCulture;
            string format = LanvoDex.Actions.PdfNamedAction.b("", 18);
            object[] args = new object[]{
                m_cyan,
                m_magenta,
                m_yellow,
                m_black,
                null,
                null};
            string str2 = string.Empty;
            if (fill) {
                str2 = LanvoDex.Actions.PdfNamedAction.b("", 18);
            } else {
                str2 = LanvoDex.Actions.PdfNamedAction.b("", 18);
            }
            args[4] = str2;
            args[5] = LanvoDex.Actions.PdfNamedAction.b("", 18);
            return string.Format(invariantCulture, format, args);
        }

        /// <summary>
        /// Gray formatter with the same key, lock and dictionaries as GetGrayString. Only the
        /// PdfNamedAction.b texts supplied as format and operator differ. A string cached by either
        /// method is returned by both for that gray value.
        /// </summary>
        private string GetGrayFillString(bool fill)
        {
            string str;
            float gray = Gray;
            bool lockTaken = false;
            try
            {
                Monitor.Enter(s_grayFillStrings, ref lockTaken);
                object cached;
                if (fill)
                {
                    cached = s_grayFillStrings.ContainsKey(gray) ? s_grayFillStrings[gray] : null;
                }
                else
                {
                    cached = s_grayStrokeStrings.ContainsKey(gray) ? s_grayStrokeStrings[gray] : null;
                }
                if (cached != null)
                {
                    str = cached.ToString();
                }
                else
                {
                    CultureInfo culture = CultureInfo.InvariantCulture;
                    string format = LanvoDex.Actions.PdfNamedAction.b("", 8);
                    object[] args = new object[]{gray, null, null};
                    string str2 = fill ? LanvoDex.Actions.PdfNamedAction.b("", 8) : LanvoDex.Actions.PdfNamedAction.b("", 8);
                    args[1] = str2;
                    args[2] = LanvoDex.Actions.PdfNamedAction.b("", 8);
                    str = string.Format(culture, format, args);
                    if (fill)
                    {
                        s_grayFillStrings[gray] = str;
                    }
                    else
                    {
                        s_grayStrokeStrings[gray] = str;
                    }
                }
            }
            finally
            {
                if (lockTaken)
                {
                    Monitor.Exit(s_grayFillStrings);
                }
            }
            return str;
        }

        /// <summary>
        /// Keys the shared gray dictionaries by GreenByte converted to float, a number from 0 to
        /// 255, instead of the 0–1 Gray average. The green byte is also the number written into the
        /// text.
        /// </summary>
        internal string BuildGrayStringUncached(bool fill)
        {
            string str;
            float value = this.GreenByte;
            bool lockTaken = false;
            try
            {
                Monitor.Enter(s_grayFillStrings, ref lockTaken);
                object cached;
                if (fill)
                {
                    cached = s_grayFillStrings.ContainsKey(value) ? s_grayFillStrings[value] : null;
                }
                else
                {
                    cached = s_grayStrokeStrings.ContainsKey(value) ? s_grayStrokeStrings[value] : null;
                }
                if (cached != null)
                {
                    str = cached.ToString();
                }
                else
                {
                    CultureInfo culture = CultureInfo.InvariantCulture;
                    string format = LanvoDex.Actions.PdfNamedAction.b("", 17);
                    object[] args = new object[]{value, null, null};
                    string str2 = fill ? LanvoDex.Actions.PdfNamedAction.b("", 17) : LanvoDex.Actions.PdfNamedAction.b("", 17);
                    args[1] = str2;
                    args[2] = LanvoDex.Actions.PdfNamedAction.b("", 17);
                    str = string.Format(culture, format, args);
                    if (fill)
                    {
                        s_grayFillStrings[value] = str;
                    }
                    else
                    {
                        s_grayStrokeStrings[value] = str;
                    }
                }
            }
            finally
            {
                if (lockTaken)
                {
                    Monitor.Exit(s_grayFillStrings);
                }
            }
            return str;
        }

        /// <summary>
        /// Gray formatter used by GetOperatorString. It uses the same Gray-keyed dictionaries and
        /// the same lock as the other gray formatters.
        /// </summary>
        private string GetGrayOperatorString(bool fill)
        {
            string str;
            float gray = Gray;
            bool lockTaken = false;
            try
            {
                Monitor.Enter(s_grayFillStrings, ref lockTaken);
                object cached;
                if (fill)
                {
                    cached = s_grayFillStrings.ContainsKey(gray) ? s_grayFillStrings[gray] : null;
                }
                else
                {
                    cached = s_grayStrokeStrings.ContainsKey(gray) ? s_grayStrokeStrings[gray] : null;
                }
                if (cached != null)
                {
                    str = cached.ToString();
                }
                else
                {
                    CultureInfo culture = CultureInfo.InvariantCulture;
                    string format = LanvoDex.Actions.PdfNamedAction.b("", 11);
                    object[] args = new object[]{gray, null, null};
                    string str2 = fill ? LanvoDex.Actions.PdfNamedAction.b("", 11) : LanvoDex.Actions.PdfNamedAction.b("", 11);
                    args[1] = str2;
                    args[2] = LanvoDex.Actions.PdfNamedAction.b("", 11);
                    str = string.Format(culture, format, args);
                    if (fill)
                    {
                        s_grayFillStrings[gray] = str;
                    }
                    else
                    {
                        s_grayStrokeStrings[gray] = str;
                    }
                }
            }
            finally
            {
                if (lockTaken)
                {
                    Monitor.Exit(s_grayFillStrings);
                }
            }
            return str;
        }

        /// <summary>
        /// Uncached CMYK text formatted from the four stored fractions, used by both
        /// GetOperatorString and GetStringForSpace.
        /// </summary>
        private string GetCmykString(bool fill)
        {
            CultureInfo invariantCulture = CultureInfo.InvariantCulture;
            string format = LanvoDex.Actions.PdfNamedAction.b("", 1);
            object[] args = new object[]{
                m_cyan,
                m_magenta,
                m_yellow,
                m_black,
                null,
                null};
            string str2 = string.Empty;
            if (fill) {
                str2 = LanvoDex.Actions.PdfNamedAction.b("", 1);
            } else {
                str2 = LanvoDex.Actions.PdfNamedAction.b("", 1);
            }
            args[4] = str2;
            args[5] = LanvoDex.Actions.PdfNamedAction.b("", 1);
            return string.Format(invariantCulture, format, args);
        }

        /// <summary>
        /// Writes straight into the caller's builder without caching. The normalized components are
        /// each formatted by PdfNumber.FormatFloat, followed by separator and operator strings from
        /// PdfNamedAction.b that depend on fill.
        /// </summary>
        private void AppendRgb(StringBuilder builder, bool fill)
        {
            float red = this.RedByte / 255f;
            float green = this.GreenByte / 255f;
            float blue = this.BlueByte / 255f;
            builder.Append(PdfNumber.FormatFloat(red));
            builder.Append(LanvoDex.Actions.PdfNamedAction.b(" ", 8));
            builder.Append(PdfNumber.FormatFloat(green));
            builder.Append(LanvoDex.Actions.PdfNamedAction.b(" ", 8));
            builder.Append(PdfNumber.FormatFloat(blue));
            builder.Append(LanvoDex.Actions.PdfNamedAction.b(" ", 8));
            if (fill)
            {
                builder.Append(LanvoDex.Actions.PdfNamedAction.b("rg", 8));
            }
            else
            {
                builder.Append(LanvoDex.Actions.PdfNamedAction.b("RG", 8));
            }
        }

        /// <summary>
        /// Writes cyan, magenta, yellow and black in that order through PdfNumber.FormatFloat, then
        /// the fill-dependent operator text. It uses the stored CMYK fields, not values derived
        /// again from RGB.
        /// </summary>
        private void AppendCmyk(StringBuilder builder, bool fill)
        {
            builder.Append(PdfNumber.FormatFloat(m_cyan));
            builder.Append(LanvoDex.Actions.PdfNamedAction.b(" ", 18));
            builder.Append(PdfNumber.FormatFloat(m_magenta));
            builder.Append(LanvoDex.Actions.PdfNamedAction.b(" ", 18));
            builder.Append(PdfNumber.FormatFloat(m_yellow));
            builder.Append(LanvoDex.Actions.PdfNamedAction.b(" ", 18));
            builder.Append(PdfNumber.FormatFloat(m_black));
            builder.Append(LanvoDex.Actions.PdfNamedAction.b(" ", 18));
            if (fill)
            {
                builder.Append(LanvoDex.Actions.PdfNamedAction.b("k", 18));
            }
            else
            {
                builder.Append(LanvoDex.Actions.PdfNamedAction.b("K", 18));
            }
        }

        /// <summary>
        /// Writes the 0–1 Gray average, then the separator and the fill-dependent operator text.
        /// </summary>
        private void AppendGray(StringBuilder builder, bool fill)
        {
            builder.Append(PdfNumber.FormatFloat(Gray));
            builder.Append(LanvoDex.Actions.PdfNamedAction.b(" ", 7));
            if (fill)
            {
                builder.Append(LanvoDex.Actions.PdfNamedAction.b("g", 7));
            }
            else
            {
                builder.Append(LanvoDex.Actions.PdfNamedAction.b("G", 7));
            }
        }

        /// <summary>
        /// An empty color yields an empty string, so nothing is emitted. The RGB, CMYK and gray
        /// cases go to their cached or uncached formatters. Any other PdfColorSpace value throws
        /// ArgumentException with the space appended to the message.
        /// </summary>
        internal string GetOperatorString(PdfColorSpace colorSpace, bool fill)
        {
            if (IsEmpty)
            {
                return string.Empty;
            }
            switch (colorSpace)
            {
                case PdfColorSpace.RGB:
                    return this.GetRgbString(fill);
                case PdfColorSpace.CMYK:
                    return this.GetCmykString(fill);
                case PdfColorSpace.GrayScale:
                    return this.GetGrayOperatorString(fill);
                default:
                    throw new ArgumentException(LanvoDex.Actions.PdfNamedAction.b("", 0) + colorSpace);
            }
        }

        /// <summary>
        /// Same dispatch shape as GetOperatorString, but RGB goes through the 0-or-1 normalizing
        /// path and gray through GetGrayString.
        /// </summary>
        internal string GetStringForSpace(PdfColorSpace colorSpace, bool fill)
        {
            if (IsEmpty)
            {
                return string.Empty;
            }
            switch (colorSpace)
            {
                case PdfColorSpace.RGB:
                    return this.GetNormalizedRgbString(fill);
                case PdfColorSpace.CMYK:
                    return this.GetCmykString(fill);
                case PdfColorSpace.GrayScale:
                    return this.GetGrayString(fill);
                default:
                    throw new ArgumentException(LanvoDex.Actions.PdfNamedAction.b("", 18) + colorSpace);
            }
        }

        /// <summary>
        /// Selects the formatter that GetRgbFillString, GetCmykFillString or GetGrayFillString
        /// provides. It returns empty for an empty color and throws for unknown spaces.
        /// </summary>
        internal string GetFillOperatorString(PdfColorSpace colorSpace, bool fill)
        {
            if (IsEmpty)
            {
                return string.Empty;
            }
            switch (colorSpace)
            {
                case PdfColorSpace.RGB:
                    return this.GetRgbFillString(fill);
                case PdfColorSpace.CMYK:
                    return this.GetCmykFillString(fill);
                case PdfColorSpace.GrayScale:
                    return this.GetGrayFillString(fill);
                default:
                    throw new ArgumentException(LanvoDex.Actions.PdfNamedAction.b("", 6) + colorSpace);
            }
        }

        /// <summary>
        /// Requires a builder even when the color is empty. An empty color appends nothing. A color
        /// space outside the three cases also appends nothing, without an exception.
        /// </summary>
        internal void AppendOperator(StringBuilder builder, PdfColorSpace colorSpace, bool fill)
        {
            if (builder == null)
            {
                throw new ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 8));
            }
            if (IsEmpty)
            {
                builder.Append(string.Empty);
                return;
            }
            switch (colorSpace)
            {
                case PdfColorSpace.RGB:
                    this.AppendRgb(builder, fill);
                    return;
                case PdfColorSpace.CMYK:
                    this.AppendCmyk(builder, fill);
                    return;
                case PdfColorSpace.GrayScale:
                    this.AppendGray(builder, fill);
                    return;
            }
        }

        /// <summary>
        /// Standard RGB-to-CMYK conversion on 0–1 fractions. Black is taken from PdfNumber.Min of
        /// the three complements, and each chromatic component is the remaining complement divided
        /// by 1 − black. When black is 1, all three are set to 0 to avoid dividing by zero. For red
        /// 255, green 0, blue 0 the complements are 0, 1, 1, and with black 0 the result is cyan 0,
        /// magenta 1, yellow 1.
        /// </summary>
        private void AssignCmyk(byte red, byte green, byte blue)
        {
            float redValue = red / 255f;
            float greenValue = green / 255f;
            float blueValue = blue / 255f;
            float black = PdfNumber.Min(1f - redValue, 1f - greenValue, 1f - blueValue);
            float cyan = (black == 1f) ? 0f : ((1f - redValue - black) / (1f - black));
            float magenta = (black == 1f) ? 0f : ((1f - greenValue - black) / (1f - black));
            float yellow = (black == 1f) ? 0f : ((1f - blueValue - black) / (1f - black));
            this.m_black = black;
            this.m_cyan = cyan;
            this.m_magenta = magenta;
            this.m_yellow = yellow;
        }

        /// <summary>
        /// Works in the 0–255 scale. Each channel's darkness is component × (255 − black) + black,
        /// and the byte is 255 minus that darkness. Math.Min caps the darkness at 255, so the byte
        /// never goes below 0. For cyan 0 and black 0.5, the darkness is 127.5 and red truncates to
        /// 127. Cyan 1 with black 0 gives red 0.
        /// </summary>
        private void AssignRgb(float cyan, float magenta, float yellow, float black)
        {
            float blackValue = black * 255f;
            float red = (cyan * (255f - blackValue)) + blackValue;
            float green = (magenta * (255f - blackValue)) + blackValue;
            float blue = (yellow * (255f - blackValue)) + blackValue;
            this.m_red = (byte)(255f - Math.Min(255f, red));
            this.m_green = (byte)(255f - Math.Min(255f, green));
            this.m_blue = (byte)(255f - Math.Min(255f, blue));
        }

        /// <summary>
        /// Compares only the four ARGB components and ignores whether the color is named or known.
        /// </summary>
        private static bool ColorsEqual(System.Drawing.Color first, System.Drawing.Color second)
        {
            bool flag = true;
            flag &= first.A == second.A;
            flag &= first.R == second.R;
            flag &= first.G == second.G;
            flag &= first.B == second.B;
            return flag;
        }

        internal PdfArray GetComponents()
        {
            // Always returns the three normalized RGB components.
            return this.CreateComponents(PdfColorSpace.RGB);
        }

        /// <summary>
        /// Builds a new PdfArray on each call. It holds one PdfNumber per channel: three for RGB
        /// (0–1), one for the gray average, and four for CMYK. Any other color space throws
        /// NotSupportedException.
        /// </summary>
        internal PdfArray CreateComponents(PdfColorSpace colorSpace)
        {
            PdfArray components = new PdfArray();
            switch (colorSpace)
            {
                case PdfColorSpace.RGB:
                    components.Add((ContentStreamBase)new PdfNumber(this.Red));
                    components.Add((ContentStreamBase)new PdfNumber(this.Green));
                    components.Add((ContentStreamBase)new PdfNumber(this.Blue));
                    break;

                case PdfColorSpace.GrayScale:
                    components.Add((ContentStreamBase)new PdfNumber(this.Gray));
                    break;

                case PdfColorSpace.CMYK:
                    components.Add((ContentStreamBase)new PdfNumber(this.Cyan));
                    components.Add((ContentStreamBase)new PdfNumber(this.Magenta));
                    components.Add((ContentStreamBase)new PdfNumber(this.Yellow));
                    components.Add((ContentStreamBase)new PdfNumber(this.Black));
                    break;

                default:
                    throw new NotSupportedException(LanvoDex.Actions.PdfNamedAction.b("", 1));
            }
            return components;
        }

        /// <summary>
        /// Runs once before any static member is used, so the caches exist before the first
        /// formatter locks on them.
        /// </summary>
        static PdfRGBColor()
        {
            s_rgbStrings = new Dictionary<int, object>();
            s_grayFillStrings = new Dictionary<float, object>();
            s_grayStrokeStrings = new Dictionary<float, object>();
            s_empty = default(PdfRGBColor);
        }
    }
}
