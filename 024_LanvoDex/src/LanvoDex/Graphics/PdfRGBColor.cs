using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using LanvoDex.Actions;

namespace LanvoDex.Graphics
{
	/// <summary>
	/// A class representing a color based on RGB color values.  Values are
	/// assumed to be between 0 and 1 unless otherwise noted.
	/// </summary>
    public struct PdfRGBColor
    {
        #region (static field)
        /// <summary>
        /// Cached color strings keyed by the RGB value.
        /// </summary>
        private static Dictionary<int, object> hashList = new Dictionary<int, object>();
        /// <summary>
        /// Cached stroke color strings keyed by a float value.
        /// </summary>
        private static Dictionary<float, object> floatList = new Dictionary<float, object>();
        /// <summary>
        /// Cached fill color strings keyed by a float value.
        /// </summary>
        private static Dictionary<float, object> floatList1 = new Dictionary<float, object>();
        /// <summary>
        /// Description :get empty color instance.
        /// </summary>
        /// <value></value>
        public static PdfRGBColor Empty
        {
            get
            {
                return defaultPdfRGBColor;
            }
        }
        /// <summary>
        /// Description :Get a bool which value whether color is empty.
        /// </summary>
        /// <value></value>
        public bool IsEmpty
        {
            get
            {
                return (!isEmpty);
            }
        }

        /// <summary>
        /// Description : empty color instance
        /// </summary>
        private static PdfRGBColor defaultPdfRGBColor = new PdfRGBColor();
        #endregion
        #region (field)
        /// <summary>
        /// Const value.
        /// </summary>
        private const float const_value_255f = 255F;

        /// <summary>Byte. RGB first value.</summary>
        private byte r;
        /// <summary>float. CMYK first value </summary>
        private float c;
        /// <summary>Byte. RGB second value</summary>
        private byte g;
        /// <summary>float. CMYK second value </summary>
        private float m;
        /// <summary>Byte. RGB third value</summary>
        private byte b;
        // color alpha value
        private byte alpha;
        /// <summary>float. CMYK third value </summary>
        private float y;
        /// <summary>float. CMYK fourth value </summary>
        private float k;
        /// <summary>float. Gray value </summary>
        private float gray;
        /// <summary>Bool. False if color not initalized.
        /// </summary>
        private bool isEmpty;
        #endregion

        #region (attributes)

        /// <summary>
        /// Byte. Gets and sets the G values as an 8bit Unsigned Integer.
        /// </summary>
        public byte GreenByte
        {
            get { return g; }
            set { g = value; setBytes(r, g, b); isEmpty = true; }
        }

        /// <summary>
        /// Byte. Gets and sets the R values as an 8bit Unsigned Integer.
        /// </summary>
        public byte RedByte
        {
            get { return r; }
            set { r = value; setBytes(r, g, b); isEmpty = true; }
        }

        /// <summary>
        /// Byte. Gets and sets the B values as an 8bit Unsigned Integer.
        /// </summary>
        public byte BlueByte
        {
            get { return b; }
            set { b = value; setBytes(r, g, b); isEmpty = true; }
        }

        /// <summary>
        /// Float. Gets and sets the C value as a double.
        /// </summary>
        public float Cyan
        {
            get { return c; }
            set
            {
                if (value > 1)
                {
                    c = 1.0F;
                }
                else if (value < 0)
                {
                    c = 0F;
                }
                else
                {
                    c = value;
                }

                setCMYKBytes(c, m, y, k);
                isEmpty = true;
            }
        }

        /// <summary>
        /// Float. Gets and sets the M value as a double.
        /// </summary>
        public float Magenta
        {
            get { return m; }
            set
            {
                if (value > 1)
                {
                    m = 1.0F;
                }
                else if (value < 0)
                {
                    m = 0F;
                }
                else
                {
                    m = value;
                }
                setCMYKBytes(c, m, y, k);
                isEmpty = true;
            }
        }

        /// <summary>
        /// Float. Gets and sets the Y value as a double.
        /// </summary>
        public float Yellow
        {
            get { return y; }
            set
            {
                if (value > 1)
                {
                    y = 1.0F;
                }
                else if (value < 0)
                {
                    y = 0F;
                }
                else
                {
                    y = value;
                }
                setCMYKBytes(c, m, y, k);
                isEmpty = true;
            }
        }

