using System;
using System.Collections;
using System.Drawing;
using System.IO;
using LanvoDex.Actions;
using LanvoDex.General.Render.ViewLayer;
using LanvoDex.General.Render.ViewLayer.Entities;

internal class ElementViewLayer : ViewLayerBase, IDisposable
{
private Stack resources;
private Stack pageContext;
private Stack resourcesStack;
private PSOperation psOperation;
private PathElement pendingFill;

/// <summary>
/// When set, the pen of the next stroke is attached to the last filled path.
/// </summary>
internal bool strokeAfterFill;

/// <summary>
/// Gets or sets whether shadings are drawn.
/// </summary>
public bool ShowAsSelected
{
get;
set;
}

/// <summary>
/// Gets or sets whether text outlines are built from the glyph metrics.
/// </summary>
public bool ShowAsMarked
{
get;
set;
}

/// <summary>
/// Initializes a new instance of the <see cref="ElementViewLayer"/> class.
/// </summary>
/// <param name="operation">The operation.</param>
public ElementViewLayer(RenderOperation operation) : this(operation,
MatrixFactory.GetDeviceMatrix(LayerType.GDIPlus))
{
pageContext.Push(new ElementGroup());
}

/// <summary>
/// Initializes a new instance of the <see cref="ElementViewLayer"/> class.
/// </summary>
/// <param name="operation">The operation.</param>
/// <param name="deviceMatrix">The device matrix.</param>
public ElementViewLayer(RenderOperation operation, IMatrix deviceMatrix)
: base( LayerType.PS, operation, deviceMatrix)
{
resources = new Stack();
pageContext = new Stack();
resourcesStack = new Stack();

psOperation = (PSOperation)operation;
pageContext.Push(new ElementGroup());
PSClipView clipView = new PSClipView((float)Width,
(float)Height);
clipView.Add(Context);
psOperation.LayerRoot.Add(clipView);

State.SetInnerStrokeColor(new DeviceRgb(0, 0, 0));
State.SetInnerFillColor(new DeviceRgb(0, 0, 0));
}

/// <summary>
/// Saves the state of the graphics context.
/// </summary>
/// <param name="state">The state.</param>
public override void Save( IState state)
{
pageContext.Push(new ElementGroup());
BeginState();

}

/// <summary>
/// Restores the state of the graphics context.
/// </summary>
/// <param name="state"></param>
public override void Restore(IState state )
{
EndState();
ElementGroup context = pageContext.Pop() as ElementGroup;
Context.Add( context);
}

/// <summary>
/// Pushes the state of the graphics context
/// </summary>
/// <param name="state"></param>
public override void PushState(IState state)
{
pageContext.Push(new ElementGroup());
BeginState();
}

/// <summary>
/// Pops the state of the graphics context
/// </summary>
/// <param name="state"></param>
public override void PopState(IState state )
{
pageContext.Pop();
State.Apply(state);
EndState();
}

public override void Transform(float a, float b, float c, float d, float e, float f)
{
var oldMatrix = State.GetCTM();
var origMatrix = new System.Drawing.Drawing2D.Matrix(oldMatrix.ElementA, oldMatrix.ElementB, oldMatrix.ElementC, oldMatrix.ElementD, oldMatrix.ElementE, oldMatrix.ElementF);
System.Drawing.Drawing2D.Matrix modification = new System.Drawing.Drawing2D.Matrix(a, b, c, d, e, f);
origMatrix.Multiply(modification);
float[] origElements = origMatrix.Elements;
State.GetCTM().SetElements(origElements[0], origElements[1], origElements[2], origElements[3], origElements[4], origElements[5]);
}

/// <summary>
/// Gets the render operation
/// </summary>
public override RenderOperation Operation
{
get
{
ReportUnsupported(PdfNamedAction.DecodeString("", 8));
return psOperation;
}
}

/// <summary>
/// Gets a value indicating whether stream is active
/// </summary>
public override bool IsActive
{
get { return true; }
}

/// <summary>
/// Gets current context
/// </summary>
public ElementGroup Context
{
get
{
ElementGroup current;
if (resourcesStack.Count > 0)
{
current = resourcesStack.Peek() as ElementGroup;
}
else
{
current = pageContext.Peek() as ElementGroup;
}
return current;
}
}

/// <summary>
/// Draw an image on a graphics context
/// </summary>
/// <param name="stream"></param>
/// <param name="xObject"></param>
public override void Draw(Stream stream, IXObject xObject)
{
ReportUnsupported(PdfNamedAction.DecodeString("", 10));
}

/// <summary>
/// Converts a line cap to its GDI+ form.
/// </summary>
/// <param name="lineCap"></param>
/// <returns></returns>
internal static System.Drawing.Drawing2D.LineCap GetLineCap(LineCap lineCap)
{
switch (lineCap)
{
case LineCap.RoundCap:
return System.Drawing.Drawing2D.LineCap.Round;
case LineCap.ButtCap:
return System.Drawing.Drawing2D.LineCap.Flat;
case LineCap.SquareCap:
return System.Drawing.Drawing2D.LineCap.Square;
default:
return System.Drawing.Drawing2D.LineCap.Square;
}
}

/// <summary>
/// Converts a line cap to a GDI+ dash cap.
/// </summary>
/// <param name="lineCap"></param>
/// <returns></returns>
internal static System.Drawing.Drawing2D.DashCap GetDashCap(LineCap lineCap)
{
switch (lineCap)
{
case LineCap.RoundCap:
return System.Drawing.Drawing2D.DashCap.Round;
case LineCap.ButtCap:
return System.Drawing.Drawing2D.DashCap.Flat;
case LineCap.SquareCap:
return System.Drawing.Drawing2D.DashCap.Flat;
default:
return System.Drawing.Drawing2D.DashCap.Flat;
}
}

/// <summary>
/// Converts a line join to its GDI+ form.
/// </summary>
/// <param name="lineJoin"></param>
/// <returns></returns>
internal static System.Drawing.Drawing2D.LineJoin GetLineJoin(LineJoin lineJoin)
{
switch (lineJoin)
{
case LineJoin.MitterJoin:
return System.Drawing.Drawing2D.LineJoin.Miter;
case LineJoin.RoundJoin:
return System.Drawing.Drawing2D.LineJoin.Round;
case LineJoin.BevelJoin:
return System.Drawing.Drawing2D.LineJoin.Bevel;
default:
return System.Drawing.Drawing2D.LineJoin.Miter;
}
}

/// <summary>
/// Performs Stroke of the Path or Curve.
/// </summary>
/// <param name="pen"></param>
/// <param name="path"></param>
protected override void Stroke(IPen pen, IPath path)
{
if (strokeAfterFill && pendingFill != null)
{
pendingFill.SetPen(pen.GetPenData() as PenData);
if (pendingFill.GetPen() != null)
{
pendingFill.GetPen().SetWidth((float)base.ScaleLength((double)State.GetInnerLineWidth()));
}
pendingFill = null;
return;
}

pen.Width = (float)base.ScaleLength((double)State.GetInnerLineWidth());
if (pen.Width == 0)
{
pen.Width = 1;
}

PenData penData = pen.GetPenData() as PenData;
System.Drawing.Drawing2D.LineCap lineCap = GetLineCap(State.GetInnerLineCap());
if (State.GetInnerLineDashPattern() != null)
{
int dashCount = State.GetInnerLineDashPattern().Length;
if (dashCount > 1 && Math.Abs(State.GetInnerLineDashPattern()[1]) > 0.01f)
{
penData.SetDashOffset(1f);
float [] lineDash = new float[dashCount];
Array.Copy(State.GetInnerLineDashPattern(), 0, lineDash, 0, dashCount);
for (int i = 0; i < lineDash.Length; ++i)
{
lineDash[i] = ((float)base.ScaleLength((double)lineDash[i]))/ pen.Width;
}
if (lineCap != System.Drawing.Drawing2D.LineCap.Flat)
{
lineDash[0] = lineDash[0] + 1f;
if (lineDash.Length > 1)
{
lineDash[1] = lineDash[1] - 1f;
}
}
for (int i = 0; i < lineDash.Length; ++i)
{
if (lineDash[i] < 1f)
{
lineDash[i] = 1f;
}
}
penData.SetDashPattern(lineDash);
penData.SetDashCap(GetDashCap(State.GetInnerLineCap()));
}
}

penData.SetStartCap(lineCap);
penData.SetLineJoin(GetLineJoin(State.GetInnerLineJoin()));
penData.SetMiterLimit(State.GetInnerMiterLimit());
penData.SetEndCap(lineCap);

PathElement element = path.Element as PathElement;
element.SetPen(pen.GetPenData() as PenData);
float alphaStroking = State.GetInnerAlphaStroking();
ApplyInheritedStrokeOpacity(ref alphaStroking);
if (alphaStroking != 1f)
{
ITranslucentBrush translucent = element.GetPen().GetBrush() as ITranslucentBrush;
if (translucent != null)
{
translucent.SetOpacity(alphaStroking);
}
else
{
SolidBrushData solid = element.GetPen().GetBrush() as SolidBrushData;
if (solid != null)
{
ArgbColor color = solid.GetColor();
solid.SetColor(ArgbColor.FromArgb((int)(alphaStroking * 255f), color.GetRed(), color.GetGreen(), color.GetBlue()));
}
}
}

Context.Add(element);
}

/// <summary>
/// Starts a clipped group with the specified path.
/// </summary>
/// <param name="path"></param>
public void BeginClip(IPath path)
{
BeginState();
State.SetClipPath(path);
}

/// <summary>
/// Ends the clipped group.
/// </summary>
public void EndClip()
{
EndState();
}

/// <summary>
/// Saves the graphics state together with the current group stack.
/// </summary>
public override void PushClipState()
{
base.PushGraphicsState();
resources.Push(resourcesStack);
resourcesStack = resourcesStack.Clone() as Stack;
}

private void BeginState()
{
resources.Push(resourcesStack);
resourcesStack = new Stack();
}

private void EndState()
{
if (resources.Count > 0)
{
resourcesStack = resources.Pop() as Stack;
}
}

/// <summary>
/// Restores the graphics state together with the group stack.
/// </summary>
public override void PopClipState()
{
base.PopGraphicsState();
if (State != null)
{
EndState();
}
}

/// <summary>
/// Performs Fill of the Path or Curve.
/// </summary>
/// <param name="fill"></param>
/// <param name="path"></param>
protected override void Fill(IFill fill, IPath path)
{
float alphaNonStroking = State.GetInnerAlphaNonStroking();
ApplyInheritedFillOpacity(ref alphaNonStroking);
PathElement element = path.Element as PathElement;
element.SetBrush(fill.GetBrush() as BrushData);
ITranslucentBrush translucent = element.GetBrush() as ITranslucentBrush;
if (translucent != null)
{
translucent.SetOpacity(alphaNonStroking);
}
else
{
SolidBrushData solid = element.GetBrush() as SolidBrushData;
if (solid != null && alphaNonStroking != 1f)
{
ArgbColor color = solid.GetColor();
solid.SetColor(ArgbColor.FromArgb((int)(alphaNonStroking * 255f), color.GetRed(), color.GetGreen(), color.GetBlue()));
}
}

if (strokeAfterFill)
{
pendingFill = element;
}
Context.Add(element);
}

private void ApplyInheritedFillOpacity(ref float a)
{
IStateNode node = ((IStateOwner)State).GetNode();
while (node.HasParent())
{
node = node.GetParent();
a = Math.Min(a, ((GraphicsState)node).GetInnerAlphaNonStroking());
}
}

private void ApplyInheritedStrokeOpacity(ref float a)
{
IStateNode node = ((IStateOwner)State).GetNode();
while (node.HasParent())
{
node = node.GetParent();
a = Math.Min(a, ((GraphicsState)node).GetInnerAlphaStroking());
}
}

/// <summary>
/// Shows the specified text run.
/// </summary>
/// <param name="text"></param>
/// <param name="path"></param>
protected override void ShowText(ITextRun text, out IPath path)
{
GlyphRun run = text as GlyphRun;
run.GetOutline();
AddTextOutline(text, out path);
}

/// <summary>
/// Translates the TextPosition
/// </summary>
/// <param name="x"></param>
/// <param name="y"></param>
public override void Translate(float x, float y)
{
ReportUnsupported(string.Format(PdfNamedAction.DecodeString("", 10), x, y));
}

/// <summary>
/// Draws the image
/// </summary>
/// <param name="image"></param>
public override void DrawImage(IImage image)
{
ImageElement mask = new ImageElement(new PointF(0, 0), new SizeF((float)image.GetWidth(), (float)image.GetHeight()), ((ImageElement)image.GetImage()).GetBitmap());
ElementGroup context = new ElementGroup();
context.Transform((MatrixTransform)State.GetCTM().Clone());
context.Add(mask);
Context.Add(context);
}

/// <summary>
/// Draws the specified shading
/// </summary>
/// <param name="shading"></param>
public override void Shade(IShading shading)
{
if (!ShowAsSelected)
{
return;
}

float opacity = State.GetInnerAlphaNonStroking();
ApplyInheritedFillOpacity(ref opacity);
shading.Draw((IElementContainer)Context, opacity, Height);
}

/// <summary>
/// Starts a group clipped by the specified path
/// </summary>
/// <param name="path"></param>
/// <param name="fillMode"></param>
protected override void Clip(IPath path, FillMode fillMode)
{
if (path == null)
{
return;
}

ElementGroup group = new ElementGroup();
Context.Add(group);
resourcesStack.Push(group);
path = path.Clone();
path.Transform(State.GetCTM());
path.Transform(MatrixFactory.Create(1f, 0f, 0f, -1f, 0f, (float)Height, YResolution));
PathElement element = path.Element as PathElement;
group.SetClip(element.GetGeometry());

switch (fillMode)
{
case FillMode.Alternate:
group.GetClip().SetFillMode(System.Drawing.Drawing2D.FillMode.Alternate);
break;
case FillMode.Winding:
group.GetClip().SetFillMode(System.Drawing.Drawing2D.FillMode.Winding);
break;
default:
throw new ArgumentOutOfRangeException("fillMode");
}
}

private void AddTextOutline(ITextRun text, out IPath path)
{
path = null;
GlyphRun run = text as GlyphRun;
GlyphPathElement element = run.GetOutline() as GlyphPathElement;
if (element == null)
{
return;
}

if (ShowAsMarked)
{
TextOutline.Builder builder = new TextOutline.Builder();
double offset = 0d;
GlyphInfo previous = null;
foreach (GlyphInfo glyph in text.GetLine().GetGlyphs())
{
if (offset > 0d)
{
if (previous.GetCharCode() != 32)
{
offset += previous.GetCharSpacing();
}
else
{
offset += previous.GetWordSpacing() + previous.GetCharSpacing();
}
builder.AddSegment((TextOutline.Segment)null, (float)offset, (float)previous.GetMetrics().Ascent, -(float)previous.GetMetrics().Descent);
offset = 0d;
}
offset += glyph.GetMetrics().Advance;
previous = glyph;
}

if (previous != null)
{
if (previous.GetCharCode() != 32)
{
offset += previous.GetCharSpacing();
}
else
{
offset += previous.GetWordSpacing();
}
builder.AddSegment((TextOutline.Segment)null, (float)offset, (float)previous.GetMetrics().Ascent, -(float)previous.GetMetrics().Descent);
}

element.SetOutline(builder.Build());
}

Context.Add(element);
}

internal void AddGroup(ElementGroup context)
{
context.Transform((MatrixTransform)State.GetCTM().Clone());
Context.Add(context);
}

internal void AddImage(ImageElement image)
{
ElementGroup context = new ElementGroup();
context.Transform((MatrixTransform)State.GetCTM().Clone());
context.Add(image);
Context.Add(context);
}

internal void AddGlyphs(GlyphPathElement glyphs)
{
ElementGroup context = new ElementGroup();
context.Transform((MatrixTransform)State.GetCTM().Clone());
context.SetClip((PathElement)State.GetClipPath().Element);
context.Add(glyphs);
Context.Add(context);
}

internal void AddStroke(PenData pen, PathElement element)
{
element.SetPen(pen);
Context.Add(element);
}

/// <summary>
/// Releases the layer.
/// </summary>
public override void Dispose()
{
ReportUnsupported(PdfNamedAction.DecodeString("", 0));
}

void System.IDisposable.Dispose()
{
Dispose();
}

private static void ReportUnsupported(string message)
{
}
}
