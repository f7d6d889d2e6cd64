/*
 * Presents a PDF bookmark tree to ASP.NET code, one wrapper per bookmark node. Parent, Previous,
 * Next and Children are looked up on first read through the LanvoDex bookmark and the stored
 * document, wrapped via CreateBookmark, and cached in fields. Each new wrapper is given this
 * wrapper's viewer and document so its own lookups can run in turn. A wrapper with no bookmark
 * answers every relative from its fields alone.
 */
namespace Spire.PdfViewer.Asp
{
  using System;
  using System.Web;
  using System.Collections.Generic;
  using LanvoDex.Bookmarks;
  using System.Drawing;
  using LanvoDex.Graphics;
  
  /// <summary>
  /// Wraps a LanvoDex bookmark and lazily builds wrappers for its relatives, caching each one
  /// after the first read.
  /// </summary>
  public class PdfDocumentBookmark
  {
    private LanvoDex.Bookmarks.PdfBookmark bookmark;
    private String title;
    private System.Drawing.Color color;
    private PdfDocumentViewer viewer;
    private int id;
    private PdfDocumentBookmark parent;
    private PdfDocumentBookmark previous;
    private PdfDocumentBookmark next;
    private System.Collections.Generic.List<PdfDocumentBookmark> children;
    private PdfDocument2 document;
    
    
    internal PdfDocumentViewer Viewer
    {
      get
      {
        return this.viewer;
      }
      set
      {
        this.viewer = value;
      }
    }
    
    
    internal PdfDocument2 Document
    {
      get
      {
        return this.document;
      }
      set
      {
        this.document = value;
      }
    }
    
    public String Title
    {
      get
      {
        if(this.bookmark != null)
        {
          // Only an empty or null cached title is refreshed from the bookmark, so a non-empty
          // value given to the setter overrides the bookmark's title from then on. Setting null or
          // an empty string brings the bookmark title back on the next read.
          if(String.IsNullOrEmpty(this.title))
          {
            this.title = this.bookmark.Title;
          }
        }
        
        return this.title;
      }
      
      set
      {
        this.title = value;
      }
    }
    
    public System.Drawing.Color Color
    {
      get
      {
        LanvoDex.Graphics.PdfRGBColor b;
        
        // Unlike Title, the color is re-read from the bookmark on every access, so the cached
        // field only matters when there is no bookmark.
        if(this.bookmark != null)
        {
          b = this.bookmark.Color;
          this.color = (System.Drawing.Color)(b);
        }
        
        return this.color;
      }
    }

    
    internal int Id
    {
      get
      {
        return this.id;
      }
      set
      {
        this.id = value;
      }
    }
    
    public PdfDocumentBookmark Parent
    {
      get
      {
        PdfBookmark a = null;
        
        if(this.bookmark == null)
        {
          return this.parent;
        }
        
        if(this.parent != null)
        {
          return this.parent;
        }
        
        a = this.bookmark.GetParent(this.document);
        
        // A missing parent is not cached, so each later read repeats the lookup; a found parent is
        // cached and returned without asking the document again.
        if(a == null)
        {
          return null;
        }
        
        this.parent = this.CreateBookmark(a, this.viewer);
        // CreateBookmark sets only viewer and bookmark, so the document must be copied here or the
        // parent's own lookups would pass a null document.
        this.parent.Viewer = this.Viewer;
        this.parent.Document = this.Document;
        return this.parent;
      }
    }
    
    public PdfDocumentBookmark Previous
    {
      get
      {
        PdfDocumentBookmark a = null;
        PdfBookmark b;
        
        if(this.bookmark == null)
        {
          return this.previous;
        }
        
        if(this.previous != null)
        {
          return this.previous;
        }
        
        b = this.bookmark.GetPrevious(this.document);
        
        if(b == null)
        {
          return null;
        }
        
        a = this.CreateBookmark(b, this.viewer);
        this.previous = a;
        this.previous.Viewer = this.Viewer;
        this.previous.Document = this.Document;
        return this.previous;
      }
    }
    
    public PdfDocumentBookmark Next
    {
      get
      {
        PdfDocumentBookmark a = null;
        PdfBookmark b;
        
        if(this.bookmark == null)
        {
          return this.next;
        }
        
        if(this.next != null)
        {
          return this.next;
        }
        
        b = this.bookmark.GetNext(this.document);
        
        if(b == null)
        {
          return null;
        }
        
        a = this.CreateBookmark(b, this.viewer);
        this.next = a;
        this.next.Viewer = this.Viewer;
        this.next.Document = this.Document;
        return this.next;
      }
    }
    
    public System.Collections.Generic.List<PdfDocumentBookmark> Children
    {
      get
      {
        System.Collections.Generic.List<PdfDocumentBookmark> a = null;
        int b = 0;
        PdfBookmark c;
        PdfDocumentBookmark d;
        
        if(this.bookmark == null)
        {
          return this.children;
        }
        
        if(this.children != null)
        {
          return this.children;
        }
        
        // A bookmark with no children leaves the list null, so Children returns null rather than
        // an empty list, and the count check repeats on each read.
        if(this.bookmark.Count > 0)
        {
          a = new System.Collections.Generic.List<PdfDocumentBookmark>();
          
          for(b = 0; b < this.bookmark.Count; b++)
          {
            c = ((PdfBookmarkCollection)(this.bookmark))[b];
            d = this.CreateBookmark(c, this.viewer);
            d.Viewer = this.Viewer;
            d.Document = this.Document;
            a.Add(d);
          }
        }
        
        this.children = a;
        return this.children;
      }
    }
    
    internal PdfDocumentBookmark(PdfBookmark bookmark)
    {
      this.bookmark = bookmark;
    }
    
    internal PdfDocumentBookmark()
    {
      return;
    }
    
    /// <summary>
    /// An id-based wrapper has no bookmark, so its Title, Color and relatives come only from its
    /// fields; Initialize has an empty body.
    /// </summary>
    internal PdfDocumentBookmark(int id, PdfDocumentViewer viewer)
    {
      this.viewer = viewer;
      this.id = id;
      this.Initialize();
    }
    
    internal void Initialize()
    {
      return;
    }
    
    /// <summary>
    /// Builds a wrapper around the given bookmark with the given viewer but no document, id or
    /// cached relatives; callers in this class set Document on the result themselves.
    /// </summary>
    internal PdfDocumentBookmark CreateBookmark(PdfBookmark bookmark, PdfDocumentViewer viewer)
    {
      PdfDocumentBookmark a = new PdfDocumentBookmark();
      a.viewer = viewer;
      a.bookmark = bookmark;
      return a;
    }
  }
}