        /// <summary>
        /// Float. Gets and sets the K value as a double.
        /// </summary>
        public float Black
        {
            get { return k; }
            set
            {
                if (value > 1)
                {
                    k = 1.0F;
                }
                else if (value < 0)
                {
                    k = 0F;
                }
                else
                {
                    k = value;
                }
                setCMYKBytes(c, m, y, k);
                isEmpty = true;
            }
        }
        /// <summary>
        /// Float. Gets and sets the Gray value as a double.
        /// </summary>
        public float Gray
        {
            get { return (r + g + b) / 765f; }
            set
            {
                if (value > 1)
                {
                    gray = 1.0F;
                }
                else if (value < 0)
                {
                    gray = 0F;
                }
                else
                {
                    gray = value;
                }
                RedByte = GreenByte = BlueByte = (byte)(gray * 255);
                setBytes(r, g, b);
                isEmpty = true;
            }

        }
        /// <summary>
        /// Byte. Gets and sets the alpha.(A*255)
        /// </summary>
        internal byte Alpha
        {
            get { return alpha; }
            set
            {
                if (value < 0)
                {
                    alpha = 0;
                }
                else
                {
                    if (alpha != value)
                    {
                        alpha = value;
                    }
                }
                isEmpty = true;
            }
        }


        /// <summary>
        /// Float. Gets the Red value.
        /// </summary>
        public float Red
        {
            get { return RedByte / 255f; }
        }

        /// <summary>
        /// Float. Gets the Green value.
        /// </summary>
        public float Green
        {
            get { return GreenByte / 255f; }
        }

        /// <summary>
        /// Float. Gets the Blue value.
        /// </summary>
        public float Blue
        {
            get { return BlueByte / 255f; }
        }
        #endregion

        #region constructors
        /// <summary>
        /// Initializes a new instance of the PdfRGBColor class.
        /// </summary>
        /// <param name="color">PdfRGBColor. The color to initialize instance from.</param>
        public PdfRGBColor(PdfRGBColor color)
        {
            r = color.RedByte;
            c = color.Cyan;
            g = color.GreenByte;
            m = color.Magenta;
            b = color.BlueByte;
            y = color.Yellow;
            k = color.Black;
            gray = color.Gray;
            alpha = color.alpha;
            isEmpty = (alpha != 0);
        }

        /// <summary>
        /// Initializes a new instance of the PdfRGBColor class.
        /// </summary>
        /// <param name="color">System.Drawing.Color. The color to initialize instance from.</param>
        public PdfRGBColor(System.Drawing.Color color)
            : this(color.A, color.R, color.G, color.B)
        {
            if (color.Equals(System.Drawing.Color.Empty))
            {
                isEmpty = false;
                return;
            }
            if (IsColorEmpty(color, System.Drawing.Color.Empty))
            {
                isEmpty = false;
            }
        }

        /// <summary>
        /// Initializes a new instance of the PdfRGBColor class.
        /// </summary>
        /// <param name="gray">Float. The gray value to initalize the color with</param>
        public PdfRGBColor(float gray)
        {
            if (gray < 0)
            {
                gray = 0F;
            }
            else if (gray > 1)
            {
                gray = 1.0F;
            }

            this.r = (byte)((float)gray * 255);
            this.g = (byte)((float)gray * 255);
            this.b = (byte)((float)gray * 255);

            this.c = gray;
            this.m = gray;
            this.y = gray;
            this.k = gray;
            this.gray = gray;
            alpha = 255;
            isEmpty = true;
        }


        /// <summary>
        /// Initializes a new instance of the PdfRGBColor class.
        /// </summary>
        /// <param name="red">Int32. The red value to initalize the color with</param>
        /// <param name="green">Int32. The green value to initalize the color with</param>
        /// <param name="blue">Int32. The blue value to initalize the color with</param>
        public PdfRGBColor(byte red, byte green, byte blue)
            : this((byte)255, red, green, blue)
        {
        }

        internal PdfRGBColor(float red, float green, float blue)
            : this((byte)(red * 255.0F), (byte)(green * 255.0F),
            (byte)(blue * 255.0F)) { }

