/*
 * Holds two byte arrays and moves them to and from XML: ReadXml fills both from Base64 attributes
 * of the reader's current element, and WriteXml emits one element carrying each array as a Base64
 * attribute, with names computed by BookmarkStart.b.
 */
using WelriTec;
using System;
using System.Xml;
namespace WelriTec
{
	[CLSCompliant(false)]
	internal class BinaryDataPair
	{
		private byte[] primary;
		private byte[] secondary;
		internal byte[] Primary
		{
			get
			{
				return this.primary;
			}
			set
			{
				this.primary = value;
			}
		}
		internal byte[] Secondary
		{
			get
			{
				return this.secondary;
			}
			set
			{
				this.secondary = value;
			}
		}
		internal BinaryDataPair()
		{
		}
		internal void ReadXml(XmlReader A_0)
		{
			int key = 5;
			// Convert.FromBase64String throws if an attribute is absent or not valid Base64.
			this.primary = Convert.FromBase64String(A_0.GetAttribute(BookmarkStart.b("&-<*\u00048", key)));
			this.secondary = Convert.FromBase64String(A_0.GetAttribute(BookmarkStart.b("-4&4", key)));
		}
		internal void WriteXml(XmlWriter A_0)
		{
			int key = 12;
			A_0.WriteStartElement(BookmarkStart.b("&-<*\u00048", key));
			A_0.WriteAttributeString(BookmarkStart.b("&-<*\u00048", key), Convert.ToBase64String(this.primary));
			A_0.WriteAttributeString(BookmarkStart.b("-4&4", key), Convert.ToBase64String(this.secondary));
			A_0.WriteEndElement();
		}
	}
}
