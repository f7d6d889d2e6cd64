/// <summary>
/// Writes Matrix, Color and Font values as a single XML element whose attributes hold the value's
/// parts, and reads them back by requested type. Each public call stores its reader or writer in a
/// field that the private helpers then use, so an instance carries state for one call at a time.
/// The read helpers take attributes from the current element and then call Read to move past it.
/// </summary>
internal class GraphicsXmlSerializer {
	private System.Xml.XmlReader reader;

	private System.Xml.XmlWriter writer;

	public GraphicsXmlSerializer() {
	}

	/// <summary>
	/// Returns false and writes nothing for any other type, including null. Color is unboxed here
	/// because it is a struct.
	/// </summary>
	public bool TryWriteObject(System.Xml.XmlWriter xmlWriter, string elementName, object value) {
		writer = xmlWriter;
		if (value is System.Drawing.Drawing2D.Matrix) {
			WriteMatrix(elementName, value as System.Drawing.Drawing2D.Matrix);
		} else if (value is System.Drawing.Color) {
			WriteColor(elementName, (System.Drawing.Color)value);
		} else {
			if (!(value is System.Drawing.Font)) {
				return false;
			}
			WriteFont(elementName, (System.Drawing.Font)value);
		}
		return true;
	}

	/// <summary>
	/// Returns null for any type other than the three handled ones, leaving the reader where it
	/// was.
	/// </summary>
	public object ReadObject(System.Xml.XmlReader xmlReader, System.Type type) {
		reader = xmlReader;
		if (type.Equals(typeof(System.Drawing.Drawing2D.Matrix))) {
			return ReadMatrix();
		}
		if (type.Equals(typeof(System.Drawing.Color))) {
			return ReadColor();
		}
		if (type.Equals(typeof(System.Drawing.Font))) {
			return ReadFont();
		}
		return null;
	}

	private void WriteMatrix(string elementName, System.Drawing.Drawing2D.Matrix matrix) {
		// All arguments are checked before WriteStartElement, so a failed check leaves no partial
		// element.
		if (elementName == null) {
			throw new System.ArgumentNullException(WelriTec.BookmarkStart.b("", 14));
		}
		if (elementName.Length == 0) {
			throw new System.ArgumentException(WelriTec.BookmarkStart.b("", 14));
		}
		if (matrix == null) {
			throw new System.ArgumentNullException(WelriTec.BookmarkStart.b("", 14));
		}
		writer.WriteStartElement(elementName);
		// Matrix.Elements gives six values in the order m11, m12, m21, m22, dx, dy, which matches
		// the constructor order used by ReadMatrix. XmlConvert writes them without regard to the
		// current culture.
		float[] elements = matrix.Elements;
		writer.WriteAttributeString(WelriTec.BookmarkStart.b("", 14), System.Xml.XmlConvert.ToString(elements[0]));
		writer.WriteAttributeString(WelriTec.BookmarkStart.b("", 14), System.Xml.XmlConvert.ToString(elements[1]));
		writer.WriteAttributeString(WelriTec.BookmarkStart.b("", 14), System.Xml.XmlConvert.ToString(elements[2]));
		writer.WriteAttributeString(WelriTec.BookmarkStart.b("", 14), System.Xml.XmlConvert.ToString(elements[3]));
		writer.WriteAttributeString(WelriTec.BookmarkStart.b("", 14), System.Xml.XmlConvert.ToString(elements[4]));
		writer.WriteAttributeString(WelriTec.BookmarkStart.b("", 14), System.Xml.XmlConvert.ToString(elements[5]));
		writer.WriteEndElement();
	}

	private void WriteColor(string elementName, System.Drawing.Color color) {
		writer.WriteStartElement(elementName);
		writer.WriteAttributeString(WelriTec.BookmarkStart.b("", 8), WelriTec.BookmarkStart.b("", 8));
		// ToArgb packs the color into one int, for example opaque red becomes -65536. ReadColor
		// restores it with FromArgb, which gives an unnamed color with the same channels.
		writer.WriteAttributeString(WelriTec.BookmarkStart.b("", 8), System.Xml.XmlConvert.ToString(color.ToArgb()));
		writer.WriteEndElement();
	}

	private void WriteFont(string elementName, System.Drawing.Font font) {
		writer.WriteStartElement(elementName);
		writer.WriteAttributeString(WelriTec.BookmarkStart.b("", 5), WelriTec.BookmarkStart.b("", 5));
		writer.WriteAttributeString(WelriTec.BookmarkStart.b("", 5), font.Name);
		// The size is written with float.ToString, which follows the current culture, unlike the
		// XmlConvert calls used for the matrix.
		writer.WriteAttributeString(WelriTec.BookmarkStart.b("", 5), font.SizeInPoints.ToString());
		writer.WriteEndElement();
	}

	private System.Drawing.Font ReadFont() {
		string attribute = reader.GetAttribute(WelriTec.BookmarkStart.b("", 4));
		string attribute2 = reader.GetAttribute(WelriTec.BookmarkStart.b("", 4));
		// The third attribute is read but its value is discarded. Only the first attribute and the
		// parsed second one reach FontFactory.CreateFont.
		reader.GetAttribute(WelriTec.BookmarkStart.b("", 4));
		reader.Read();
		return FontFactory.CreateFont(attribute, int.Parse(attribute2));
	}

	private System.Drawing.Color ReadColor() {
		string attribute = reader.GetAttribute(WelriTec.BookmarkStart.b("", 6));
		reader.Read();
		return System.Drawing.Color.FromArgb(int.Parse(attribute));
	}

	private System.Drawing.Drawing2D.Matrix ReadMatrix() {
		string attribute = reader.GetAttribute(WelriTec.BookmarkStart.b("", 15));
		float m11 = System.Xml.XmlConvert.ToSingle(attribute);
		attribute = reader.GetAttribute(WelriTec.BookmarkStart.b("", 15));
		float m12 = System.Xml.XmlConvert.ToSingle(attribute);
		attribute = reader.GetAttribute(WelriTec.BookmarkStart.b("", 15));
		float m21 = System.Xml.XmlConvert.ToSingle(attribute);
		attribute = reader.GetAttribute(WelriTec.BookmarkStart.b("", 15));
		float m22 = System.Xml.XmlConvert.ToSingle(attribute);
		attribute = reader.GetAttribute(WelriTec.BookmarkStart.b("", 15));
		float offsetX = System.Xml.XmlConvert.ToSingle(attribute);
		attribute = reader.GetAttribute(WelriTec.BookmarkStart.b("", 15));
		float offsetY = System.Xml.XmlConvert.ToSingle(attribute);
		System.Drawing.Drawing2D.Matrix result = new System.Drawing.Drawing2D.Matrix(m11, m12, m21, m22, offsetX, offsetY);
		// Read is called only after every attribute is taken, because GetAttribute answers for the
		// element the reader is currently on.
		reader.Read();
		return result;
	}
}