        /// <summary>
        /// Initializes a new instance of the PdfRGBColor class.
        /// </summary>
        /// <param name="cyan">Float. The cyan value to initalize the color with</param>
        /// <param name="magenta">Float. The Magenta value to initalize the color with</param>
        /// <param name="yellow">Float. The yellow value to initalize the color with</param>
        /// <param name="black">Float. The black value to initalize the color with</param>
        public PdfRGBColor(float cyan, float magenta, float yellow, float black)
        {
            this.r = 0;
            this.c = cyan;
            this.g = 0;
            this.m = magenta;
            this.b = 0;
            this.y = yellow;
            this.k = black;
            this.gray = 0;
            this.alpha = 255;
            this.isEmpty = true;
            setCMYKBytes(cyan, magenta, yellow, black);
        }

        internal PdfRGBColor(byte alpha, byte red, byte green, byte blue)
        {
            this.k = 0F;
            this.c = 0F;
            this.m = 0F;
            this.y = 0F;
            this.gray = 0F;
            this.r = red;
            this.g = green;
            this.b = blue;
            this.alpha = alpha;
            isEmpty = this.alpha != 0;
            setBytes(red, green, blue);
        }
        #endregion

        #region methods

        /// <summary>
        /// Description : convert PdfRGBColor to rgb color.
        /// </summary>
        /// <returns></returns>
        public int ToArgb()
        {
            int intARGB;
            System.Drawing.Color clr = GetColor((int)this.RedByte, (int)this.GreenByte, (int)this.BlueByte);
            intARGB = clr.ToArgb();
            return intARGB;
        }

        ///<summary>
        ///Description :Get color entity by rgb color.
        ///</summary>
        ///<param name="r">red</param>
        ///<param name="g">green</param>
        ///<param name="b">blue</param>
        ///<returns>the found color</returns>
        private static System.Drawing.Color GetColor(int r, int g, int b)
        {
            return System.Drawing.Color.FromArgb(r, g, b);
        }

        /// <summary>
        /// PdfRGBColor conversion operator. Converts from a <see cref="System.Drawing.Color">System.Drawing.Color</see> 
        /// to a <see cref="PdfRGBColor">PdfRGBColor</see>
        /// </summary>
        /// <param name="color"><see cref="System.Drawing.Color">System.Drawing.Color</see> to convert
        /// to a <see cref="PdfRGBColor">PdfRGBColor</see>
        /// </param>
        /// <returns>Returns <see cref="System.Drawing.Color">System.Drawing.Color</see> converted to a 
        /// <see cref="PdfRGBColor">PdfRGBColor</see>
        /// </returns>
        public static implicit operator PdfRGBColor(System.Drawing.Color color)
        {
            return new PdfRGBColor(color);
        }

        /// <summary>
        /// Drawing.Color conversion operator. Converts from a <see cref="PdfRGBColor">PdfRGBColor</see> 
        /// to a <see cref="System.Drawing.Color">System.Drawing.Color</see>
        /// </summary>
        /// <param name="color"><see cref="PdfRGBColor">PdfRGBColor</see> to convert
        /// to a <see cref="System.Drawing.Color">System.Drawing.Color</see>
        /// </param>
        /// <returns>Returns <see cref="PdfRGBColor">PdfRGBColor</see> converted to a 
        /// <see cref="System.Drawing.Color">System.Drawing.Color</see>
        /// </returns>
        public static implicit operator System.Drawing.Color(PdfRGBColor color)
        {
            return System.Drawing.Color.FromArgb(color.Alpha, color.RedByte, color.GreenByte, color.BlueByte);
        }

        /// <summary>
        /// PdfRGBColor equal to operator.
        /// </summary>
        /// <param name="colour1">colour 1 to test</param>
        /// <param name="colour2">colour 2 to test</param>
        /// <returns><value>true</value> if equal, otherwise false</returns>
        public static bool operator ==(PdfRGBColor colour1, PdfRGBColor colour2)
        {
            return colour1.Equals(colour2);
        }

        /// <summary>
        /// PdfRGBColor not equals operator.
        /// </summary>
        /// <param name="colour1">colour 1 to test</param>
        /// <param name="colour2">colour 2 to test</param>
        /// <returns><value>true</value> if not equal, otherwise false</returns>
        public static bool operator !=(PdfRGBColor colour1, PdfRGBColor colour2)
        {
            return !(colour1 == colour2);
        }

