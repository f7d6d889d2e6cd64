/*
 * Converts Matrix, Color and Font values to and from XML elements. WriteValue and ReadValue store
 * the given writer or reader in a field, then pick a private helper by the value's runtime type or
 * by the requested Type, and that helper uses the stored field. Writers emit one element, named by
 * the caller, that carries the value as attributes. Readers take attributes from the reader's
 * current element and then call Read to move past it. Unsupported types give false or null, so a
 * caller can fall back to other handling.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Globalization;
using System.Xml;
using Spire.CompoundFile.Doc;

internal class GraphicsXmlSerializer
{
	/// <summary>
	/// Set on each ReadValue call and used by the read helpers, which take no reader argument.
	/// </summary>
	private XmlReader reader;

	/// <summary>
	/// Set on each WriteValue call and used by the write helpers in the same way.
	/// </summary>
	private XmlWriter writer;

	public GraphicsXmlSerializer()
	{
	}

	/// <summary>
	/// Color and Font return true once written; a value that matches none of the three checks
	/// writes nothing and returns false.
	/// </summary>
	public bool WriteValue(XmlWriter xmlWriter, string name, object value)
	{
		this.writer = xmlWriter;
		if (value is Matrix)
		{
			this.WriteMatrix(name, value as Matrix);
		}
		if (value is Color)
		{
			this.WriteColor(name, (Color)value);
			return true;
		}
		if (value is Font)
		{
			this.WriteFont(name, (Font)value);
			return true;
		}
		return false;
	}

	/// <summary>
	/// Matches the type exactly and returns null for any other type without calling Read, so the
	/// reader stays on the same node.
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

	/// <summary>
	/// Rejects a null or empty name and a null matrix, then writes the six affine elements in
	/// Elements order (m11, m12, m21, m22, dx, dy); for example, identity translated by (10, 20)
	/// gives 1, 0, 0, 1, 10, 20.
	/// </summary>
	private void WriteMatrix(string name, Matrix matrix)
	{
		int key = 5;
		if (name == null)
		{
			throw new ArgumentNullException(ClipboardData.b("", key));
		}
		if (name.Length == 0)
		{
			throw new ArgumentException(ClipboardData.b("", key));
		}
		if (matrix == null)
		{
			throw new ArgumentNullException(ClipboardData.b("", key));
		}
		writer.WriteStartElement(name);
		float[] value = matrix.Elements;
		// XmlConvert writes culture-invariant floats, so 1.5 stays "1.5" under any locale.
		writer.WriteAttributeString(ClipboardData.b("", key), XmlConvert.ToString(value[0]));
		writer.WriteAttributeString(ClipboardData.b("", key), XmlConvert.ToString(value[1]));
		writer.WriteAttributeString(ClipboardData.b("", key), XmlConvert.ToString(value[2]));
		writer.WriteAttributeString(ClipboardData.b("", key), XmlConvert.ToString(value[3]));
		writer.WriteAttributeString(ClipboardData.b("", key), XmlConvert.ToString(value[4]));
		writer.WriteAttributeString(ClipboardData.b("", key), XmlConvert.ToString(value[5]));
		writer.WriteEndElement();
	}

	/// <summary>
	/// Stores the colour as one signed ARGB int beside a constant attribute; opaque red 0xFFFF0000
	/// becomes -65536.
	/// </summary>
	private void WriteColor(string name, Color color)
	{
		int key = 11;
		writer.WriteStartElement(name);
		writer.WriteAttributeString(ClipboardData.b("", key), ClipboardData.b("", key));
		writer.WriteAttributeString(ClipboardData.b("", key), XmlConvert.ToString(color.ToArgb()));
		writer.WriteEndElement();
	}

	/// <summary>
	/// Writes the family name and the size converted to points by SizeInPoints.
	/// </summary>
	private void WriteFont(string name, Font font)
	{
		int key = 4;
		writer.WriteStartElement(name);
		writer.WriteAttributeString(ClipboardData.b("", key), ClipboardData.b("", key));
		writer.WriteAttributeString(ClipboardData.b("", key), font.Name);
		writer.WriteAttributeString(ClipboardData.b("", key), XmlConvert.ToString(font.SizeInPoints));
		writer.WriteEndElement();
	}

	/// <summary>
	/// Parses the size with the invariant culture to match the XmlConvert output, then passes the
	/// name and size to FontFactory2.pdi.
	/// </summary>
	private Font ReadFont()
	{
		int key = 10;
		string name = reader.GetAttribute(ClipboardData.b("", key));
		string s = reader.GetAttribute(ClipboardData.b("", key));
		reader.GetAttribute(ClipboardData.b("", key));
		// Moves past the element so the caller's next read starts after it; the other readers do
		// the same.
		reader.Read();
		return FontFactory2.pdi(name, float.Parse(s, NumberStyles.Float, CultureInfo.InvariantCulture));
	}

	private Color ReadColor()
	{
		int key = 16;
		string text = reader.GetAttribute(ClipboardData.b("", key));
		reader.Read();
		// Reverses WriteColor: -65536 parses back to opaque red.
		return Color.FromArgb(int.Parse(text));
	}

	/// <summary>
	/// Reads the six attributes in the order WriteMatrix wrote them.
	/// </summary>
	private Matrix ReadMatrix()
	{
		int key = 4;
		string value = reader.GetAttribute(ClipboardData.b("", key));
		float single = XmlConvert.ToSingle(value);
		value = reader.GetAttribute(ClipboardData.b("", key));
		float single2 = XmlConvert.ToSingle(value);
		value = reader.GetAttribute(ClipboardData.b("", key));
		float single3 = XmlConvert.ToSingle(value);
		value = reader.GetAttribute(ClipboardData.b("", key));
		float single4 = XmlConvert.ToSingle(value);
		value = reader.GetAttribute(ClipboardData.b("", key));
		float single5 = XmlConvert.ToSingle(value);
		value = reader.GetAttribute(ClipboardData.b("", key));
		float single6 = XmlConvert.ToSingle(value);
		// The Matrix constructor takes the elements in that same order, so the round trip returns
		// the same transform.
		Matrix result = new Matrix(single, single2, single3, single4, single5, single6);
		reader.Read();
		return result;
	}
}
