using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Xml;
using WelriTec.Collections;

internal class XmlGraphicsSerializer
{
    /// <summary>
    /// The XML reader.
    /// </summary>
    private XmlReader reader;

    /// <summary>
    /// The XML writer.
    /// </summary>
    private XmlWriter writer;

    #region Methods (8) 

    // Public Methods (2) 

    /// <summary>
    /// Writes the value if it is a matrix, a color or a font.
    /// </summary>
    /// <param name="writer">The XML writer.</param>
    /// <param name="name">The element name.</param>
    /// <param name="value">The value.</param>
    /// <returns>
    /// 	<c>true</c> if the value was written; otherwise, <c>false</c>.
    /// </returns>
    public bool TryWriteObject(XmlWriter writer, string name, object value)
    {
        this.writer = writer;
        if (value is Matrix)
        {
            WriteMatrix(name, value as Matrix);
            return true;
        }
        if (value is Color)
        {
            WriteColor(name, (Color)value);
            return true;
        }
        if (value is Font)
        {
            WriteFont(name, (Font)value);
            return true;
        }
        return false;
    }

    /// <summary>
    /// Reads a value of the specified type.
    /// </summary>
    /// <param name="reader">The reader.</param>
    /// <param name="type">The type.</param>
    /// <returns>
    /// The value read, or <c>null</c> if the type is not supported.
    /// </returns>
    public object ReadObject(XmlReader reader, Type type)
    {
        this.reader = reader;
        if (type.Equals(typeof(Matrix)))
        {
            return ReadMatrix();
        }
        if (type.Equals(typeof(Color)))
        {
            return ReadColor();
        }
        if (type.Equals(typeof(Font)))
        {
            return ReadFont();
        }
        return null;
    }

    // Private Methods (6) 

    /// <summary>
    /// Writes the specified name.
    /// </summary>
    /// <param name="name">The name.</param>
    /// <param name="m">The m.</param>
    private void WriteMatrix(string name, Matrix m)
    {
        if (name == null)
        {
            throw new ArgumentNullException(ColumnCollection.b("", 2));
        }
        if (name.Length == 0)
        {
            throw new ArgumentException(ColumnCollection.b("", 2));
        }
        if (m == null)
        {
            throw new ArgumentNullException(ColumnCollection.b("", 2));
        }
        writer.WriteStartElement(name);
        float[] elements = m.Elements;
        for (int i = 0; i < 6; i++)
        {
            writer.WriteAttributeString(ColumnCollection.b("", 2), XmlConvert.ToString(elements[i]));
        }
        writer.WriteEndElement();
    }

    /// <summary>
    /// Writes the specified name.
    /// </summary>
    /// <param name="name">The name.</param>
    /// <param name="color">The color.</param>
    private void WriteColor(string name, Color color)
    {
        writer.WriteStartElement(name);
        writer.WriteAttributeString(ColumnCollection.b("", 7), ColumnCollection.b("", 7));
        writer.WriteAttributeString(ColumnCollection.b("", 7), XmlConvert.ToString(color.ToArgb()));
        writer.WriteEndElement();
    }

    /// <summary>
    /// Writes the specified name.
    /// </summary>
    /// <param name="name">The name.</param>
    /// <param name="font">The font.</param>
    private void WriteFont(string name, Font font)
    {
        writer.WriteStartElement(name);
        writer.WriteAttributeString(ColumnCollection.b("", 16), ColumnCollection.b("", 16));
        writer.WriteAttributeString(ColumnCollection.b("", 16), font.Name);
        writer.WriteAttributeString(ColumnCollection.b("", 16), font.SizeInPoints.ToString());
        writer.WriteEndElement();
    }

    /// <summary>
    /// Reads the font.
    /// </summary>
    /// <returns></returns>
    private Font ReadFont()
    {
        string fontName = reader.GetAttribute(ColumnCollection.b("", 4));
        string size = reader.GetAttribute(ColumnCollection.b("", 4));
        reader.GetAttribute(ColumnCollection.b("", 4));
        reader.Read();
        return FontFactory.CreateFont(fontName, float.Parse(size));
    }

    /// <summary>
    /// Reads the color.
    /// </summary>
    /// <returns></returns>
    private Color ReadColor()
    {
        string argb = reader.GetAttribute(ColumnCollection.b("", 19));
        reader.Read();
        return Color.FromArgb(int.Parse(argb));
    }

    /// <summary>
    /// Reads the matrix.
    /// </summary>
    /// <returns>Matrix built from the floats in the XML.</returns>
    private Matrix ReadMatrix()
    {
        float[] elements = new float[6];
        for (int i = 0; i < elements.Length; i++)
        {
            elements[i] = XmlConvert.ToSingle(reader.GetAttribute(ColumnCollection.b("", 15)));
        }
        Matrix matrix = new Matrix(elements[0], elements[1], elements[2], elements[3], elements[4], elements[5]);
        reader.Read();
        return matrix;
    }

    #endregion Methods 
}
