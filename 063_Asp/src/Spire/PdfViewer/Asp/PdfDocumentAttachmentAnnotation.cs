/*
 * Exposes one file attachment annotation to ASP.NET callers as read-only properties, and can write
 * its embedded bytes to disk. An instance built internally from a widget pulls each value from
 * that widget on every read and stores it in a backing field. An instance from the public
 * constructor has no widget, so its getters return field defaults. PageIndex is the exception: it
 * is never read from the widget and changes only through its internal setter.
 */
namespace Spire.PdfViewer.Asp
{
  using System;
  using System.Web;
  using System.IO;
  using System.Drawing;
  
  /// <summary>
  /// Wraps a LanvoDex attachment widget; each getter re-reads the widget when one is set and
  /// otherwise returns the last cached value, which stays default for the public constructor.
  /// </summary>
  public class PdfDocumentAttachmentAnnotation
  {
    private PdfDocumentViewer viewer;
    private PdfDocument2 document;
    private LanvoDex.Annotations.PdfAttachmentAnnotationWidget widget;
    private String fileName;
    private String text;
    private int pageIndex;
    private System.Drawing.PointF location;
    private System.Drawing.Color color;
    private PdfDocumentAttachmentIcon icon;
    private byte[] data;
    
    public PdfDocumentAttachmentAnnotation()
    {
      return;
    }
    
    /// <summary>
    /// Document and viewer are only stored here and handed back through the internal properties; no
    /// getter in this class reads them.
    /// </summary>
    internal PdfDocumentAttachmentAnnotation(LanvoDex.Annotations.PdfAttachmentAnnotationWidget widget, PdfDocument2 document, PdfDocumentViewer viewer)
    {
      this.widget = widget;
      this.document = document;
      this.viewer = viewer;
    }

    
    internal PdfDocumentViewer Viewer
    {
      get
      {
        return this.viewer;
      }
    }
    
    
    internal PdfDocument2 Document
    {
      get
      {
        return this.document;
      }
    }

    
    public String FileName
    {
      get
      {
        if(this.widget != null)
        {
          this.fileName = this.widget.FileName;
        }
        
        return this.fileName;
      }
    }
    
    public String Text
    {
      get
      {
        if(this.widget != null)
        {
          this.text = this.widget.Text;
        }
        
        return this.text;
      }
    }
    
    public int PageIndex
    {
      get
      {
        return this.pageIndex;
      }
      // PageIndex has no widget source, so whoever builds the wrapper must assign it; otherwise it
      // stays 0.
      internal set
      {
        this.pageIndex = value;
      }
    }

    
    public System.Drawing.PointF Location
    {
      get
      {
        if(this.widget != null)
        {
          LanvoDex.Graphics.PdfUnitConvertor b = null;
          this.location = this.widget.Location;
          // The widget reports its position in PDF points; the convertor turns that into pixels,
          // and the pixel value is what gets cached and returned.
          b = new LanvoDex.Graphics.PdfUnitConvertor();
          this.location = b.ConvertToPixels(this.location, LanvoDex.Graphics.PdfGraphicsUnit.Point);
        }
        
        return this.location;
      }
    }
    
    public System.Drawing.Color Color
    {
      get
      {
        if(this.widget != null)
        {
          this.color = (System.Drawing.Color)(this.widget.Color);
        }
        
        return this.color;
      }
    }
    
    public PdfDocumentAttachmentIcon Icon
    {
      get
      {
        if(this.widget != null)
        {
          this.icon = (PdfDocumentAttachmentIcon)this.widget.Icon;
        }
        
        return this.icon;
      }
    }

    
    public byte[] Data
    {
      get
      {
        if(this.widget != null)
        {
          this.data = this.widget.Data;
        }
        
        return this.data;
      }
    }

    
    /// <summary>
    /// Writes the bytes read through Data, which fetches them fresh from the widget, to filePath;
    /// FileMode.Create replaces any existing file there. Without a widget the call does nothing and
    /// creates no file.
    /// </summary>
    public void SaveAs(String filePath)
    {
      byte[] a;
      FileStream b;
      
      if(this.widget != null)
      {
        a = this.Data;
        b = new FileStream(filePath, FileMode.Create);
        b.Write(a, 0, a.Length);
        b.Flush();
        b.Close();
      }
    }
  }
}
