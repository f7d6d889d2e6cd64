/*
 * Holds a list of bookmark wrappers and exposes it publicly as an array.
 */
namespace Spire.PdfViewer.Asp
{
  using System.Web;
  using System.Collections.Generic;
  
  public class PdfDocumentBookmarkContainer
  {
    private System.Collections.Generic.List<PdfDocumentBookmark> children;
    
    public PdfDocumentBookmark[] Childs
    {
      get
      {
        return this.children.ToArray();
      }
    }

    
    internal System.Collections.Generic.List<PdfDocumentBookmark> Children
    {
      get
      {
        return this.children;
      }
      set
      {
        this.children = value;
      }
    }

    
    public PdfDocumentBookmarkContainer()
    {
      this.children = new System.Collections.Generic.List<PdfDocumentBookmark>();
    }
    
    /// <summary>
    /// Keeps the given list itself rather than a copy, so later changes to it show through Childs,
    /// which builds a new array on each read.
    /// </summary>
    internal PdfDocumentBookmarkContainer(System.Collections.Generic.List<PdfDocumentBookmark> children)
    {
      this.children = children;
    }
  }
}
