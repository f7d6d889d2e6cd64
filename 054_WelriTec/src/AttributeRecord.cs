/*
 * Holds five integers, three strings and four byte arrays, and copies them to and from the
 * attributes of one XML element. ReadXml fills the fields from the reader's current element,
 * parsing integers with int.Parse and decoding byte arrays from Base64. WriteXml emits a
 * CurrentState element in the WordprocessingML main namespace with the integers as decimal text
 * and the arrays re-encoded as Base64. The properties pass values straight through with no checks,
 * so every byte array must be set before WriteXml is called.
 */
using System;
using System.Xml;

[CLSCompliant(false)]
internal class AttributeRecord
{

private int version;

private int index;

private int level;

private int rank;

private int order;

private string title;

private string label;

private string description;

private byte[] payload;

private byte[] signature;

private byte[] digest;

private byte[] thumbnail;
internal int Version
{
get
{
return this.version;
}
set
{
this.version = value;
}
}
internal int Index
{
get
{
return this.index;
}
set
{
this.index = value;
}
}
internal int Level
{
get
{
return this.level;
}
set
{
this.level = value;
}
}
internal int Rank
{
get
{
return this.rank;
}
set
{
this.rank = value;
}
}
internal int Order
{
get
{
return this.order;
}
set
{
this.order = value;
}
}
internal string Title
{
get
{
return this.title;
}
set
{
this.title = value;
}
}
internal string Label
{
get
{
return this.label;
}
set
{
this.label = value;
}
}
internal string Description
{
get
{
return this.description;
}
set
{
this.description = value;
}
}
internal byte[] Payload
{
get
{
return this.payload;
}
set
{
this.payload = value;
}
}
internal byte[] Signature
{
get
{
return this.signature;
}
set
{
this.signature = value;
}
}
internal byte[] Digest
{
get
{
return this.digest;
}
set
{
this.digest = value;
}
}
internal byte[] Thumbnail
{
get
{
return this.thumbnail;
}
set
{
this.thumbnail = value;
}
}
/// <summary>
/// Leaves every field at its default: the integers are 0 and the strings and arrays are null.
/// </summary>
internal AttributeRecord()
{
}
/// <summary>
/// Reads attributes of the element the reader is currently on and does not advance the reader.
/// </summary>
internal void ReadXml(XmlReader reader)
{
// GetAttribute returns null for a missing attribute, and int.Parse throws on null, so each integer
// attribute must be present.
this.version = int.Parse(reader.GetAttribute("SttbFcm"));
this.index = int.Parse(reader.GetAttribute("FcSttbShattr"));
this.level = int.Parse(reader.GetAttribute("FcSttbSavedBy"));
this.rank = int.Parse(reader.GetAttribute("FcSttbSavedBy"));
this.order = int.Parse(reader.GetAttribute("DstKeyMapSupport"));
// Missing string attributes are not an error here; the field simply becomes null.
this.title = reader.GetAttribute("RsidRoot");
this.label = reader.GetAttribute("StyleBinName");
this.description = reader.GetAttribute("SpellChkState");
// Convert.FromBase64String throws on null or malformed text, so each byte-array attribute must
// hold valid Base64.
this.payload = System.Convert.FromBase64String(reader.GetAttribute("ConvertNumAndBulletToHex"));
this.signature = System.Convert.FromBase64String(reader.GetAttribute("TabInCell"));
this.digest = System.Convert.FromBase64String(reader.GetAttribute("CellSpaceNullFlag"));
this.thumbnail = System.Convert.FromBase64String(reader.GetAttribute("RSBIdHex"));
}
internal void WriteXml(XmlWriter writer)
{
// All attributes below belong to this element until WriteEndElement closes it.
writer.WriteStartElement("CurrentState", "http://schemas.openxmlformats.org/wordprocessingml/2006/main", "http://schemas.openxmlformats.org/wordprocessingml/2006/main");
writer.WriteAttributeString("SttbFcm", version.ToString());
writer.WriteAttributeString("FcSttbShattr", index.ToString());
writer.WriteAttributeString("FcSttbSavedBy", level.ToString());
writer.WriteAttributeString("FcSttbSavedBy", rank.ToString());
writer.WriteAttributeString("DstKeyMapSupport", order.ToString());
writer.WriteAttributeString("RsidRoot", title);
writer.WriteAttributeString("StyleBinName", label);
writer.WriteAttributeString("SpellChkState", description);
// Convert.ToBase64String throws on a null array, so a record built with the default constructor
// cannot be written until all four arrays are assigned.
writer.WriteAttributeString("ConvertNumAndBulletToHex", System.Convert.ToBase64String(payload));
writer.WriteAttributeString("TabInCell", System.Convert.ToBase64String(signature));
writer.WriteAttributeString("CellSpaceNullFlag", System.Convert.ToBase64String(digest));
writer.WriteAttributeString("RSBIdHex", System.Convert.ToBase64String(thumbnail));
writer.WriteEndElement();
}
}
