/*
 * Provides an XMP schema whose type is reported as XmpSchemaType.PDFSchema and which is attached
 * to a parent XmpMetadata through the XmpSchema base. Each string property reads or writes one
 * value node fetched by getProperty. The property names, prefix and URI are produced at run time
 * by PdfDocumentActions.b from a literal and an integer. Getters return the node's string value,
 * and setters reject null before touching the node.
 */
using System;
using LanvoDex.Actions;
using LanvoDex.Xmp;

/// <summary>
/// This class implements the "PDF" schema of the XMP Metadata standard.
/// For details on this schema, please read the
/// <a href="http://partners.adobe.com/public/developer/pdf/index_reference.html">
/// PDF Reference: Third Edition. Version 1.4</a>, pages 926-928.
/// </summary>
internal class PdfXmpSchema : XmpSchema
{
  /// <summary>
  /// Only the base constructor runs, and the schema holds no state of its own.
  /// </summary>
  protected internal PdfXmpSchema(XmpMetadata parent) :
    base(parent)
    { }

  public override XmpSchemaType SchemaType
  {
    get
    {
      return XmpSchemaType.PDFSchema;
    }
  }

  protected override string SchemaPrefix
  {
    get
    {
      string cipherText_1="http://ns.adobe.com/pdf/1.3/";
      const int k=18;
      // The result is what PdfDocumentActions.b returns for the literal and k, not the literal
      // itself.
      return PdfDocumentActions.b(cipherText_1,k);
    }
  }

  protected override string SchemaUri
  {
    get
    {
      string cipherText_1="pdf";
      const int k=9;
      return PdfDocumentActions.b(cipherText_1,k);
    }
  }

  public string Creator
  {
    get
    {
      XmpValueNode l;
      string cipherText_1="Keywords";
      string n=PdfDocumentActions.b(cipherText_1, 6);
      l=getProperty(n);
      return l.getStringValue();
    }
    set
    {
      XmpValueNode l;
      string cipherText_1="Keywords";
      string n=PdfDocumentActions.b(cipherText_1, 11);
      // Throwing here on null means getProperty and setValue are never reached with a null value.
      if(value==null) {
        throw new ArgumentNullException(n);
      }
      l=getProperty(n);
      l.setValue(value);
    }
  }

  public string Subject
  {
    get
    {
      XmpValueNode l;
      string cipherText_1="PDFVersion";
      string m=PdfDocumentActions.b(cipherText_1, 2);
      l=getProperty(m);
      return l.getStringValue();
    }
    set
    {
      XmpValueNode l;
      string cipherText_12="";
      const int k=3;
      if(value==null) {
        throw new ArgumentNullException(PdfDocumentActions.b(cipherText_12,k));
      }
      // The same call result is used both as the exception's parameter name and as the property
      // key.
      l=getProperty(PdfDocumentActions.b(cipherText_12,k));
      l.setValue(value);
    }
  }

  public string Keywords
  {
    get
    {
      XmpValueNode l;
      string cipherText_12="";
      const int k=15;
      l=getProperty(PdfDocumentActions.b(cipherText_12,k));
      return l.getStringValue();
    }
    set
    {
      XmpValueNode l;
      string cipherText_12="";
      const int k=19;
      if(value==null) {
        throw new ArgumentNullException(PdfDocumentActions.b(cipherText_12,k));
      }
      l=getProperty(PdfDocumentActions.b(cipherText_12,k));
      l.setValue(value);
    }
  }
}
