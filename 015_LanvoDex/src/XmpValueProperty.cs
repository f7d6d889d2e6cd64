/*
 * Wraps one XMP value node and exposes its content as text, booleans, floats, integers, URIs and
 * dates. Each typed getter reads the node's inner XML through GetText and converts it with an arp
 * method, while each setter passes XmlData and the value to an arp overload. CreateEntity builds
 * the element from the entity prefix, name and namespace.
 */
using System;
using System.Xml;
using LanvoDex.Actions;

internal class XmpValueProperty : LanvoDex.Xmp.XmpType
{
   [System.Runtime.CompilerServices.SpecialName]
   public string GetText() {
     // A missing node yields an empty string instead of an exception, so the typed getters then
     // convert empty text.
     if (XmlData != null) {
       return XmlData.InnerXml;
     }
     return string.Empty;
   }

   [System.Runtime.CompilerServices.SpecialName]
   public void SetText(string value) {
     {
       int key = 14;
       // Null is rejected before anything is written to XmlData.
       if (value == null) {
         throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", key));
       }
       arp.ᜀ(XmlData, value);
     }
   }

   internal XmpValueProperty(LanvoDex.Xmp.XmpMetadata metadata, System.Xml.XmlNode parent, string prefix, string localName, string namespaceURI) : base(metadata, parent, prefix, localName, namespaceURI)
   {
   }

   protected internal void SetBool(bool value) {
     arp.ᜀ(XmlData, value);
   }

   protected internal bool GetBool() {
     return arp.ᜄ(GetText());
   }

   protected internal void SetFloat(float value) {
     arp.ᜀ(XmlData, value);
   }

   protected internal float GetFloat() {
     return arp.ᜃ(GetText());
   }

   protected internal void SetInt(int value) {
     arp.ᜀ(XmlData, value);
   }

   protected internal int GetInt() {
     return arp.ᜂ(GetText());
   }

   protected internal void SetUri(System.Uri value) {
     arp.ᜀ(XmlData, value);
   }

   protected internal System.Uri GetUri() {
     return arp.ᜁ(GetText());
   }

   protected internal void SetDateTime(System.DateTime value) {
     arp.ᜀ(XmlData, value);
   }

   protected internal System.DateTime GetDateTime() {
     return arp.ᜀ(GetText());
   }

   protected override void CreateEntity() {
     System.Xml.XmlElement element = Xmp.ᜁ(EntityPrefix, EntityName, EntityNamespaceURI);
     // The new element goes after any existing children of EntityParent.
     EntityParent.AppendChild(element);
   }
}
