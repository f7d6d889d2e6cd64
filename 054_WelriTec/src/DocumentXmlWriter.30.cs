/*
 * Serializes parts of a document as XML through the shared xmlWriter field, which must already be
 * open and positioned where these elements may start. CopyXmlStream replays the nodes of an XML
 * stream into xmlWriter and substitutes a caller value for one attribute. WriteElementPair emits a
 * fixed nested structure around two caller-supplied local names. WriteFootnote writes each body
 * region of a footnote inside one element that carries an index. WriteSequenceField writes a
 * field's property elements and then hands its content to ShouldWriteField.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Xml;
using WelriTec;
using WelriTec.Fields;
using LanvoDex;
internal partial class DocumentXmlWriter:System.IDisposable{
/// <summary>
/// Copies element, text and significant-whitespace nodes from A_0 into xmlWriter; comments,
/// processing instructions, CDATA and insignificant whitespace are dropped.
/// </summary>
private void CopyXmlStream(System.IO.Stream A_0,string A_1){
int p=15;
System.Xml.XmlReader pr;
int b;
string tst;
// Rewinds so the whole stream is read even if it was just written, so A_0 must be seekable.
A_0.Position=0;
pr=TextFormatHelpers.OpenXmlReader(A_0);
// A do-while handles the reader's current node before the first Read; a freshly created XmlReader
// sits on node type None, which no case matches.
do{
switch(pr.NodeType){
case System.Xml.XmlNodeType.Element:
xmlWriter.WriteStartElement(pr.Prefix,pr.LocalName,pr.NamespaceURI);
// Attributes are copied only for elements whose local name matches; every other element is written
// without attributes.
if(pr.LocalName==Spire.CompoundFile.Doc.ClipboardData.b("",p)||pr.LocalName==Spire.CompoundFile.Doc.ClipboardData.b("",p)){
for(b=0;b<pr.AttributeCount;b++){
pr.MoveToAttribute(b);
tst=pr.LocalName;
if(tst==Spire.CompoundFile.Doc.ClipboardData.b("",p)){
// The matching attribute gets A_1 in place of its own value, but only when the source value is
// non-empty; an empty one is dropped rather than replaced.
if(pr.Value!=null&&pr.Value.Length>0)xmlWriter.WriteAttributeString(pr.Prefix,pr.LocalName,pr.NamespaceURI,A_1);
}else{
xmlWriter.WriteAttributeString(pr.Prefix,pr.LocalName,pr.NamespaceURI,pr.Value);
}
}
}
// A self-closing source element produces no EndElement node, so it has to be closed here or later
// end tags would close the wrong element.
if(pr.IsEmptyElement)xmlWriter.WriteEndElement();
break;
case System.Xml.XmlNodeType.Text:
// WriteString escapes markup characters again, since the reader returns them unescaped.
xmlWriter.WriteString(pr.Value);
break;
case System.Xml.XmlNodeType.SignificantWhitespace:
xmlWriter.WriteWhitespace(pr.Value);
break;
case System.Xml.XmlNodeType.EndElement:
xmlWriter.WriteEndElement();
break;
}
}while(pr.Read());
}
/// <summary>
/// Opens an outer element named A_0 and then writes two complete sibling elements named A_1, each
/// with three nested children. The outer element is left open, so the caller must write any further
/// content and close it.
/// </summary>
private void WriteElementPair(String A_0,string A_1){
XmlWriter output;
output=xmlWriter;
output.WriteStartElement(Spire.CompoundFile.Doc.ClipboardData.b("",6),A_0,Spire.CompoundFile.Doc.ClipboardData.b("",6));
output.WriteAttributeString(Spire.CompoundFile.Doc.ClipboardData.b("",6),Spire.CompoundFile.Doc.ClipboardData.b("",6),null,Spire.CompoundFile.Doc.ClipboardData.b("",6));
output.WriteAttributeString(Spire.CompoundFile.Doc.ClipboardData.b("",6),Spire.CompoundFile.Doc.ClipboardData.b("",6),null,Spire.CompoundFile.Doc.ClipboardData.b("",6));
output.WriteAttributeString(Spire.CompoundFile.Doc.ClipboardData.b("",6),Spire.CompoundFile.Doc.ClipboardData.b("",6),null,Spire.CompoundFile.Doc.ClipboardData.b("",6));
output.WriteAttributeString(Spire.CompoundFile.Doc.ClipboardData.b("",6),Spire.CompoundFile.Doc.ClipboardData.b("",6),null,Spire.CompoundFile.Doc.ClipboardData.b("",6));
output.WriteAttributeString(Spire.CompoundFile.Doc.ClipboardData.b("",6),Spire.CompoundFile.Doc.ClipboardData.b("",6),null,Spire.CompoundFile.Doc.ClipboardData.b("",6));
output.WriteAttributeString(Spire.CompoundFile.Doc.ClipboardData.b("",6),Spire.CompoundFile.Doc.ClipboardData.b("",6),null,Spire.CompoundFile.Doc.ClipboardData.b("",6));
output.WriteAttributeString(Spire.CompoundFile.Doc.ClipboardData.b("",6),Spire.CompoundFile.Doc.ClipboardData.b("",6),null,Spire.CompoundFile.Doc.ClipboardData.b("",6));
output.WriteAttributeString(Spire.CompoundFile.Doc.ClipboardData.b("",6),Spire.CompoundFile.Doc.ClipboardData.b("",6),null,Spire.CompoundFile.Doc.ClipboardData.b("",6));
output.WriteAttributeString(Spire.CompoundFile.Doc.ClipboardData.b("",6),Spire.CompoundFile.Doc.ClipboardData.b("",6),null,Spire.CompoundFile.Doc.ClipboardData.b("",6));
output.WriteAttributeString(Spire.CompoundFile.Doc.ClipboardData.b("",6),Spire.CompoundFile.Doc.ClipboardData.b("",6),null,Spire.CompoundFile.Doc.ClipboardData.b("",6));
output.WriteStartElement(Spire.CompoundFile.Doc.ClipboardData.b("",6),A_1,Spire.CompoundFile.Doc.ClipboardData.b("",6));
output.WriteAttributeString(Spire.CompoundFile.Doc.ClipboardData.b("",6),Spire.CompoundFile.Doc.ClipboardData.b("",6),Spire.CompoundFile.Doc.ClipboardData.b("",6));
output.WriteAttributeString(Spire.CompoundFile.Doc.ClipboardData.b("",6),Spire.CompoundFile.Doc.ClipboardData.b("",6),Spire.CompoundFile.Doc.ClipboardData.b("",6));
output.WriteStartElement(Spire.CompoundFile.Doc.ClipboardData.b("",6),Spire.CompoundFile.Doc.ClipboardData.b("",6));
output.WriteStartElement(Spire.CompoundFile.Doc.ClipboardData.b("",6),Spire.CompoundFile.Doc.ClipboardData.b("",6));
output.WriteStartElement(Spire.CompoundFile.Doc.ClipboardData.b("",6),Spire.CompoundFile.Doc.ClipboardData.b("",6));
// These four calls close the three children and the first A_1 element in reverse order of opening,
// leaving only the outer element open.
output.WriteEndElement();
output.WriteEndElement();
output.WriteEndElement();
output.WriteEndElement();
output.WriteStartElement(Spire.CompoundFile.Doc.ClipboardData.b("",6),A_1,Spire.CompoundFile.Doc.ClipboardData.b("",6));
output.WriteAttributeString(Spire.CompoundFile.Doc.ClipboardData.b("",6),Spire.CompoundFile.Doc.ClipboardData.b("",6),Spire.CompoundFile.Doc.ClipboardData.b("",6));
output.WriteAttributeString(Spire.CompoundFile.Doc.ClipboardData.b("",6),Spire.CompoundFile.Doc.ClipboardData.b("",6),Spire.CompoundFile.Doc.ClipboardData.b("",6));
output.WriteStartElement(Spire.CompoundFile.Doc.ClipboardData.b("",6),Spire.CompoundFile.Doc.ClipboardData.b("",6));
output.WriteStartElement(Spire.CompoundFile.Doc.ClipboardData.b("",6),Spire.CompoundFile.Doc.ClipboardData.b("",6));
output.WriteStartElement(Spire.CompoundFile.Doc.ClipboardData.b("",6),Spire.CompoundFile.Doc.ClipboardData.b("",6));
output.WriteEndElement();
output.WriteEndElement();
output.WriteEndElement();
output.WriteEndElement();
}
/// <summary>
/// A_1 selects which of two element names wraps the footnote, and A_2 is written as an attribute of
/// that element.
/// </summary>
private void WriteFootnote(Footnote A_0,bool A_1,int A_2){
System.Collections.IEnumerator enumerator;
BodyRegion br;
if(!A_1)xmlWriter.WriteStartElement(Spire.CompoundFile.Doc.ClipboardData.b("",12),Spire.CompoundFile.Doc.ClipboardData.b("",12));
else xmlWriter.WriteStartElement(Spire.CompoundFile.Doc.ClipboardData.b("",12),Spire.CompoundFile.Doc.ClipboardData.b("",12));
xmlWriter.WriteAttributeString(Spire.CompoundFile.Doc.ClipboardData.b("",12),Spire.CompoundFile.Doc.ClipboardData.b("",12),A_2.ToString());
enumerator=A_0.TextBody.Items.GetEnumerator();
try{
while(enumerator.MoveNext()){
// The cast throws InvalidCastException if the text body holds an item that is not a BodyRegion.
br=(BodyRegion)enumerator.Current;
WriteRegion(br,false);
}
}finally{
// Disposes the enumerator when it implements IDisposable, as foreach would, so the items
// collection is released even if WriteRegion throws.
IDisposable disposable=enumerator as IDisposable;
if(disposable!=null)disposable.Dispose();
}
xmlWriter.WriteEndElement();
}
/// <summary>
/// Writes a property element holding one child, whose attributes are a fixed one and, for locked
/// fields, a second one. A separate element follows whose content is produced by ShouldWriteField.
/// </summary>
private void WriteSequenceField(SequenceField A_0){
xmlWriter.WriteStartElement(Spire.CompoundFile.Doc.ClipboardData.b("",2),Spire.CompoundFile.Doc.ClipboardData.b("",2),Spire.CompoundFile.Doc.ClipboardData.b("",2));
xmlWriter.WriteStartElement(Spire.CompoundFile.Doc.ClipboardData.b("",2),Spire.CompoundFile.Doc.ClipboardData.b("",2),Spire.CompoundFile.Doc.ClipboardData.b("",2));
xmlWriter.WriteAttributeString(Spire.CompoundFile.Doc.ClipboardData.b("",2),Spire.CompoundFile.Doc.ClipboardData.b("",2),Spire.CompoundFile.Doc.ClipboardData.b("",2),Spire.CompoundFile.Doc.ClipboardData.b("",2));
if(A_0.IsLocked){
xmlWriter.WriteAttributeString(Spire.CompoundFile.Doc.ClipboardData.b("",2),Spire.CompoundFile.Doc.ClipboardData.b("",2),Spire.CompoundFile.Doc.ClipboardData.b("",2),Spire.CompoundFile.Doc.ClipboardData.b("",2));
}
// Closes the inner child and then the property element, so the content element that follows is
// their sibling.
xmlWriter.WriteEndElement();
xmlWriter.WriteEndElement();
xmlWriter.WriteStartElement(Spire.CompoundFile.Doc.ClipboardData.b("",2),Spire.CompoundFile.Doc.ClipboardData.b("",2),Spire.CompoundFile.Doc.ClipboardData.b("",2));
// The return value is ignored; only what the call writes into the open element matters here.
ShouldWriteField(A_0);
xmlWriter.WriteEndElement();
}
}
