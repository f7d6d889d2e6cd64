/*
 * Declares the abstract drawing operations a concrete renderer must supply: stroking and filling
 * rectangles and paths against a GraphicsState, building path geometry, and keeping a current
 * brush and line width. Nothing is implemented here, so all behaviour comes from subclasses.
 */
using System.Windows.Controls;
using System.Windows;
using System.Windows.Media;
   
    abstract class GraphicsRenderer
    { 
   public    abstract void DrawRectangle
    (GraphicsState state,float x,float y,float width,float height);
     
    public    abstract void DrawPath
    (GraphicsState state,PathSegment segment);
    public    abstract void FillRectangle
    (GraphicsState state,float x,float y,float width,float height);
    
    public    abstract void AppendSegment
    (PathShape shape,PathSegment segment);
    public    abstract void AppendRectangle
    (PathShape shape,float x,float y,float width,float height);
    /// <summary>
    /// LineTo, MoveTo and ClosePath take no shape argument, so any current path they act on is held
    /// by the subclass.
    /// </summary>
    public    abstract void LineTo
    (float x,float y);
    public    abstract void ClosePath
    ();
   
    public    abstract void SetBrush
    (RenderBrush brush);
    public    abstract void SetLineWidth
    (float width);
    public    abstract RenderBrush GetBrush
    ();
    public    abstract void MoveTo
    (float x,float y);
   
    public    abstract void Translate
    (float x,float y);
    }
