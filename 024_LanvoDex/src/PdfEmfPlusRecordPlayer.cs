/*
 * Replays the records of an EMF+ metafile, as handed over by a GDI+ enumerate-metafile callback,
 * onto the drawing target reached through bzg(). PlayRecord copies each record's unmanaged payload
 * into a byte array and lets TrackDualRecord forward EMF records that follow a GetDC record. It
 * then dispatches on the record type to a handler that parses the payload with offset-advancing
 * readers and passes the result to bzg(). Object records build pens, brushes, paths, regions,
 * images, fonts and string formats and store them in the Objects registry under the id in the low
 * byte of the flags, where later drawing records look them up by the same id. Save and container
 * records store state in the same registry under a stack index that Restore and EndContainer later
 * read back. An exception thrown by any handler is swallowed, and playback goes on with the next
 * record.
 */
using System;
using System.Text;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Drawing2D;
using System.Drawing.Text;
using System.Runtime.InteropServices;
using System.IO;
using Pdf3DActivation = LanvoDex.Annotations.Pdf3DActivation;
using PdfUnitConvertor = LanvoDex.Graphics.PdfUnitConvertor;
using PdfFontBase = LanvoDex.Graphics.PdfFontBase;
using PdfTrueTypeFont = LanvoDex.Graphics.PdfTrueTypeFont;
using PdfFillMode = LanvoDex.Graphics.PdfFillMode;
using ObjectType = LanvoDex.Graphics.Images.Metafiles.ObjectType;
using PenFlags = LanvoDex.Graphics.Images.Metafiles.PenFlags;
using BrushType = LanvoDex.Graphics.Images.Metafiles.BrushType;
using GradientBrushFlags = LanvoDex.Graphics.Images.Metafiles.GradientBrushFlags;
using ObjectImageFormat = LanvoDex.Graphics.Images.Metafiles.ObjectImageFormat;
using ObjectRegionInitState = LanvoDex.Graphics.Images.Metafiles.ObjectRegionInitState;

