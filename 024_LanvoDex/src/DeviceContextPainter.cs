/*
 * Replays metafile records onto a drawing surface: bitmap blits, text runs, fonts, texture
 * brushes, pens and a few device-context modes. Each handler copies a fixed struct out of the
 * record pointer with ReadStructure. It then finds any embedded bitmap or character data by an
 * offset stored in the record and converts coordinates through __n4fc82b26aecb47d2868c4efb or
 * ToDevicePoint. The result goes to DrawImage, okd() or the native handle from okr().aaze().
 * ApplyFontRecord stores its font in okq and DrawTextRecord uses it, so a font record must come
 * before text for that font to apply.
 */
using System.Drawing;
using System;
using System.Collections;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;
using LanvoDex.Graphics;
using LanvoDex.Native;
using System.Text;
using LanvoDex;
using LanvoDex.Actions;
internal partial class DeviceContextPainter:DataSizes
{
/// <summary>
/// The source size (amof, amog) and the destination size (amon, amoo) are separate fields, so this
/// record can stretch the image. Both rectangles pass through __n4fc82b26aecb47d2868c4efb and are
/// truncated to integers before DrawImage receives them.
/// </summary>
private void PaintBitmapRecord(System.IntPtr record)
{
BitmapRecord bitmapRecord= (BitmapRecord)ReadStructure(record,typeof(BitmapRecord));
int headerOffset=bitmapRecord.amoh;
// The stored offset is reduced by 2*ojs before it is added to the record pointer. With an offset
// of 80 and ojs of 4, the header is read 72 bytes past the pointer.
headerOffset-=2*ojs;
IntPtr headerPointer=new IntPtr(record.ToInt64()+headerOffset);
BitmapHeader header= (BitmapHeader)
ReadStructure(headerPointer,typeof(BitmapHeader)); 
int infoSize=bitmapRecord.amoj;
uint bitsSize=bitmapRecord.amok;
Rectangle source=new Rectangle(bitmapRecord.amod, bitmapRecord.amoe,
bitmapRecord.amof, bitmapRecord.amog);
Rectangle destination=new Rectangle(bitmapRecord.amob, bitmapRecord.amoc,
bitmapRecord.amon, bitmapRecord.amoo);
// Truncate drops fractions toward zero, so a converted x of 10.7 becomes 10.
destination=Rectangle.Truncate(__n4fc82b26aecb47d2868c4efb(destination));source=Rectangle.Truncate(__n4fc82b26aecb47d2868c4efb(source));
DrawImage(infoSize,bitsSize, record, headerPointer,
destination,source, 
(RASTER_CODE)bitmapRecord.amom, 
bitmapRecord.amol); 
}
/// <summary>
/// Source and destination share one size (amos, amot) and differ only in position, so this record
/// copies without scaling.
/// </summary>
private void PaintClippedImage(System.IntPtr record)
{
ClippedImageRecord imageRecord= (ClippedImageRecord)ReadStructure(record,
typeof(ClippedImageRecord));
int headerOffset=imageRecord.ampa;
headerOffset-=2*ojs;
IntPtr headerPointer=new IntPtr(record.ToInt64()+headerOffset);
BitmapHeader header= (BitmapHeader)
ReadStructure(headerPointer,typeof(BitmapHeader)); 
int infoSize=imageRecord.ampc;
uint bitsSize=imageRecord.ampd;
Rectangle source=new Rectangle(imageRecord.amov, imageRecord.amow,imageRecord.amos,
imageRecord.amot);
Rectangle destination=new Rectangle(imageRecord.amoq, imageRecord.amor,
imageRecord.amos,imageRecord.amot);
destination= Rectangle.Truncate(__n4fc82b26aecb47d2868c4efb(destination));source=Rectangle.Truncate(__n4fc82b26aecb47d2868c4efb(source));
DrawImage(infoSize,bitsSize, record, headerPointer,
destination,source,
imageRecord.amou,imageRecord.amoz); 
}
/// <summary>
/// Source size (ampt, ampu) and destination size (amph, ampi) come from separate fields, as in
/// PaintBitmapRecord.
/// </summary>
private void PaintTiledImage(System.IntPtr record)
{
TiledImageRecord imageRecord= (TiledImageRecord)ReadStructure(record,
typeof(TiledImageRecord));
int headerOffset=imageRecord.ampp;
headerOffset-=2*ojs;
IntPtr headerPointer=new IntPtr(record.ToInt64()+headerOffset);
BitmapHeader header= (BitmapHeader)
ReadStructure(headerPointer,typeof(BitmapHeader)); 
int infoSize=imageRecord.ampr;
uint bitsSize=imageRecord.amps;
Rectangle source=new Rectangle(imageRecord.ampk, imageRecord.ampl,
imageRecord.ampt,imageRecord.ampu);
Rectangle destination=new Rectangle(imageRecord.ampf, imageRecord.ampg,
imageRecord.amph,imageRecord.ampi);
destination=Rectangle.Truncate(__n4fc82b26aecb47d2868c4efb(destination));source=Rectangle.Truncate(__n4fc82b26aecb47d2868c4efb(source));
DrawImage(infoSize,bitsSize, record, headerPointer,
destination,source,imageRecord.ampj,imageRecord.ampo); 
}
/// <summary>
/// A text record may carry two embedded bitmaps. Each one is built only when both its info size and
/// its bits size are positive, so a zero in either leaves that bitmap null.
/// </summary>
private void PaintTextRecord(System.IntPtr record)
{
TextRecord textRecord= (TextRecord)ReadStructure(record,
typeof(TextRecord));
int headerOffset=textRecord.amqg;
headerOffset-=2*ojs;
IntPtr foregroundPointer=new IntPtr(record.ToInt64()+headerOffset);
int foregroundInfoSize=textRecord.amqi;
uint foregroundBitsSize=textRecord.amqj;
Bitmap foreground=null;
if(foregroundInfoSize>0&&foregroundBitsSize>0)
{foreground=__n4fc82b26aecb47d2868c4efb(foregroundInfoSize,
foregroundBitsSize, record, foregroundPointer,textRecord.amqf);
}
// The background offset is rebased the same way as the foreground offset. The background is built
// with a literal 1 where the foreground uses amqf.
headerOffset=textRecord.amqn;
headerOffset-=2*ojs;
IntPtr backgroundPointer=new IntPtr(record.ToInt64()+headerOffset);
int backgroundInfoSize=textRecord.amqp;
uint backgroundBitsSize=textRecord.amqq;
Bitmap background=null;
if(backgroundInfoSize>0&&backgroundBitsSize>0)
{background=__n4fc82b26aecb47d2868c4efb(backgroundInfoSize,
backgroundBitsSize, record, backgroundPointer,1);
}
Rectangle destination=new Rectangle(textRecord.ampw, textRecord.ampx,
textRecord.ampy,textRecord.ampz);
Rectangle source=new Rectangle(textRecord.amqb, textRecord.amqc,
textRecord.ampy,textRecord.ampz);
destination=Rectangle.Truncate(__n4fc82b26aecb47d2868c4efb(destination));source= Rectangle.Truncate(__n4fc82b26aecb47d2868c4efb(source));
// A band is registered with okt() only for a positive height.
if(destination.Height>0)
{
VerticalBand band=new VerticalBand(destination.Location.Y,destination.Height);
okt().rms(band);
}
// Nothing is drawn without a foreground bitmap. It is drawn with okr().aazi() and raster code amqa
// and then disposed.
if(foreground!=null)
{
okd().vat(foreground,
okr().aazi(),destination,source,
(uint)textRecord.amqa);
foreground.Dispose();
if(background!=null)
{background.Dispose();
}
}
}
/// <summary>
/// The weight test is strict, so 700 adds bold and 600 does not.
/// </summary>
private void ApplyFontRecord(IntPtr record)
{
FontRecord fontRecord= (FontRecord)ReadStructure(record,
typeof(FontRecord));
string faceName=StripSignature(fontRecord.amrg.amre);
float size=fontRecord.amrg.amqr;
size=__n4a44dc15364204a80fe80e90(size);
System.Drawing.FontStyle style= FontStyle.Regular;
if(fontRecord.amrg.amqw)
{
style|=FontStyle.Italic;
}
if(fontRecord.amrg.amqy)
{
style|= FontStyle.Strikeout;
}
if(fontRecord.amrg.amqx)
{
style|= FontStyle.Underline;
}
if(fontRecord.amrg.amqv> 600)
{
style|= FontStyle.Bold;
}
System.Drawing.Font font=null;
// A non-positive converted size returns early and leaves okq and the font table unchanged.
if(size<=0)
{
return;
}
else
{
try
{
font= new
System.Drawing.Font(faceName,size,style);
}
catch(System.ArgumentException exception)
{
// If the constructor's message matches the resource string, the font is retried as italic only.
// Any other ArgumentException leaves font null, so okq becomes null and DrawTextRecord falls back
// to okr().aazh().
if(exception.Message==Res.GetString("PdfFontStyleError"))
{
font=new System.Drawing.Font(faceName,
size,FontStyle.Italic);
}
}
}
// The handle is also stored at index amrf in the okr().aazd() table.
okq= font;
FontHandle2 handle= new FontHandle2(font,fontRecord.amrg);
int index=fontRecord.amrf;
okr().aazd().ahvi(handle,index);
}
/// <summary>
/// A Unicode run needs two bytes per character, so 5 characters read 10 bytes; otherwise 5 bytes
/// are read.
/// </summary>
private void DrawTextRecord(System.IntPtr record, bool isUnicode)
{
GlyphRunRecord glyphRun= (GlyphRunRecord)ReadStructure(record,
typeof(GlyphRunRecord)); 
System.Drawing.RectangleF bounds=
GeometryHelper.amjg(glyphRun.amrh);
PointF reference=DevicePoint.amiq(glyphRun.amrl.amrm);
// A negative Y with a non-negative X calls okr().aazg with the negated okr().aazw() before the
// point is converted.
if(reference.Y<0&&reference.X>=0)
{
okr().aazg(-okr().aazw());
}
PointF origin=ToDevicePoint(reference);
int charCount=glyphRun.amrl.amrn;
int offset=glyphRun.amrl.amro-2*ojs;
IntPtr textPointer=new IntPtr(record.ToInt64()+offset);
int byteCount;
if(isUnicode)
{
byteCount=charCount*2;
}
else
{
byteCount=charCount;
}
byte[] textBytes=new byte[byteCount];
Marshal.Copy(textPointer,textBytes,0,byteCount);
float[] widths=null;
// Spacing is read only when its offset amrr is positive: charCount ints, each scaled through oku
// into widths.
if(glyphRun.amrl.amrr>0)
{
offset=glyphRun.amrl.amrr-2*ojs;
IntPtr spacingPointer=new IntPtr(record.ToInt64()+offset);
int[] spacing=new int[charCount];
Marshal.Copy(spacingPointer,spacing,0,charCount);
widths=new float[spacing.Length];
for(int index=0;index <spacing.Length;index++)
{widths[index]=oku((float)spacing[index]);
}
}
string text;
if(isUnicode)
{
text=Encoding.Unicode.GetString(textBytes);
}
else
{
// Non-Unicode bytes are decoded as UTF-8.
text=Encoding.UTF8.GetString(textBytes);
}
// Empty text returns before anything is drawn.
if(text==null||text=="")
{
return;
}
System.Drawing.Font font;
if(okq!=null)
{
font=okq;
}
else
{
font=okr().aazh();
}
TextMetrics metrics=__n4a44dc15364204a80fe80e90(font);
PointF location=origin;
StringFormat format=CreateStringFormat(text,metrics,ref location);
bounds.Location=location;
ETO options=(ETO)glyphRun.amrl.amrp;
// OPAQUE or CLIPPED removes NoClip so the text is clipped. OPAQUE also fills the bounds with
// okr().aazt() first, so the text lands on top of the fill. Otherwise NoClip, NoWrap and no
// trimming let the whole string draw.
if((options&(ETO.OPAQUE|ETO.CLIPPED))!=0)
{
format.FormatFlags&=~StringFormatFlags.NoClip;
if((options & ETO.OPAQUE)!=0)
{
System.Drawing.Brush brush=new SolidBrush(okr().aazt());
try
{
okd().vat(brush,new RectangleF[]{bounds});
}
finally
{if (brush!=null)
{((IDisposable) brush).Dispose
 ();
}}
}
}
else
{
format.FormatFlags|=StringFormatFlags.NoClip;
format.FormatFlags|=StringFormatFlags.NoWrap;
format.Trimming=StringTrimming.None;
}
// With GLYPH_INDEX set, each character is remapped through ApplyFontToText.
if((options & ETO.GLYPH_INDEX)!=0&&font!=null)
{
text=ApplyFontToText(text,font);
}
if((options & ETO.RTLREADING)!=0)
{
format.FormatFlags|=StringFormatFlags.DirectionRightToLeft;
}
// Whitespace-only text draws nothing, but the format is still disposed at the end.
if(!string.IsNullOrEmpty(text.Trim()))
{
DrawTextLine(text,format,bounds,metrics,widths);
if(bounds.Height>0)
{
ViewportSpan span=new ViewportSpan(bounds.Location.Y,bounds.Height);
oks().ysq(span);
}
// When bit 1 of okr().aazq() is set, the run is also sent to native ExtTextOut. It uses the
// untransformed start point and the raw spacing pointer, and the result goes to
// __n4a44dc15364204a80fe80e90.
if(((int)okr().aazq() & 1)>0)
{
offset=glyphRun.amrl.amrr-2*ojs;
IntPtr spacingPointer=new IntPtr(record.ToInt64()+offset);
DevicePoint start= glyphRun.amrl.amrm;
bool drawn= 
GdiNative.ExtTextOut(okr().aaze(),start.amin,
start.amio,glyphRun.amrl.amrp,ref glyphRun.amrl.amrq,text,charCount,spacingPointer);
DataSizes.__n4a44dc15364204a80fe80e90(drawn);
}
}
format.Dispose();
}
/// <summary>
/// The embedded bitmap is wrapped in a TextureBrush stored at index amrs only when construction
/// returns a bitmap. A null result leaves the table unchanged.
/// </summary>
private void PaintTextureRecord(IntPtr record)
{
TextureRecord textureRecord= (TextureRecord)ReadStructure(record,
typeof(TextureRecord));
int headerOffset=textureRecord.amru;
headerOffset-=2*ojs;
IntPtr headerPointer= new IntPtr(record.ToInt64()+headerOffset);
BitmapHeader 
header= (BitmapHeader)
ReadStructure(headerPointer,typeof(BitmapHeader));
int infoSize= textureRecord.amrw;
uint bitsSize= textureRecord.amrx;
System.Drawing.Rectangle bitmapBounds= 
new Rectangle(0,0,header.amnh,Math.Abs(header.amni));
System.Drawing.Bitmap bitmap= null;
bitmap=__n4fc82b26aecb47d2868c4efb(infoSize,bitsSize,record,headerPointer,
textureRecord.amrt);
if(bitmap!=null)
{
System.Drawing.TextureBrush brush=new
TextureBrush(bitmap);
int index=textureRecord.amrs;
okr().aazd().ahvi(brush,index);
}
}
/// <summary>
/// SetStretchMode and ApplyLayoutMode read the same LayoutModeRecord field amja and pass it to
/// different GDI calls.
/// </summary>
private void SetStretchMode(System.IntPtr record)
{LayoutModeRecord modeRecord= (LayoutModeRecord)ReadStructure(record,
typeof(LayoutModeRecord));
GdiNative.SetStretchBltMode(okr().aaze(),modeRecord.amja);
}
private void ApplyLayoutMode(System.IntPtr record)
{LayoutModeRecord modeRecord= (LayoutModeRecord)ReadStructure(record,
typeof(LayoutModeRecord));
GdiNative.SetLayout(okr().aaze(),modeRecord.amja);
}
/// <summary>
/// Both points are the same, so the pen draws a zero-length line at one point. The color is decoded
/// from a Win32 COLORREF.
/// </summary>
private void DrawPenRecord(System.IntPtr record)
{
PenRecord penRecord= (PenRecord)ReadStructure(record,
typeof(PenRecord));
Color color=
ColorTranslator.FromWin32(penRecord.amrz);
PointF point=ToDevicePoint(DevicePoint.amiq(penRecord.amry));
System.Drawing.PointF[] points=new PointF[2]{point,point};
System.Drawing.Pen pen=new System.Drawing.Pen(color);
try
{
okd().vat(pen,points);
}
finally
{if (pen!= null)
{((IDisposable)pen).Dispose();
}}
}
/// <summary>
/// The record contents are ignored; only SetMetaRgn is called on the current handle.
/// </summary>
private void ClearMetaRegion(System.IntPtr record)
{
GdiNative.SetMetaRgn(okr().aaze());
}
/// <summary>
/// The composite Type0 font must be initialized through IFontInitializer before rnw() supplies its
/// mapper. Each character is replaced by its entry's acic value, so the result has the same length
/// as the input.
/// </summary>
private string ApplyFontToText(string text, System.Drawing.Font font)
{
CompositeFont compositeFont= new CompositeFont(font,font.Size,
CompositeFontType.Type0);
((IFontInitializer)compositeFont).__n19581e27de7ced00ff1ce50b();
GlyphMapper mapper=compositeFont.rnw();
string result= string.Empty;
foreach(char character in text)
{
GlyphCacheEntry entry=mapper.yum(character);
result+=((char)entry.acic);
}
return result;
}
/// <summary>
/// The name is cut only when '(' appears after the first character, so "Arial (X)" becomes "Arial"
/// and "(X)" stays unchanged.
/// </summary>
private string StripSignature(string name)
{
int bracketIndex=name.IndexOf('(');
if(bracketIndex> 0)
{
name=name.Substring(0,bracketIndex);
name=name.Trim();
}
return name;
}
private void ScanUnicodeBytes(byte[] data, EmfPlusRecordType
recordType)
{
int position=0;
while(position <data.Length)
{
position++;
}
}
/// <summary>
/// A null type throws; otherwise unmanaged memory is copied into a new boxed struct.
/// </summary>
private ValueType ReadStructure(System.IntPtr pointer, Type structureType)
{
if(structureType==null)
{
throw new ArgumentNullException(Res.GetString("SPD_ARGUMENT_NULL"));
}
return(ValueType)Marshal.PtrToStructure(pointer,structureType);
}
/// <summary>
/// Walks public fields, advancing the pointer by each field's marshalled size. The last uint read
/// becomes the element count for any later array field, so a uint of 3 followed by an array of
/// 8-byte elements consumes 24 bytes. An array before any uint gets zero elements. Fields are set
/// on the boxed copy, which is what gets returned.
/// </summary>
private ValueType ReadStructureFields(IntPtr pointer, ValueType structure)
{
object boxed=structure;
System.Type structureType=structure.GetType();
System.IntPtr current=new IntPtr(pointer.ToInt64());
System.Reflection.FieldInfo[] fields=structureType.GetFields();
uint count=0;
for(int fieldIndex=0;fieldIndex < fields.Length;fieldIndex++)
{
System.Reflection.FieldInfo field= fields[fieldIndex];
System.Type fieldType= field.FieldType;
if(fieldType.IsArray)
{
System.Type elementType= fieldType.GetElementType();
int elementSize= Marshal.SizeOf(elementType);
System.Collections.ArrayList elements=new ArrayList();
for(uint item=0;item < count;item++)
{object element=null;element=Marshal.PtrToStructure(current,elementType);
elements.Add(element);
current=new IntPtr(current.ToInt64()+elementSize);
}
System.Array values= elements.ToArray(elementType);
field.SetValue(boxed,values,System.
Reflection.BindingFlags.Instance,null, System.Globalization.
CultureInfo.InvariantCulture);
}
else
{
object value=Marshal.PtrToStructure(current,fieldType);
field.SetValue(boxed, value,System.
Reflection.BindingFlags.Public,null, System.
Globalization.CultureInfo.InvariantCulture);
if(fieldType==typeof(uint))
{
count=(uint)value;
}
int size= Marshal.SizeOf(fieldType);
current=new IntPtr(current.ToInt64()+size);
}
}
structure=(ValueType)boxed;
return structure;
}
/// <summary>
/// Truncates to integers first, so (3.9, 2.2) is mapped as (3, 2). LPtoDP then applies the handle's
/// current logical-to-device mapping.
/// </summary>
private PointF ToDevicePoint(PointF point)
{
Point truncated= Point.Truncate(point);
DevicePoint[] devicePoints=new DevicePoint[]{DevicePoint.amiq(truncated)};
GdiNative.LPtoDP(okr().aaze(),devicePoints,1);
truncated=DevicePoint.amip(devicePoints[0]);
return(PointF)truncated;
}
}