        /// <summary>
        /// Equals method
        /// </summary>
        /// <param name="obj">the colour to test</param>
        /// <returns><value>true</value> if equal, otherwise false</returns>
        public override bool Equals(object obj)
        {
            if (obj is PdfRGBColor)
            {
                return Equals((PdfRGBColor)obj);
            }
            else
            {
                return base.Equals(obj);
            }
        }

        /// <summary>
        /// PdfRGBColor Equals method
        /// </summary>
        /// <param name="colour">PdfRGBColor to test</param>
        /// <returns><value>true</value> if equal otherwise false</returns>
        public bool Equals(PdfRGBColor colour)
        {
            bool equals;
            if (this.IsEmpty && colour.IsEmpty)
            {
                return false;
            }
            else
            {
                equals = false;
                equals |= (this.k != colour.k);
                equals |= (this.c != colour.c);
                equals |= (this.m != colour.m);
                equals |= (this.y != colour.y);
                equals |= (this.gray != colour.gray);
                equals |= (this.r != colour.r);
                equals |= (this.g != colour.g);
                equals |= (this.b != colour.b);
                equals |= (this.alpha != colour.alpha);
            }
            return !equals;
        }

        /// <summary>
        /// Overriden. Returns the HashCode for this instance.
        /// </summary>
        /// <returns>Int32. The HashCode for this instance</returns>
        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        private string getColorBinaryDict6(bool stroke)
        {
            string result;
            float red, green, blue;
            byte rByte, gByte, bByte;
            int colorHashCode;
            object storage;
            rByte = this.RedByte;
            gByte = this.GreenByte;
            bByte = this.BlueByte;
            colorHashCode = ((rByte << 16) + (gByte << 8) + bByte);
            if (stroke)
            {
                colorHashCode += (1 << 24);
            }
            lock (hashList)
            {
                storage = null;
                if (hashList.ContainsKey(colorHashCode))
                {
                    storage = hashList[colorHashCode];
                }
                if (storage != null)
                {
                    result = storage.ToString();
                }
                else
                {
                    red = (float)rByte / 255f;
                    green = (float)gByte / 255f;
                    blue = (float)bByte / 255f;
                    result = String.Format(
                        CultureInfo.InvariantCulture,
                        PdfNamedAction.DecodeString("", 3),
                        red, green, blue,
                        (stroke ? PdfNamedAction.DecodeString("", 3) : PdfNamedAction.DecodeString("", 3)),
                        PdfNamedAction.DecodeString("", 3));
                    hashList[colorHashCode] = result;
                }
            }

            return result;
        }

        private string getColorBinaryDict1(bool stroke)
        {
            int colorHashCode;
            float red, green, blue;
            byte rByte, gByte, bByte;
            object storage;
            string result;
            rByte = this.RedByte;
            gByte = this.GreenByte;
            bByte = this.BlueByte;
            colorHashCode = ((rByte << 16) + (gByte << 8) + bByte);
            if (stroke)
            {
                colorHashCode += (1 << 24);
            }
            lock (hashList)
            {
                storage = null;
                if (hashList.ContainsKey(colorHashCode))
                {
                    storage = hashList[colorHashCode];
                }
                if (storage != null)
                {
                    result = storage.ToString();
                }
                else
                {
                    red = (float)rByte;
                    green = (float)gByte;
                    blue = (float)bByte;
                    result = String.Format(
                        CultureInfo.InvariantCulture,
                        PdfNamedAction.DecodeString("", 15),
                        red, green, blue,
                        (stroke ? PdfNamedAction.DecodeString("", 15) : PdfNamedAction.DecodeString("", 15)),
                        PdfNamedAction.DecodeString("", 15));
                    hashList[colorHashCode] = result;
                }
            }

            return result;
        }

        private string getColorBinaryDict4(bool stroke)
        {
            byte red, green, blue;
            int colorHashCode;
            string result;
            if (RedByte > 1 || GreenByte > 1 || BlueByte > 1)
            {
                return getColorBinaryDict1(stroke);
            }
            red = Convert.ToByte(RedByte * 255);
            green = Convert.ToByte(GreenByte * 255);
            blue = Convert.ToByte(BlueByte * 255);
            colorHashCode = ((red << 16) + (green << 8) + blue);
            if (stroke)
            {
                colorHashCode += (1 << 24);
            }

            lock (hashList)
            {
                if (hashList.ContainsKey(colorHashCode))
                {
                    result = hashList[colorHashCode].ToString();
                }
                else
                {
                    float f = (float)red / 255f;
                    float f1 = (float)green / 255f;
                    float f2 = (float)blue / 255f;
                    result = String.Format(
                        CultureInfo.InvariantCulture,
                        PdfNamedAction.DecodeString("", 2),
                        f, f1, f2,
                        (stroke ? PdfNamedAction.DecodeString("", 2) : PdfNamedAction.DecodeString("", 2)),
                        PdfNamedAction.DecodeString("", 2));
                    hashList[colorHashCode] = result;
                }
            }

            return result;
        }

