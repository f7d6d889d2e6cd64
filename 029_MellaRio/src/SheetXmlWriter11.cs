/*
 * Writes a workbook's conditional-format collection, taken from its sheets, as a standalone XML
 * document through a caller-supplied XmlTextWriter. The root element gets optional attributes,
 * then pre-built raw markup strings, then one child element per format entry, each built by
 * WriteFormatInfo with an optional nested element for its style container.
 */
using System.Xml;
using MellaRio;
using MellaRio.Core;

internal class SheetXmlWriter11{private Workbook2 workbook ;private PackageWriter5 packageWriter ;internal SheetXmlWriter11(PackageWriter5 writer){
// This constructor leaves packageWriter unset, so only the workbook is available to the writing
// methods.
workbook =writer.Workbook;packageWriter =writer;}internal SheetXmlWriter11(Workbook2  source){
workbook =source;}internal void WriteWorkbook(XmlTextWriter  writer){
// Root attributes must be written before WriteRaw, because an XmlTextWriter cannot add attributes
// once element content has started; focusRef is skipped when null or empty, while scope is written
// even when empty.
int index,entryIndex;XmlMapCollection node;string raw;ConditionalFormatInfo info;writer.WriteStartDocument(true);writer.WriteStartElement("root");node =workbook.Sheets().rhy();if(node.aqde!=null){if(node.aqde.Length>0){writer.WriteAttributeString("focusRef",null,node.aqde);}}if(node.aqdd!=null){writer.WriteAttributeString("scope",null,node.aqdd);}for(index =0;index<node.aqdc.Count;index++){raw =(string)node.aqdc[index];writer.WriteRaw(raw);}for(entryIndex =0;entryIndex<node.Count;entryIndex++){info =node.aqdf(entryIndex);WriteFormatInfo(writer,info);}writer .WriteEndElement();writer .WriteEndDocument();
writer.Flush();}private void WriteFormatInfo(XmlTextWriter  writer,ConditionalFormatInfo info){
TextContainer container;
// Priority goes through the invariant-culture converter, so the text does not depend on the
// current culture.
container =info.style;writer.WriteStartElement("stv");writer.WriteAttributeString("stv",EnumTextConverter2.ToInvariantString(info.Priority));writer.WriteAttributeString("col",info.titleText);writer.WriteAttributeString("stv",info.Prefix);writer.WriteAttributeString("stv",info.Suffix);
// Each boolean flag becomes "1" or "0" and is written in a fixed order: default, hidden, required,
// read-only, enabled.
if(info.IsDefault){writer.WriteAttributeString("stv","1");}else{writer.WriteAttributeString("stv","0");}if(info.IsHidden){writer.WriteAttributeString("stv","1");}else{writer.WriteAttributeString("stv","0");}if(info.IsRequired){writer.WriteAttributeString("stv","1");}else{writer.WriteAttributeString("stv","0");}if(info.IsReadOnly){
// The nested element appears only when the entry has a style container, and its Label and Title
// are left out when null or empty.
writer.WriteAttributeString("stv","1");}else{writer.WriteAttributeString("stv","0");}if(info.IsEnabled){writer.WriteAttributeString("stv","1");}else{writer.WriteAttributeString("stv","0");}if(container!=null){writer.WriteStartElement("stv");writer.WriteAttributeString("stv",
container.IsEnabled?"1":"0");writer.WriteAttributeString("col",EnumTextConverter2.ToInvariantString(container.Attempts));writer.WriteAttributeString("stv",EnumTextConverter2.PositionToName(container.Layout));if(container.Label!=null){if(container.Label.Length>0){writer.WriteAttributeString("col",container.Label);}}if(container.Title!=null){if(container.Title.Length>0){writer.WriteAttributeString("col",container.Title);}}writer.WriteEndElement();}writer.WriteEndElement();}}
