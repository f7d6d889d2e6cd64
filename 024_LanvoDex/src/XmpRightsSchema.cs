/*
 * Describes an XMP schema that reports itself as the rights management schema, with its prefix and
 * namespace produced by Pdf3DActivation.b. Its Uri and bool properties map to value nodes fetched
 * through pkj. Owners is returned as a Bag array from pkl, and Agents as a simple value from pkn.
 * The Uri setters reject null with ArgumentNullException before touching any node.
 */
using System;
using System.Reflection.Emit;
using LanvoDex.Annotations;
using LanvoDex.Xmp;
internal class XmpRightsSchema:XmpSchema
{
 public override XmpSchemaType SchemaType
 {
  get
  {
   return XmpSchemaType.RightsManagementSchema;
  }
 }
 protected override string Prefix
 {
  get
  {
   return Pdf3DActivation.b("",5);
  }
 }
 protected override string NamespaceName
 {
  get
  {
   return Pdf3DActivation.b("",7);
  }
 }
 public Uri RightsUrl
 {
  get
  {
   XmpValueNode node=this.pkj(Pdf3DActivation.b("",2));
   return node.kpk();
  }
 }
 /// <summary>
 /// This property is write-only: it has no getter, so the value cannot be read back through it.
 /// </summary>
 public Uri CertificateUrl
 {
  set
  {
   if (value==null)
   {
    throw new ArgumentNullException(Pdf3DActivation.b("",10));
   }
   XmpValueNode node=this.pkj(Pdf3DActivation.b("",10));
   node.kpg(value);
  }
 }
 public bool Marked
 {
  get
  {
   XmpValueNode node=this.pkj(Pdf3DActivation.b("",0));
   return node.kph();
  }
  set
  {
   XmpValueNode node=this.pkj(Pdf3DActivation.b("",12));
   node.kpg(value);
  }
 }
 public BagValue Owners
 {
  get
  {
   // XmpArrayType.Bag makes pkl treat the entry as an unordered XMP array.
   return this.pkl(Pdf3DActivation.b("",12),XmpArrayType.Bag);
  }
 }
 public XmpSimpleValue Agents
 {
  get
  {
   return this.pkn(Pdf3DActivation.b("",14));
  }
 }
 public Uri DerivedUrl
 {
  get
  {
   XmpValueNode node=this.pkj(Pdf3DActivation.b("",12));
   return node.kpk();
  }
  set
  {
   if (value==null)
   {
    throw new ArgumentNullException(Pdf3DActivation.b("",16));
   }
   XmpValueNode node=this.pkj(Pdf3DActivation.b("",16));
   node.kpg(value);
  }
 }
 protected internal XmpRightsSchema(XmpMetadata metadata) : base(metadata)
 {
 }
}
