/*
 * Exposes a caption's width, height, label and thumbnail as typed properties over an XMP
 * structure. Each accessor looks up a value node through gmo, using a name produced by
 * Pdf3DActivation.b. It then reads or writes that node as a float, a string or Base64 text.
 * Thumbnail bytes are Base64-encoded on write and decoded on read. The constructor forwards all
 * its arguments to XmpStructure, and InitializeEntities adds nothing.
 */
using System;
using System.Reflection.Emit;
using System.Xml;
using LanvoDex.Annotations;
using LanvoDex.Xmp;
internal class XmpCaptionStructure:XmpStructure
{
 protected override string Caption
 {
  get
  {
   return Pdf3DActivation.b("",18);
  }
 }
 protected override string Alias
 {
  get
  {
   return Pdf3DActivation.b("",3);
  }
 }
 public float Width
 {
  get
  {
   XmpValueNode node=this.gmo(Pdf3DActivation.b("",13));
   return node.kpi();
  }
  set
  {
   XmpValueNode node=this.gmo(Pdf3DActivation.b("",0));
   node.kpg(value);
  }
 }
 public float Height
 {
  get
  {
   XmpValueNode node=this.gmo(Pdf3DActivation.b("",17));
   return node.kpi();
  }
  set
  {
   XmpValueNode node=this.gmo(Pdf3DActivation.b("",6));
   node.kpg(value);
  }
 }
 public string Label
 {
  get
  {
   XmpValueNode node=this.gmo(Pdf3DActivation.b("",2));
   return node.kpf();
  }
  set
  {
   if (this.Label==null)
   {
    throw new ArgumentNullException(Pdf3DActivation.b("",5));
   }
   XmpValueNode node=this.gmo(Pdf3DActivation.b("",5));
   node.kpg(value);
  }
 }
 public byte[] Thumbnail
 {
  get
  {
   XmpValueNode node=this.gmo(Pdf3DActivation.b("",14));
   // Convert.FromBase64String throws FormatException when the stored text is not valid Base64, and
   // ArgumentNullException when kpf returns null.
   return Convert.FromBase64String(node.kpf());
  }
  set
  {
   if (this.Thumbnail==null)
   {
    throw new ArgumentNullException(Pdf3DActivation.b("",2));
   }
   XmpValueNode node=this.gmo(Pdf3DActivation.b("",2));
   node.kpg(Convert.ToBase64String(value));
  }
 }
 internal XmpCaptionStructure(XmpMetadata metadata,XmlNode parent,string prefix,string localName,string namespaceUri,bool insert) : base(metadata,parent,prefix,localName,namespaceUri,insert)
 {
 }
 protected override void InitializeEntities()
 {
 }
}
