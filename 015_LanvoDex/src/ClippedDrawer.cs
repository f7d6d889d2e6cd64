/*
 * Draws the source element inside a frame built from the layout. The source is pushed onto the
 * layout's metrics before drawing and popped in a finally block, so the stack stays balanced even
 * when drawing throws. A set Child supplies the fill brush.
 */
using System.Drawing;
internal partial class ClippedDrawer: ElementSink{
public BrushStyle Child{
get{
return this.child;
}
set{
this.child=value;
}
}
public override IDrawable Draw(TextBoxLayout layout){
IDrawable result;
layout.GetMetrics().Push(GetSource());
try{
Frame frame=CreateFrame(layout);
DrawingElement element=GetFactory().CreateElement((RenderContext3)frame);
if(Child!=null){
RectangleF bounds=GetSource().GetBounds();
RectangleF area=new RectangleF (0,0,bounds.Width,bounds.Height);
RectangleF shape=Child.GetShape().GetBounds();
if(!shape.IsEmpty){
// A non-empty child shape moves the brush area to the shape's offset from the source origin;
// otherwise it spans the whole source.
area=new RectangleF (shape.X-bounds.X,shape.Y-bounds.Y,shape.Width,shape.Height);
}
element.SetFill (Child.CreateBrush(layout,area,frame));
}
FinishElement(layout.GetMetrics(),element);
result=element;
}
finally{
layout.GetMetrics().Pop();
}
return result;
}
}
