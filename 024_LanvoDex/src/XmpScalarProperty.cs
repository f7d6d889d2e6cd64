/*
 * Holds one scalar XMP value as the content of an XML node inherited from XmpType, converting
 * booleans, floats, integers, URIs and dates to and from text through XmlValueHelper. Each typed
 * getter reads the node's inner XML and passes it to the matching parse helper. CreateEntity
 * builds the element from the entity's prefix, name and namespace and appends it under the parent
 * node.
 */
using System;
using System.Xml;
using LanvoDex.Xmp;

	internal class XmpScalarProperty : XmpType
	{
		internal XmpScalarProperty(XmpMetadata xmpMetadata, XmlNode parentNode, string entityName, string entityPrefix, string entityNamespaceURI) : base(xmpMetadata, parentNode, entityName, entityPrefix, entityNamespaceURI)
		{
		}

		/// <summary>
		/// When there is no node, this returns an empty string instead of null, so the parse
		/// helpers get an empty string for an absent value.
		/// </summary>
		public string GetInnerXml()
		{
			if (base.XmlData != null)
			{
				return base.XmlData.InnerXml;
			}
			return string.Empty;
		}

		public void SetText(string value)
		{
			// A null value is rejected before any write to the node.
			if (value == null)
			{
				throw new ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 14));
			}
			XmlValueHelper.AppendText(base.XmlData, value);
		}

		protected internal void SetBool(bool A_0)
		{
			XmlValueHelper.WriteBoolean(base.XmlData, A_0);
		}

		protected internal bool GetBool()
		{
			return XmlValueHelper.ParseBoolean(this.GetInnerXml());
		}

		protected internal void SetFloat(float A_0)
		{
			XmlValueHelper.WriteFloat(base.XmlData, A_0);
		}

		protected internal float GetFloat()
		{
			return XmlValueHelper.ParseFloat(this.GetInnerXml());
		}

		protected internal void SetInt(int A_0)
		{
			XmlValueHelper.WriteInt(base.XmlData, A_0);
		}

		protected internal int GetInt()
		{
			return XmlValueHelper.ParseInt(this.GetInnerXml());
		}

		protected internal void SetUri(Uri A_0)
		{
			XmlValueHelper.WriteUri(base.XmlData, A_0);
		}

		protected internal Uri GetUri()
		{
			return XmlValueHelper.ParseUri(this.GetInnerXml());
		}

		protected internal void SetDateTime(DateTime A_0)
		{
			XmlValueHelper.WriteDateTime(base.XmlData, A_0);
		}

		protected internal DateTime GetDateTime()
		{
			return XmlValueHelper.ParseDateTime(this.GetInnerXml());
		}

		protected override void CreateEntity()
		{
			XmlElement element = Xmp.CreateElement(base.EntityPrefix, base.EntityName, base.EntityNamespaceURI);
			// The new element is appended after any children the parent already has.
			base.EntityParent.AppendChild(element);
		}
	}