/// <summary>
/// Three fields carry state from one record to the next: rrx is set by both constructors and is
/// cleared by FillRects, rrw holds the cap path built by the most recent ReadPen and is read by
/// DrawCurve, and rrv marks that TrackDualRecord is forwarding EMF records.
/// </summary>
internal class PdfEmfPlusRecordPlayer : EmfPlusRecordPlayer
{
 /// <summary>
 /// Returns the type passed to the size-based constructor; the context-based constructor does not
 /// assign rru.
 /// </summary>
 public override MetafileType MetafileType
 {
  get {return rru;}
 }
 /// <summary>
 /// The registry is created on first access, so a metafile without object records never allocates
 /// one. The cleanup override disposes it and nulls the field, so an access after cleanup starts
 /// from a new, empty registry.
 /// </summary>
 private ObjectRegistry2 Objects
 {
  get
  {
   if (rrr==null)
   rrr=new ObjectRegistry2();
   return rrr;
  }
 }
 /// <summary>
 /// rrs and rrt get unit convertors built from the target width and height. rrx starts true so that
 /// FillRects tests the first filled rectangles it meets.
 /// </summary>
 public PdfEmfPlusRecordPlayer ( MetafileType metafileType,SizeF size ) : base (size)
 {
  rrx=true;
  rru=metafileType;
  rrs=new PdfUnitConvertor(size.Width);
  rrt=new PdfUnitConvertor(size.Height);
 }
 /// <summary>
 /// Unlike the size-based constructor, this one leaves the metafile type unassigned and takes its
 /// target from the context passed to the base class.
 /// </summary>
 public PdfEmfPlusRecordPlayer ( PdfGraphicsContext context,SizeF size ) : base (context)
 {
  rrx=true;
  rrs=new PdfUnitConvertor(size.Width);
  rrt=new PdfUnitConvertor(size.Height);
 }
 /// <summary>
 /// The base cleanup runs first, and then the registry and the stored cap path are disposed.
 /// Nulling both fields matters: Objects recreates the registry only when its field is null, and
 /// DrawCurve reads rrw only when it is non-null.
 /// </summary>
 public override void __n6b51d431df5d7f141cbececc ()
 {
  base.__n6b51d431df5d7f141cbececc();
  if (rrr!=null)
  {
   rrr.Dispose();
   rrr=null;
  }
  if (rrw!=null)
  {
   rrw.Dispose();
   rrw=null;
  }
 }
 /// <summary>
 /// GDI+ calls this delegate once per record while the metafile is enumerated.
 /// </summary>
 protected override Graphics.EnumerateMetafileProc GetMetafileCallback ( )
 {
  return new Graphics.EnumerateMetafileProc(PlayRecord);
 }
 /// <summary>
 /// The payload array always has dataSize bytes and is never null, even when data is IntPtr.Zero,
 /// so the null checks in the handlers never fire for calls made from here. The method returns true
 /// on every path, so enumeration always continues.
 /// </summary>
 private bool PlayRecord ( EmfPlusRecordType recordType,int flags,int dataSize,IntPtr data,PlayRecordCallback callbackData )
 {
  byte[] a=new byte[dataSize];
  if (data!=IntPtr.Zero)
  Marshal.Copy(data,a,0,dataSize);
  // Runs before the dispatch for every record, so the GetDC forwarding state is updated whatever
  // the switch later does with the same record.
  TrackDualRecord(recordType,flags,dataSize,data,callbackData);
  try
  {
   switch (recordType)
   {
    case EmfPlusRecordType.EmfHeader:
     ReadEmfHeader(a);
     break;
    case EmfPlusRecordType.EmfEof:
    case EmfPlusRecordType.EndOfFile:
     FinishPlayback();
     break;
    case EmfPlusRecordType.Header:
     ReadHeader(a,flags);
     break;
    case EmfPlusRecordType.Object:
     ReadObject(a,flags);
     break;
    case EmfPlusRecordType.Clear:
     Clear(a);
     break;
    case EmfPlusRecordType.FillRects:
     FillRects(a,flags);
     break;
    case EmfPlusRecordType.DrawRects:
     DrawRects(a,flags);
     break;
    case EmfPlusRecordType.FillPolygon:
     FillPolygon(a,flags);
     break;
    case EmfPlusRecordType.DrawLines:
     DrawLines(a,flags);
     break;
    case EmfPlusRecordType.FillEllipse:
     FillEllipse(a,flags);
     break;
    case EmfPlusRecordType.DrawEllipse:
     DrawEllipse(a,flags);
     break;
    case EmfPlusRecordType.FillPie:
     FillPie(a,flags);
     break;
    case EmfPlusRecordType.DrawPie:
     DrawPie(a,flags);
     break;
    case EmfPlusRecordType.DrawArc:
     DrawArc(a,flags);
     break;
    case EmfPlusRecordType.FillRegion:
     FillRegion(a,flags);
     break;
    case EmfPlusRecordType.FillPath:
     FillPath(a,flags);
     break;
    case EmfPlusRecordType.DrawPath:
     DrawPath(a,flags);
     break;
    case EmfPlusRecordType.FillClosedCurve:
     FillClosedCurve(a,flags);
     break;
    case EmfPlusRecordType.DrawClosedCurve:
     DrawClosedCurve(a,flags);
     break;
    case EmfPlusRecordType.DrawCurve:
     DrawCurve(a,flags);
     break;
    case EmfPlusRecordType.DrawBeziers:
     DrawBeziers(a,flags);
     break;
    case EmfPlusRecordType.DrawImage:
     DrawImage(a,flags);
     break;
    case EmfPlusRecordType.DrawImagePoints:
     DrawImagePoints(a,flags);
     break;
    case EmfPlusRecordType.DrawString:
     DrawString(a,flags);
     break;
    case EmfPlusRecordType.SetRenderingOrigin:
     SetRenderingOrigin(a);
     break;
    case EmfPlusRecordType.SetAntiAliasMode:
     SetAntiAliasMode(a,flags);
     break;
    case EmfPlusRecordType.SetTextRenderingHint:
     SetTextRenderingHint(flags);
     break;
    case EmfPlusRecordType.SetTextContrast:
     SetTextContrast(flags);
     break;
    case EmfPlusRecordType.SetInterpolationMode:
     SetInterpolationMode(a,flags);
     break;
    case EmfPlusRecordType.SetPixelOffsetMode:
     SetPixelOffsetMode(a,flags);
     break;
    case EmfPlusRecordType.SetCompositingMode:
     SetCompositingMode(a,flags);
     break;
    case EmfPlusRecordType.SetCompositingQuality:
     SetCompositingQuality(a,flags);
     break;
    case EmfPlusRecordType.Save:
     Save(a);
     break;
    case EmfPlusRecordType.Restore:
     Restore(a);
     break;
    case EmfPlusRecordType.BeginContainer:
     BeginContainer(a,flags);
     break;
    case EmfPlusRecordType.BeginContainerNoParams:
     BeginContainerNoParams(a);
     break;
    case EmfPlusRecordType.EndContainer:
     EndContainer(a);
     break;
    case EmfPlusRecordType.SetWorldTransform:
     SetWorldTransform(a);
     break;
    case EmfPlusRecordType.ResetWorldTransform:
     ResetWorldTransform(a);
     break;
    case EmfPlusRecordType.MultiplyWorldTransform:
     MultiplyWorldTransform(a,flags);
     break;
    case EmfPlusRecordType.TranslateWorldTransform:
     TranslateWorldTransform(a,flags);
     break;
    case EmfPlusRecordType.ScaleWorldTransform:
     ScaleWorldTransform(a,flags);
     break;
    case EmfPlusRecordType.RotateWorldTransform:
     RotateWorldTransform(a,flags);
     break;
    case EmfPlusRecordType.SetPageTransform:
     // The page transform is applied only while bzg().xfr() returns false, and bzg().xfg(true) is
     // called before SetPageTransform reads the record.
     if (!bzg().xfr())
     {
      bzg().xfg(true);
      SetPageTransform(a,flags);
     }
     break;
    case EmfPlusRecordType.ResetClip:
     ResetClip(a);
     break;
    case EmfPlusRecordType.SetClipRect:
     SetClipRect(a,flags);
     break;
    case EmfPlusRecordType.SetClipPath:
     SetClipPath(a,flags);
     break;
    case EmfPlusRecordType.SetClipRegion:
     SetClipRegion(a,flags);
     break;
    case EmfPlusRecordType.OffsetClip:
     OffsetClip(a);
     break;
    case EmfPlusRecordType.DrawDriverString:
     DrawDriverString(a,flags);
     break;
    // Record types without a handler go to the base overload. When it returns false, the exception
    // thrown here is caught below, so the record is simply skipped.
    default:
     if (!__n6b51d431df5d7f141cbececc(recordType,flags,dataSize,data,callbackData))
     throw new Exception(Pdf3DActivation.b("",8));
     break;
   }
  }
  catch 
  {
   return true;
  }
  return true;
 }
 /// <summary>
 /// The payload and flags are ignored. The header forwards the unit from bzo() unless it is
 /// GraphicsUnit.Display, and the scale from bzm() unless it is exactly 1.
 /// </summary>
 private void ReadHeader ( byte[] data,int flags )
 {
  if (bzo()!=GraphicsUnit.Display)
  bzg().xfa(bzo());
  if (bzm()!=1f)
  bzg().xfa(bzm());
 }
 /// <summary>
 /// Reads the integer bounds rectangle, skips a second rectangle and ten Int32 fields, and then
 /// works out the scale and shift that map those bounds onto the target size before FinishHeader
 /// runs.
 /// </summary>
 private void ReadEmfHeader ( byte[] data )
 {
  if (data==null)
  throw new ArgumentNullException(Pdf3DActivation.b("",8));
  int size=ByteSizes.byv;
  int offset=0;
  Rectangle bounds=ReadRectangle(data,ref offset);
  ReadRectangle(data,ref offset);
  for (int k=0;k<10;k++)
  {
   BitConverter.ToInt32(data,offset);
   offset+=size;
  }
  // A nonzero origin widens and heightens the bounds by one and moves them to (0,0), keeping the
  // old location in origin for the shift. Bounds (-10,-5,100,50) become (0,0,101,51) with origin
  // (-10,-5).
  PointF origin=(PointF)bounds.Location;
  if (origin!=PointF.Empty)
  {
   bounds.Width+=1;
   bounds.Height+=1;
   bounds.Location=Point.Empty;
  }
  SizeF target;
  // When bzg().xfs() is true, the target is the bounds' own size, which makes both scales 1.
  // Otherwise it is the size of bzg().xfi().
  if (bzg().xfs())
  target=(SizeF)bounds.Size;
  else
  target=bzg().xfi().Size;
  // Each scale is 1 when the sizes already match and otherwise target over bounds. A target width
  // of 200 over a bounds width of 100 gives scaleX 2.
  float scaleX=target.Width==bounds.Width?1f:target.Width/bounds.Width;
  float scaleY=target.Height+origin.Y==bounds.Height?1f:target.Height/bounds.Height;
  PointF translation=PointF.Empty;
  // For a negative origin component, the target is first reduced by that offset. With target width
  // 200, origin.X -10 and bounds width 101, scaleX is 190/101, about 1.88. The translation is
  // minus the origin plus 2 on each axis, so origin (-10,-5) gives (12,7).
  if (origin!=PointF.Empty)
  {
   if (origin.X<0f)
   scaleX=target.Width+origin.X==bounds.Width?1f:(target.Width+origin.X)/bounds.Width;
   if (origin.Y<0f)
   scaleY=target.Width+origin.Y==bounds.Height?1f:(target.Height+origin.Y)/bounds.Height;
   translation=new PointF(-origin.X+2f,-origin.Y+2f);
  }
  // Scale and translation reach bzg().xfe only when neither origin component is negative. Origin
  // (5,3) gives translation (-3,-1), and a zero origin leaves the translation empty.
  if (origin.X>=0f&&origin.Y>=0f)
  bzg().xfe(translation,new SizeF(scaleX,scaleY));
  FinishHeader();
 }
 private void FinishHeader ()
 {
  bzg().xge();
 }
 private void FinishPlayback ()
 {
  bzg().xgf();
 }
 /// <summary>
 /// Skipped entirely when bzg().xfs() is true; EndContainer skips under the same test, so the two
 /// stay paired. The payload holds a destination rectangle, a source rectangle and then the stack
 /// index, and the unit comes from the flags.
 /// </summary>
 private void BeginContainer ( byte[] data,int flags )
 {
  if (bzg().xfs())
  return;
  if (data==null)
  throw new ArgumentNullException(Pdf3DActivation.b("",4));
  int offset=0;
  int size=ByteSizes.byx;
  RectangleF destination=ReadRectangleF(data,ref offset,size);
  RectangleF source=ReadRectangleF(data,ref offset,size);
  GraphicsUnit unit=(GraphicsUnit)flags;
  GraphicsContainer container=bzg().xfe(destination,source,unit);
  // PeekInt32 does not advance the offset; the stack index is the last field, so nothing reads
  // past it.
  int stackIndex=PeekInt32(data,ref offset);
  // The container is stored under its stack index so that EndContainer can fetch it with the same
  // index.
  Objects.yvt(stackIndex,(object)container);
 }
 /// <summary>
 /// The payload holds only the stack index, at offset 0, and the container comes from bzg().xga()
 /// without any rectangles.
 /// </summary>
 private void BeginContainerNoParams ( byte[] data )
 {
  if (data==null)
  throw new ArgumentNullException(Pdf3DActivation.b("",19));
  GraphicsContainer container=bzg().xga();
  int offset=0;
  int stackIndex=PeekInt32(data,ref offset);
  Objects.yvt(stackIndex,(object)container);
 }
 private void Clear ( byte[] data )
 {
  if (data==null)
  throw new ArgumentNullException(Pdf3DActivation.b("",3));
  int offset=0;
  // The colour is four bytes in blue, green, red, alpha order; see ReadColor.
  Color color=ReadColor(data,ref offset);
  bzg().xfe(color);
 }
 /// <summary>
 /// The pen id sits in the low byte of the flags. If no Pen is stored under it, the record is
 /// dropped quietly. The start and sweep angles use the ByteSizes.byx width, and the rectangle's
 /// element width depends on flag bit 0x4000.
 /// </summary>
 private void DrawArc ( byte[] data,int flags )
 {
  if (data==null)
  throw new ArgumentNullException(Pdf3DActivation.b("",1));
  Pen pen=Objects.__nd4735e3a265e16eee03f5971(GetObjectId(flags)) as Pen;
  if (pen==null)
  return;
  int size=ByteSizes.byx;
  int offset=0;
  float startAngle=bzh(data,offset,size);
  offset+=size;
  float sweepAngle=bzh(data,offset,size);
  offset+=size;
  size=GetCoordinateSize(flags);
  RectangleF rect=ReadRectangleF(data,ref offset,size);
  bzg().xfa(pen,rect,startAngle,sweepAngle);
 }
 /// <summary>
 /// Layout: an Int32 point count followed by that many points. ReadPoints rejects a count that does
 /// not fit in the payload, and its exception is caught by PlayRecord.
 /// </summary>
 private void DrawBeziers ( byte[] data,int flags )
 {
  if (data==null)
  throw new ArgumentNullException(Pdf3DActivation.b("",17));
  Pen pen=Objects.__nd4735e3a265e16eee03f5971(GetObjectId(flags)) as Pen;
  if (pen==null)
  return;
  int offset=0;
  int size=ByteSizes.byv;
  int count=BitConverter.ToInt32(data,offset);
  offset+=size;
  size=GetCoordinateSize(flags);
  PointF[] points=ReadPoints(data,ref offset,count,size);
  bzg().xfg(pen,points);
 }
 /// <summary>
 /// Layout: tension, point count, points. The fill mode handed on is always Winding, whatever the
 /// flags hold.
 /// </summary>
 private void DrawClosedCurve ( byte[] data,int flags )
 {
  Pen pen=Objects.__nd4735e3a265e16eee03f5971(GetObjectId(flags)) as Pen;
  int offset=0;
  float tension=bzh(data,offset,ByteSizes.byv);
  offset+=ByteSizes.byv;
  int count=BitConverter.ToInt32(data,offset);
  offset+=ByteSizes.byv;
  PointF[] points=ReadPoints(data,ref offset,count,GetCoordinateSize(flags));
  PdfFillMode fillMode=PdfFillMode.Winding;
  bzg().xfe(pen,points,tension,fillMode);
 }
 /// <summary>
 /// Layout: tension, a segment value, a third value that is read and not used, the point count, and
 /// the points. rrw is reset at the start of every ReadPen and set only for a pen with a custom end
 /// cap, so the cap points passed here come from the most recently read pen object.
 /// </summary>
 private void DrawCurve ( byte[] data,int flags )
 {
  if (data==null)
  throw new ArgumentNullException(Pdf3DActivation.b("",4));
  Pen pen=Objects.__nd4735e3a265e16eee03f5971(GetObjectId(flags)) as Pen;
  int offset=0;
  float tension=bzh(data,offset,ByteSizes.byv);
  offset+=ByteSizes.byv;
  float segments=bzh(data,offset,ByteSizes.byv);
  offset+=ByteSizes.byv;
  bzh(data,offset,ByteSizes.byv);
  offset+=ByteSizes.byv;
  int count=BitConverter.ToInt32(data,offset);
  offset+=ByteSizes.byv;
  PointF[] points=ReadPoints(data,ref offset,count,GetCoordinateSize(flags));
  PointF[] capPoints=null;
  if (rrw!=null)
  capPoints=rrw.PathPoints;
  // The segment value was read through bzh into a float and is truncated here, so 2.0 becomes 2.
  bzg().xfe(pen,points,capPoints,(int)segments,1,tension);
 }
 /// <summary>
 /// The pen comes from the flags id, and the bounding rectangle's element width comes from flag bit
 /// 0x4000.
 /// </summary>
 private void DrawEllipse ( byte[] data,int flags )
 {
  if (data==null)
  throw new ArgumentNullException(Pdf3DActivation.b("",9));
  Pen pen=Objects.__nd4735e3a265e16eee03f5971(GetObjectId(flags)) as Pen;
  if (pen==null)
  return;
  int offset=0;
  int size=GetCoordinateSize(flags);
  RectangleF rect=ReadRectangleF(data,ref offset,size);
  bzg().xfe(pen,rect);
 }
 /// <summary>
 /// Layout: attributes id, source unit, source rectangle at ByteSizes.byx width, then the
 /// destination rectangle at the width chosen by the flags. Bitmaps that are not PNG are re-encoded
 /// by GetImageStream and a decoded copy is drawn. Every other image is drawn as stored.
 /// </summary>
 private void DrawImage ( byte[] data,int flags )
 {
  if (data==null)
  throw new ArgumentNullException(Pdf3DActivation.b("",19));
  Image image=Objects.__nd4735e3a265e16eee03f5971(GetObjectId(flags)) as Image;
  if (image==null)
  return;
  int offset=0;
  int size=ByteSizes.byv;
  int attributesId=BitConverter.ToInt32(data,offset);
  if (attributesId>=0)
  Objects.__nd4735e3a265e16eee03f5971(attributesId);
  offset+=size;
  GraphicsUnit unit=(GraphicsUnit)BitConverter.ToInt32(data,offset);
  offset+=size;
  size=ByteSizes.byx;
  RectangleF source=ReadRectangleF(data,ref offset,size);
  size=GetCoordinateSize(flags);
  RectangleF destination=ReadRectangleF(data,ref offset,size);
  MemoryStream stream=GetImageStream(image);
  if (stream!=null)
  {
   // The copy is disposed before its stream, because an image created by Image.FromStream needs
   // its stream for as long as the image lives. The registry's own image is never disposed here.
   Image copy=Image.FromStream(stream);
   bzg().xfe(copy,destination,source,unit);
   copy.Dispose();
   stream.Dispose();
   copy=null;
   stream=null;
  }
  else
  bzg().xfe(image,destination,source,unit);
 }
 /// <summary>
 /// The layout is the same as DrawImage's up to the source rectangle, followed by a point count and
 /// the destination points. The ImageAttributes object is passed on only when its id is
 /// non-negative and the stored object has that type, and null otherwise.
 /// </summary>
 private void DrawImagePoints ( byte[] data,int flags )
 {
  if (data==null)
  throw new ArgumentNullException(Pdf3DActivation.b("",8));
  Image image=Objects.__nd4735e3a265e16eee03f5971(GetObjectId(flags)) as Image;
  if (image==null)
  return;
  int offset=0;
  int size=ByteSizes.byv;
  int attributesId=BitConverter.ToInt32(data,offset);
  offset+=size;
  ImageAttributes attributes=null;
  if (attributesId>=0)
  attributes=Objects.__nd4735e3a265e16eee03f5971(attributesId) as ImageAttributes;
  GraphicsUnit unit=(GraphicsUnit)BitConverter.ToInt32(data,offset);
  offset+=size;
  size=ByteSizes.byx;
  RectangleF source=ReadRectangleF(data,ref offset,size);
  int count=BitConverter.ToInt32(data,offset);
  offset+=size;
  size=GetCoordinateSize(flags);
  PointF[] points=ReadPoints(data,ref offset,count,size);
  MemoryStream stream=GetImageStream(image);
  if (stream!=null)
  {
   Image copy=Image.FromStream(stream);
   bzg().xfe(copy,points,source,unit,attributes);
   copy.Dispose();
   stream.Dispose();
   copy=null;
   stream=null;
  }
  else
  bzg().xfe(image,points,source,unit,attributes);
 }
 /// <summary>
 /// Layout: an Int32 point count followed by the points. It is dropped when no Pen is stored under
 /// the flags id.
 /// </summary>
 private void DrawLines ( byte[] data,int flags )
 {
  if (data==null)
  throw new ArgumentNullException(Pdf3DActivation.b("",6));
  Pen pen=Objects.__nd4735e3a265e16eee03f5971(GetObjectId(flags)) as Pen;
  if (pen==null)
  return;
  int offset=0;
  int size=ByteSizes.byv;
  int count=BitConverter.ToInt32(data,offset);
  offset+=size;
  size=GetCoordinateSize(flags);
  PointF[] points=ReadPoints(data,ref offset,count,size);
  bzg().xfa(pen,points);
 }
 /// <summary>
 /// The pen id is the first Int32 of the payload and the path id is the low byte of the flags. The
 /// record is dropped unless both lookups give objects of the expected types.
 /// </summary>
 private void DrawPath ( byte[] data,int flags )
 {
  if (data==null)
  throw new ArgumentNullException(Pdf3DActivation.b("",3));
  int penId=BitConverter.ToInt32(data,0);
  Pen pen=Objects.__nd4735e3a265e16eee03f5971(penId) as Pen;
  GraphicsPath path=Objects.__nd4735e3a265e16eee03f5971(GetObjectId(flags)) as GraphicsPath;
  if (pen==null||path==null)
  return;
  bzg().xfe(pen,path);
 }
 /// <summary>
 /// The layout matches DrawArc's: start angle, sweep angle, then the bounding rectangle.
 /// </summary>
 private void DrawPie ( byte[] data,int flags )
 {
  if (data==null)
  throw new ArgumentNullException(Pdf3DActivation.b("",11));
  Pen pen=Objects.__nd4735e3a265e16eee03f5971(GetObjectId(flags)) as Pen;
  if (pen==null)
  return;
  int offset=0;
  int size=ByteSizes.byx;
  float startAngle=bzh(data,offset,size);
  offset+=size;
  float sweepAngle=bzh(data,offset,size);
  offset+=size;
  size=GetCoordinateSize(flags);
  RectangleF rect=ReadRectangleF(data,ref offset,size);
  bzg().xfe(pen,rect,startAngle,sweepAngle);
 }
 /// <summary>
 /// Layout: an Int32 rectangle count followed by that many rectangles. Unlike ReadPoints, the count
 /// is not checked against the payload length. A negative count makes the array allocation throw,
 /// and a count that is too large makes a read throw; either exception is caught by PlayRecord.
 /// </summary>
 private void DrawRects ( byte[] data,int flags )
 {
  if (data==null)
  throw new ArgumentNullException(Pdf3DActivation.b("",11));
  Pen pen=Objects.__nd4735e3a265e16eee03f5971(GetObjectId(flags)) as Pen;
  if (pen==null)
  return;
  int offset=0;
  int size=ByteSizes.byv;
  int count=BitConverter.ToInt32(data,offset);
  offset+=size;
  size=GetCoordinateSize(flags);
  RectangleF[] rects=new RectangleF[count];
  for (int i=0;i<count;i++)
  {
   RectangleF rect=ReadRectangleF(data,ref offset,size);
   rects[i]=rect;
  }
  bzg().xfe(pen,rects);
 }
 /// <summary>
 /// Layout: the brush (an inline colour or a registry id, chosen by flag bit 0x8000), the
 /// string-format id, the text length in characters, the layout rectangle, and then the UTF-16
 /// text. The font is taken from the registry by the flags id and may be replaced before drawing.
 /// ownsBrush is true only for an inline colour brush, which is disposed at the end.
 /// </summary>
 private void DrawString ( byte[] data,int flags )
 {
  if (data==null)
  throw new ArgumentNullException(Pdf3DActivation.b("",11));
  int offset=0;
  int size=ByteSizes.byx;
  bool isComplexScript=false;
  bool ownsBrush;
  Font font=Objects.yvs(GetObjectId(flags));
  Brush brush=ReadFillBrush(data,ref offset,flags,out ownsBrush);
  // Called with false before any font is resolved; the font-cache branches below call it again
  // with true when a cached private font replaces the font.
  bzg().xfe(false);
  int formatId=BitConverter.ToInt32(data,offset);
  offset+=ByteSizes.byv;
  StringFormat format;
  if (formatId>=0)
  format=Objects.__nd4735e3a265e16eee03f5971(formatId) as StringFormat;
  else
  format=null;
  int length=BitConverter.ToInt32(data,offset);
  offset+=ByteSizes.byv;
  RectangleF layout=ReadRectangleF(data,ref offset,size);
  // The length counts UTF-16 code units, so a length of 5 reads 10 bytes.
  char[] chars=Encoding.Unicode.GetChars(data,offset,length*2);
  string text=new string(chars);
  // The TrueType glyph check runs only when PdfString.abwi returns true for the text. Fallbacks
  // apply only when GetLineInFont returns false for it.
  if (PdfString.abwi(text))
  {
   PdfFontBase trueTypeFont=new PdfTrueTypeFont(font);
   if (!trueTypeFont.GetLineInFont(text))
   {
    // For right-to-left text the font is replaced by a fixed family at the same size and style.
    // AdjustBaseline then moves layout.Y so the new font's baseline lines up with the old one.
    if (format!=null&&(format.FormatFlags&StringFormatFlags.DirectionRightToLeft)!=0)
    {
     Font original=font.Clone() as Font;
     font=new Font(Pdf3DActivation.b("",11),font.Size,font.Style);
     AdjustBaseline(original,font,ref layout);
     original.Dispose();
     original=null;
    }
    else if (font.Name.ToLower().Equals(Pdf3DActivation.b("",11)))
    {
     // The cache is tried first under the lowercased original name plus the style suffix from
     // bzg().xfa, and then under the name alone. A hit builds the font from the first family of
     // the cached PrivateFontCollection.
     string fontName=font.OriginalFontName.ToLowerInvariant();
     string styledName=string.Concat(fontName,bzg().xfa(font.Style));
     if (bzg().xfv().Count>0&&bzg().xfv().ContainsKey(styledName))
     {
      CachedFontEntry entry=bzg().xfv()[styledName];
      PrivateFontCollection fonts=entry.sdn();
      font=new Font(fonts.Families[0],font.Size,font.Style);
      bzg().xfe(true);
     }
     else if (bzg().xfv().Count>0&&bzg().xfv().ContainsKey(fontName))
     {
      CachedFontEntry entry=bzg().xfv()[fontName];
      PrivateFontCollection fonts=entry.sdn();
      font=new Font(fonts.Families[0],font.Size,font.Style);
      bzg().xfe(true);
     }
     else
     {
      Font original=font.Clone() as Font;
      font=new Font(Pdf3DActivation.b("",11),font.Size,font.Style);
      AdjustBaseline(original,font,ref layout);
      original.Dispose();
      original=null;
     }
    }
   }
   // isComplexScript can become true only inside this branch, so text for which abwi returns false
   // is never drawn through the path branch below.
   isComplexScript=HasDevanagari(text);
  }
  // This lookup runs for every DrawString record, whether or not the block above ran, and it tests
  // the font as it stands after that block.
  if (font.Name.ToLower().Equals(Pdf3DActivation.b("",11)))
  {
   string fontName=font.OriginalFontName.ToLowerInvariant();
   string styledName=string.Concat(fontName,bzg().xfa(font.Style));
   if (bzg().xfv().Count>0&&bzg().xfv().ContainsKey(styledName))
   {
    CachedFontEntry entry=bzg().xfv()[styledName];
    PrivateFontCollection fonts=entry.sdn();
    font=new Font(fonts.Families[0],font.Size,font.Style);
    bzg().xfe(true);
   }
   else if (bzg().xfv().Count>0&&bzg().xfv().ContainsKey(fontName))
   {
    CachedFontEntry entry=bzg().xfv()[fontName];
    PrivateFontCollection fonts=entry.sdn();
    font=new Font(fonts.Families[0],font.Size,font.Style);
    bzg().xfe(true);
   }
   else
   {
    // The original font is cloned so that its metrics and measured width stay available after font
    // is reassigned; the using block disposes the clone.
    using (Font original=font.Clone() as Font)
    {
     font=new Font(Pdf3DActivation.b("",11),font.Size,font.Style);
     AdjustBaseline(original,font,ref layout);
     SizeF originalSize=MeasureString(text,original,(StringFormat)null);
     SizeF newSize=MeasureString(text,font,(StringFormat)null);
     // Only bold text is narrowed, and only when the replacement is more than 0.75 wider. The size
     // then drops by 0.01 per step until the difference falls below 0.75. For example, widths of
     // 100.0 and 100.9 start the loop, which stops once the replacement measures under 100.75.
     if ((font.Style&FontStyle.Bold)==FontStyle.Bold&&newSize.Width-originalSize.Width>0.75)
     {
      float fontSize=font.Size;
      while (newSize.Width-originalSize.Width>=0.75)
      {
       fontSize-=0.01f;
       font=new Font(font.Name,fontSize,font.Style);
       newSize=MeasureString(text,font,(StringFormat)null);
      }
     }
    }
   }
  }
  // Text with Devanagari characters is turned into glyph outlines and filled with the brush as a
  // path. The other branches draw text, and those branches need a layout with no NaN component.
  if (isComplexScript)
  {
   GraphicsPath path=new GraphicsPath();
   path.AddString(text,font.FontFamily,(int)font.Style,font.Size,layout,format);
   bzg().xfe(brush,path);
   path.Dispose();
  }
  else if (format!=null&&font!=null&&IsValidRectangle(layout))
  bzg().xfe(text,font,brush,layout,format);
  else if (font!=null&&IsValidRectangle(layout))
  {
   // For a zero-size layout with the fixed family name, the font grows by 0.5 per step until the
   // PDF font's measured height reaches the GDI+ height less its padding. With a GDI+ height of 14
   // and font.Height 12, the padding is 2, so growth continues while the PDF height is under 12.
   // The GDI+ measurement is taken only once, before the loop.
   if (layout.Width==0f&&layout.Height==0f&&font.Name.ToLower().Equals(Pdf3DActivation.b("",11)))
   {
    using (Bitmap bitmap=new Bitmap(1,1))
    {
     using (Graphics graphics=Graphics.FromImage(bitmap))
     {
      SizeF measured=graphics.MeasureString(text,font);
      SizeF pdfSize=new PdfTrueTypeFont(font).MeasureString(text);
      float padding=measured.Height-font.Height;
      while (measured.Height-padding>pdfSize.Height)
      {
       float fontSize=font.Size+0.5f;
       font=new Font(font.Name,fontSize,font.Style);
       pdfSize=new PdfTrueTypeFont(font).MeasureString(text);
      }
     }
    }
   }
   bzg().xfe(text,font,brush,layout);
  }
  // Only a brush built from an inline colour is disposed; brushes from the registry stay owned by
  // it.
  if (ownsBrush)
  {
   brush.Dispose();
   brush=null;
  }
 }
 /// <summary>
 /// Measures the whole string as one character range at 96 DPI with the page unit set to points, on
 /// a one-pixel bitmap with a practically unbounded layout rectangle. The width gains twice the
 /// left offset, so a region at X 1.5 with width 40 reports 43. Null or empty text returns
 /// SizeF.Empty. A caller's format keeps the measurable ranges set here and is not disposed, while
 /// a format created here is disposed.
 /// </summary>
 internal SizeF MeasureString ( string text,Font font,StringFormat format )
 {
  if (text==null||text.Length==0)
  return SizeF.Empty;
  bool ownsFormat=false;
  CharacterRange[] ranges=new CharacterRange[]{new CharacterRange(0,text.Length)};
  RectangleF bounds=default(RectangleF);
  if (format==null)
  {
   ownsFormat=true;
   format=CreateMeasureFormat();
  }
  format.SetMeasurableCharacterRanges(ranges);
  using (Bitmap bitmap=new Bitmap(1,1))
  {
   bitmap.SetResolution(96f,96f);
   using (Graphics graphics=Graphics.FromImage(bitmap))
   {
    graphics.PageUnit=GraphicsUnit.Point;
    Region[] regions=graphics.MeasureCharacterRanges(text,font,new Rectangle(0,0,int.MaxValue,int.MaxValue),format);
    bounds=regions[0].GetBounds(graphics);
    bounds.Width+=2f*bounds.X;
    if (regions!=null)
    {
     regions[0].Dispose();
     regions=null;
    }
   }
  }
  if (ownsFormat)
  {
   format.Dispose();
   format=null;
  }
  return bounds.Size;
 }
 /// <summary>
 /// The measurement format starts from GenericTypographic, so no default padding is added. It
 /// counts trailing spaces, turns off clipping and trims at word boundaries.
 /// </summary>
 private StringFormat CreateMeasureFormat ( )
 {
  StringFormat a=new StringFormat(StringFormat.GenericTypographic);
  a.FormatFlags|=StringFormatFlags.MeasureTrailingSpaces;
  a.FormatFlags|=StringFormatFlags.NoClip;
  a.Trimming=StringTrimming.Word;
  return a;
 }
 /// <summary>
 /// layout.Y moves by the difference between each font's height scaled by its Metrics.hex over
 /// Metrics.hfg. With heights 12 and 11 and ratios 0.8 and 0.9, that is 9.6 − 9.9, so Y moves up by
 /// 0.3. A positive result moves the text down.
 /// </summary>
 private void AdjustBaseline ( Font original,Font replacement,ref RectangleF layout )
 {
  PdfFontBase a=new PdfTrueTypeFont(original);
  PdfFontBase b=new PdfTrueTypeFont(replacement);
  layout.Y+=((a.Height*(a.Metrics.hex/a.Metrics.hfg))-(b.Height*(b.Metrics.hex/b.Metrics.hfg)));
  a=null;
  b=null;
 }
 /// <summary>
 /// Layout: the brush, two Int32 fields that are read and not used, the glyph count, the glyphs as
 /// UTF-16, and then one position per glyph at ByteSizes.byx width. Each glyph is drawn as its own
 /// one-character string, and the inline colour brush is disposed afterwards.
 /// </summary>
 private void DrawDriverString ( byte[] data,int flags )
 {
  Font font=Objects.yvs(GetObjectId(flags));
  int offset=0;
  int size=ByteSizes.byx;
  bool ownsBrush;
  Brush brush=ReadFillBrush(data,ref offset,flags,out ownsBrush);
  BitConverter.ToInt32(data,offset);
  offset+=ByteSizes.byv;
  BitConverter.ToInt32(data,offset);
  offset+=ByteSizes.byv;
  int count=BitConverter.ToInt32(data,offset);
  offset+=ByteSizes.byv;
  char[] glyphs=Encoding.Unicode.GetChars(data,offset,count*2);
  offset+=(count*2);
  PointF position=default(PointF);
  foreach(char glyph in glyphs)
  {
   position=ReadPoint(data,ref offset,size);
   // Each position is moved up by the font's size in points, so point (50,100) with a 12-point
   // font gives a zero-size rectangle at (50,88).
   RectangleF rect=new RectangleF(position.X,(position.Y-font.SizeInPoints),0f,0f);
   bzg().xfe(glyph.ToString(),font,brush,rect);
  }
  if (ownsBrush)
  {
   brush.Dispose();
   brush=null;
  }
 }
 /// <summary>
 /// Skipped under the same bzg().xfs() test as BeginContainer. The stack index at offset 0 fetches
 /// the container with yvu, and an object of another type arrives at bzg().xfe as null.
 /// </summary>
 private void EndContainer ( byte[] data )
 {
  if (bzg().xfs())
  return;
  if (data!=null)
  {
   int stackIndex=BitConverter.ToInt32(data,0);
   GraphicsContainer container=Objects.yvu(stackIndex) as GraphicsContainer;
   bzg().xfe(container);
   return;
  }
  throw new ArgumentNullException(Pdf3DActivation.b("",12));
 }
 /// <summary>
 /// The fill mode comes from flag bit 0x2000. It is followed by the brush, the tension, the point
 /// count and the points; the tension uses ByteSizes.byx here, where DrawClosedCurve uses byv.
 /// </summary>
 private void FillClosedCurve ( byte[] data,int flags )
 {
  FillMode fillMode=GetFillMode(flags);
  int offset=0;
  Brush brush=ReadFillBrush(data,ref offset,flags);
  float tension=bzh(data,offset,ByteSizes.byx);
  offset+=ByteSizes.byx;
  int count=BitConverter.ToInt32(data,offset);
  offset+=ByteSizes.byv;
  int size=GetCoordinateSize(flags);
  PointF[] points=ReadPoints(data,ref offset,count,size);
  bzg().xfe(brush,points,fillMode,tension);
 }
 private void FillEllipse ( byte[] data,int flags )
 {
  if (data==null)
  throw new ArgumentNullException(Pdf3DActivation.b("",2));
  int offset=0;
  // The brush comes first, so its encoding decides where the rectangle starts: after four colour
  // bytes or after an Int32 id.
  Brush brush=ReadFillBrush(data,ref offset,flags);
  int size=GetCoordinateSize(flags);
  RectangleF rect=ReadRectangleF(data,ref offset,size);
  bzg().xfe(brush,rect);
 }
 private void FillPath ( byte[] data,int flags )
 {
  if (data==null)
  throw new ArgumentNullException(Pdf3DActivation.b("",12));
  // The brush is read before the path is checked, and a missing path drops the record after that
  // read.
  GraphicsPath path=Objects.__nd4735e3a265e16eee03f5971(GetObjectId(flags)) as GraphicsPath;
  int offset=0;
  Brush brush=ReadFillBrush(data,ref offset,flags);
  if (path==null)
  return;
  bzg().xfe(brush,path);
 }
 private void FillPie ( byte[] data,int flags )
 {
  if (data==null)
  throw new ArgumentNullException(Pdf3DActivation.b("",5));
  int offset=0;
  // The brush is followed by the start and sweep angles and then the rectangle, whose components
  // are passed one by one.
  Brush brush=ReadFillBrush(data,ref offset,flags);
  int size=ByteSizes.byx;
  float startAngle=bzh(data,offset,size);
  offset+=size;
  float sweepAngle=bzh(data,offset,size);
  offset+=size;
  size=GetCoordinateSize(flags);
  RectangleF rect=ReadRectangleF(data,ref offset,size);
  bzg().xfe(brush,rect.X,rect.Y,rect.Width,rect.Height,startAngle,sweepAngle);
 }
 private void FillPolygon ( byte[] data,int flags )
 {
  if (data==null)
  throw new ArgumentNullException(Pdf3DActivation.b("",1));
  int offset=0;
  // The brush is followed by an Int32 point count and the points.
  Brush brush=ReadFillBrush(data,ref offset,flags);
  int size=ByteSizes.byv;
  int count=BitConverter.ToInt32(data,offset);
  offset+=size;
  size=GetCoordinateSize(flags);
  PointF[] points=ReadPoints(data,ref offset,count,size);
  bzg().xfe(brush,points);
 }
 private void FillRects ( byte[] data,int flags )
 {
  if (data==null)
  throw new ArgumentNullException(Pdf3DActivation.b("",4));
  int offset=0;
  Brush brush=ReadFillBrush(data,ref offset,flags);
  int size=ByteSizes.byv;
  int count=BitConverter.ToInt32(data,offset);
  offset+=size;
  size=GetCoordinateSize(flags);
  RectangleF[] rects=new RectangleF[count];
  for (int i=0;i<count;i++)
  {
   RectangleF rect=ReadRectangleF(data,ref offset,size);
   rects[i]=rect;
  }
  // While rrx is set, filled rectangles are drawn only with a solid brush whose red, green and
  // blue are all below 255. Any other brush clears rrx and drops the record, and after that no
  // test is made. A brush of (10,20,30) draws and keeps rrx set, while white (255,255,255) is
  // dropped and clears it.
  if (rrx)
  {
   SolidBrush solid=brush as SolidBrush;
   if (solid==null||solid.Color.R==255||solid.Color.G==255||solid.Color.B==255)
   {
    rrx=false;
    return;
   }
  }
  bzg().xfe(brush,rects);
 }
 /// <summary>
 /// The brush comes from the payload and the region id from the flags. A missing region drops the
 /// record after the brush has been read.
 /// </summary>
 private void FillRegion ( byte[] data,int flags )
 {
  if (data==null)
  throw new ArgumentNullException(Pdf3DActivation.b("",12));
  int offset=0;
  Brush brush=ReadFillBrush(data,ref offset,flags);
  Region region=Objects.__nd4735e3a265e16eee03f5971(GetObjectId(flags)) as Region;
  if (region!=null)
  bzg().xfe(brush,region);
 }
 /// <summary>
 /// Six matrix elements follow, and flag bit 0x2000 chooses append or prepend order.
 /// </summary>
 private void MultiplyWorldTransform ( byte[] data,int flags )
 {
  if (data==null)
  throw new ArgumentNullException(Pdf3DActivation.b("",7));
  int offset=0;
  int size=ByteSizes.byx;
  Matrix matrix=ReadMatrix(data,ref offset,size);
  MatrixOrder order=GetMatrixOrder(flags);
  bzg().xfe(matrix,order);
 }
 /// <summary>
 /// The object type is the masked but unshifted bits 8 to 15 of the flags, so each ObjectType value
 /// must be its type number shifted left by eight to match. A type outside the switch, or a reader
 /// that returns null, stores nothing under the id.
 /// </summary>
 private void ReadObject ( byte[] data,int flags )
 {
  if (data==null)
  throw new ArgumentNullException(Pdf3DActivation.b("",12));
  ObjectType type=(ObjectType)(flags&65280);
  int objectId=GetObjectId(flags);
  int offset=0;
  object value=null;
  switch (type)
  {
   case ObjectType.Brush:
    value=ReadBrush(data,ref offset);
    break;
   case ObjectType.Pen:
    value=ReadPen(data,ref offset);
    break;
   case ObjectType.Path:
    value=ReadPath(data,ref offset);
    break;
   case ObjectType.Region:
    value=ReadRegion(data,ref offset);
    break;
   case ObjectType.Image:
    value=ReadImage(data,ref offset);
    break;
   case ObjectType.Font:
    value=ReadFont(data,ref offset);
    break;
   case ObjectType.StringFormat:
    value=ReadStringFormat(data,ref offset);
    break;
  }
  if (value==null)
  return;
  // The parsed object is stored under the flags id (0 to 255), where later records find it through
  // the same id.
  Objects.__nd4735e3a265e16eee03f5971(objectId,value);
 }
 private void OffsetClip ( byte[] data )
 {
  if (data==null)
  throw new ArgumentNullException(Pdf3DActivation.b("",8));
  int offset=0;
  int size=ByteSizes.byx;
  // The clip is moved by dx and dy, both read at ByteSizes.byx width.
  float dx=bzh(data,offset,size);
  offset+=size;
  float dy=bzh(data,offset,size);
  offset+=size;
  bzg().xfe(dx,dy);
 }
 private void ResetClip ( byte[] data )
 {
  if (data==null)
  throw new ArgumentNullException(Pdf3DActivation.b("",5));
  bzg().xgb();
 }
 private void ResetWorldTransform ( byte[] data )
 {
  if (data==null)
  throw new ArgumentNullException(Pdf3DActivation.b("",11));
  bzg().xgc();
 }
 /// <summary>
 /// The stack index at offset 0 fetches the state that Save stored; an object of another type
 /// arrives at bzg().xfe as null.
 /// </summary>
 private void Restore ( byte[] data )
 {
  if (data==null)
  throw new ArgumentNullException(Pdf3DActivation.b("",3));
  int stackIndex=BitConverter.ToInt32(data,0);
  GraphicsState state=Objects.yvu(stackIndex) as GraphicsState;
  bzg().xfe(state);
 }
 private void RotateWorldTransform ( byte[] data,int flags )
 {
  if (data==null)
  throw new ArgumentNullException(Pdf3DActivation.b("",2));
  int offset=0;
  int size=ByteSizes.byx;
  // Only the angle is read; flag bit 0x2000 chooses the matrix order.
  float angle=bzh(data,offset,size);
  MatrixOrder order=GetMatrixOrder(flags);
  bzg().xfe(angle,order);
 }
 /// <summary>
 /// Stores the result of bzg().xgd() under the record's stack index so that Restore can fetch it.
 /// </summary>
 private void Save ( byte[] data )
 {
  if (data==null)
  throw new ArgumentNullException(Pdf3DActivation.b("",18));
  int stackIndex=BitConverter.ToInt32(data,0);
  Objects.yvt(stackIndex,(object)bzg().xgd());
 }
 private void ScaleWorldTransform ( byte[] data,int flags )
 {
  if (data==null)
  throw new ArgumentNullException(Pdf3DActivation.b("",2));
  int offset=0;
  int size=ByteSizes.byx;
  // Both scale factors are read at ByteSizes.byx width before the order is taken from the flags.
  float sx=bzh(data,offset,size);
  offset+=size;
  float sy=bzh(data,offset,size);
  offset+=size;
  MatrixOrder order=GetMatrixOrder(flags);
  bzg().xfe(sx,sy,order);
 }
 private void SetAntiAliasMode ( byte[] data,int flags )
 {
  if (data==null)
  throw new ArgumentNullException(Pdf3DActivation.b("",15));
 }
 private void SetClipPath ( byte[] data,int flags )
 {
  if (data==null)
  throw new ArgumentNullException(Pdf3DActivation.b("",11));
  // The combine mode comes from bits 8 to 15 of the flags. The using disposes the stored path
  // after the clip is set, so the object left under that id is disposed.
  CombineMode mode=GetCombineMode(flags);
  using (GraphicsPath path=Objects.__nd4735e3a265e16eee03f5971(GetObjectId(flags)) as GraphicsPath)
  {
   if (path!=null)
   bzg().xfe(path,mode);
  }
 }
 private void SetClipRect ( byte[] data,int flags )
 {
  if (data==null)
  throw new ArgumentNullException(Pdf3DActivation.b("",2));
  int offset=0;
  int size=ByteSizes.byx;
  // The clip rectangle always uses ByteSizes.byx width; flag bit 0x4000 is not consulted here.
  RectangleF rect=ReadRectangleF(data,ref offset,size);
  CombineMode mode=GetCombineMode(flags);
  bzg().xfe(rect,mode);
 }
 private void SetClipRegion ( byte[] data,int flags )
 {
  if (data==null)
  throw new ArgumentNullException(Pdf3DActivation.b("",5));
  CombineMode mode=GetCombineMode(flags);
  Region region=Objects.__nd4735e3a265e16eee03f5971(GetObjectId(flags)) as Region;
  // A region that is missing, or empty when tested against Objects.yvr(), leaves the clip
  // unchanged.
  if (region==null||region.IsEmpty(Objects.yvr()))
  return;
  bzg().xfe(region,mode);
 }
 private void SetCompositingMode ( byte[] data,int flags )
 {
 }
 private void SetCompositingQuality ( byte[] data,int flags )
 {
 }
 private void SetInterpolationMode ( byte[] data,int flags )
 {
 }
 private void SetPageTransform ( byte[] data,int flags )
 {
  if (data==null)
  throw new ArgumentNullException(Pdf3DActivation.b("",2));
  // The unit comes straight from the flags and the scale is a single float at offset 0. World
  // units are ignored, Point stays Point and every other unit becomes Pixel. The scale is
  // multiplied by bzg().xfn(), so 1.5 with xfn() returning 2 passes 3.
  GraphicsUnit unit=(GraphicsUnit)flags;
  float scale=BitConverter.ToSingle(data,0);
  if (unit==GraphicsUnit.World)
  return;
  bzg().xfa(unit==GraphicsUnit.Point?unit:GraphicsUnit.Pixel);
  bzg().xfa(bzg().xfn()*scale);
 }
 private void SetPixelOffsetMode ( byte[] data,int flags )
 {
 }
 private void SetRenderingOrigin ( byte[] data )
 {
  if (data==null)
  throw new ArgumentNullException(Pdf3DActivation.b("",8));
  int offset=0;
  int size=ByteSizes.byv;
  // The origin is two Int32 values, x then y.
  int x=BitConverter.ToInt32(data,offset);
  offset+=size;
  int y=BitConverter.ToInt32(data,offset);
  Point origin=new Point(x,y);
  bzg().xfe(origin);
 }
 private void SetTextContrast ( int flags )
 {
 }
 private void SetTextRenderingHint ( int flags )
 {
  // The flags value is used directly as the TextRenderingHint.
  TextRenderingHint hint=(TextRenderingHint)flags;
  bzg().xfj().TextRenderingHint=hint;
 }
 private void SetWorldTransform ( byte[] data )
 {
  int offset=0;
  int size=ByteSizes.byx;
  // The six elements replace the world transform as a whole rather than being combined with it.
  Matrix matrix=ReadMatrix(data,ref offset,size);
  bzg().xfg(matrix);
 }
 private void TranslateWorldTransform ( byte[] data,int flags )
 {
  if (data==null)
  throw new ArgumentNullException(Pdf3DActivation.b("",5));
  int offset=0;
  int size=ByteSizes.byx;
  float dx=bzh(data,offset,size);
  offset+=size;
  float dy=bzh(data,offset,size);
  offset+=size;
  MatrixOrder order=GetMatrixOrder(flags);
  bzg().xfa(dx,dy,order);
 }
 /// <summary>
 /// Layout: version, one skipped Int32, pen flags, another skipped Int32, the width, then the
 /// optional fields in the order tested below, and the brush last. Each optional field moves the
 /// offset only when its flag bit is set, so reordering these blocks misaligns every later read.
 /// The pen starts with Color.Empty and gets its real colour from the brush at the end.
 /// </summary>
 private Pen ReadPen ( byte[] data,ref int offset )
 {
  if (data==null)
  throw new ArgumentNullException(Pdf3DActivation.b("",12));
  // Cleared first so that rrw never keeps a cap path from an earlier pen when this pen has no
  // custom end cap.
  rrw=null;
  Pen pen=null;
  int version=BitConverter.ToInt32(data,offset);
  offset+=ByteSizes.byv;
  offset+=ByteSizes.byv;
  int floatSize=ByteSizes.byx;
  PenFlags penFlags=(PenFlags)BitConverter.ToInt32(data,offset);
  offset+=ByteSizes.byv;
  offset+=ByteSizes.byv;
  float width=bzh(data,offset,floatSize);
  offset+=floatSize;
  pen=new Pen(Color.Empty,width);
  if ((penFlags&PenFlags.Transform)!=0)
  {
   Matrix transform=ReadMatrix(data,ref offset,ByteSizes.byx);
   pen.Transform=transform;
  }
  if ((penFlags&PenFlags.StartCap)!=0)
  {
   LineCap startCap=(LineCap)BitConverter.ToInt32(data,offset);
   offset+=ByteSizes.byv;
   pen.StartCap=startCap;
  }
  if ((penFlags&PenFlags.EndCap)!=0)
  {
   LineCap endCap=(LineCap)BitConverter.ToInt32(data,offset);
   offset+=ByteSizes.byv;
   pen.EndCap=endCap;
  }
  if ((penFlags&PenFlags.LineJoin)!=0)
  {
   LineJoin lineJoin=(LineJoin)BitConverter.ToInt32(data,offset);
   offset+=ByteSizes.byv;
   pen.LineJoin=lineJoin;
  }
  if ((penFlags&PenFlags.MiterLimit)!=0)
  {
   float miterLimit=BitConverter.ToSingle(data,offset);
   offset+=ByteSizes.byx;
   pen.MiterLimit=miterLimit;
  }
  if ((penFlags&PenFlags.DashStyle)!=0)
  {
   DashStyle dashStyle=(DashStyle)BitConverter.ToInt32(data,offset);
   offset+=ByteSizes.byv;
   pen.DashStyle=dashStyle;
  }
  if ((penFlags&PenFlags.DashCap)!=0)
  {
   DashCap dashCap=(DashCap)BitConverter.ToInt32(data,offset);
   offset+=ByteSizes.byv;
   pen.DashCap=dashCap;
  }
  if ((penFlags&PenFlags.DashOffset)!=0)
  {
   float dashOffset=BitConverter.ToSingle(data,offset);
   offset+=ByteSizes.byx;
   pen.DashOffset=dashOffset;
  }
  if ((penFlags&PenFlags.DashPattern)!=0)
  {
   float[] dashPattern=ReadFloatArray(data,ref offset,ByteSizes.byx);
   pen.DashPattern=dashPattern;
  }
  if ((penFlags&PenFlags.Alignment)!=0)
  {
   PenAlignment alignment=(PenAlignment)BitConverter.ToInt32(data,offset);
   offset+=ByteSizes.byv;
   pen.Alignment=alignment;
  }
  if ((penFlags&PenFlags.CompoundArray)!=0)
  {
   float[] compoundArray=ReadFloatArray(data,ref offset,ByteSizes.byx);
   pen.CompoundArray=compoundArray;
  }
  // A custom start cap is skipped whole by its Int32 size prefix.
  if ((penFlags&PenFlags.CustomStartCap)!=0)
  {
   int capSize=BitConverter.ToInt32(data,offset);
   offset+=ByteSizes.byv;
   offset+=capSize;
  }
  // After skipping four Int32 fields, the end cap is read at the current offset without advancing.
  // The scan then steps one Int32 at a time until it meets a value equal to the pen's version, and
  // ReadCapPath starts there. If no match exists, BitConverter throws past the end and PlayRecord
  // swallows the record.
  if ((penFlags&PenFlags.CustomEndCap)!=0)
  {
   BitConverter.ToInt32(data,offset);
   offset+=ByteSizes.byv;
   offset+=ByteSizes.byv;
   offset+=ByteSizes.byv;
   offset+=ByteSizes.byv;
   LineCap endCap=(LineCap)BitConverter.ToInt32(data,offset);
   int marker=0;
   do
   {
    offset+=ByteSizes.byv;
    marker=BitConverter.ToInt32(data,offset);
   }
   while(marker!=version);
   // The pen flags are passed as the path flags, so bit 0x4000 of the pen flags selects the cap
   // points' width. rrw gets its own path built from the cap's points and types.
   GraphicsPath capPath=ReadCapPath(data,ref offset,(int)penFlags);
   rrw=new GraphicsPath(capPath.PathPoints,capPath.PathTypes);
   pen.Width=width;
   pen.EndCap=endCap;
  }
  // ReadBrush first skips a version Int32 and then reads the brush type, so the brush data must
  // start right after the last optional pen field.
  Brush brush=ReadBrush(data,ref offset);
  pen.Brush=brush;
  return pen;
 }
 /// <summary>
 /// Skips the Int32 that the end-cap scan stopped on, reads the point count, and skips one more
 /// Int32. Then come the points, followed by one type byte per point.
 /// </summary>
 private GraphicsPath ReadCapPath ( byte[] data,ref int offset,int flags )
 {
  GraphicsPath path=null;
  PointF[] points=null;
  int count=0;
  offset+=ByteSizes.byv;
  count=BitConverter.ToInt32(data,offset);
  offset+=ByteSizes.byv;
  BitConverter.ToInt32(data,offset);
  offset+=ByteSizes.byv;
  points=ReadPoints(data,ref offset,count,GetCoordinateSize(flags));
  byte[] types=new byte[count];
  Array.Copy(data,offset,types,0,count);
  path=new GraphicsPath(points,types);
  offset+=count;
  return path;
 }
 /// <summary>
 /// Layout: version, format, then format-specific data. A raw bitmap has width, height, stride,
 /// pixel format and one skipped Int32, followed by the pixels; when width, height or stride is
 /// zero, the rest of the payload is decoded as a compressed image instead. A metafile skips one
 /// Int32 and reads its byte length. Any other format leaves length at 0, and the decode of an
 /// empty stream throws.
 /// </summary>
 private Image ReadImage ( byte[] data,ref int offset )
 {
  if (data==null)
  throw new ArgumentNullException(Pdf3DActivation.b("",16));
  offset+=ByteSizes.byv;
  int size=ByteSizes.byv;
  Image image=null;
  ObjectImageFormat format=(ObjectImageFormat)BitConverter.ToInt32(data,offset);
  offset+=size;
  if (format==ObjectImageFormat.NotImageObject)
  return image;
  bool decoded=false;
  int length=0;
  if (format==ObjectImageFormat.Bitmap)
  {
   int width=BitConverter.ToInt32(data,offset);
   offset+=size;
   int height=BitConverter.ToInt32(data,offset);
   offset+=size;
   int stride=BitConverter.ToInt32(data,offset);
   offset+=size;
   PixelFormat pixelFormat=(PixelFormat)BitConverter.ToInt32(data,offset);
   offset+=size;
   decoded=width!=0&&height!=0&&stride!=0;
   offset+=ByteSizes.byv;
   if (decoded)
   {
    // The pixel bytes are stride × height, computed as a long; 400 × 100 needs 40000 bytes after
    // the offset, or the record is rejected.
    long required=(long)stride*height;
    if (stride<0||height<0||offset<0||offset>data.Length||required>data.Length-offset)
    throw new ArgumentOutOfRangeException();
    length=(int)required;
    byte[] pixels=new byte[length];
    Array.Copy(data,offset,pixels,0,length);
    Bitmap bitmap=new Bitmap(width,height,pixelFormat);
    BitmapData bitmapData=bitmap.LockBits(new Rectangle(0,0,width,height),ImageLockMode.ReadWrite,pixelFormat);
    IntPtr scan0=bitmapData.Scan0;
    long capacity=(long)Math.Abs(bitmapData.Stride)*height;
    // The copy is the smaller of the source size and the locked bitmap's size, so a source stride
    // larger than the bitmap's cannot write past the locked buffer.
    int copyLength=(int)Math.Min((long)length,capacity);
    Marshal.Copy(pixels,0,scan0,copyLength);
    bitmap.UnlockBits(bitmapData);
    image=bitmap;
    pixels=null;
   }
   else
   length=data.Length-offset;
  }
  else if (format==ObjectImageFormat.Metafile)
  {
   offset+=ByteSizes.byv;
   length=BitConverter.ToInt32(data,offset);
   offset+=ByteSizes.byv;
  }
  if (decoded)
  return image;
  // The stream is not disposed, because an image from Image.FromStream needs its stream for as
  // long as the image lives.
  MemoryStream stream=new MemoryStream(data,offset,length);
  image=Image.FromStream(stream);
  return image;
 }
 /// <summary>
 /// Layout: version, point count, path flags, points, point types, padding. Flag bit 0x2000 selects
 /// Winding and bit 0x4000 selects the point width. A count of zero or less gives an empty path
 /// with only the fill mode set.
 /// </summary>
 private GraphicsPath ReadPath ( byte[] data,ref int offset )
 {
  if (data==null)
  throw new ArgumentNullException(Pdf3DActivation.b("",2));
  offset+=ByteSizes.byv;
  GraphicsPath path=null;
  int count=BitConverter.ToInt32(data,offset);
  offset+=ByteSizes.byv;
  int pathFlags=BitConverter.ToInt32(data,offset);
  offset+=ByteSizes.byv;
  FillMode fillMode=GetFillMode(pathFlags);
  if (count>0)
  {
   int size=GetCoordinateSize(pathFlags);
   PointF[] points=ReadPoints(data,ref offset,count,size);
   byte[] types=new byte[count];
   Array.Copy(data,offset,types,0,count);
   path=new GraphicsPath(points,types);
   offset+=count;
   // The type bytes are padded to a multiple of four, so 5 types consume 8 bytes.
   int remainder=count%4;
   if (remainder>0)
   offset+=(4-remainder);
  }
  else
  path=new GraphicsPath();
  path.FillMode=fillMode;
  return path;
 }
 /// <summary>
 /// The Int32 count is halved to give the number of combine modes, and the modes are stored in
 /// reverse order. The first node starts the region, and each further node is combined using the
 /// next stored mode. With count 4, modes m0 and m1 are stored as [m1, m0], so the second node
 /// combines by m1 and the third by m0. Reading stops early at the end of the payload.
 /// </summary>
 private Region ReadRegion ( byte[] data,ref int offset )
 {
  if (data==null)
  throw new ArgumentNullException(Pdf3DActivation.b("",8));
  Region region=null;
  offset+=ByteSizes.byv;
  int size=ByteSizes.byv;
  int count=BitConverter.ToInt32(data,offset);
  offset+=size;
  count/=2;
  CombineMode[] modes=new CombineMode[count];
  for (int i=0;i<count;i++)
  {
   int mode=BitConverter.ToInt32(data,offset);
   offset+=size;
   modes[modes.Length-1-i]=(CombineMode)mode;
  }
  region=ReadRegionNode(data,ref offset,size);
  if (offset>=data.Length||modes.Length<=0)
  return region;
  for (int j=0;j<modes.Length;j++)
  {
   if (offset>=data.Length)
   break;
   Region node=ReadRegionNode(data,ref offset,size);
   region=CombineRegions(region,node,modes[j]);
  }
  return region;
 }
 /// <summary>
 /// Layout: version, em size, unit, style, one skipped Int32, the name length in characters, and
 /// the UTF-16 family name. The em size is divided by bzg().xfn(), so 24 with xfn() returning 2
 /// gives 12.
 /// </summary>
 private Font ReadFont ( byte[] data,ref int offset )
 {
  if (data==null)
  throw new ArgumentNullException(Pdf3DActivation.b("",2));
  offset+=ByteSizes.byv;
  int size=ByteSizes.byx;
  float emSize=bzh(data,offset,size);
  offset+=size;
  emSize/=bzg().xfn();
  GraphicsUnit unit=(GraphicsUnit)BitConverter.ToInt32(data,offset);
  offset+=ByteSizes.byv;
  FontStyle style=(FontStyle)BitConverter.ToInt32(data,offset);
  offset+=ByteSizes.byv;
  offset+=ByteSizes.byv;
  int length=BitConverter.ToInt32(data,offset);
  offset+=ByteSizes.byv;
  int byteCount=length<<1;
  char[] chars=Encoding.Unicode.GetChars(data,offset,byteCount);
  offset+=byteCount;
  string familyName=new string(chars);
  return new Font(familyName,emSize,style,unit);
 }
 /// <summary>
 /// The fields are read in a fixed order: version, format flags, a skipped Int32, alignment, line
 /// alignment, digit substitution, digit language (low 16 bits), first tab offset, hotkey prefix,
 /// 12 skipped bytes, trimming, tab-stop count, range count, then the tab stops and the ranges.
 /// Each range is stored as first and last, so 2 and 7 become CharacterRange(2,5).
 /// </summary>
 private StringFormat ReadStringFormat ( byte[] data,ref int offset )
 {
  if (data==null)
  throw new ArgumentNullException(Pdf3DActivation.b("",7));
  offset+=ByteSizes.byv;
  int size=ByteSizes.byv;
  int value=BitConverter.ToInt32(data,offset);
  offset+=size;
  StringFormat format=new StringFormat((StringFormatFlags)value);
  offset+=size;
  value=BitConverter.ToInt32(data,offset);
  offset+=size;
  format.Alignment=(StringAlignment)value;
  value=BitConverter.ToInt32(data,offset);
  offset+=size;
  format.LineAlignment=(StringAlignment)value;
  value=BitConverter.ToInt32(data,offset);
  offset+=size;
  StringDigitSubstitute substitute=(StringDigitSubstitute)value;
  int language=BitConverter.ToInt32(data,offset)&65535;
  offset+=size;
  format.SetDigitSubstitution(language,substitute);
  float firstTabOffset=BitConverter.ToSingle(data,offset);
  offset+=ByteSizes.byx;
  value=BitConverter.ToInt32(data,offset);
  offset+=size;
  format.HotkeyPrefix=(HotkeyPrefix)value;
  offset+=12;
  value=BitConverter.ToInt32(data,offset);
  offset+=size;
  format.Trimming=(StringTrimming)value;
  int tabStopCount=BitConverter.ToInt32(data,offset);
  offset+=size;
  int rangeCount=BitConverter.ToInt32(data,offset);
  offset+=size;
  if (tabStopCount>0)
  {
   float[] tabStops=new float[tabStopCount];
   for (int i=0;i<tabStopCount;i++)
   {
    tabStops[i]=BitConverter.ToSingle(data,offset);
    offset+=ByteSizes.byx;
   }
   format.SetTabStops(firstTabOffset,tabStops);
  }
  if (rangeCount>0)
  {
   CharacterRange[] ranges=new CharacterRange[rangeCount];
   for (int j=0;j<rangeCount;j++)
   {
    int first=BitConverter.ToInt32(data,offset);
    offset+=ByteSizes.byv;
    int last=BitConverter.ToInt32(data,offset);
    offset+=ByteSizes.byv;
    ranges[j]=new CharacterRange(first,last-first);
   }
   format.SetMeasurableCharacterRanges(ranges);
  }
  return format;
 }
 /// <summary>
 /// Skips a version Int32, then reads the brush type. A type outside the switch returns null, and
 /// callers then pass a null brush on.
 /// </summary>
 private Brush ReadBrush ( byte[] data,ref int offset )
 {
  offset+=ByteSizes.byv;
  BrushType type=(BrushType)BitConverter.ToInt32(data,offset);
  offset+=ByteSizes.byv;
  Brush brush=null;
  switch (type)
  {
   case BrushType.SolidBrush:
    Color color=ReadColor(data,ref offset);
    brush=new SolidBrush(color);
    break;
   case BrushType.HatchBrush:
    brush=ReadHatchBrush(data,ref offset);
    break;
   case BrushType.TextureBrush:
    brush=ReadTextureBrush(data,ref offset);
    break;
   case BrushType.PathGradientBrush:
    brush=ReadPathGradientBrush(data,ref offset);
    break;
   case BrushType.LienarGradientBrush:
    brush=ReadLinearGradientBrush(data,ref offset);
    break;
  }
  return brush;
 }
 /// <summary>
 /// Layout: hatch style as an Int32, then the foreground and background colours.
 /// </summary>
 private Brush ReadHatchBrush ( byte[] data,ref int offset )
 {
  if (data==null)
  throw new ArgumentNullException(Pdf3DActivation.b("",0));
  int size=ByteSizes.byv;
  int value=BitConverter.ToInt32(data,offset);
  offset+=size;
  HatchStyle style=(HatchStyle)value;
  Color foreColor=ReadColor(data,ref offset);
  Color backColor=ReadColor(data,ref offset);
  HatchBrush brush=new HatchBrush(style,foreColor,backColor);
  return brush;
 }
 /// <summary>
 /// Layout: gradient flags, wrap mode, rectangle, four colours, then the optional data. Only the
 /// first two colours reach the brush, with angle 0. An empty Blend is set first and is kept unless
 /// flag bit 8 supplies factors. Bit 2 adds a transform, bit 4 adds interpolation colours (only if
 /// bytes remain), and bit 128 turns on gamma correction.
 /// </summary>
 private Brush ReadLinearGradientBrush ( byte[] data,ref int offset )
 {
  if (data==null)
  throw new ArgumentNullException(Pdf3DActivation.b("",13));
  int colorCount=4;
  int size=ByteSizes.byv;
  GradientBrushFlags gradientFlags=ReadGradientFlags(data,ref offset);
  WrapMode wrapMode=ReadWrapMode(data,ref offset);
  size=ByteSizes.byx;
  RectangleF rect=ReadRectangleF(data,ref offset,size);
  Color[] colors=new Color[colorCount];
  for (int i=0;i<colorCount;i++)
  {
   Color color=ReadColor(data,ref offset);
   colors[i]=color;
  }
  LinearGradientBrush brush=new LinearGradientBrush(rect,colors[0],colors[1],0f);
  Blend emptyBlend=new Blend();
  brush.Blend=emptyBlend;
  brush.WrapMode=wrapMode;
  if (((int)gradientFlags&2)>0)
  {
   // size was reassigned to ByteSizes.byx above, so the transform is read at the same width as the
   // rectangle.
   Matrix transform=ReadMatrix(data,ref offset,size);
   brush.Transform=transform;
  }
  if (((int)gradientFlags&8)>0)
  {
   float[] positions;
   float[] factors;
   offset=ReadBlend(data,offset,ByteSizes.byx,out positions,out factors);
   Blend blend=new Blend();
   blend.Factors=factors;
   blend.Positions=positions;
   brush.Blend=blend;
  }
  if (((int)gradientFlags&4)>0&&offset<data.Length)
  {
   ColorBlend colorBlend=ReadColorBlend(data,ref offset,ByteSizes.byx);
   brush.InterpolationColors=colorBlend;
  }
  brush.GammaCorrection=((int)gradientFlags&128)>0;
  return brush;
 }
 /// <summary>
 /// Layout: gradient flags, wrap mode, centre colour, centre point, surround-colour count and
 /// colours, a skipped Int32, the boundary path, and then the optional matrix, blend, colour blend
 /// and focus scales. The brush is built from the boundary's points only, so the path's point types
 /// and fill mode are not used.
 /// </summary>
 private Brush ReadPathGradientBrush ( byte[] data,ref int offset )
 {
  if (data==null)
  throw new ArgumentNullException(Pdf3DActivation.b("",6));
  GradientBrushFlags gradientFlags=ReadGradientFlags(data,ref offset);
  WrapMode wrapMode=ReadWrapMode(data,ref offset);
  Color centerColor=ReadColor(data,ref offset);
  PointF centerPoint=ReadPoint(data,ref offset,ByteSizes.byx);
  int count=BitConverter.ToInt32(data,offset);
  offset+=ByteSizes.byv;
  Color[] surroundColors=new Color[count];
  for (int i=0;i<count;i++)
  {
   Color color=ReadColor(data,ref offset);
   surroundColors[i]=color;
  }
  BitConverter.ToInt32(data,offset);
  offset+=ByteSizes.byv;
  GraphicsPath boundary=ReadPath(data,ref offset);
  PathGradientBrush brush=new PathGradientBrush(boundary.PathPoints,wrapMode);
  brush.CenterColor=centerColor;
  brush.CenterPoint=centerPoint;
  brush.SurroundColors=surroundColors;
  Blend emptyBlend=new Blend();
  brush.Blend=emptyBlend;
  if ((gradientFlags&GradientBrushFlags.Matrix)!=0)
  {
   Matrix transform=ReadMatrix(data,ref offset,ByteSizes.byx);
   brush.Transform=transform;
  }
  if ((gradientFlags&GradientBrushFlags.Blend)!=0)
  {
   float[] positions;
   float[] factors;
   offset=ReadBlend(data,offset,ByteSizes.byx,out positions,out factors);
   Blend blend=new Blend();
   blend.Factors=factors;
   blend.Positions=positions;
   brush.Blend=blend;
  }
  if ((gradientFlags&GradientBrushFlags.ColorBlend)!=0)
  {
   ColorBlend colorBlend=ReadColorBlend(data,ref offset,ByteSizes.byx);
   brush.InterpolationColors=colorBlend;
  }
  if ((gradientFlags&GradientBrushFlags.FocusScales)!=0)
  {
   // An Int32 before the focus-scale pair is skipped.
   offset+=ByteSizes.byv;
   PointF focusScales=ReadPoint(data,ref offset,ByteSizes.byx);
   brush.FocusScales=focusScales;
  }
  return brush;
 }
 private Brush ReadTextureBrush ( byte[] data,ref int offset )
 {
  // Bit 2 of the leading Int32 flags marks a transform, which is stored before the image data. The
  // transform is therefore read before ReadImage and applied to the brush afterwards.
  int brushFlags=BitConverter.ToInt32(data,offset);
  offset+=ByteSizes.byv;
  bool hasTransform=(brushFlags&2)!=0;
  WrapMode wrapMode=ReadWrapMode(data,ref offset);
  Matrix transform=null;
  if (hasTransform)
  transform=ReadMatrix(data,ref offset,ByteSizes.byx);
  Image image=ReadImage(data,ref offset);
  TextureBrush brush=new TextureBrush(image,wrapMode);
  if (hasTransform)
  brush.Transform=transform;
  return brush;
 }
 /// <summary>
 /// Flag bit 0x4000 selects the ByteSizes.byw width for coordinates; otherwise they use the
 /// ByteSizes.byx float width.
 /// </summary>
 private int GetCoordinateSize ( int flags )
 {
  if ((flags&16384)==0)
  return ByteSizes.byx;
  return ByteSizes.byw;
 }
 private WrapMode ReadWrapMode ( byte[] data,ref int offset )
 {
  int value=BitConverter.ToInt32(data,offset);
  offset+=ByteSizes.byv;
  WrapMode mode=(WrapMode)value;
  return mode;
 }
 private GradientBrushFlags ReadGradientFlags ( byte[] data,ref int offset )
 {
  int value=BitConverter.ToInt32(data,offset);
  offset+=ByteSizes.byv;
  GradientBrushFlags gradientFlags=(GradientBrushFlags)value;
  return gradientFlags;
 }
 /// <summary>
 /// Unlike the ref-based readers, this returns the offset past the data. Positions come before
 /// factors, and both arrays are sorted by position together so that each factor stays with its
 /// position. Positions [1,0] with factors [0.2,0.8] become [0,1] and [0.8,0.2].
 /// </summary>
 private int ReadBlend ( byte[] data,int offset,int size,out float[] positions,out float[] factors )
 {
  int position=offset;
  int count=BitConverter.ToInt32(data,position);
  position+=ByteSizes.byv;
  positions=new float[count];
  factors=new float[count];
  for (int i=0;i<count;i++)
  {
   positions[i]=bzh(data,position,ByteSizes.byx);
   position+=ByteSizes.byx;
  }
  for (int j=0;j<count;j++)
  {
   factors[j]=bzh(data,position,ByteSizes.byx);
   position+=ByteSizes.byx;
  }
  Array.Sort<float,float>(positions,factors);
  return position;
 }
 /// <summary>
 /// Positions come first, then one colour per position, and both arrays are sorted together by
 /// position before being placed in the ColorBlend.
 /// </summary>
 private ColorBlend ReadColorBlend ( byte[] data,ref int offset,int size )
 {
  int count=BitConverter.ToInt32(data,offset);
  offset+=ByteSizes.byv;
  float[] positions=new float[count];
  for (int i=0;i<count;i++)
  {
   float position=bzh(data,offset,size);
   offset+=size;
   positions[i]=position;
  }
  Color[] colors=new Color[count];
  for (int j=0;j<count;j++)
  {
   Color color=ReadColor(data,ref offset);
   colors[j]=color;
  }
  ColorBlend blend=new ColorBlend(count);
  Array.Sort<float,Color>(positions,colors);
  blend.Positions=positions;
  blend.Colors=colors;
  return blend;
 }
 private PointF[] ReadPoints ( byte[] data,ref int offset,int count,int size )
 {
  // Each point needs 2 × size bytes, computed as a long so that a large count cannot overflow.
  // Three points at size 4 need 24 bytes after the offset, or the call throws.
  if (count<0||offset<0||offset>data.Length||(long)count*size*2>data.Length-offset)
  throw new ArgumentOutOfRangeException();
  PointF[] points=new PointF[count];
  for (int i=0;i<count;i++)
  points[i]=ReadPoint(data,ref offset,size);
  return points;
 }
 private PointF ReadPoint ( byte[] data,ref int offset,int size )
 {
  float x=bzh(data,offset,size);
  offset+=size;
  float y=bzh(data,offset,size);
  offset+=size;
  PointF point=new PointF(x,y);
  return point;
 }
 private RectangleF ReadRectangleF ( byte[] data,ref int offset,int size )
 {
  if (data==null)
  throw new ArgumentNullException(Pdf3DActivation.b("",9));
  float x=bzh(data,offset,size);
  offset+=size;
  float y=bzh(data,offset,size);
  offset+=size;
  float width=bzh(data,offset,size);
  offset+=size;
  float height=bzh(data,offset,size);
  offset+=size;
  return new RectangleF(x,y,width,height);
 }
 /// <summary>
 /// Despite the ref parameter, the offset is left unchanged, so callers use this only for the last
 /// field they read.
 /// </summary>
 private int PeekInt32 ( byte[] data,ref int offset )
 {
  int value=BitConverter.ToInt32(data,offset);
  return value;
 }
 private Color ReadColor ( byte[] data,ref int offset )
 {
  if (data==null)
  throw new ArgumentNullException(Pdf3DActivation.b("",3));
  // The bytes arrive in blue, green, red, alpha order; 10, 20, 30, 255 gives alpha 255, red 30,
  // green 20, blue 10.
  byte blue=data[offset];
  offset+=1;
  byte green=data[offset];
  offset+=1;
  byte red=data[offset];
  offset+=1;
  byte alpha=data[offset];
  offset+=1;
  Color color=Color.FromArgb(alpha,red,green,blue);
  return color;
 }
 private Matrix ReadMatrix ( byte[] data,ref int offset,int size )
 {
  if (data==null)
  throw new ArgumentNullException(Pdf3DActivation.b("",15));
  float[] elements=new float[6];
  for (int i=0;i<elements.Length;i++)
  {
   float element=bzh(data,offset,size);
   offset+=size;
   elements[i]=element;
  }
  // The six values map in order to m11, m12, m21, m22, dx and dy of the Matrix constructor.
  Matrix matrix=new Matrix(elements[0],elements[1],elements[2],elements[3],elements[4],elements[5]);
  return matrix;
 }
 private CombineMode GetCombineMode ( int flags )
 {
  // Bits 8 to 15 of the flags map directly onto CombineMode, so flags 0x0103 give 1, which is
  // Intersect.
  int value=((flags>>8)&255);
  CombineMode mode=(CombineMode)value;
  return mode;
 }
 private MatrixOrder GetMatrixOrder ( int flags )
 {
  // Flag bit 0x2000 means Append; without it, transforms are prepended.
  if ((flags&8192)!=0)
  return MatrixOrder.Append;
  return MatrixOrder.Prepend;
 }
 private float[] ReadFloatArray ( byte[] data,ref int offset,int size )
 {
  if (data==null)
  throw new ArgumentNullException(Pdf3DActivation.b("",7));
  // An Int32 count prefix is followed by that many values at the given width.
  int count=BitConverter.ToInt32(data,offset);
  offset+=ByteSizes.byv;
  float[] values=new float[count];
  for (int i=0;i<count;i++)
  {
   float value=bzh(data,offset,size);
   offset+=size;
   values[i]=value;
  }
  return values;
 }
 private GraphicsPath ReadRegionPath ( byte[] data,ref int offset,int size )
 {
  if (data==null)
  throw new ArgumentNullException(Pdf3DActivation.b("",10));
  // A leading size Int32 is skipped, and ReadPath then starts at its own version field.
  BitConverter.ToInt32(data,offset);
  offset+=ByteSizes.byv;
  GraphicsPath path=ReadPath(data,ref offset);
  return path;
 }
 /// <summary>
 /// An init state outside the switch returns null. If a later node then comes back null,
 /// CombineRegions throws and PlayRecord drops the region object.
 /// </summary>
 private Region ReadRegionNode ( byte[] data,ref int offset,int size )
 {
  if (data==null)
  throw new ArgumentNullException(Pdf3DActivation.b("",6));
  Region region=null;
  int value=BitConverter.ToInt32(data,offset);
  offset+=ByteSizes.byv;
  ObjectRegionInitState state=(ObjectRegionInitState)value;
  switch (state)
  {
   case ObjectRegionInitState.Rectangle:
    RectangleF rect=ReadRectangleF(data,ref offset,size);
    region=new Region(rect);
    break;
   case ObjectRegionInitState.GraphpicsPath:
    GraphicsPath path=ReadRegionPath(data,ref offset,size);
    if (path!=null)
    region=new Region(path);
    break;
   case ObjectRegionInitState.Empty:
    region=new Region(RectangleF.Empty);
    region.MakeEmpty();
    break;
   case ObjectRegionInitState.Infinity:
    region=new Region();
    region.MakeInfinite();
    break;
  }
  return region;
 }
 /// <summary>
 /// Replace returns a clone of other and leaves target untouched; the other modes change target in
 /// place. A mode value outside the switch returns target unchanged.
 /// </summary>
 private Region CombineRegions ( Region target,Region other,CombineMode mode )
 {
  if (target==null)
  throw new ArgumentNullException(Pdf3DActivation.b("",12));
  if (other==null)
  throw new ArgumentNullException(Pdf3DActivation.b("",12));
  switch (mode)
  {
   case CombineMode.Replace:
    target=other.Clone();
    break;
   case CombineMode.Intersect:
    target.Intersect(other);
    break;
   case CombineMode.Union:
    target.Union(other);
    break;
   case CombineMode.Xor:
    target.Xor(other);
    break;
   case CombineMode.Exclude:
    target.Exclude(other);
    break;
   case CombineMode.Complement:
    target.Complement(other);
    break;
  }
  return target;
 }
 private int GetObjectId ( int flags )
 {
  // The id is the low byte of the flags, from 0 to 255; flags 0x8203 give id 3.
  int id=(flags&255);
  return id;
 }
 private bool IsColorBrush ( int flags )
 {
  // Flag bit 0x8000 means the brush is an inline colour rather than a registry id.
  bool isColor=((flags&32768)>0);
  return isColor;
 }
 private FillMode GetFillMode ( int flags )
 {
  // Flag bit 0x2000 selects Winding; otherwise the fill mode is Alternate.
  if ((flags&8192)!=0)
  return FillMode.Winding;
  else
  return FillMode.Alternate;
 }
 /// <summary>
 /// An inline colour consumes four bytes and an id consumes one Int32. Unlike the overload below,
 /// this one does not tell the caller which case occurred.
 /// </summary>
 private Brush ReadFillBrush ( byte[] data,ref int offset,int flags )
 {
  Brush brush=null;
  if (IsColorBrush(flags))
  {
   Color color=ReadColor(data,ref offset);
   brush=new SolidBrush(color);
  }
  else
  {
   int brushId=BitConverter.ToInt32(data,offset);
   offset+=ByteSizes.byv;
   brush=Objects.yvr(brushId);
  }
  return brush;
 }
 /// <summary>
 /// ownsBrush is true only for a brush built here from an inline colour, so the caller disposes
 /// only that brush and leaves registry brushes alone.
 /// </summary>
 private Brush ReadFillBrush ( byte[] data,ref int offset,int flags,out bool ownsBrush )
 {
  Brush brush=null;
  if (IsColorBrush(flags))
  {
   Color color=ReadColor(data,ref offset);
   brush=new SolidBrush(color);
   ownsBrush=true;
  }
  else
  {
   int brushId=BitConverter.ToInt32(data,offset);
   offset+=ByteSizes.byv;
   brush=Objects.yvr(brushId);
   ownsBrush=false;
  }
  return brush;
 }
 private Rectangle ReadRectangle ( byte[] data,ref int offset )
 {
  int size=ByteSizes.byv;
  // Four Int32 values follow in order: x, y, width, then height.
  int x=BitConverter.ToInt32(data,offset);
  offset+=size;
  int y=BitConverter.ToInt32(data,offset);
  offset+=size;
  int width=BitConverter.ToInt32(data,offset);
  offset+=size;
  int height=BitConverter.ToInt32(data,offset);
  offset+=size;
  Rectangle rect=new Rectangle(x,y,width,height);
  return rect;
 }
 private void TrackDualRecord ( EmfPlusRecordType recordType,int flags,int dataSize,IntPtr data,PlayRecordCallback callbackData )
 {
  // A GetDC record in a metafile that is not EmfPlusDual starts forwarding, and the GetDC record
  // itself is not forwarded.
  if (recordType==EmfPlusRecordType.GetDC&&bzk()!=MetafileType.EmfPlusDual)
  {
   rrv=true;
   return;
  }
  if (!rrv)
  return;
  // Record types 1 to 122 are the EMF record range. Each of them is forwarded to the base overload
  // while forwarding is on, and the first record outside that range, such as an EMF+ record, turns
  // forwarding off.
  bool isEmfRecord=(int)recordType>=1&&(int)recordType<=122;
  if (isEmfRecord)
  __n6b51d431df5d7f141cbececc(recordType,flags,dataSize,data,callbackData);
  else
  rrv=false;
 }
 private bool IsValidRectangle ( RectangleF rect )
 {
  // Only NaN is rejected; infinite, negative or zero sizes pass.
  if (float.IsNaN(rect.X)||float.IsNaN(rect.Y)||float.IsNaN(rect.Width)||float.IsNaN(rect.Height))
  return false;
  return true;
 }
 private MemoryStream GetImageStream ( Image image )
 {
  // Non-bitmaps and PNG bitmaps return null so that the caller draws the original image.
  if (image==null||!(image is Bitmap)||image.RawFormat.Equals(ImageFormat.Png))
  return null;
  MemoryStream stream=new MemoryStream();
  // Every other bitmap is saved at quality 100 with the encoder whose MIME type matches the fixed
  // string. A missing encoder or a failed save also returns null, and a returned stream belongs to
  // the caller.
  EncoderParameter quality=new EncoderParameter(System.Drawing.Imaging.Encoder.Quality,(byte)100);
  EncoderParameters parameters=new EncoderParameters(1);
  parameters.Param[0]=quality;
  ImageCodecInfo[] encoders=ImageCodecInfo.GetImageEncoders();
  ImageCodecInfo codec=null;
  foreach (ImageCodecInfo encoder in encoders)
  {
   if (encoder.MimeType==Pdf3DActivation.b("",15))
   {
    codec=encoder;
    break;
   }
  }
  if (codec==null)
  {
   stream.Dispose();
   stream=null;
   return stream;
  }
  try
  {
   try
   {
    image.Save(stream,codec,parameters);
   }
   catch
   {
    stream.Dispose();
    stream=null;
   }
  }
  finally
  {
   quality.Dispose();
   quality=null;
   codec=null;
  }
  return stream;
 }
 private bool HasDevanagari ( string text )
 {
  foreach (char c in text)
  {
   // 2304 to 2431 is U+0900 to U+097F, the Devanagari block; one character in that range is
   // enough.
   if ((c>=2304)&&(c<=2431))
   return true;
  }
  return false;
 }
}
