// Dictionary that XmlSerializer can write and read (the project's own helper, written from
// AttributeModel.Codings): one <item> with <key> and <value> per entry.
using System.Collections.Generic;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;

namespace BRASATEC
{
	[XmlRoot("dictionary")]
	public class SerializableDictionary<TKey, TValue> : Dictionary<TKey, TValue>, IXmlSerializable
	{
		public XmlSchema GetSchema() { return null; }

		public void ReadXml(XmlReader reader)
		{
			var keys = new XmlSerializer(typeof(TKey));
			var values = new XmlSerializer(typeof(TValue));
			bool empty = reader.IsEmptyElement;
			reader.Read();
			if (empty) return;
			while (reader.NodeType != XmlNodeType.EndElement)
			{
				reader.ReadStartElement("item");
				reader.ReadStartElement("key");
				TKey key = (TKey)keys.Deserialize(reader);
				reader.ReadEndElement();
				reader.ReadStartElement("value");
				TValue value = (TValue)values.Deserialize(reader);
				reader.ReadEndElement();
				this[key] = value;
				reader.ReadEndElement();
				reader.MoveToContent();
			}
			reader.ReadEndElement();
		}

		public void WriteXml(XmlWriter writer)
		{
			var keys = new XmlSerializer(typeof(TKey));
			var values = new XmlSerializer(typeof(TValue));
			foreach (var pair in this)
			{
				writer.WriteStartElement("item");
				writer.WriteStartElement("key");
				keys.Serialize(writer, pair.Key);
				writer.WriteEndElement();
				writer.WriteStartElement("value");
				values.Serialize(writer, pair.Value);
				writer.WriteEndElement();
				writer.WriteEndElement();
			}
		}
	}
}
