/*
 * Wraps an XML node subtree inside an XmpMetadata object as an XMP structure, passing the host,
 * root, path, prefix, namespace and noValues flag straight to XmpStructure. Title and Text are
 * string properties and Href is a Uri property. Each accessor gets its node from getProperty,
 * using a name that PdfDocumentActions.b computes from a literal and an integer constant, and then
 * reads or writes the node's value. Setters throw ArgumentNullException on null before calling
 * getProperty. The prefix and namespace overrides are computed the same way.
 */
using System;
using System.Xml;
using LanvoDex.Actions;
using LanvoDex.Xmp;

/// <summary>
/// A structure defined by the XMP specification.
/// </summary>
internal class Thumbnail : XmpStructure
{
  /// <param name="meta">
  /// The hosting XmpMetadata object.</param>
  /// <param name="root">
  /// The node in the parent's subtree that becomes the root of this structure.</param>
  /// <param name="path">
  /// The path of the node.</param>
  internal Thumbnail(XmpMetadata meta, XmlNode root, string path, string pfx, string propNs, bool noValues):
    base(meta, root, path, pfx, propNs, noValues)
    { }

  public string Title
  {
    get
    {
      XmpValueNode node;
      string cipherText_1="M(\u007f.l(=`";
      const int b=8;
      node=getProperty(PdfDocumentActions.b(cipherText_1,b));
      return node.getStringValue();
    }
    set
    {
      XmpValueNode node;
      string cipherText_1="M(\u007f.l(=`";
      const int c=7;
      if(value==null) {
        throw new ArgumentNullException(PdfDocumentActions.b(cipherText_1,c));
      }
      // The key is computed by the same call as the exception's parameter name, so both depend on
      // the constant c.
      node=getProperty(PdfDocumentActions.b(cipherText_1,c));
      node.setValue(value);
    }
  }

  public string Text
  {
    get
    {
      XmpValueNode node;
      string cipherText_1="Z\u001eF#Z49`";
      const int a=2;
      node=getProperty(PdfDocumentActions.b(cipherText_1,a));
      return node.getStringValue();
    }
    set
    {
      XmpValueNode node;
      string cipherText_1="Z\u001eF#Z49`";
      const int c=19;
      if(value==null) {
        throw new ArgumentNullException(PdfDocumentActions.b(cipherText_1,c));
      }
      node=getProperty(PdfDocumentActions.b(cipherText_1,c));
      node.setValue(value);
    }
  }

  public Uri Href
  {
    get
    {
      XmpValueNode node;
      string cipherText_12="";
      const int a=1;
      node=getProperty(PdfDocumentActions.b(cipherText_12,a));
      // getUriValue returns the node's value as a Uri, matching the property's type.
      return node.getUriValue();
    }
    set
    {
      XmpValueNode node;
      string cipherText_12="";
      const int c=2;
      if(value==null) {
        throw new ArgumentNullException(PdfDocumentActions.b(cipherText_12,c));
      }
      node=getProperty(PdfDocumentActions.b(cipherText_12,c));
      // setValue receives the Uri object itself rather than a string.
      node.setValue(value);
    }
  }

  protected override string PrefixName
  {
    get
    {
      string cipherText_12="";
      const int a=8;
      return PdfDocumentActions.b(cipherText_12,a);
    }
  }

  protected override string NamespaceUri
  {
    get
    {
      string cipherText_12="";
      const int c=19;
      return PdfDocumentActions.b(cipherText_12,c);
    }
  }

  /// <summary>
  /// Left empty, so this structure sets up no entities of its own.
  /// </summary>
  protected override void InitializeEntities()
  {
  }
}
