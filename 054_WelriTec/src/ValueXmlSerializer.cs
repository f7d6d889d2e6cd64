/*
 * Writes and reads Matrix, Color and Font values as single XML elements that keep their data in
 * attributes. TryWriteValue and ReadValue choose a helper by the value or the requested type. They
 * store the given writer or reader in a field that the helpers then use, so a helper works only
 * after one of those calls. Unsupported types give false or null, so the caller can take another
 * path. Each reader helper takes attributes from the current element and then moves past it.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Xml;

internal class ValueXmlSerializer
{
    /// <summary>
    /// Hold the last stream passed in; the helpers use these instead of taking them as parameters.
    /// </summary>
    private XmlReader reader;
    private XmlWriter writer;

    // Methods
    public ValueXmlSerializer()
    {
        return;
    }

    /// <summary>
    /// Returns true only when an element was written. A null value matches none of the checks, so
    /// it returns false, although the writer field is still replaced.
    /// </summary>
    public bool TryWriteValue(XmlWriter xmlWriter, string name, object value)
    {
        this.writer = xmlWriter;
        if (value is Matrix)
        {
            this.WriteMatrix(name, value as Matrix);
            return true;
        }
        if (value is Color)
        {
            // Color is a struct, so it is unboxed here rather than converted with as.
            this.WriteColor(name, (Color) value);
            return true;
        }
        if (value is Font)
        {
            this.WriteFont(name, (Font) value);
            return true;
        }
        return false;
    }

    /// <summary>
    /// Needs an exact type match and returns null for any other type; a null type throws
    /// NullReferenceException at Equals.
    /// </summary>
    public object ReadValue(XmlReader xmlReader, Type type)
    {
        this.reader = xmlReader;
        if (type.Equals(typeof(Matrix)))
        {
            return this.ReadMatrix();
        }
        if (type.Equals(typeof(Color)))
        {
            return this.ReadColor();
        }
        if (type.Equals(typeof(Font)))
        {
            return this.ReadFont();
        }
        return null;
    }

    private void WriteMatrix(string name, Matrix matrix)
    {
        // All arguments are checked before anything is written, so a failure leaves no partial
        // element in the output.
        if (name == null)
        {
            throw new ArgumentNullException(spr3552.xyb(spr4743.wa8c9cc210e10efae2dea6975387fcf5a.__tz00000044(-1806479760)).wf706a1299c25f9cea7650d16f8c2ce52());
        }
        if (name.Length == 0)
        {
            throw new ArgumentException(spr3552.xyb(spr4743.wa8c9cc210e10efae2dea6975387fcf5a.__tz00000044(-1806479760)).wf706a1299c25f9cea7650d16f8c2ce52());
        }
        if (matrix == null)
        {
            throw new ArgumentNullException(spr3552.xyb(spr4743.wa8c9cc210e10efae2dea6975387fcf5a.__tz00000044(-1806479760)).wf706a1299c25f9cea7650d16f8c2ce52());
        }
        this.writer.WriteStartElement(name);
        // Elements gives six floats in the order m11, m12, m21, m22, dx, dy. XmlConvert writes
        // them independent of culture, so 0.5 is always "0.5".
        float[] elements = matrix.Elements;
        this.writer.WriteAttributeString(spr3552.xyb(spr4743.wa8c9cc210e10efae2dea6975387fcf5a.__tz00000044(976968384)).wf706a1299c25f9cea7650d16f8c2ce52(), XmlConvert.ToString(elements[0]));
        this.writer.WriteAttributeString(spr3552.xyb(spr4743.wa8c9cc210e10efae2dea6975387fcf5a.__tz00000044(976968384)).wf706a1299c25f9cea7650d16f8c2ce52(), XmlConvert.ToString(elements[1]));
        this.writer.WriteAttributeString(spr3552.xyb(spr4743.wa8c9cc210e10efae2dea6975387fcf5a.__tz00000044(976968384)).wf706a1299c25f9cea7650d16f8c2ce52(), XmlConvert.ToString(elements[2]));
        this.writer.WriteAttributeString(spr3552.xyb(spr4743.wa8c9cc210e10efae2dea6975387fcf5a.__tz00000044(976968384)).wf706a1299c25f9cea7650d16f8c2ce52(), XmlConvert.ToString(elements[3]));
        this.writer.WriteAttributeString(spr3552.xyb(spr4743.wa8c9cc210e10efae2dea6975387fcf5a.__tz00000044(976968384)).wf706a1299c25f9cea7650d16f8c2ce52(), XmlConvert.ToString(elements[4]));
        this.writer.WriteAttributeString(spr3552.xyb(spr4743.wa8c9cc210e10efae2dea6975387fcf5a.__tz00000044(976968384)).wf706a1299c25f9cea7650d16f8c2ce52(), XmlConvert.ToString(elements[5]));
        this.writer.WriteEndElement();
        return;
    }

    private void WriteColor(string name, Color color)
    {
        this.writer.WriteStartElement(name);
        this.writer.WriteAttributeString(spr3552.xyb(spr4743.wa8c9cc210e10efae2dea6975387fcf5a.__tz00000044(-972014651)).wf706a1299c25f9cea7650d16f8c2ce52(), spr3552.xyb(spr4743.wa8c9cc210e10efae2dea6975387fcf5a.__tz00000044(-972014651)).wf706a1299c25f9cea7650d16f8c2ce52());
        // ToArgb packs alpha, red, green and blue into one signed int; opaque red becomes -65536.
        this.writer.WriteAttributeString(spr3552.xyb(spr4743.wa8c9cc210e10efae2dea6975387fcf5a.__tz00000044(-972014640)).wf706a1299c25f9cea7650d16f8c2ce52(), XmlConvert.ToString(color.ToArgb()));
        this.writer.WriteEndElement();
        return;
    }

    private void WriteFont(string name, Font font)
    {
        this.writer.WriteStartElement(name);
        this.writer.WriteAttributeString(spr3552.xyb(spr4743.wa8c9cc210e10efae2dea6975387fcf5a.__tz00000044(16687468)).wf706a1299c25f9cea7650d16f8c2ce52(), spr3552.xyb(spr4743.wa8c9cc210e10efae2dea6975387fcf5a.__tz00000044(16687468)).wf706a1299c25f9cea7650d16f8c2ce52());
        this.writer.WriteAttributeString(spr3552.xyb(spr4743.wa8c9cc210e10efae2dea6975387fcf5a.__tz00000044(16687462)).wf706a1299c25f9cea7650d16f8c2ce52(), font.Name);
        // SizeInPoints converts from the font's own unit, so the stored size is in points whatever
        // unit the font uses.
        this.writer.WriteAttributeString(spr3552.xyb(spr4743.wa8c9cc210e10efae2dea6975387fcf5a.__tz00000044(16687456)).wf706a1299c25f9cea7650d16f8c2ce52(), XmlConvert.ToString(font.SizeInPoints));
        this.writer.WriteEndElement();
        return;
    }

    private Font ReadFont()
    {
        // XmlConvert.ToSingle below throws if the size attribute is missing or not a valid number.
        string name = this.reader.GetAttribute(spr3552.xyb(spr4743.wa8c9cc210e10efae2dea6975387fcf5a.__tz00000044(1991197961)).wf706a1299c25f9cea7650d16f8c2ce52());
        string size = this.reader.GetAttribute(spr3552.xyb(spr4743.wa8c9cc210e10efae2dea6975387fcf5a.__tz00000044(1991197961)).wf706a1299c25f9cea7650d16f8c2ce52());
        this.reader.GetAttribute(spr3552.xyb(spr4743.wa8c9cc210e10efae2dea6975387fcf5a.__tz00000044(1991197961)).wf706a1299c25f9cea7650d16f8c2ce52());
        // Attributes are taken first because GetAttribute reads the current node, which Read then
        // moves past.
        this.reader.Read();
        return FontHelper.CreateFont(name, XmlConvert.ToSingle(size));
    }

    private Color ReadColor()
    {
        string text1 = this.reader.GetAttribute(spr3552.xyb(spr4743.wa8c9cc210e10efae2dea6975387fcf5a.__tz00000044(1611586949)).wf706a1299c25f9cea7650d16f8c2ce52());
        this.reader.Read();
        // Parses the ARGB integer from WriteColor: "-65536" gives opaque red. The result is not a
        // named color, so == with Color.Red is false even though ToArgb matches.
        return Color.FromArgb(int.Parse(text1));
    }

    private Matrix ReadMatrix()
    {
        // The six attributes are read in the order WriteMatrix wrote them and passed to the
        // constructor in that same m11, m12, m21, m22, dx, dy order.
        string value = this.reader.GetAttribute(spr3552.xyb(spr4743.wa8c9cc210e10efae2dea6975387fcf5a.__tz00000044(-1254946292)).wf706a1299c25f9cea7650d16f8c2ce52());
        float m11 = XmlConvert.ToSingle(value);
        value = this.reader.GetAttribute(spr3552.xyb(spr4743.wa8c9cc210e10efae2dea6975387fcf5a.__tz00000044(-1254946292)).wf706a1299c25f9cea7650d16f8c2ce52());
        float m12 = XmlConvert.ToSingle(value);
        value = this.reader.GetAttribute(spr3552.xyb(spr4743.wa8c9cc210e10efae2dea6975387fcf5a.__tz00000044(-1254946292)).wf706a1299c25f9cea7650d16f8c2ce52());
        float m21 = XmlConvert.ToSingle(value);
        value = this.reader.GetAttribute(spr3552.xyb(spr4743.wa8c9cc210e10efae2dea6975387fcf5a.__tz00000044(-1254946292)).wf706a1299c25f9cea7650d16f8c2ce52());
        float m22 = XmlConvert.ToSingle(value);
        value = this.reader.GetAttribute(spr3552.xyb(spr4743.wa8c9cc210e10efae2dea6975387fcf5a.__tz00000044(-1254946292)).wf706a1299c25f9cea7650d16f8c2ce52());
        float dx = XmlConvert.ToSingle(value);
        value = this.reader.GetAttribute(spr3552.xyb(spr4743.wa8c9cc210e10efae2dea6975387fcf5a.__tz00000044(-1254946292)).wf706a1299c25f9cea7650d16f8c2ce52());
        float dy = XmlConvert.ToSingle(value);
        Matrix matrix = new Matrix(m11, m12, m21, m22, dx, dy);
        // The element is built before Read advances the reader past it.
        this.reader.Read();
        return matrix;
    }
}
