/*
 * Holds two byte arrays and moves them through XML as Base64 text: ReadXml decodes two attributes
 * of the reader's current element, and WriteXml writes one element that carries both.
 */
using System;
using System.Xml;
using WelriTec.Collections;

[CLSCompliant(false)]
internal class Base64DataPair
{
	private byte[] firstData;

	private byte[] secondData;

	internal byte[] FirstData
	{
		get
		{
			return firstData;
		}
		set
		{
			firstData = value;
		}
	}

	internal byte[] SecondData
	{
		get
		{
			return secondData;
		}
		set
		{
			secondData = value;
		}
	}

	internal Base64DataPair()
	{
	}

	/// <summary>
	/// Both attributes must be present, because a null from GetAttribute makes
	/// Convert.FromBase64String throw.
	/// </summary>
	internal void ReadXml(XmlReader reader)
	{
		int num = 1;
		firstData = Convert.FromBase64String(reader.GetAttribute(ColumnCollection.b("", num)));
		secondData = Convert.FromBase64String(reader.GetAttribute(ColumnCollection.b("", num)));
	}

	/// <summary>
	/// Both arrays must be set first, because a null array makes Convert.ToBase64String throw.
	/// </summary>
	internal void WriteXml(XmlWriter writer)
	{
		int num = 2;
		writer.WriteStartElement(ColumnCollection.b("", num));
		writer.WriteAttributeString(ColumnCollection.b("", num), Convert.ToBase64String(firstData));
		writer.WriteAttributeString(ColumnCollection.b("", num), Convert.ToBase64String(secondData));
		writer.WriteEndElement();
	}
}
