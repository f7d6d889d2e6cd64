/*
 * Converts Matrix, Color and Font values to and from XML elements whose attributes hold their
 * parts. TryWrite dispatches on the value's runtime type and Read on the requested type, and each
 * stores its writer or reader in a field that the private helpers use, so no helper works until
 * one of these entry points has set it. Unsupported types make TryWrite return false and Read
 * return null. Each read helper takes attributes from the reader's current element and then calls
 * Read to move past it.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Xml;

internal class GraphicsXmlSerializer
{
	private XmlReader reader;

	private XmlWriter writer;

	public GraphicsXmlSerializer()
	{
	}

	/// <summary>
	/// Returns true only for a Matrix, Color or Font. For any other value, including null, nothing
	/// is written, but the writer field is still replaced.
	/// </summary>
	public bool TryWrite(XmlWriter xmlWriter, string name, object value)
	{
		writer = xmlWriter;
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

	public object Read(XmlReader xmlReader, Type type)
	{
		reader = xmlReader;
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

	private void WriteMatrix(string name, Matrix matrix)
	{
		if (name == null)
		{
			throw new ArgumentNullException(nameof(name));
		}
		if (name.Length == 0)
		{
			throw new ArgumentException(nameof(name));
		}
		if (matrix == null)
		{
			throw new ArgumentNullException(nameof(matrix));
		}
		// Writes the six matrix elements in Elements order as attributes a to f. ReadMatrix passes
		// them back to the Matrix constructor in that same order, so the letter mapping must match
		// on both sides.
		writer.WriteStartElement(name);
		float[] elements = matrix.Elements;
		writer.WriteAttributeString("a", XmlConvert.ToString(elements[0]));
		writer.WriteAttributeString("b", XmlConvert.ToString(elements[1]));
		writer.WriteAttributeString("c", XmlConvert.ToString(elements[2]));
		writer.WriteAttributeString("d", XmlConvert.ToString(elements[3]));
		writer.WriteAttributeString("e", XmlConvert.ToString(elements[4]));
		writer.WriteAttributeString("f", XmlConvert.ToString(elements[5]));
		writer.WriteEndElement();
	}

	private void WriteColor(string name, Color color)
	{
		writer.WriteStartElement(name);
		writer.WriteAttributeString("value", "true");
		writer.WriteAttributeString("value", XmlConvert.ToString(color.ToArgb()));
		writer.WriteEndElement();
	}

	private void WriteFont(string name, Font font)
	{
		writer.WriteStartElement(name);
		writer.WriteAttributeString("value", "true");
		writer.WriteAttributeString("value", font.Name);
		writer.WriteAttributeString("value", font.SizeInPoints.ToString());
		writer.WriteEndElement();
	}

	private Font ReadFont()
	{
		string attribute = reader.GetAttribute("value");
		string attribute2 = reader.GetAttribute("value");
		reader.GetAttribute("value");
		reader.Read();
		return spr᷷.ᜀ(attribute, float.Parse(attribute2));
	}

	private Color ReadColor()
	{
		string attribute = reader.GetAttribute("value");
		reader.Read();
		return Color.FromArgb(int.Parse(attribute));
	}

	private Matrix ReadMatrix()
	{
		string value = reader.GetAttribute("a");
		float a = XmlConvert.ToSingle(value);
		value = reader.GetAttribute("b");
		float b = XmlConvert.ToSingle(value);
		value = reader.GetAttribute("c");
		float c = XmlConvert.ToSingle(value);
		value = reader.GetAttribute("d");
		float d = XmlConvert.ToSingle(value);
		value = reader.GetAttribute("e");
		float e = XmlConvert.ToSingle(value);
		value = reader.GetAttribute("f");
		float f = XmlConvert.ToSingle(value);
		Matrix result = new Matrix(a, b, c, d, e, f);
		reader.Read();
		return result;
	}
}
