/*
 * Wraps an XMP array node and adds items to it. Each SetValue overload creates a fresh item
 * element, appends it under the node from ᜆ(), and passes the element with the value to afc.ᜀ.
 * Dates are turned into text first, and structures are also bound to their new element through
 * AttachEntity. Values reads the items back, either from the node's inner text or from the nodes
 * returned by ᜇ().
 */
using System;
using System.Xml;
using LanvoDex.Actions;
using LanvoDex.Xmp;

#nullable disable
#pragma warning disable 1591

internal class XmpArrayEntity : aoc
{
  internal const string DateFormat = "yyyy-MM-dd'T'HH:mm:ssZ";
  private XmpArrayType arrayType;

  internal XmpArrayEntity(XmpMetadata metadata, XmlNode parent, string prefix, string localName, string namespaceUri, XmpArrayType arrayType)
    : base(metadata, parent, prefix, localName, namespaceUri)
  {
    // The type is stored before Initialize runs, so any read of ArrayType during that call already
    // sees it.
    this.arrayType = arrayType;
    this.Initialize();
  }

  public string[] Values => this.GetValues();

  protected override XmpArrayType ArrayType => this.arrayType;

  public void SetValue(string value)
  {
    // The null check comes before CreateItemElement, so a rejected call leaves no empty item
    // behind.
    if (value == null)
      throw new ArgumentNullException(PdfNamedAction.b("Сꦒᄴ徶⨸削戺᩼妾灀専⡄匆ᙨ", 5));
    XmlElement xmlElement = this.CreateItemElement();
    afc.ᜀ(xmlElement, value);
  }

  public void SetValue(int value)
  {
    XmlElement xmlElement = this.CreateItemElement();
    afc.ᜀ(xmlElement, value);
  }

  public void SetValue(float value)
  {
    XmlElement xmlElement = this.CreateItemElement();
    afc.ᜀ(xmlElement, value);
  }

  public void SetValue(DateTime value)
  {
    string text = value.ToString(PdfNamedAction.b("Спꩢᘴ䨶⌸呺ᄼ奾瘀夂⌄吆", 12));
    this.SetValue(text);
  }

  public void SetValue(DateTime value, string format)
  {
    if (format == null)
      throw new ArgumentNullException(PdfNamedAction.b("Сꩤᴴ唶ⱸ吺䩼ᕾ@瑖䁀䙲⹴ᱶ", 8));
    // A format that ToString rejects throws here, still before any item is appended.
    string text = value.ToString(format);
    this.SetValue(text);
  }

  public void SetValue(XmpStructure value)
  {
    if (value == null)
      throw new ArgumentNullException(PdfNamedAction.b("Сꩤᴴ唶⨸吺䀼ᕾ趀専b", 17));
    XmlElement xmlElement = this.CreateItemElement();
    afc.ᜀ(xmlElement, value.XmlData);
    this.AttachEntity(xmlElement, value);
  }

  /// <summary>
  /// No existing item is removed, so repeated SetValue calls add items rather than replace one.
  /// </summary>
  private XmlElement CreateItemElement()
  {
    XmlElement element = Xmp.ᜁ(PdfNamedAction.b("Сꩤᴴ帶⽸", 0), PdfNamedAction.b("Сꩤᴴ帶⽸", 0), PdfNamedAction.b("Сꩤᴴ帶⽸", 0));
    this.ᜆ().AppendChild(element);
    return element;
  }

  private string[] GetValues()
  {
    string[] values = new string[1];
    // Without the marker in the inner XML, the whole inner text becomes the single value. With it,
    // each node from ᜇ() contributes its inner XML. The result never has zero elements, because an
    // empty node list yields one empty string.
    if (!this.XmlData.InnerXml.Contains(PdfNamedAction.b("Сꩤᴴ姶⡸塺似ᘾ㑀T⡂", 12)))
    {
      values[0] = this.XmlData.InnerText;
    }
    else
    {
      XmlNodeList xmlNodeList = this.ᜇ();
      if (xmlNodeList.Count != 0)
      {
        values = new string[xmlNodeList.Count];
        for (int index = 0; index < xmlNodeList.Count; ++index)
        {
          XmlNode xmlNode = xmlNodeList[index];
          values[index] = xmlNode.InnerXml;
        }
      }
      else
      {
        values[0] = string.Empty;
      }
    }
    return values;
  }

  private void AttachEntity(XmlNode node, XmpEntityBase entity)
  {
    if (node == null)
      throw new ArgumentNullException(PdfNamedAction.b("Сꩤᴴ唶⨸吺䡼ᘾ", 7));
    if (entity == null)
      throw new ArgumentNullException(PdfNamedAction.b("Сꩤᴴ唶⨸吺䡼ᘾ", 7));
    entity.ᜀ(node);
  }
}
