/*
 * Plays back metafile drawing records onto a GDI+ surface: raster bitmaps, layered images, font
 * creation, text runs, texture brushes, stretch and layout modes, and single-pixel pen marks. Each
 * handler copies its record struct from unmanaged memory with MarshalStructure. It then turns the
 * record's embedded offsets into pointers relative to the record start and normalises rectangles
 * through a shared helper. Finally it either draws through okr() or stores a GDI+ object in the
 * device context's object table by index. ApplyFontRecord writes the created font into the ole
 * field, and RenderTextRun prefers that font over the device context's own font.
 */
using System.Runtime.InteropServices;
using System.Collections;
using System.Globalization;
using System.Reflection;
using System.Drawing.Imaging;
using System.Text;
using System.Drawing;
using System;
#pragma warning disable 1591
 /// <summary>
 /// Builds source and destination rectangles from the record, converts both through the shared
 /// rectangle helper, and passes the raster operation code and the record's pixel data location to
 /// DrawRasterImage.
 /// </summary>
 internal class GdiPageRenderer:MetafilePlayerBase{private void DrawRasterBitmap(IntPtr recordPtr)
{
 Type type=typeof(RasterBitmapRecord);
 RasterBitmapRecord record=(RasterBitmapRecord)MarshalStructure(recordPtr,type);
 int infoField=record.amoj;
// Record offsets are counted from a point 2*okg bytes ahead of recordPtr, so subtracting that
// distance gives the offset from recordPtr itself; every handler below applies the same
// adjustment.
int infoOffset=infoField-2*okg;
IntPtr infoPtr=new IntPtr(recordPtr.ToInt64()+infoOffset);
type=typeof(BitmapInfo);
BitmapInfo info=(BitmapInfo)MarshalStructure(infoPtr,type);
int bitsOffset=record.amol;
uint bitsSize=record.amom;
Rectangle source=new Rectangle(record.amof,record.amog,record.amoh,record.amoi);
Rectangle destination=new Rectangle(record.amod,record.amoe,record.amop,record.amoq);
destination=Rectangle.Truncate(__n4fc82b26aecb47d2868c4efb(destination));
source=Rectangle.Truncate(__n4fc82b26aecb47d2868c4efb(source));
DrawRasterImage(bitsOffset,bitsSize,recordPtr,infoPtr,destination,source,(LanvoDex.Native.RASTER_CODE)record.amoo,record.amon);}
private     void DrawImageRecord (IntPtr recordPtr){
Type type=typeof(ImageDrawRecord);
ImageDrawRecord record=(ImageDrawRecord)MarshalStructure(recordPtr,type);
int infoField=record.ampc;
int infoOffset=infoField-2*okg;
IntPtr infoPtr=new IntPtr(recordPtr.ToInt64()+infoOffset);
type=typeof(BitmapInfo);
BitmapInfo info=(BitmapInfo)MarshalStructure(infoPtr,type);
int bitsOffset=record.ampe;
uint bitsSize=record.ampf;
Rectangle source=new Rectangle(record.amox,record.amoy,record.amou,record.amov);
// Source and destination share one width and height here, so this record draws without stretching.
Rectangle destination=new Rectangle(record.amos,record.amot,record.amou,record.amov);
destination=Rectangle.Truncate(__n4fc82b26aecb47d2868c4efb(destination));
source=Rectangle.Truncate(__n4fc82b26aecb47d2868c4efb(source));
DrawRasterImage(bitsOffset,bitsSize,recordPtr,infoPtr,destination,source,record.amow,record.ampb);}
private void DrawTiledImage (IntPtr recordPtr){
Type type=typeof(TiledImageRecord);
TiledImageRecord record=(TiledImageRecord)MarshalStructure(recordPtr,type);
int infoField=record.ampr;
int infoOffset=infoField-2*okg;
IntPtr infoPtr=new IntPtr(recordPtr.ToInt64()+infoOffset);
type=typeof(BitmapInfo);
BitmapInfo info=(BitmapInfo)MarshalStructure(infoPtr,type);
int bitsOffset=record.ampt;
uint bitsSize=record.ampu;
Rectangle source=new Rectangle(record.ampm,record.ampn,record.ampv,record.ampw);
Rectangle destination=new Rectangle(record.amph,record.ampi,record.ampj,record.ampk);
destination=Rectangle.Truncate(__n4fc82b26aecb47d2868c4efb(destination));
source=Rectangle.Truncate(__n4fc82b26aecb47d2868c4efb(source));
DrawRasterImage(bitsOffset,bitsSize,recordPtr,infoPtr,destination,source,record.ampl,record.ampq);}
/// <summary>
/// Decodes up to two bitmaps, an image and a mask, and draws only the image with the record's
/// operation code.
/// </summary>
private void DrawImageLayer (IntPtr recordPtr){
Type type=typeof(ImageLayerRecord);
ImageLayerRecord record=(ImageLayerRecord)MarshalStructure(recordPtr,type);
int infoField=record.amqi;
int infoOffset=infoField-2*okg;
IntPtr infoPtr=new IntPtr(recordPtr.ToInt64()+infoOffset);
int bitsOffset=record.amqk;
uint bitsSize=record.amql;
Bitmap image=null;
// A bitmap is decoded only when both its offset and its byte size are positive; otherwise it stays
// null and its draw or dispose step is skipped.
if(bitsOffset>0&&bitsSize>0)
{
image=__n4fc82b26aecb47d2868c4efb(bitsOffset,bitsSize,recordPtr,infoPtr,record.amqh);
}
infoOffset=record.amqp-2*okg;
infoPtr=new IntPtr(recordPtr.ToInt64()+infoOffset);
type=typeof(BitmapInfo);
BitmapInfo maskInfo=(BitmapInfo)MarshalStructure(infoPtr,type);
bitsOffset=record.amqr;
bitsSize=record.amqs;
Bitmap mask=null;
if(bitsOffset>0&&bitsSize>0)
{
mask=__n4fc82b26aecb47d2868c4efb(bitsOffset,bitsSize,recordPtr,infoPtr,1);
}
Rectangle destination=new Rectangle(record.ampy,record.ampz,record.amqa,record.amqb);
Rectangle source=new Rectangle(record.amqd,record.amqe,record.amqa,record.amqb);
Rectangle maskArea=new Rectangle(record.amqm,record.amqn,record.amqa,record.amqb);
destination=Rectangle.Truncate(__n4fc82b26aecb47d2868c4efb(destination));
source=Rectangle.Truncate(__n4fc82b26aecb47d2868c4efb(source));
maskArea=Rectangle.Truncate(__n4fc82b26aecb47d2868c4efb(maskArea));
// Registers the vertical extent covered by the destination with the brush state, but only when the
// destination has a positive height.
if(destination.Height>0)
{
Point location=destination.Location;
VerticalSpan span=new VerticalSpan((float)location.Y,(float)destination.Height);
BrushState().rnh(span);
}
if(image!=null)
{
okr().vbe((Image)image,DeviceContext().aazh(),destination,source,(uint)record.amqc);
image.Dispose();
}
if(mask!=null)
{
mask.Dispose();
}}
private void ApplyFontRecord (IntPtr recordPtr){
 Type type=typeof(FontRecord);
FontRecord record=(FontRecord)MarshalStructure(recordPtr,type);
// StripArgumentList cuts the face name at its first '(' so that, for example, "Arial (Bold)"
// becomes "Arial".
string faceName=StripArgumentList(record.amri.amrg);
float size=record.amri.amqt;
size=__n4a44dc15364204a80fe80e90(size);
// A converted size of zero or less leaves both ole and the object table unchanged.
if(size<=0)
{
return;
}
FontStyle style=FontStyle.Regular;
if(record.amri.amqy)
{
style|=FontStyle.Italic;}
if(record.amri.amqz)
{
style|=FontStyle.Underline;}
if(record.amri.amra)
{
style|=FontStyle.Strikeout;}
// Only weights above 600 count as bold, so 700 sets Bold and 600 does not.
if((int)record.amri.amqx>600)
{
style|=FontStyle.Bold;}
Font font=null;
try{
font=new Font(faceName,size,style);}
catch(ArgumentException ex)
{if(ex.Message==LanvoDex.Actions.PdfNamedAction.b("\u078666686964656ECBCF",9)){font=new Font(faceName,size,FontStyle.Italic);}}
ole=font;
 FontEntry entry=new FontEntry(font,record.amri);
int index=record.amrh;
// Stores the font entry in the device context's object table at the record's slot index, so later
// records can select it by that index.
DeviceContext().aazc().ahvo(entry,index);return ;}
private         void RenderTextRun (IntPtr recordPtr,bool isUnicode){
 Type type=typeof(TextRunRecord);
TextRunRecord record=(TextRunRecord)MarshalStructure(recordPtr,type);
 RectangleF bounds=MetafileHelper.amji(record.amrj);
PointF reference=DevicePoint.amis(record.amrn.amro);
if(reference.Y<0&&reference.X>=0)
{
DeviceContext().aazf(-DeviceContext().aazv());}
PointF location=ConvertPointToDevice(reference);
// The character count sets how many bytes are read: with 5 characters, a Unicode run copies 10
// bytes and an 8-bit run copies 5.
int charCount=record.amrn.amrp;
int offset=record.amrn.amrq-2*okg;
IntPtr stringPtr=new IntPtr(recordPtr.ToInt64()+offset);
int byteCount;
if(isUnicode)
{
byteCount=charCount*2;}
else{
byteCount=charCount;}
byte[] bytes=new byte[byteCount];
Marshal.Copy(stringPtr,bytes,0,byteCount);
int[] spacing=null;
float[] widths=null;
// Per-character spacing is read only when its offset field is positive; each integer advance is
// converted by oli into a float width for DrawString.
if(record.amrn.amrt>0)
{
offset=record.amrn.amrt-2*okg;
IntPtr spacingPtr=new IntPtr(recordPtr.ToInt64()+offset);
spacing=new int[charCount];
Marshal.Copy(spacingPtr,spacing,0,charCount);
int count=spacing.Length;
widths=new float[count];
for(int i=0;i<count;i++)
{
widths[i]=oli((float)spacing[i]);}}
string text=string.Empty;
if(isUnicode)
{
text=Encoding.Unicode.GetString(bytes);}
else{
text=Encoding.UTF8.GetString(bytes);}
if(text==null||text.Length==0)
{
return;}
Font font;
// Falls back to the device context's current font when no font record has set ole.
if(ole==null)
{
font=DeviceContext().aazg();}
else{
font=ole;}
LineMetrics metrics=__n4a44dc15364204a80fe80e90(font);
PointF position=location;
StringFormat format=CreateStringFormat(text,metrics,ref position);
bounds.Location=position;
LanvoDex.Native.ETO options=(LanvoDex.Native.ETO)record.amrn.amrr;
// With neither OPAQUE nor CLIPPED set, the text may spill past its bounds, with no clipping,
// wrapping or trimming.
if((options&(LanvoDex.Native.ETO.OPAQUE|LanvoDex.Native.ETO.CLIPPED))==0)
{
format.FormatFlags|=StringFormatFlags.NoClip;
format.FormatFlags|=StringFormatFlags.NoWrap;
format.Trimming=StringTrimming.None;}else{
MetafileHelper.amji(record.amrn.amrs);
format.FormatFlags&=~StringFormatFlags.NoClip;
// OPAQUE fills the text bounds with the device context's colour from aazs before the text is drawn
// on top.
if((options&LanvoDex.Native.ETO.OPAQUE)!=0)
{
Brush brush=new SolidBrush(DeviceContext().aazs());
try{
okr().vbe(brush,new RectangleF[]{bounds});}
finally{
if(brush!=null)
{
((IDisposable)brush).Dispose();}}}}
if((options&LanvoDex.Native.ETO.GLYPH_INDEX)!=0&&font!=null)
{
// With GLYPH_INDEX set, each character is treated as a code and mapped through the font's glyph
// table.
text=EncodeGlyphText(text,font);}
if((options&LanvoDex.Native.ETO.RTLREADING)!=0)
{
format.FormatFlags|=StringFormatFlags.DirectionRightToLeft;}
string trimmed=text.Trim();
// A run made only of whitespace draws nothing and records no pen range, though the opaque fill
// above has already happened.
if(!string.IsNullOrEmpty(trimmed))
{
DrawString(text,format,bounds,metrics,widths);
if(bounds.Height>0)
{
PointF start=bounds.Location;
 OffsetRange range=new OffsetRange(start.Y,bounds.Height);
PenState().yss(range);}
// When bit 1 of aazp is set, the run is also sent to the native device context through ExtTextOut,
// using the record's original logical origin and options.
if(((int)DeviceContext().aazp()&1)>0)
{
offset=record.amrn.amrt-2*okg;
IntPtr spacingPtr=new IntPtr(recordPtr.ToInt64()+offset);
DevicePoint origin=record.amrn.amro;
bool drawn=GdiNative.ExtTextOut(DeviceContext().aazd(),origin.amip,origin.amiq,record.amrn.amrr,ref record.amrn.amrs,text,charCount,spacingPtr);
MetafilePlayerBase.__n4a44dc15364204a80fe80e90(drawn);}}
format.Dispose();}
private         void DrawTextureBrush(IntPtr recordPtr){
 Type type=typeof(TextureBrushRecord);
TextureBrushRecord record=(TextureBrushRecord)MarshalStructure(recordPtr,type);
int infoField=record.amrw;
int infoOffset=infoField-2*okg;
IntPtr infoPtr=new IntPtr(recordPtr.ToInt64()+infoOffset);
type=typeof(BitmapInfo);
BitmapInfo info=(BitmapInfo)MarshalStructure(infoPtr,type);
int bitsOffset=record.amry;
uint bitsSize=record.amrz;
// Height is taken as an absolute value because a bitmap header may store a negative height.
Rectangle area=new Rectangle(0,0,info.amnj,Math.Abs(info.amnk));
Bitmap bitmap=__n4fc82b26aecb47d2868c4efb(bitsOffset,bitsSize,recordPtr,infoPtr,record.amrv);
// Only a successfully decoded bitmap yields a texture brush in the object table; on failure the
// slot is left untouched.
if(bitmap!=null)
{
 TextureBrush brush=new TextureBrush(bitmap);
int index=record.amru;
DeviceContext().aazc().ahvo(brush,index);}}
private void ApplyStretchMode (IntPtr recordPtr){
 Type type=typeof(StretchModeRecord);
StretchModeRecord record=(StretchModeRecord)MarshalStructure(recordPtr,type);
GdiNative.SetStretchBltMode(DeviceContext().aazd(),record.amjc);return ;}
private         void ApplyLayout (IntPtr recordPtr){
 // Layout records use the same one-value struct as stretch-mode records, and its value is passed
 // directly to SetLayout.
 Type type=typeof(StretchModeRecord);
StretchModeRecord record=(StretchModeRecord)MarshalStructure(recordPtr,type);
GdiNative.SetLayout(DeviceContext().aazd(),record.amjc);return ;}
private         void DrawPenLine (IntPtr recordPtr){
 Type type=typeof(PenRecord);
PenRecord record=(PenRecord)MarshalStructure(recordPtr,type);
Color color=ColorTranslator.FromWin32(record.amsb);
PointF point=ConvertPointToDevice(DevicePoint.amis(record.amsa));
// Both endpoints are the same device point, so the pen draws a single dot in the Win32 COLORREF
// colour.
PointF[] points=new PointF[2];points[0]=point;points[1]=point;Pen pen=new Pen(color);try{
okr().vbe(pen,points);}
finally{if(pen!=null)
{
((IDisposable)pen).Dispose();}}
return ;}
private void RestoreMetaRegion (IntPtr recordPtr){
GdiNative.SetMetaRgn(DeviceContext().aazd());return ;}
private string EncodeGlyphText(string text,Font font){
CompositeFontWrapper wrapper=new CompositeFontWrapper(font,font.Size,LanvoDex.Graphics.CompositeFontType.Type0);
((IFontSetup)wrapper).__n19581e27de7ced00ff1ce50b();
FontGlyphTable table=wrapper.rom();
string result=string.Empty;
char current;
GlyphEntry glyph;
// Builds the result one character at a time, replacing each code with its glyph entry's acii
// value.
for(int i=0;i<text.Length;i++)
{current=text[i];
glyph=table.yuk((int)current);
result=result+(char)glyph.acii;}
return result;}
private string StripArgumentList (string name){
 int index;
index=name.IndexOf('(');
// The cut is made only when '(' appears after the first character; a name starting with '(' or
// lacking one is returned unchanged and untrimmed.
if(index>0)
{
name=name.Substring(0,index);
name=name.Trim();}
return name;}
private void ScanRecordBytes (byte[] bytes,EmfPlusRecordType recordType){
 for(int i=0;i<bytes.Length;i++)
{
}
return ;}
private ValueType MarshalStructure (IntPtr pointer,Type structureType){
if(((object)structureType)==null)
{
throw new ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("\u07a765666B646967696A6765",15));}
ValueType result=(ValueType)Marshal.PtrToStructure(pointer,structureType);return result;}
/// <summary>
/// Fills a boxed struct field by field from sequential memory, advancing the pointer by each
/// field's marshalled size.
/// </summary>
private ValueType FillStructureFields (IntPtr pointer,ValueType structure){
 object boxed=structure;
Type type=structure.GetType();
IntPtr current=new IntPtr(pointer.ToInt64());
FieldInfo[] fields=type.GetFields();
uint elementCount=0;
int index=0;
int fieldCount=fields.Length;
while(index<fieldCount)
{
FieldInfo field=fields[index];
Type fieldType=field.FieldType;
// An array field reads as many elements as the last uint field held; for example, a uint of 3
// followed by an array reads three elements. An array read before any uint is read as empty.
if(fieldType.IsArray)
{
Type elementType=fieldType.GetElementType();
int elementSize=Marshal.SizeOf(elementType);
ArrayList items=new ArrayList();
int item=0;
while(item<elementCount)
{
object element=null;
element=Marshal.PtrToStructure(current,elementType);
items.Add(element);
current=new IntPtr(current.ToInt64()+elementSize);
item++;
}
Array array=items.ToArray(elementType);
field.SetValue(boxed,array,BindingFlags.Instance,null,CultureInfo.InvariantCulture);
}else{
object value=Marshal.PtrToStructure(current,fieldType);
field.SetValue(boxed,value,BindingFlags.Public,null,CultureInfo.InvariantCulture);
if(fieldType==typeof(uint))
{
elementCount=(uint)value;
}
int fieldSize=Marshal.SizeOf(fieldType);
current=new IntPtr(current.ToInt64()+fieldSize);}
index++;
}
structure=(ValueType)boxed;
return structure;}
private PointF ConvertPointToDevice (PointF logicalPoint){
 // Truncates toward zero before mapping, so the logical point (3.7, -2.2) becomes (3, -2), which
 // LPtoDP then maps to device units.
 Point point=Point.Truncate(logicalPoint);
DevicePoint[] points=new DevicePoint[]{DevicePoint.amis(point)};
GdiNative.LPtoDP(DeviceContext().aazd(),points,1);
point=DevicePoint.amir(points[0]);
 PointF result=(PointF)point;
return result;}}