        private String GetCMYKColorBinaryString(bool stroke)
        {
            String temp;

            temp = String.Format(
                CultureInfo.InvariantCulture,
                PdfNamedAction.DecodeString("", 16),
                    c, m, y, k,
                    (stroke ? PdfNamedAction.DecodeString("", 16) : PdfNamedAction.DecodeString("", 16)),
                    PdfNamedAction.DecodeString("", 16));
            return temp;
        }

        private string getCMYKColorBinaryDict4(bool stroke)
        {
            String temp;

            temp = String.Format(
                CultureInfo.InvariantCulture,
                PdfNamedAction.DecodeString("", 6),
                    c, m, y, k,
                    (stroke ? PdfNamedAction.DecodeString("", 6) : PdfNamedAction.DecodeString("", 6)),
                    PdfNamedAction.DecodeString("", 6));
            return temp;
        }

        /// <summary>
        /// Description : formats the rgb color, appending each component to the builder.
        /// </summary>
        /// <param name="stringBuilder">stringBuilder to append</param>
        /// <param name="isStroke"></param>
        private void SetRGBBytesToBinary(StringBuilder stringBuilder,
                                bool isStroke)
        {
            float red, green, blue;
            red = this.RedByte / 255f;
            green = this.GreenByte / 255F;
            blue = this.BlueByte / 255F;

            stringBuilder.Append(NumericPrimitive.FormatFloat(red));
            stringBuilder.Append(PdfNamedAction.DecodeString("", 4));
            stringBuilder.Append(NumericPrimitive.FormatFloat(green));
            stringBuilder.Append(PdfNamedAction.DecodeString("", 4));
            stringBuilder.Append(NumericPrimitive.FormatFloat(blue));
            stringBuilder.Append(PdfNamedAction.DecodeString("", 4));
            if (isStroke)
            {
                stringBuilder.Append(PdfNamedAction.DecodeString("", 4));
            }
            else
            {
                stringBuilder.Append(PdfNamedAction.DecodeString("", 4));
            }
        }

        /// <summary>
        /// Description: Appends the cmyk color to the builder.
        /// </summary>
        /// <param name="stringBuilder">stringBuilder</param>
        /// <param name="stroke">param</param>
        private void SetCMYKBytesToBinary(StringBuilder stringBuilder, bool stroke)
        {
            stringBuilder.Append(NumericPrimitive.FormatFloat(c));
            stringBuilder.Append(PdfNamedAction.DecodeString("", 3));
            stringBuilder.Append(NumericPrimitive.FormatFloat(m));
            stringBuilder.Append(PdfNamedAction.DecodeString("", 3));
            stringBuilder.Append(NumericPrimitive.FormatFloat(y));
            stringBuilder.Append(PdfNamedAction.DecodeString("", 3));
            stringBuilder.Append(NumericPrimitive.FormatFloat(k));
            stringBuilder.Append(PdfNamedAction.DecodeString("", 3));
            if (stroke)
            {
                stringBuilder.Append(PdfNamedAction.DecodeString("", 3));
                return;
            }
            else
            {
                stringBuilder.Append(PdfNamedAction.DecodeString("", 3));
            }
        }

        /// <summary>
        /// Appends the Gray color to the builder.
        /// </summary>
        /// <param name="stringBuilder">stringBuilder</param>
        /// <param name="stroke">param</param>
        private void SetGrayBytesToBinary(StringBuilder stringBuilder,
            bool stroke)
        {
            stringBuilder.Append(NumericPrimitive.FormatFloat(this.Gray));
            stringBuilder.Append(PdfNamedAction.DecodeString("", 2));
            if (stroke)
            {
                stringBuilder.Append(PdfNamedAction.DecodeString("", 2));
                return;
            }
            else
            {
                stringBuilder.Append(PdfNamedAction.DecodeString("", 2));
                return;
            }
        }

