/*
 * Writes and reads Matrix, Color and Font values as single XML elements whose data sits in
 * attributes. WriteValue and ReadValue dispatch on the runtime value or the requested type. Each
 * stores its writer or reader in a field that the private helpers use, so every helper relies on
 * the public method having set it first. Each read helper takes its attributes from the current
 * element and then advances the reader past it with Read().
 */
using WelriTec;

internal class XmlPropertySerializer {
	/// <summary>
	/// Set by ReadValue before any read helper runs.
	/// </summary>
	private System.Xml.XmlReader reader;

	/// <summary>
	/// Set by WriteValue before any write helper runs.
	/// </summary>
	private System.Xml.XmlWriter writer;

	/// <summary>
	/// Checks the value against Matrix, Color and Font in that order. True is returned right after
	/// a Color or Font is written.
	/// </summary>
	public bool WriteValue(System.Xml.XmlWriter xmlWriter, string name, object value)
	{
		writer = xmlWriter;
		if (value is System.Drawing.Drawing2D.Matrix)
		{
			WriteMatrix(name, value as System.Drawing.Drawing2D.Matrix);
		}
		if (value is System.Drawing.Color)
		{
			WriteColor(name, (System.Drawing.Color)value);
			return true;
		}
		if (value is System.Drawing.Font)
		{
			WriteFont(name, (System.Drawing.Font)value);
			return true;
		}
		return false;
	}

	/// <summary>
	/// The requested type is compared exactly with Equals, so derived types do not match, and any
	/// type not listed yields null.
	/// </summary>
	public object ReadValue(System.Xml.XmlReader xmlReader, System.Type type)
	{
		reader = xmlReader;
		if (type.Equals(typeof(System.Drawing.Drawing2D.Matrix)))
		{
			return ReadMatrix();
		}
		if (type.Equals(typeof(System.Drawing.Color)))
		{
			return ReadColor();
		}
		if (type.Equals(typeof(System.Drawing.Font)))
		{
			return ReadFont();
		}
		return null;
	}

	/// <summary>
	/// Writes three attributes: a constant value, the font name, and the size in points. The size
	/// is formatted by XmlConvert so it does not depend on the current culture.
	/// </summary>
	private void WriteFont(string name, System.Drawing.Font font)
	{
		int stringKey = 3;
		writer.WriteStartElement(name);
		writer.WriteAttributeString(BookmarkStart.b("", stringKey), BookmarkStart.b("", stringKey));
		writer.WriteAttributeString(BookmarkStart.b("", stringKey), font.Name);
		writer.WriteAttributeString(BookmarkStart.b("", stringKey), System.Xml.XmlConvert.ToString(font.SizeInPoints));
		writer.WriteEndElement();
	}

	/// <summary>
	/// Stores the color as its 32-bit ARGB integer alongside a constant attribute. For example,
	/// opaque red is 0xFFFF0000, written as -65536, which ReadColor parses back with int.Parse.
	/// </summary>
	private void WriteColor(string name, System.Drawing.Color color)
	{
		int stringKey = 0;
		writer.WriteStartElement(name);
		writer.WriteAttributeString(BookmarkStart.b("", stringKey), BookmarkStart.b("", stringKey));
		string text = BookmarkStart.b("", stringKey);
		int value = color.ToArgb();
		writer.WriteAttributeString(text, System.Xml.XmlConvert.ToString(value));
		writer.WriteEndElement();
	}

	private void WriteMatrix(string name, System.Drawing.Drawing2D.Matrix matrix)
	{
		int stringKey = 8;
		// Arguments are checked before anything is written, so a failure leaves no partial
		// element. An empty name is rejected as well as a null name or matrix.
		if (name == null)
		{
			throw new System.ArgumentNullException(BookmarkStart.b("", stringKey));
		}
		if (name.Length == 0)
		{
			throw new System.ArgumentException(BookmarkStart.b("", stringKey));
		}
		if (matrix == null)
		{
			throw new System.ArgumentNullException(BookmarkStart.b("", stringKey));
		}
		writer.WriteStartElement(name);
		// Elements returns the six affine entries m11, m12, m21, m22, dx and dy in that order, and
		// each is written as its own attribute.
		float[] elements = matrix.Elements;
		writer.WriteAttributeString(BookmarkStart.b("", stringKey), System.Xml.XmlConvert.ToString(elements[0]));
		writer.WriteAttributeString(BookmarkStart.b("", stringKey), System.Xml.XmlConvert.ToString(elements[1]));
		writer.WriteAttributeString(BookmarkStart.b("", stringKey), System.Xml.XmlConvert.ToString(elements[2]));
		writer.WriteAttributeString(BookmarkStart.b("", stringKey), System.Xml.XmlConvert.ToString(elements[3]));
		writer.WriteAttributeString(BookmarkStart.b("", stringKey), System.Xml.XmlConvert.ToString(elements[4]));
		writer.WriteAttributeString(BookmarkStart.b("", stringKey), System.Xml.XmlConvert.ToString(elements[5]));
		writer.WriteEndElement();
	}

	private System.Drawing.Font ReadFont()
	{
		int stringKey = 12;
		string fontName = reader.GetAttribute(BookmarkStart.b("", stringKey));
		string size = reader.GetAttribute(BookmarkStart.b("", stringKey));
		reader.GetAttribute(BookmarkStart.b("", stringKey));
		reader.Read();
		// XmlConvert.ToSingle throws when the size attribute is missing or malformed, so no font
		// is created in that case.
		return FontFactory.CreateFont(fontName, System.Xml.XmlConvert.ToSingle(size));
	}

	private System.Drawing.Color ReadColor()
	{
		string attribute = reader.GetAttribute(BookmarkStart.b("", 5));
		reader.Read();
		// A missing or non-integer attribute makes int.Parse throw.
		return System.Drawing.Color.FromArgb(int.Parse(attribute));
	}

	private System.Drawing.Drawing2D.Matrix ReadMatrix()
	{
		int stringKey = 18;
		string attribute = reader.GetAttribute(BookmarkStart.b("", stringKey));
		float m11 = System.Xml.XmlConvert.ToSingle(attribute);
		attribute = reader.GetAttribute(BookmarkStart.b("", stringKey));
		float m12 = System.Xml.XmlConvert.ToSingle(attribute);
		attribute = reader.GetAttribute(BookmarkStart.b("", stringKey));
		float m21 = System.Xml.XmlConvert.ToSingle(attribute);
		attribute = reader.GetAttribute(BookmarkStart.b("", stringKey));
		float m22 = System.Xml.XmlConvert.ToSingle(attribute);
		attribute = reader.GetAttribute(BookmarkStart.b("", stringKey));
		float dx = System.Xml.XmlConvert.ToSingle(attribute);
		attribute = reader.GetAttribute(BookmarkStart.b("", stringKey));
		float dy = System.Xml.XmlConvert.ToSingle(attribute);
		// The six values are read in the order WriteMatrix wrote them. For example, 1, 0, 0, 1,
		// 10, 20 gives a pure translation by (10, 20).
		System.Drawing.Drawing2D.Matrix result = new System.Drawing.Drawing2D.Matrix(m11, m12, m21, m22, dx, dy);
		// Read() is called only after every attribute is taken, because moving the reader leaves
		// the element those attributes belong to.
		reader.Read();
		return result;
	}
}
