/*
 * Builds page layouts from a content page in three ways. The constructor wraps the page's text
 * elements, hides overlapping duplicate copies found through a spatial index, and inserts the rest
 * into the inherited element tree. RenderPage collects the page's images, un-flipping any stored
 * with a negative size. The nested ContentVisitor, run through CreateVisitor, records images and
 * text with rising draw-order numbers and tracks group nesting on a stack. The constructor and
 * RenderPage both switch LayoutTolerance on for their work and afterward put back the setting the
 * caller had.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Collections;

internal class PageLayout : ContentNode2
{
  /// <summary>
  /// Starts true in both constructors, including the one the visitor uses; it is only read and
  /// written through IsEnabled.
  /// </summary>
  private bool isEnabled;

  internal PageLayout()
  {
   isEnabled=true;
  }

  internal bool IsEnabled
  {
   get
   {
    return isEnabled;
   }
   set
   {
    isEnabled=value;
   }
  }

  /// <summary>
  /// Two elements count as the same drawn text when their font sizes are close and their bounds are
  /// close within a tolerance taken from the second element's font size. Bounds are not compared at
  /// all when the sizes differ.
  /// </summary>
  internal bool AreEquivalent(TextElement first,TextElement second)
  {
   bool flag;
   if(LayoutTolerance.AreClose(first.FontSize(),second.FontSize()))
   {
    flag=LayoutTolerance.AreClose(first.Bounds(),second.Bounds(),second.FontSize());
   }else
   {
    flag=false;
   }
   return flag;
  }

 /// <param name="page">
 ///     The text page that contains the text to be extracted.
 /// </param>
  internal PageLayout(ContentPage page)
  {
   isEnabled=true;
   // Holds the wrapped elements in page order for the later pass; the parallel list on the line
   // below holds their spatial index entries.
   ArrayList arrayList=new ArrayList();
   SpatialIndex spatialIndex=new SpatialIndex();
   ArrayList value=new ArrayList();
   bool flag=LayoutTolerance.IsActive();
   LayoutTolerance.SetActive(true);
   EntityTarget target=page;
   for(int i=0;i<target.Count();i++)
   {
    ContentElement2 content=target.ElementAt(i) as ContentElement2;
    // Elements that are not ContentElement2 or have zero width never enter the index, so they can
    // never be matched as overlaps.
    if(content==null || !this.HasWidth(content))
    {
     continue;
    }
    TextElement element=new TextElement(content);
    value.Add(new SpatialIndex.Entry(RectangleF.FromLTRB(element.Bounds().Left,element.Bounds().Top,element.Bounds().Right,element.Bounds().Bottom),element));
    arrayList.Add(element);
   }
   // The index is built once, after every element is added, so each query below sees the whole
   // page.
   spatialIndex.Build(value);
   foreach(TextElement item in arrayList)
   {
    if(item.Text().Length==0)
    {
     continue;
    }
    // Text made only of spaces skips the duplicate check but still goes on to be inserted into the
    // tree.
    if(item.Text().Trim(' ').Length>0)
    {
     ArrayList arrayList2=new ArrayList();
     spatialIndex.Query(RectangleF.FromLTRB(item.Bounds().Left,item.Bounds().Top,item.Bounds().Right,item.Bounds().Bottom),arrayList2);
     // The query results include the item itself, so a count above one means at least one other
     // element overlaps it.
     if(arrayList2.Count>1)
     {
      foreach(TextElement item2 in arrayList2)
      {
       if(item!=item2 && this.AreEquivalent(item,item2))
       {
        string text=item.Text().Trim(' ');
        // Whichever of two overlapping copies has its trimmed text inside the other's is hidden,
        // so the longer copy survives. For "Total 10" and "Total", "Total" is hidden in either
        // order.
        if(item2.Text().Trim(' ').Length>0 && text.IndexOf(item2.Text().Trim(' '))!=-1)
        {
         item2.Hide();
        }
        else if(item2.Text().Trim(' ').IndexOf(text)!=-1)
        {
         item.Hide();
         // Once the current item is hidden, comparing it further is pointless; it still falls
         // through to the insertion below.
         break;
        }
       }
      }
     }
    }
    elementTree.Insert(item,true);
    // An element whose text reads empty at this point is taken out again right after insertion.
    // Items that were empty at the start of their turn never reach here.
    if(item.Text()=="")
    {
     elementTree.Remove(item);
    }
   }
   // Restores the caller's tolerance mode, which was saved before it was forced on.
   LayoutTolerance.SetActive(flag);
  }

  /// <summary>
  /// The page drives the visitor through its callbacks; the caller then reads the results from the
  /// visitor's Page and Context.
  /// </summary>
  internal static PageLayout.ContentVisitor CreateVisitor(ContentPage page)
  {
   PageLayout.ContentVisitor visitor=new PageLayout.ContentVisitor();
   ((IPageElement)page).Accept(visitor);
   return visitor;
  }

 /// <param name="page">
 ///     The page whose images are collected.
 /// </param>
 /// <return>
 ///     The layout that holds the images of the page.
 /// </return>
  internal static PageLayout RenderPage(ContentPage page)
  {
   PageLayout layout=new PageLayout();
   bool flag=LayoutTolerance.IsActive();
   LayoutTolerance.SetActive(true);
   try
   {
   EntityTarget target=page;
   // When the first element is a DrawingShape, that shape's children are scanned instead of the
   // page's own elements.
   if(target.Count()>0 && target.ElementAt(0) is DrawingShape)
   {
    target=target.ElementAt(0) as EntityTarget;
   }
   for(int i=0;i<target.Count();i++)
   {
    PdfRectangle image=target.ElementAt(i) as PdfRectangle;
    if(image==null)
    {
     continue;
    }
    RectangleF rectangleF=image.Bounds();
    // Only images with empty bounds go through NormalizeImage, which leaves the source unchanged
    // unless its width or height is negative.
    if(rectangleF.IsEmpty)
    {
     image=NormalizeImage(image);
    }
    layout.Add(new ImageElement(image));
   }
   }
   finally
   {
   LayoutTolerance.SetActive(flag);
   }
   return layout;
  }

  /// <summary>
  /// Types without a System.Drawing encoder, such as Pict, and any unlisted value map to Png, so
  /// the save call always gets a format.
  /// </summary>
  private static System.Drawing.Imaging.ImageFormat ToImageFormat(LanvoDex.General.Paper.Word.Base.ImageTypeCore imageType)
  {
   switch(imageType)
   {
   case LanvoDex.General.Paper.Word.Base.ImageTypeCore.Bmp:
    return System.Drawing.Imaging.ImageFormat.Bmp;
   case LanvoDex.General.Paper.Word.Base.ImageTypeCore.Emf:
    return System.Drawing.Imaging.ImageFormat.Emf;
   case LanvoDex.General.Paper.Word.Base.ImageTypeCore.Gif:
    return System.Drawing.Imaging.ImageFormat.Gif;
   case LanvoDex.General.Paper.Word.Base.ImageTypeCore.Jpeg:
    return System.Drawing.Imaging.ImageFormat.Jpeg;
   case LanvoDex.General.Paper.Word.Base.ImageTypeCore.Png:
    return System.Drawing.Imaging.ImageFormat.Png;
   case LanvoDex.General.Paper.Word.Base.ImageTypeCore.Tiff:
    return System.Drawing.Imaging.ImageFormat.Tiff;
   case LanvoDex.General.Paper.Word.Base.ImageTypeCore.Wmf:
    return System.Drawing.Imaging.ImageFormat.Wmf;
   case LanvoDex.General.Paper.Word.Base.ImageTypeCore.Pict:
    return System.Drawing.Imaging.ImageFormat.Png;
   default:
    return System.Drawing.Imaging.ImageFormat.Png;
   }
  }

  /// <summary>
  /// Same mapping for the other format enum; MacPICT and unlisted values fall back to Png.
  /// </summary>
  private static System.Drawing.Imaging.ImageFormat ToImageFormat(LanvoDex.General.Paper.Base.FileFormat fileFormat)
  {
   switch(fileFormat)
   {
   case LanvoDex.General.Paper.Base.FileFormat.Bmp:
    return System.Drawing.Imaging.ImageFormat.Bmp;
   case LanvoDex.General.Paper.Base.FileFormat.Emf:
    return System.Drawing.Imaging.ImageFormat.Emf;
   case LanvoDex.General.Paper.Base.FileFormat.Gif:
    return System.Drawing.Imaging.ImageFormat.Gif;
   case LanvoDex.General.Paper.Base.FileFormat.Jpeg:
    return System.Drawing.Imaging.ImageFormat.Jpeg;
   case LanvoDex.General.Paper.Base.FileFormat.Png:
    return System.Drawing.Imaging.ImageFormat.Png;
   case LanvoDex.General.Paper.Base.FileFormat.Tiff:
    return System.Drawing.Imaging.ImageFormat.Tiff;
   case LanvoDex.General.Paper.Base.FileFormat.Wmf:
    return System.Drawing.Imaging.ImageFormat.Wmf;
   case LanvoDex.General.Paper.Base.FileFormat.MacPICT:
    return System.Drawing.Imaging.ImageFormat.Png;
   default:
    return System.Drawing.Imaging.ImageFormat.Png;
   }
  }

  private static PdfRectangle NormalizeImage(PdfRectangle source)
  {
   // Each negative dimension chooses a flip. For a size of (-50, 20), only the width is negative,
   // so the image is flipped on X and the result has a size of (50, 20).
   bool flag=source.Size().Width<0f;
   bool flag2=source.Size().Height<0f;
   System.Drawing.RotateFlipType rotateFlip=RotateFlipType.RotateNoneFlipNone;
   if(flag && flag2)
   {
    rotateFlip=System.Drawing.RotateFlipType.Rotate180FlipNone;
   }else if(flag)
   {
    rotateFlip=System.Drawing.RotateFlipType.RotateNoneFlipX;
   }else if(flag2)
   {
    rotateFlip=System.Drawing.RotateFlipType.RotateNoneFlipY;
   }else
   {
    return source;
   }
   // Decodes the stored bytes, flips them, re-encodes them in the source's mapped format and
   // returns a new rectangle at the same location with absolute sizes.
   using(System.Drawing.Image image=System.Drawing.Image.FromStream(new System.IO.MemoryStream(source.Data())))
   {
    image.RotateFlip(rotateFlip);
    using(System.IO.MemoryStream memoryStream=new System.IO.MemoryStream())
    {
     image.Save(memoryStream,PageLayout.ToImageFormat(source.Format()));
     return new PdfRectangle(source.Location(),new System.Drawing.SizeF(Math.Abs(source.Size().Width),Math.Abs(source.Size().Height)),memoryStream.ToArray());
    }
   }
  }

  /// <summary>
  /// Flattens the other layout one level: each of its items contributes its first FlatCount
  /// elements, in order.
  /// </summary>
  internal void AppendChildren(PageLayout other)
  {
   for(int i=0;i<other.Count();i++)
   {
    for(int j=0;j<other.ItemAt(i).FlatCount();j++)
    {
     this.Add(other.ItemAt(i).ElementAt(j));
    }
   }
  }

  /// <summary>
  /// Only zero width is rejected; negative widths pass.
  /// </summary>
  private bool HasWidth(ContentElement2 content)
  {
   return content.Size().Width!=0f;
  }

  /// <summary>
  /// The stack holds the page root shape at the bottom with open groups above it. A count of one
  /// therefore means the call is at top level, directly under the root.
  /// </summary>
  internal class ContentVisitor : PageVisitor
  {
    private PageLayout page;
    private ElementCollection context;
    private System.Collections.Stack stateStack;

  /// <param name="contentPage">
  /// The page that is being entered.
  /// </param>
    public override void BeginPage(ContentPage contentPage)
    {
     // The root starts with an identity transform. BeginPage must run before any group or text
     // callback, because those callbacks peek at this root.
     DrawingShape shape=new DrawingShape();
     shape.SetTransform(new ShapeTransform(1f,0f,0f,1f,0f,0f));
     stateStack.Push(shape);
     return;
    }

  /// <param name="contentPage">
  /// The page that is being left.
  /// </param>
    public override void EndPage(ContentPage contentPage)
    {
     // Popping the root hands the shape, now holding every top-level group and text fragment, to
     // the collected context.
     context.Styles(stateStack.Pop() as DrawingShape);
     return;
    }

  /// <param name="shape">
  /// The form element that is being entered.
  /// </param>
    public override void BeginGroup(DrawingShape shape)
    {
     // Only top-level groups are attached to the root; nested groups are pushed but not linked to
     // their parent here.
     if(stateStack.Count==1)
     {
      ((DrawingShape)stateStack.Peek()).AddChild(shape);
     }
     stateStack.Push(shape);
    }

  /// <param name="shape">
  /// The form element that is being left.
  /// </param>
    public override void EndGroup(DrawingShape shape)
    {
     stateStack.Pop();
    }

  /// <param name="image">
  /// The image that is being painted.
  /// </param>
    public override void DrawImage(PdfRectangle image)
    {
     // Images and text share one counter, so their numbers show the order in which they were
     // painted.
     Page.Add(new ImageElement(image,++drawOrder));
    }

  /// <param name="text">
  /// The text that is being drawn.
  /// </param>
    public override void DrawText(TextFragment text)
    {
     // As with groups, only text drawn outside any group becomes a child of the root, while every
     // text fragment gets recorded in the context.
     if(stateStack.Count==1)
     {
      ((DrawingShape)stateStack.Peek()).AddChild(text);
     }
     Context.AddProperty(text,++drawOrder);
    }

    public PageLayout Page
    {
     get
     {
      return page;
     }
    }

    public ElementCollection Context
    {
     get
     {
      return context;
     }
    }

    public ContentVisitor()
    {
     page=new PageLayout();
     context=new ElementCollection();
     stateStack=new System.Collections.Stack();
    }
   }
}