        /// <summary>
        /// Description : formats the color for the given color space.
        /// </summary>
        /// <param name="alternateSpace">color space</param>
        /// <param name="isStroke"></param>
        /// <returns></returns>
        internal String FormatColorText(PdfColorSpace alternateSpace, bool isStroke)
        {
            if (this.IsEmpty)
            {
                return String.Empty;
            }
            switch (alternateSpace)
            {
                case PdfColorSpace.RGB:
                    return getColorBinaryDict6(isStroke);
                case PdfColorSpace.CMYK:
                    return GetCMYKColorBinaryString(isStroke);
                case PdfColorSpace.GrayScale:
                    return colorString1(isStroke);
                default:
                    throw new ArgumentException(PdfNamedAction.DecodeString("", 17) + alternateSpace);
            }
        }

        /// <summary>
        /// Description: formats the color for the given color space.
        /// </summary>
        /// <param name="alternateSpace">color space</param>
        /// <param name="isStroke"></param>
        /// <returns></returns>
        internal string FormatColorForSpace(PdfColorSpace alternateSpace, bool isStroke)
        {
            if (this.IsEmpty)
            {
                return String.Empty;
            }
            switch (alternateSpace)
            {
                case PdfColorSpace.RGB:
                    return getColorBinaryDict4(isStroke);
                case PdfColorSpace.CMYK:
                    return GetCMYKColorBinaryString(isStroke);
                case PdfColorSpace.GrayScale:
                    return getFillColor1(isStroke);
                default:
                    throw new ArgumentException(PdfNamedAction.DecodeString("", 9) + alternateSpace);
            }
        }

        /// <summary>
        /// Description: formats the color for the given color space.
        /// </summary>
        /// <param name="alternateSpace">color space</param>
        /// <param name="isStroke"></param>
        /// <returns></returns>
        internal String FormatColorAsSpace(PdfColorSpace alternateSpace, bool isStroke)
        {
            if (this.IsEmpty)
            {
                return String.Empty;
            }
            switch (alternateSpace)
            {
                case PdfColorSpace.RGB:
                    return getStrokeColorShadding3(isStroke);
                case PdfColorSpace.CMYK:
                    return getCMYKColorBinaryDict4(isStroke);
                case PdfColorSpace.GrayScale:
                    return getStrokeColorShadding1(isStroke);
                default:
                    throw new ArgumentException(PdfNamedAction.DecodeString("", 10) + alternateSpace);
            }
        }

        /// <summary>
        /// Description: appends the color to the builder.
        /// </summary>
        /// <param name="type">type of pdf color space</param>
        /// <param name="stringBuilder">string builder</param>
        /// <param name="stroke">whether to stroke</param>
        internal void AppendColor(StringBuilder stringBuilder,
            PdfColorSpace type, bool stroke)
        {
            if (stringBuilder == null)
            {
                throw new ArgumentNullException(PdfNamedAction.DecodeString("", 19));
            }
            if (this.IsEmpty)
            {
                stringBuilder.Append(string.Empty);
                return;
            }
            switch (type)
            {
                case PdfColorSpace.RGB:
                    SetRGBBytesToBinary(stringBuilder, stroke);
                    break;
                case PdfColorSpace.CMYK:
                    this.SetCMYKBytesToBinary(stringBuilder, stroke);
                    break;
                case PdfColorSpace.GrayScale:
                    this.SetGrayBytesToBinary(stringBuilder, stroke);
                    break;
                default:
                    return;
            }
        }

        #endregion

        #region methods

