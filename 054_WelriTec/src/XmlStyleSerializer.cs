using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Xml;
using System.Xml.Serialization;

internal class XmlStyleSerializer
{
	private XmlReader xmlReader;
	private XmlWriter xmlWriter;

	public XmlStyleSerializer()
	{
	}

	/// <summary>Writes the XML representation of the specified Object.</summary>
	/// <param name="obj">The Object containing the data to serialize.</param>
	/// <param name="name">The name for the object that will be serialized into XML. </param>
	/// <param name="writer">The XmlWriter used to serialize the Object.</param>
	/// <returns>true if the object can be serialized; otherwise, false.</returns>
	public bool WriteValue(XmlWriter writer, string name, object obj)
	{
		xmlWriter = writer;
		if (!(obj is Matrix))
		{
			if (!(obj is Color))
			{
				if (!(obj is Font))
				{
					return false;
				}
				WriteFont(name, (Font)obj);
			}
			else
			{
				WriteColor(name, (Color)obj);
			}
		}
		else
		{
			WriteMatrix(name, obj as Matrix);
		}
		return true;
	}

	/// <summary>Converts an Extensible Markup Language (XML) data to an instance of a specified class.</summary>
	/// <param name="type">The type of the object produced by deserialization of the XML. </param>
	/// <param name="reader">The XmlReader containing the XML stream that is to be deserialized.</param>
	/// <returns>The object obtained by deserializing the XML data.</returns>
	public object ReadValue(XmlReader reader, Type type)
	{
		xmlReader = reader;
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

	#region private methods for serialization

	private void WriteMatrix(string name, Matrix matrix)
	{
		if (name == null)
		{
			throw new ArgumentNullException("name");
		}
		if (name.Length == 0)
		{
			throw new ArgumentException("name");
		}
		if (matrix == null)
		{
			throw new ArgumentNullException("obj");
		}
		xmlWriter.WriteStartElement(name);
		float[] array = matrix.Elements;
		xmlWriter.WriteAttributeString("m11", XmlConvert.ToString(array[0]));
		xmlWriter.WriteAttributeString("m12", XmlConvert.ToString(array[1]));
		xmlWriter.WriteAttributeString("m21", XmlConvert.ToString(array[2]));
		xmlWriter.WriteAttributeString("m22", XmlConvert.ToString(array[3]));
		xmlWriter.WriteAttributeString("dx", XmlConvert.ToString(array[4]));
		xmlWriter.WriteAttributeString("dy", XmlConvert.ToString(array[5]));
		xmlWriter.WriteEndElement();
	}

	private void WriteColor(string name, Color color)
	{
		xmlWriter.WriteStartElement(name);
		xmlWriter.WriteAttributeString("type", "KnownColor");
		xmlWriter.WriteAttributeString("value", XmlConvert.ToString(color.ToArgb()));
		xmlWriter.WriteEndElement();
	}

	private void WriteFont(string name, Font font)
	{
		xmlWriter.WriteStartElement(name);
		xmlWriter.WriteAttributeString("type", "KnownColor");
		xmlWriter.WriteAttributeString("value", font.Name);
		xmlWriter.WriteAttributeString("value", font.SizeInPoints.ToString());
		xmlWriter.WriteEndElement();
	}

	#endregion

	#region private methods for deserialization

	private Font ReadFont()
	{
		string attribute = xmlReader.GetAttribute("value");
		string attribute2 = xmlReader.GetAttribute("value");
		xmlReader.GetAttribute("value");
		xmlReader.Read();
		return FontFactory.CreateFont(attribute, float.Parse(attribute2));
	}

	private Color ReadColor()
	{
		string attribute = xmlReader.GetAttribute("value");
		xmlReader.Read();
		return Color.FromArgb(int.Parse(attribute));
	}

	private Matrix ReadMatrix()
	{
		string attribute = xmlReader.GetAttribute("m11");
		float single = XmlConvert.ToSingle(attribute);
		attribute = xmlReader.GetAttribute("m12");
		float single2 = XmlConvert.ToSingle(attribute);
		attribute = xmlReader.GetAttribute("m21");
		float single3 = XmlConvert.ToSingle(attribute);
		attribute = xmlReader.GetAttribute("m22");
		float single4 = XmlConvert.ToSingle(attribute);
		attribute = xmlReader.GetAttribute("dx");
		float single5 = XmlConvert.ToSingle(attribute);
		attribute = xmlReader.GetAttribute("dy");
		float single6 = XmlConvert.ToSingle(attribute);
		Matrix result = new Matrix(single, single2, single3, single4, single5, single6);
		xmlReader.Read();
		return result;
	}

	#endregion
}
