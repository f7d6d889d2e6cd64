/*
 * Handles individual metafile records. Each handler reads the record at a native pointer into a
 * struct via ReadStructure, then changes device-context state (stretch mode, layout, meta region),
 * stores a GDI object (font, pattern brush) in the context's object table under the record's
 * index, or draws text or a pixel. DrawFont leaves its font in m_ctrl, and later DrawGlyphRun
 * calls draw with that font. The logical/device helpers call LPtoDP or DPtoLP on the context's
 * HDC, so their results follow whatever mapping is current. The byte-array readers advance a
 * caller-held offset so that calls can be chained.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Imaging;
using System.Globalization;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Text;
using LanvoDex.Native;

internal partial class EmfPlusRenderer:EmfRecordBase
{
/// <summary>
/// Builds a Font from the record's log-font data and registers it at ihFonts; the font also becomes
/// m_ctrl, the font used by subsequent text records.
/// </summary>
private void DrawFont (IntPtr _ptr)
{
FontRecord eto=new FontRecord ();
FontStyle fs=new FontStyle ();
Font font=null;
eto=(FontRecord) ReadStructure
	(_ptr,eto.GetType ());
string fontName=TrimAtOpenParen (eto.elw.lfFaceName);
float fontSize=eto.elw.lfHeight;
fontSize=GetAbsoluteScale (fontSize);

// A non-positive scaled height returns early, so nothing is stored at ihFonts and m_ctrl keeps the
// previous font.
if(fontSize<=0)
{
return;
}
fs=FontStyle.Regular;
// Weights above 600 count as bold: 700 gives Bold, 600 stays Regular.
if((int)eto.elw.lfWeight>600)
fs|=FontStyle.Bold;
if(eto.elw.lfUnderline )
fs|=FontStyle.Underline;
if(eto.elw.lfItalic)
fs|=FontStyle.Italic;
if(eto.elw.lfStrikeOut )
fs|=FontStyle.Strikeout;
try
{
font=new Font (fontName,fontSize,fs);
}
catch(ArgumentException argex)
{
if(argex.Message=="")
{
font=new Font(fontName,fontSize,FontStyle.Italic);
}
}
m_ctrl=font;
GdiObjectHandle obj=new GdiObjectHandle (font,eto.elw);
int objectId=eto.ihFonts;
GetDeviceContext ().GetObjectTable ().SetObject (obj,objectId);
}

/// <summary>
/// Draws an ExtTextOut-style record; _type true means the string is UTF-16 (two bytes per char),
/// otherwise bytes are decoded as UTF-8.
/// </summary>
private void DrawGlyphRun(IntPtr _ptr,bool _type)
{
string s=null;
System.Type type=typeof (TextRecord);
TextRecord exto=(TextRecord) ReadStructure
	(_ptr,type);
RectangleF rect=MetafileBounds.ToRectangleF (
	exto.rclBounds);
PointF reference=IntPoint.Convert (exto.emrtext.ptlReference);
// A reference point with negative Y but non-negative X flips the context's vertical direction
// before the point is mapped.
if(reference.Y<0 && reference.X>=0)
{
GetDeviceContext ().SetVerticalDirection (-GetDeviceContext ().GetVerticalDirection ());
}
PointF point=LogicalToDevicePoint (reference);

int c=exto.emrtext.nChars;
// offString is counted from two Int32 fields before _ptr, so that amount is subtracted to locate
// the string relative to _ptr.
int offsetToString=exto.emrtext.offString-2*EmfRecordBase.Int32Size;
IntPtr ptrString=new IntPtr (_ptr.ToInt64 ()+offsetToString);
// For example nChars 5 reads 10 bytes when _type is true, 5 otherwise.
int byteCount=_type ? c*2 : c;
byte[] str=new byte[byteCount];
Marshal.Copy (ptrString,str,0,byteCount);

int[] intDx=null;
float[] realDx=null;
if(exto.emrtext.offDx>0)
{
// Per-character advances are read only when offDx is set, then converted to device widths one by
// one.
int offsetToDx=exto.emrtext.offDx-2*EmfRecordBase.Int32Size;
IntPtr ptrDx=new IntPtr(_ptr.ToInt64()+offsetToDx);
intDx= new int[c];
Marshal.Copy (ptrDx,intDx,0,c);
int length2=intDx.Length;
realDx=new float[length2];
for(int j=0;j<length2;j++)
{
realDx[j]=LogicalToDeviceWidth (intDx[j]);
}
}

if(_type)
{
s=Encoding.Unicode.GetString(str);
}
else
{
s=Encoding.UTF8.GetString (str);
}

if(s==null || s.Length==0)
{
return;
}

// Prefers the font from the last DrawFont call, falling back to the device context's current font.
Font font=m_ctrl;
if(font==null)
{
font=GetDeviceContext ().GetFont ();
}
FontHandle fontHandle=CreateFontHandle (font);
PointF location=point;
StringFormat sf=CreateTextFormat (s,fontHandle,ref location);
rect.Location=location;

ETO options=(ETO) exto.emrtext.fOptions;
// With neither OPAQUE nor CLIPPED, text may overflow the bounds: no clipping, wrapping or
// trimming.
if((options & (ETO.OPAQUE | ETO.CLIPPED))==0)
{
sf.FormatFlags|=StringFormatFlags.NoClip ;
sf.FormatFlags|=StringFormatFlags.NoWrap ;
sf.Trimming=StringTrimming.None ;
}
else
{
sf.FormatFlags&=~StringFormatFlags.NoClip ;
// OPAQUE fills the bounds rectangle with the background colour before the text is drawn on top.
if((options & ETO.OPAQUE)!=0)
{
Brush brush=new SolidBrush (GetDeviceContext ().GetBackgroundColor ());
try
{
  GetGraphics ().Draw (brush,new RectangleF[]{rect});
}
finally
{
  if(brush!=null)
  {
    brush.Dispose();
  }
}
}
}

// GLYPH_INDEX text is remapped character by character through the font's glyph map before drawing.
if((options & ETO.GLYPH_INDEX)!=0 && font!=null)
{
s=EncodeTextWithFont (s,font);
}
if((options & ETO.RTLREADING)!=0)
{
sf.FormatFlags|=StringFormatFlags.DirectionRightToLeft ;
}

// Whitespace-only strings draw nothing and add no vertical span.
if(!string.IsNullOrEmpty (s.Trim ()))
{
DrawTextLine (s,sf,rect,fontHandle,realDx);
if(rect.Height>0)
{
PointF pTop=rect.Location;
VerticalSpan gp=new VerticalSpan(pTop.Y,rect.Height);
GetPenObject ().Add (gp);
}
// When bit 1 of the text alignment is set, the text is also emitted through native ExtTextOut at
// the logical reference point, and the result is checked.
if(((int)GetDeviceContext ().GetTextAlign () & 1)>0)
{
int offsetToDx=exto.emrtext.offDx-2*EmfRecordBase.Int32Size;
IntPtr ptrDx=new IntPtr(_ptr.ToInt64()+offsetToDx);
IntPoint referencePoint=exto.emrtext.ptlReference;
bool result=GdiNative.ExtTextOut (GetDeviceContext ().GetHdc (),referencePoint.X,referencePoint.Y,
	exto.emrtext.fOptions,ref exto.emrtext.rcl,s,c,ptrDx);
EmfRecordBase.CheckResult (result);
}
}
sf.Dispose();
}

private void CreateDibPatternBrush (IntPtr _ptr)
{
ImageRecord record=(ImageRecord) ReadStructure (_ptr,typeof (ImageRecord));
int offsetToBitmapInfo=record.offBmi-2*EmfRecordBase.Int32Size;
IntPtr ptrBitmapInfo=new IntPtr (_ptr.ToInt64 ()+offsetToBitmapInfo);
// A null bitmap returns without storing anything at ihBrush.
Bitmap bitmap=CreateBitmapFromDib (record.offBits,record.cbBits,_ptr,ptrBitmapInfo,record.iUsage);
if(bitmap==null)
{
return;
}
TextureBrush brush=new TextureBrush (bitmap);
int objectId=record.ihBrush;
GetDeviceContext ().GetObjectTable ().SetObject (brush,objectId);
}

private void ApplyStretchMode (IntPtr _ptr)
{
Type type=typeof (LayoutRecord);
LayoutRecord detb=(LayoutRecord)ReadStructure (_ptr,type);
GdiNative.SetStretchBltMode (GetDeviceContext ().GetHdc (),
detb.iMode);
}

/// <summary>
/// Uses the same LayoutRecord struct as ApplyStretchMode, passing its iMode to SetLayout.
/// </summary>
private void ApplyLayout (IntPtr _ptr)
{
Type type=typeof (LayoutRecord);
LayoutRecord detb=(LayoutRecord)ReadStructure (_ptr,type);
GdiNative.SetLayout (GetDeviceContext ().GetHdc (),detb.iMode);
}

private void DrawLineRecord (IntPtr _ptr)
{
Type type=typeof (PenRecord);
PenRecord ever=(PenRecord)ReadStructure
(_ptr,type);
Color brushColor=ColorTranslator.FromWin32 (ever.crColor);
PointF point=LogicalToDevicePoint 
(IntPoint.Convert (ever.ptlPixel));
// A single pixel is drawn as a zero-length line from the point to itself.
PointF[] points=new PointF[]{point,point};
Pen pen=new Pen(brushColor);
try
{
GetGraphics ().Draw (pen,points);
}
finally
{
  if(pen!=null)
  {
    pen.Dispose();
  }
}
}

private void ResetMetaRegion (IntPtr _ptr)
{
GdiNative.SetMetaRgn (GetDeviceContext ().GetHdc ());
}

/// <summary>
/// Returns a string of the same length where each char holds the glyph index of the original char
/// in a Type0 composite font built from _font.
/// </summary>
private string EncodeTextWithFont (string _s,Font _font)
{
CompositeFont fp=new CompositeFont (_font,_font.Size ,
LanvoDex.Graphics.CompositeFontType.Type0 );
fp.InitFont ();
GlyphMap glyphMap=fp.GetGlyphMap ();

string builder=string.Empty;
string str=_s;
int i=0;
while (i<str.Length)
{
char oldchar=str[i];
GlyphInfo mapping=glyphMap.GetGlyph (
			(int)oldchar);
builder+=(char)mapping.Index ;

i++;
}
return builder;
}

private string TrimAtOpenParen(string _s)
{
// Cuts a face name at its first '(' and trims it, so "Arial (Bold)" becomes "Arial"; a '(' at
// index 0 or no '(' leaves the name unchanged.
int result = _s.IndexOf('(');
if (result > 0)
{
_s = _s.Substring(0, result);
_s = _s.Trim();
}
return _s;
}

private void ScanRecords(byte[] _data,EmfPlusRecordType _recordType)
{
int i=0;
while (i<_data.Length)
{
i++;
}
}

private ValueType ReadStructure(IntPtr _ptr,Type _type)
{
if (_type == null)
throw new ArgumentNullException("");

return (ValueType) Marshal.PtrToStructure (_ptr, _type);
}

/// <summary>
/// Fills _value field by field from consecutive native memory. The struct is boxed into value so
/// SetValue changes the copy that is returned.
/// </summary>
private ValueType ReadFieldsInto(IntPtr _ptr,
			ValueType _value)
{
object value=_value;
Type type=_value.GetType ();
IntPtr ptr=new IntPtr (_ptr.ToInt64 ());

FieldInfo[] fields=type.GetFields();

uint numberOfBytes=0;
int len=fields.Length;
for(int i=0;i<len;i++)
{
FieldInfo fieldInfo=fields[i];
Type typeFieldInfo=fieldInfo.FieldType;
if(typeFieldInfo.IsArray)
{
Type arrayElementType=typeFieldInfo.GetElementType();
int arrayObject=Marshal.SizeOf(arrayElementType);
ArrayList arrayList=new ArrayList ();
// Array fields take their element count from the most recent uint field read, so a count field
// must come before its array.
for(int count=0;count<numberOfBytes;count++)
{
object element=Marshal.PtrToStructure(ptr,arrayElementType);
arrayList.Add(element);
ptr=new IntPtr(ptr.ToInt64()+arrayObject);
}
Array retval=arrayList.ToArray(arrayElementType);
fieldInfo.SetValue(value,retval,BindingFlags.Instance,null,CultureInfo.InvariantCulture);
}
else
{
object field=Marshal.PtrToStructure(ptr,typeFieldInfo);
fieldInfo.SetValue(value,field,BindingFlags.Public,null,CultureInfo.InvariantCulture);
if(typeFieldInfo==typeof(uint))
{
numberOfBytes=(uint)field;
}
int int32_size=Marshal.SizeOf(typeFieldInfo);
ptr=new IntPtr(ptr.ToInt64()+int32_size);
}
}
_value=(ValueType) value;
return _value;
}

private PointF LogicalToDevicePoint (
PointF _point)
{
// Fractional coordinates are truncated before mapping, so 3.7 becomes 3.
Point point=Point.Truncate (_point);
IntPoint[] points={IntPoint.Convert (point)};
GdiNative.LPtoDP (GetDeviceContext ().GetHdc (),
	points,1);
point=IntPoint.ToPoint (points[0]);
return (PointF) point;
}

public RectangleF LogicalToDeviceRectangle (
 RectangleF _rect)
{
RectangleF rect=RectangleF.Empty;
rect.Location=LogicalToDevicePoint (_rect.Location);
rect.Width=LogicalToDeviceWidth (_rect.Width);
rect.Height=LogicalToDeviceHeight (_rect.Height);
return rect;
}

/// <summary>
/// Logical-pixel x Transform
/// </summary>
private float LogicalToDeviceX (float _x)
{
// The same value fills both coordinates, and only the mapped X is returned.
Point point=new Point((int)_x, (int)_x);
IntPoint[] points={IntPoint.Convert (point)};
GdiNative.LPtoDP (GetDeviceContext ().GetHdc (),points,1);
point=IntPoint.ToPoint (points[0]);
return point.X;
}

/// <summary>
/// Logical-pixel y Transform
/// </summary>
private float LogicalToDeviceY (float _y)
{
Point point=new Point((int)_y,(int)_y);
IntPoint[]  points={IntPoint.Convert (point)};
GdiNative.LPtoDP (GetDeviceContext ().GetHdc(),
	points,1);
point=IntPoint.ToPoint (points[0]);
return point.Y;
}

/// <summary>
/// Maps (w,w) and the origin and subtracts the two, so translation cancels: with x' = 2x+10 and w =
/// 5, the result is 20-10 = 10.
/// </summary>
private float LogicalToDeviceWidth (float _parameter)
{
PointF point=new PointF(_parameter, _parameter);
PointF uintPoint=LogicalToDevicePoint (point);
PointF orgPoint=LogicalToDevicePoint (PointF.Empty);
float x=uintPoint.X-orgPoint.X;
return x;}

private float LogicalToDeviceHeight (float _parameter)
{
PointF point=new PointF(_parameter, _parameter);
PointF uintPoint=
	LogicalToDevicePoint (point);
PointF orgPoint=
LogicalToDevicePoint (PointF.Empty);
float y=uintPoint.Y-orgPoint.Y;
return y;}

/// <summary>
/// Pixel-logical point Transform
/// </summary>
private PointF DeviceToLogicalPoint(PointF _point)
{
Point point=Point.Truncate (_point);
IntPoint[] points={IntPoint.Convert (point)};
GdiNative.DPtoLP (GetDeviceContext ().GetHdc (),points,1);
point=IntPoint.ToPoint (points[0]);
return (PointF) point;
}

/// <summary>
/// Pixel-logical float Transform
/// </summary>
private float DeviceToLogicalWidth (float _parameter)
{
// Inverse of LogicalToDeviceWidth, differencing DPtoLP results so offsets cancel.
PointF point=new PointF(_parameter, _parameter);
PointF uintPoint=DeviceToLogicalPoint (point);
PointF orgPoint=DeviceToLogicalPoint (PointF.Empty);
float x=uintPoint.X-orgPoint.X;
return x;
}

private float DeviceToLogicalHeight (
 float _parameter)
{
PointF point=new PointF(_parameter, _parameter);
PointF uintPoint=DeviceToLogicalPoint (point);
PointF orgPoint=DeviceToLogicalPoint (PointF.Empty);
float y=uintPoint.Y-orgPoint.Y;
return y;
}

/// <summary>
/// Pixel-logical Rectangle Transform
/// </summary>
private RectangleF DeviceToLogicalRectangle (RectangleF _rect)
{
 RectangleF rect= RectangleF.Empty;
 rect.Location=DeviceToLogicalPoint(_rect.
	Location);
 rect.Width=DeviceToLogicalWidth (_rect.Width);
 rect.Height=DeviceToLogicalHeight (_rect.Height);
return rect;
}

/// <summary>
/// Reads four consecutive Int32 values (width, height, scan size, bits per pixel), moving _offset
/// forward by four Int32Size steps, e.g. from 8 to 24 with 4-byte ints.
/// </summary>
private MetafileBounds ReadRectangle(byte[] _data,
 ref int _offset)
{
if(_data==null)
{
throw new ArgumentNullException("");
}
int size=EmfRecordBase.Int32Size;
int width=System.BitConverter.ToInt32(_data,_offset);
_offset+=size;
int height=System.BitConverter.ToInt32(_data,_offset);
_offset+=size;
int scanSize=System.BitConverter.ToInt32(_data,_offset);
_offset+=size;
int bitsPixel=System.BitConverter.ToInt32(_data,_offset);
_offset+=size;
MetafileBounds fheadr=new MetafileBounds(width,
			height,scanSize,bitsPixel);

return fheadr;
}

private int[] ReadInt32Array(byte[] _data,
 int _size,ref int _offset)
{
if(_data==null)
{
throw new ArgumentNullException("");
}
// Reads _size integers in order; _offset ends _size*Int32Size past where it started.
int[] array=new int[_size];
for(int i=0;i<_size;i++)
{
int intValue=System.BitConverter.ToInt32(_data,_offset);
_offset+=EmfRecordBase.Int32Size;
array[i]=intValue;
}
return array;
}

private Point[] ReadPointArray(byte[] _data
,int _count,ref int _offset,bool _isBezier)
{
if(_data==null)
{
throw new ArgumentNullException("");
}
Point[] points=new Point[_count];
for(int i=0;i<_count;i++)
{
int x=ReadIntegerAt(_data,ref _offset,_isBezier);
int y=ReadIntegerAt(_data,ref _offset,_isBezier);
Point point=new Point(x,y);
// Plain points are always mapped to device space. Bezier points are mapped only when the pen is
// wider than 1 and there are more than 1360 of them; otherwise they stay in logical coordinates.
if(!_isBezier)
{
points[i]=Point.Truncate(LogicalToDevicePoint(point));
}
else if(GetDeviceContext().GetPen().Width>1 && _count>1360)
{
points[i]=Point.Truncate(LogicalToDevicePoint(point));
}
else
{
points[i]=Point.Truncate(point);
}
}
return points;
}
}
