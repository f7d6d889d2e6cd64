/*
 * Wraps one XMP property held as an XML node, exposing its content as a string and as bool, float,
 * int, Uri and DateTime values through XmlAttributeConverter. Each typed getter parses the Value
 * string, while each setter passes the node and value to the converter. CreateEntity builds the
 * element from the entity prefix, name and namespace and attaches it to the parent node.
 */
using System;
using System.Xml;
using System.Xml.XPath;

namespace LanvoDex.Xmp

{
	internal class XmpValueProperty : XmpType
	{
		#region Properties
		
		public string Value
		{
			get
			{
				// With no node yet, Value reads as an empty string rather than null, so the typed
				// getters then parse an empty string.
				if ((this.XmlData != null))
				{
					return this.XmlData.InnerXml;
				}
				
				return string.Empty;
			}
			set
			{
				// Null is rejected here, before reaching the converter; an empty string is still
				// accepted.
				if ((value == null))
				{
					throw new ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 8));
				}
				XmlAttributeConverter.SetAttribute(this.XmlData, value);
			}
		}
		
		#endregion
		
		#region Constructors
		
		internal XmpValueProperty(XmpMetadata metadata, XmlNode parent, string prefix, string localName, string namespaceURI) : 
				base(metadata, parent, prefix, localName, namespaceURI)
		{
		}
		#endregion
		
		#region Methods
		
		protected internal void SetValue(bool value)
		{
			XmlAttributeConverter.SetAttribute(this.XmlData, value);
		}
		
		protected internal bool GetBool()
		{
			return XmlAttributeConverter.ParseBool(this.Value);
		}
		
		protected internal void SetValue(float value)
		{
			XmlAttributeConverter.SetAttribute(this.XmlData, value);
		}
		
		protected internal float GetFloat()
		{
			return XmlAttributeConverter.ParseFloat(this.Value);
		}
		
		protected internal void SetValue(int value)
		{
			XmlAttributeConverter.SetAttribute(this.XmlData, value);
		}
		
		protected internal int GetInt()
		{
			return XmlAttributeConverter.ParseInt(this.Value);
		}
		
		protected internal void SetValue(Uri value)
		{
			XmlAttributeConverter.SetAttribute(this.XmlData, value);
		}
		
		protected internal Uri GetUri()
		{
			return XmlAttributeConverter.ParseUri(this.Value);
		}
		
		protected internal void SetValue(DateTime value)
		{
			XmlAttributeConverter.SetAttribute(this.XmlData, value);
		}
		
		protected internal DateTime GetDateTime()
		{
			return XmlAttributeConverter.ParseDateTime(this.Value);
		}
		
		#endregion
		
		#region Base Overrides
		
		protected override void CreateEntity()
		{
			XmlElement element = Xmp.afl(this.EntityPrefix, this.EntityName, this.EntityNamespaceURI);
			// The new element goes after any existing children of the parent.
			this.EntityParent.AppendChild(element);
		}
		
		#endregion
	}
}