        /// <summary>
        /// Description: formats the gray value, using the cache.
        /// </summary>
        /// <param name="stroke"></param>
        /// <returns>binary color</returns>
        private string colorString1(bool stroke)
        {
            string result;
            float gray;
            object storage;
            gray = this.Gray;
            lock (floatList)
            {
                if (stroke)
                {
                    storage = floatList.ContainsKey(gray) ? floatList[gray] : null;
                }
                else
                {
                    storage = floatList1.ContainsKey(gray) ? floatList1[gray] : null;
                }

                if (storage != null)
                {
                    result = storage.ToString();
                }
                else
                {
                    result = String.Format(
                        CultureInfo.InvariantCulture,
                        PdfNamedAction.DecodeString("", 11),
                        gray,
                        (stroke ? PdfNamedAction.DecodeString("", 11) : PdfNamedAction.DecodeString("", 11)),
                        PdfNamedAction.DecodeString("", 11));
                    if (!stroke)
                    {
                        floatList1[gray] = result;
                    }
                    else
                    {
                        floatList[gray] = result;
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Description: get gray for fill color
        /// </summary>
        /// <param name="isStroke"></param>
        /// <returns></returns>
        private string getFillColor1(bool isStroke)
        {
            string result;
            object storage;
            float gray = this.Gray;
            lock (floatList)
            {
                if (isStroke)
                {
                    storage = floatList.ContainsKey(gray) ? floatList[gray] : null;
                }
                else
                {
                    storage = floatList1.ContainsKey(gray) ? floatList1[gray] : null;
                }

                if (storage != null)
                {
                    result = storage.ToString();
                }
                else
                {
                    result = String.Format(
                        CultureInfo.InvariantCulture,
                        PdfNamedAction.DecodeString("", 10),
                        gray,
                        (isStroke ? PdfNamedAction.DecodeString("", 10) : PdfNamedAction.DecodeString("", 10)),
                        PdfNamedAction.DecodeString("", 10));
                    if (!isStroke)
                    {
                        floatList1[gray] = result;
                    }
                    else
                    {
                        floatList[gray] = result;
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Description: formats the green value, using the cache.
        /// </summary>
        /// <param name="isStroke"></param>
        /// <returns></returns>
        internal string FormatGreenCached(bool isStroke)
        {
            string result;
            object storage;
            float value = this.GreenByte;
            lock (floatList)
            {
                if (isStroke)
                {
                    storage = floatList.ContainsKey(value) ? floatList[value] : null;
                }
                else
                {
                    storage = floatList1.ContainsKey(value) ? floatList1[value] : null;
                }

                if (storage != null)
                {
                    result = storage.ToString();
                }
                else
                {
                    result = String.Format(
                        CultureInfo.InvariantCulture,
                        PdfNamedAction.DecodeString("", 7),
                        value,
                        (isStroke ? PdfNamedAction.DecodeString("", 7) : PdfNamedAction.DecodeString("", 7)),
                        PdfNamedAction.DecodeString("", 7));
                    if (!isStroke)
                    {
                        floatList1[value] = result;
                    }
                    else
                    {
                        floatList[value] = result;
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Description: formats the rgb color, using the cache.
        /// </summary>
        /// <param name="isStroke"></param>
        /// <returns></returns>
        private string getStrokeColorShadding3(bool isStroke)
        {
            string result;
            object storage;
            byte red, green, blue;
            int tempColorHashCode;
            if (RedByte > 1 || GreenByte > 1 || BlueByte > 1)
            {
                return getColorBinaryDict1(isStroke);
            }
            red = Convert.ToByte(this.RedByte * 255);
            green = Convert.ToByte(this.GreenByte * 255);
            blue = Convert.ToByte(this.BlueByte * 255);
            tempColorHashCode = ((red << 16) + (green << 8) + blue);
            if (isStroke)
            {
                tempColorHashCode += (1 << 24);
            }
            lock (hashList)
            {
                storage = hashList.ContainsKey(tempColorHashCode) ? hashList[tempColorHashCode] : null;
                if (storage != null)
                {
                    result = storage.ToString();
                }
                else
                {
                    result = String.Format(
                        CultureInfo.InvariantCulture,
                        PdfNamedAction.DecodeString("", 15),
                        (float)red / 255f,
                        (float)green / 255f,
                        (float)blue / 255f,
                        (isStroke ? PdfNamedAction.DecodeString("", 15) : PdfNamedAction.DecodeString("", 15)),
                        PdfNamedAction.DecodeString("", 15));
                    hashList[tempColorHashCode] = result;
                }
            }

            return result;
        }
        /// <summary>
        /// Description: formats the gray value, using the cache.
        /// </summary>
        /// <param name="isStroke"></param>
        /// <returns></returns>
        private string getStrokeColorShadding1(bool isStroke)
        {
            string result;
            float gray;
            object storage;

            gray = this.Gray;
            lock (floatList)
            {
                if (isStroke)
                {
                    storage = floatList.ContainsKey(gray) ? floatList[gray] : null;
                }
                else
                {
                    storage = floatList1.ContainsKey(gray) ? floatList1[gray] : null;
                }

                if (storage != null)
                {
                    result = storage.ToString();
                }
                else
                {
                    result = String.Format(
                        CultureInfo.InvariantCulture,
                        PdfNamedAction.DecodeString("", 5),
                        gray,
                        (isStroke ? PdfNamedAction.DecodeString("", 5) : PdfNamedAction.DecodeString("", 5)),
                        PdfNamedAction.DecodeString("", 5));
                    if (!isStroke)
                    {
                        floatList1[gray] = result;
                    }
                    else
                    {
                        floatList[gray] = result;
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Description:check color whether is empty
        /// </summary>
        /// <param name="color1">color to check</param>
        /// <param name="emptyColor">empty color</param>
        /// <returns></returns>
        private static bool IsColorEmpty(System.Drawing.Color color1, System.Drawing.Color emptyColor)
        {
            bool is_empty;
            is_empty = true;
            is_empty &= (color1.A == emptyColor.A);
            is_empty &= (color1.R == emptyColor.R);
            is_empty &= (color1.G == emptyColor.G);
            is_empty &= (color1.B == emptyColor.B);
            return is_empty;
        }

        /// <summary>
        /// Description :gets the rgb components of the color.
        /// </summary>
        /// <returns>array of the color components</returns>
        internal PdfArray ToComponents()
        {
            return ToComponentsIn(PdfColorSpace.RGB);
        }


        /// <summary>
        /// Description :gets the components of the color in the given color space.
        /// </summary>
        /// <param name="type"> PdfColorSpace of the components</param>
        /// <returns>array of the color components</returns>
        internal PdfArray ToComponentsIn(PdfColorSpace type)
        {
            PdfArray components = new PdfArray();
            switch (type)
            {
                case PdfColorSpace.RGB:
                    components.Add(new NumericPrimitive(Red));
                    components.Add(new NumericPrimitive(Green));
                    components.Add(new NumericPrimitive(Blue));
                    break;
                case PdfColorSpace.CMYK:
                    components.Add(new NumericPrimitive(Cyan));
                    components.Add(new NumericPrimitive(Magenta));
                    components.Add(new NumericPrimitive(Yellow));
                    components.Add(new NumericPrimitive(Black));
                    break;
                case PdfColorSpace.GrayScale:
                    components.Add(new NumericPrimitive(Gray));
                    break;
                default:
                    throw new NotSupportedException(PdfNamedAction.DecodeString("", 6));
            }
            return components;
        }

        #endregion

        #region Private methods

        /// <summary>
        /// Sets the CMYK values from the red, green and blue values passed in.
        /// </summary>
        /// <param name="red"><see cref="PdfRGBColor">PdfRGBColor</see> red value</param>
        /// <param name="green"><see cref="PdfRGBColor">PdfRGBColor</see> green value</param>
        /// <param name="blue"><see cref="PdfRGBColor">PdfRGBColor</see> blue value</param>
        private void setBytes(byte red, byte green, byte blue)
        {
            float redValue = red / 255f;
            float greenValue = green / 255f;
            float blueValue = blue / 255f;
            float black = NumericPrimitive.Minimum(1f - redValue, 1f - greenValue, 1f - blueValue);
            float cyan = (black == 1f) ? 0f : (1f - redValue - black) / (1f - black);
            float magenta = (black == 1f) ? 0f : (1f - greenValue - black) / (1f - black);
            float yellow = (black == 1f) ? 0f : (1f - blueValue - black) / (1f - black);
            k = black;
            c = cyan;
            m = magenta;
            y = yellow;
        }

        /// <summary>
        /// Description:set color bytes for cmyk
        /// </summary>
        /// <param name="cyan">CMYK cyan</param>
        /// <param name="magenta">CMYK magenta</param>
        /// <param name="yellow">CMYK yellow</param>
        /// <param name="black">CMYK black</param>
        private void setCMYKBytes(float cyan, float magenta, float yellow, float black)
        {
            float blackDepth = (black) * 255;
            r = (byte)(255 - Math.Min(const_value_255f, cyan * (255 - blackDepth) + blackDepth));
            g = (byte)(255 - Math.Min(const_value_255f, magenta * (255 - blackDepth) + blackDepth));
            b = (byte)(255 - Math.Min(const_value_255f, yellow * (255 - blackDepth) + blackDepth));
        }

        #endregion

    }
}
