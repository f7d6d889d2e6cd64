/*
 * Turns text nodes into positioned text elements on a chart series. Both render methods build a
 * TextState2 by layering the parent's state and then the node's own, move the shared
 * currentX/currentY pen by alignment and position attributes, and hand the node to LayoutTextRuns
 * when it names a layout cached in entriesByKey. Otherwise they create one TextElement5, flip it
 * into the page's coordinate system, append any node transform, pass it to the series and advance
 * currentX by the measured width. Any exception is swallowed, so a failing node draws nothing.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;
using LanvoDex.Actions;


internal partial class PathDataParser{
/// <summary>
/// The pen position is read from currentX and currentY and is advanced after each plain element, so
/// successive calls lay text out in order.
/// </summary>
internal void RenderTextField(SvgNode node,ChartSeriesElement series,System.Drawing.SizeF size){

try
{
// Parent state comes first so that values set on the node itself override it.
TextState2 state=this.BuildTextState(node.ParentNode,null,size);

state=this.BuildTextState(node,state,size);

this.AdjustHorizontalOffset(node,state);


// Font names listed in NameRegistry.DefaultKeys are drawn through a glyph-table layout, which is
// built once per font name and then reused from entriesByKey.
if(node.Attributes.ContainsKey(PdfNamedAction.b("",6))&&NameRegistry.DefaultKeys.Contains(state.FontName))
{
if(!entriesByKey.ContainsKey(state.FontName))
{
TextLayout layout=new TextLayout();

SimpleDerivedComponent component=new SimpleDerivedComponent();

System.Collections.Hashtable glyphs=new System.Collections.Hashtable();

if(state.FontName==PdfNamedAction.b("",6))
{
glyphs=component.vuz();
}
else if(state.FontName==PdfNamedAction.b("",6))
{
glyphs=component.vva();
}
else if(state.FontName==PdfNamedAction.b("",6))
{
glyphs=component.vvb();
}
else
{
// A listed font name that matches none of the three glyph tables ends the call without drawing
// anything or caching a layout.
return;
}
layout.Title=state.FontName;
layout.Description=component.Scale.ToString();

foreach(System.Collections.DictionaryEntry de in glyphs)
{
// Only the first glyph for a key is kept; later duplicates are skipped so that Add cannot throw.
if(!layout.Attributes.ContainsKey(de.Key.ToString()))
{
layout.Attributes.Add(de.Key.ToString(),((GlyphRun)de.Value).Name);}
}
entriesByKey.Add(state.FontName,layout);
}
LayoutTextRuns(node,series,size,state.FontName,state,currentX,currentY);
return;
}

// The attribute value is split into names, and the first cached layout key that appears among them
// takes over the layout.
foreach(System.Collections.DictionaryEntry entry in entriesByKey)
{
string key=entry.Key.ToString();
if(node.Attributes.ContainsKey(PdfNamedAction.b("",6)))
{
System.Collections.ArrayList names=new System.Collections.ArrayList(node.Attributes[PdfNamedAction.b("",6)].ToString().Split(new string[]{PdfNamedAction.b("",6)},System.StringSplitOptions.RemoveEmptyEntries));
if(names.Contains(key))
{
LayoutTextRuns(node,series,size,key,state,currentX,currentY);
return;
}
}
}

{
string text=node.Name.Trim();

float x=currentX;
float y=currentY;
if(node.ParentNode.Attributes.ContainsKey(PdfNamedAction.b("",6)))
{
// The node's own value is applied after the parent's, so it wins when both are present.
state.StrokeColor=ParseColor(node.ParentNode.Attributes[PdfNamedAction.b("",6)].ToString());}
if(node.Attributes.ContainsKey(PdfNamedAction.b("",6)))
{
state.StrokeColor=ParseColor(node.Attributes[PdfNamedAction.b("",6)].ToString());}
if(node.ParentNode.Attributes.ContainsKey(PdfNamedAction.b("",6)))
{
if(node.ParentNode.Attributes[PdfNamedAction.b("",6)].ToString().Equals(PdfNamedAction.b("",6)))
{
text=text.ToUpper();
// The size is divided by 1.3 for the upper-cased text, so 13 becomes 10.
state.FontSize=System.Math.Abs(state.FontSize/1.3f);}
}
if(node.ParentNode.Attributes.ContainsKey(PdfNamedAction.b("",6)))
{
float available=ParseLength(node.ParentNode.Attributes[PdfNamedAction.b("",6)].ToString(),PdfNamedAction.b("",6),node);

float measured=MeasureTextWidth(text,state);

if(available>measured)
{
// Spare width is spread over the gaps between characters: available 100 and measured 80 on a
// five-character string give 20/4 = 5 per gap.
state.CharSpacing=(available-measured)/(text.Length-1);
}
}

// Font names in defaultValues are written by WriteEntryRows instead of as a single element, and
// the pen is not advanced here.
foreach(string name in defaultValues)
{
if(state.FontName==name)
{
WriteEntryRows(node,series,text,x,y,state,size);
return;
}
}

TextElement5 element=CreateTextElement(state,text,x,y);

// The matrix maps y to Height − y, so with a height of 800 a baseline at 100 lands at 700.
element.Transform(new TransformMatrix(1f,0f,0f,-1f,0f,size.Height));

if(node.Attributes.ContainsKey(PdfNamedAction.b("",6)))
{
// The node's transform is appended after the flip.
element.Effect().ahbe(TransformHelper.FromSystemMatrix(BuildTransformMatrix(node.Attributes[PdfNamedAction.b("",6)].ToString(),size)),System.Drawing.Drawing2D.MatrixOrder.Append);
}
series.hvi(element);
currentX+=MeasureTextWidth(text,state);
}
}

catch(Exception){}}
/// <summary>
/// The font comes from embedded bytes in attributeTable when the font name has an entry there, and
/// from FontResolver otherwise; the stroke colour is used for both colour arguments.
/// </summary>
private TextElement5 CreateTextElement(TextState2 state,string text,float x,float y)
{
TextElement5 element;


System.Drawing.FontStyle style=System.Drawing.FontStyle.Regular;

if(state.IsUnderlined)
style|=System.Drawing.FontStyle.Italic;
if(state.IsStrikethrough)
style|=System.Drawing.FontStyle.Bold;



FontMetrics font;


if(!attributeTable.ContainsKey(state.FontName))
{
font=CreateFont(state,style);

}
else
{
StreamContentSource source=new StreamContentSource((byte[])attributeTable[state.FontName]);
TrueTypeFontReader reader=new TrueTypeFontReader();
font=new FontMetrics(state.FontSize,style,reader.Load(source,state.FontName));
}

System.Drawing.SizeF textSize=font.MeasureSize(text);

element=new TextElement5(font,ArgbColor.FromColor(state.StrokeColor),ArgbColor.FromColor(state.StrokeColor),new System.Drawing.PointF(x,y),text,textSize,0f);

// When CharSpacing is set, each character's advance is reduced by (width − CharSpacing)/(length −
// 1): a width of 120, CharSpacing 100 and five characters take 5 off each advance.
if(!state.CharSpacing.Equals(0f)&&text.Length>1)
{
float width=font.MeasureSize(text).Width;
// If CharSpacing equals the measured width, the element keeps its default advances.
if(state.CharSpacing.Equals(width))
return element;
float adjust=(width-state.CharSpacing)/(text.Length-1);
ElementContainer2.TextRunBuilder builder=new ElementContainer2.TextRunBuilder();

for(int t = 0; t < text.Length; ++t) {

char c = text[t];

float advance=font.Typeface().uir((int)c,font.Size());
builder.hyh(null,advance-adjust,0f,0f);
}

element.Container(builder.hyj());
return element;
}

// Word spacing is only reached when CharSpacing is zero, and it adds the same amount to every
// character's advance, not only to spaces.
if(!state.WordSpacing.Equals(0f)&&text.Length>1)
{
ElementContainer2.TextRunBuilder builder=new ElementContainer2.TextRunBuilder();

for(int t = 0; t < text.Length; ++t) {

char c = text[t];

float advance=font.Typeface().uir((int)c,font.Size());
builder.hyh(null,advance+state.WordSpacing,0f,0f);

}

element.Container(builder.hyj());
}
return element;
}


private static FontMetrics CreateFont(TextState2 state,System.Drawing.FontStyle style)
{

return FontResolver.GetInstance().__n5feceb66ffc86f38d952786c(state.FontName,state.FontSize,style);}


/// <summary>
/// Unlike RenderTextField, this sets the pen from the parent's position attributes and takes
/// CharSpacing as a parsed length, with no colour override and no defaultValues branch.
/// </summary>
internal void RenderFormField(SvgNode node,ChartSeriesElement series,System.Drawing.SizeF size)
{

try
{
TextState2 state=this.BuildTextState(node.ParentNode,null,size);

state=this.BuildTextState(node,state,size);


string text=node.Name.Trim();

if(node.ParentNode.Attributes.ContainsKey(PdfNamedAction.b("",16)))
{
// Each axis is first set absolutely and then offset by a second attribute, so the order of these
// four steps matters.
currentX=ParseLength(node.ParentNode.Attributes[PdfNamedAction.b("",16)].ToString(),PdfNamedAction.b("",16),node);
}
if(node.ParentNode.Attributes.ContainsKey(PdfNamedAction.b("",16)))
{
currentX+=ParseLength(node.ParentNode.Attributes[PdfNamedAction.b("",16)].ToString(),PdfNamedAction.b("",16),node);
}
if(node.ParentNode.Attributes.ContainsKey(PdfNamedAction.b("",16)))
{
currentY=ParseLength(node.ParentNode.Attributes[PdfNamedAction.b("",16)].ToString(),PdfNamedAction.b("",16),node);
}
if(node.ParentNode.Attributes.ContainsKey(PdfNamedAction.b("",16)))
{
currentY+=ParseLength(node.ParentNode.Attributes[PdfNamedAction.b("",16)].ToString(),PdfNamedAction.b("",16),node);
}

AdjustHorizontalOffset(node,state);
float x=currentX;
float y=currentY;

foreach(System.Collections.DictionaryEntry entry in entriesByKey)
{
string key=entry.Key.ToString();
if(node.Attributes.ContainsKey(PdfNamedAction.b("",16)))
{
System.Collections.ArrayList names=new System.Collections.ArrayList(node.Attributes[PdfNamedAction.b("",16)].ToString().Split(new string[]{PdfNamedAction.b("",16)},System.StringSplitOptions.RemoveEmptyEntries));
if(names.Contains(key))
{
LayoutTextRuns(node,series,size,key,state,currentX,currentY);
return;
}
}
}

if(node.ParentNode.Attributes.ContainsKey(PdfNamedAction.b("",16)))
{
if(node.ParentNode.Attributes[PdfNamedAction.b("",16)].ToString().Equals(PdfNamedAction.b("",16)))
{
text=text.ToUpper();
state.FontSize=System.Math.Abs(state.FontSize/1.3f);}
}
if(node.ParentNode.Attributes.ContainsKey(PdfNamedAction.b("",16)))
{
state.CharSpacing=ParseLength(node.ParentNode.Attributes[PdfNamedAction.b("",16)].ToString(),PdfNamedAction.b("",16),node);
}
TextElement5 element=CreateTextElement(state,text,x,y);

element.Transform(new TransformMatrix(1f,0f,0f,-1f,0f,size.Height));

if(node.Attributes.ContainsKey(PdfNamedAction.b("",16)))
{
element.Effect().ahbe(TransformHelper.FromSystemMatrix(BuildTransformMatrix(node.Attributes[PdfNamedAction.b("",16)].ToString(),size)),System.Drawing.Drawing2D.MatrixOrder.Append);
}
series.hvi(element);
currentX+=MeasureTextWidth(text,state);
}
catch(Exception){}}
/// <summary>
/// Depending on the parent's alignment value, the pen moves left by half the text width or by the
/// full width: a 60-unit string shifts by 30 or 60.
/// </summary>
private void AdjustHorizontalOffset(SvgNode node,TextState2 state)
{
if(node.ParentNode.Attributes.ContainsKey(PdfNamedAction.b("",2)))
{
if(node.ParentNode.Attributes[PdfNamedAction.b("",2)].ToString()==PdfNamedAction.b("",2))
{
float width=MeasureTextWidth(node.Name.Trim(),state);

currentX-=width/2;
}

if(node.ParentNode.Attributes[PdfNamedAction.b("",2)].ToString()==PdfNamedAction.b("",2))
{
float width=MeasureTextWidth(node.Name.Trim(),state);

currentX-=width;
}
}
}


/// <summary>
/// Widths are always measured in the regular style, so a styled element can measure differently in
/// CreateTextElement.
/// </summary>
private static float MeasureTextWidth(string text,TextState2 state)
{
try
{
FontMetrics font=CreateFont(state,System.Drawing.FontStyle.Regular);

// A null font falls back to a second font name at the same size.
if(font==null)
font=FontResolver.GetInstance().__n5feceb66ffc86f38d952786c(PdfNamedAction.b("",17),state.FontSize,System.Drawing.FontStyle.Regular);

System.Drawing.SizeF textSize=font.MeasureSize(text);

return textSize.Width;
}catch(Exception){return 0;}}


}
