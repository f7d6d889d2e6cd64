/*
 * Plays back the records of an EMF or EMF+ metafile onto the RenderTarget returned by kyd(). The
 * enumeration callback copies each record's bytes into a managed buffer and dispatches on the
 * record type to a handler. Each handler parses the payload at a running offset and calls into
 * kyd(). Object records decode pens, brushes, paths, regions, images, fonts and string formats and
 * store them in a lazily created ObjectTable keyed by the low byte of the flags; drawing records
 * later fetch them by that id, so an object record must precede the draws that use it. Save and
 * container records store state in the table by index for the matching Restore or EndContainer,
 * while fields rdt, rdu and rdv carry state from one record to the next.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Drawing.Text;
using System.IO;
using System.Runtime.InteropServices;

internal partial class MetafileGraphics : MetafilePlayer{
	/// <summary>
	/// Reports the metafile type given to the first constructor; the RenderTarget constructor does
	/// not assign rds.
	/// </summary>
	public override MetafileType MetafileKind(){
		return rds;
	}
	/// <summary>
	/// Created on first access, so handlers can store and fetch objects without setup; once the
	/// cleanup method clears rdp, the next access starts an empty table.
	/// </summary>
	private ObjectTable Objects{
		get{
			if(rdp == null){
				rdp = new ObjectTable();
			}
			return rdp;
		}
	}
	/// <summary>
	/// Starts with rdv true so the FillRects test runs; the page width and height each get their
	/// own PdfUnitConvertor in rdq and rdr.
	/// </summary>
	public MetafileGraphics(MetafileType A_0,SizeF A_1):base(A_1){
		rdv = true;
		rds = A_0;
		rdq = new LanvoDex.Graphics.PdfUnitConvertor(A_1.Width);
		rdr = new LanvoDex.Graphics.PdfUnitConvertor(A_1.Height);
	}
	/// <summary>
	/// Same as above but builds on an existing RenderTarget; rds is left as it is, so MetafileKind
	/// reports whatever rds already holds.
	/// </summary>
	public MetafileGraphics(RenderTarget A_0,SizeF A_1):base(A_0){
		rdv = true;
		rdq = new LanvoDex.Graphics.PdfUnitConvertor(A_1.Width);
		rdr = new LanvoDex.Graphics.PdfUnitConvertor(A_1.Height);
	}
	/// <summary>
	/// Runs the base cleanup first, then disposes the object table and the stored cap path and
	/// nulls both fields, so a later Objects access builds a fresh table and DrawCurve sees no cap
	/// points.
	/// </summary>
	public override void __n5feceb66ffc86f38d952786c(){
		base.__n5feceb66ffc86f38d952786c();
		if(rdp != null){
			rdp.Dispose();
			rdp = null;
		}
		if(rdu != null){
			rdu.Dispose();
			rdu = null;
		}
	}
	/// <summary>
	/// Hands EnumerateRecord to the base class as the callback invoked for each metafile record.
	/// </summary>
	protected override Graphics.EnumerateMetafileProc CreateEnumerateProc(){
		return new Graphics.EnumerateMetafileProc(EnumerateRecord);
	}
	/// <summary>
	/// Called once per record. The unmanaged payload is copied into a buffer of dataSize bytes;
	/// when data is IntPtr.Zero the buffer stays all zeros of that length, so handlers still
	/// receive a non-null array. The method returns true for every record, so enumeration continues
	/// whatever a handler does.
	/// </summary>
	private bool EnumerateRecord(EmfPlusRecordType recordType,int flags,int dataSize,IntPtr data,PlayRecordCallback callback){
		byte[] buffer=new byte[dataSize];
		if(data!=IntPtr.Zero){
			Marshal.Copy(data,buffer,0,dataSize);
		}
		// Runs before the switch for every record: it sets rdt on a GetDC record and, while rdt is
		// set, forwards classic EMF records to the base player, so those records are both played
		// there and seen by the switch below.
		PlayEmfRecord(recordType,flags,dataSize,data,callback);
		// An exception from any handler, including one raised by reading past the buffer, is
		// caught below and handling moves on to the next record.
		try{
			switch(recordType){
				case EmfPlusRecordType.EmfHeader:{
					ReadEmfHeader(buffer);
					break;
				}
				// Both the classic EMF end record and the EMF+ end-of-file record close the page
				// through kyd().puv().
				case EmfPlusRecordType.EmfEof:
				case EmfPlusRecordType.EndOfFile:{
					EndPage();
					break;
				}
				// The EMF+ header payload is not parsed; ReadHeader only consults kyk() and kyi().
				case EmfPlusRecordType.Header:{
					ReadHeader();
					break;
				}
				case EmfPlusRecordType.Object:{
					ReadObject(buffer,flags);
					break;
				}
				case EmfPlusRecordType.Clear:{
					Clear(buffer);
					break;
				}
				case EmfPlusRecordType.FillRects:{
					FillRects(buffer,flags);
					break;
				}
				case EmfPlusRecordType.DrawRects:{
					DrawRects(buffer,flags);
					break;
				}
				case EmfPlusRecordType.FillPolygon:{
					FillPolygon(buffer,flags);
					break;
				}
				case EmfPlusRecordType.DrawLines:{
					DrawLines(buffer,flags);
					break;
				}
				case EmfPlusRecordType.FillEllipse:{
					FillEllipse(buffer,flags);
					break;
				}
				case EmfPlusRecordType.DrawEllipse:{
					DrawEllipse(buffer,flags);
					break;
				}
				case EmfPlusRecordType.FillPie:{
					FillPie(buffer,flags);
					break;
				}
				case EmfPlusRecordType.DrawPie:{
					DrawPie(buffer,flags);
					break;
				}
				case EmfPlusRecordType.DrawArc:{
					DrawArc(buffer,flags);
					break;
				}
				case EmfPlusRecordType.FillRegion:{
					FillRegion(buffer,flags);
					break;
				}
				case EmfPlusRecordType.FillPath:{
					FillPath(buffer,flags);
					break;
				}
				case EmfPlusRecordType.DrawPath:{
					DrawPath(buffer,flags);
					break;
				}
				case EmfPlusRecordType.FillClosedCurve:{
					FillClosedCurve(buffer,flags);
					break;
				}
				case EmfPlusRecordType.DrawClosedCurve:{
					DrawClosedCurve(buffer,flags);
					break;
				}
				case EmfPlusRecordType.DrawCurve:{
					DrawCurve(buffer,flags);
					break;
				}
				case EmfPlusRecordType.DrawBeziers:{
					DrawBeziers(buffer,flags);
					break;
				}
				case EmfPlusRecordType.DrawImage:{
					DrawImage(buffer,flags);
					break;
				}
				case EmfPlusRecordType.DrawImagePoints:{
					DrawImagePoints(buffer,flags);
					break;
				}
				case EmfPlusRecordType.DrawString:{
					DrawString(buffer,flags);
					break;
				}
				case EmfPlusRecordType.SetRenderingOrigin:{
					SetRenderingOrigin(buffer);
					break;
				}
				case EmfPlusRecordType.SetTextRenderingHint:{
					SetTextRenderingHint(flags);
					break;
				}
				// These rendering-quality records are accepted and ignored, so they neither reach
				// PlayRecord nor trigger the default-case exception.
				case EmfPlusRecordType.SetAntiAliasMode:
				case EmfPlusRecordType.SetTextContrast:
				case EmfPlusRecordType.SetInterpolationMode:
				case EmfPlusRecordType.SetPixelOffsetMode:
				case EmfPlusRecordType.SetCompositingMode:
				case EmfPlusRecordType.SetCompositingQuality:{
					break;
				}
				case EmfPlusRecordType.Save:{
					Save(buffer);
					break;
				}
				case EmfPlusRecordType.Restore:{
					Restore(buffer);
					break;
				}
				case EmfPlusRecordType.BeginContainer:{
					BeginContainer(buffer,flags);
					break;
				}
				case EmfPlusRecordType.BeginContainerNoParams:{
					BeginContainerNoParams(buffer);
					break;
				}
				case EmfPlusRecordType.EndContainer:{
					EndContainer(buffer);
					break;
				}
				case EmfPlusRecordType.SetWorldTransform:{
					SetWorldTransform(buffer);
					break;
				}
				case EmfPlusRecordType.ResetWorldTransform:{
					ResetWorldTransform(buffer);
					break;
				}
				case EmfPlusRecordType.MultiplyWorldTransform:{
					MultiplyWorldTransform(buffer,flags);
					break;
				}
				case EmfPlusRecordType.TranslateWorldTransform:{
					TranslateWorldTransform(buffer,flags);
					break;
				}
				case EmfPlusRecordType.ScaleWorldTransform:{
					ScaleWorldTransform(buffer,flags);
					break;
				}
				case EmfPlusRecordType.RotateWorldTransform:{
					RotateWorldTransform(buffer,flags);
					break;
				}
				// When kyd().pug() returns true the record is skipped; otherwise ptu(true) is
				// called on the target before the page transform is applied.
				case EmfPlusRecordType.SetPageTransform:{
					if(!kyd().pug()){
						kyd().ptu(true);
						SetPageTransform(buffer,flags);
					}
					break;
				}
				case EmfPlusRecordType.ResetClip:{
					ResetClip(buffer);
					break;
				}
				case EmfPlusRecordType.SetClipRect:{
					SetClipRect(buffer,flags);
					break;
				}
				case EmfPlusRecordType.SetClipPath:{
					SetClipPath(buffer,flags);
					break;
				}
				case EmfPlusRecordType.SetClipRegion:{
					SetClipRegion(buffer,flags);
					break;
				}
				case EmfPlusRecordType.OffsetClip:{
					OffsetClip(buffer);
					break;
				}
				case EmfPlusRecordType.DrawDriverString:{
					DrawDriverString(buffer,flags);
					break;
				}
				// Record types without a handler go to the base PlayRecord; a false result throws,
				// and the catch below absorbs that exception like any handler failure.
				default:{
					if(!PlayRecord(recordType,flags,dataSize,data,callback)){
						throw new Exception(LanvoDex.Actions.PdfNamedAction.b("",15));
					}
					break;
				}
			}
		}
		catch{
		}
		return true;
	}
	/// <summary>
	/// Ignores the record bytes. A unit other than GraphicsUnit.Display is pushed to the target
	/// with ptu, and a kyi() value other than 1 with ptq, so the Display unit and a factor of
	/// exactly 1 leave the target unchanged.
	/// </summary>
	private void ReadHeader(){
		if(kyk() != GraphicsUnit.Display){
			kyd().ptu(kyk());
		}
		if(kyi() != 1f){
			kyd().ptq(kyi());
		}
	}
	/// <summary>
	/// Reads the header bounds as four Int32s at offset 0 and derives a scale and translation
	/// before opening the page. Example: bounds (10, 20, 100, 50) have a non-zero origin, so they
	/// become (0, 0, 101, 51). With puh() true the page size is 101 x 51, giving scaleX 1, scaleY
	/// 51/51 = 1 and a translation of (-10+2, -20+2) = (-8, -18).
	/// </summary>
	private void ReadEmfHeader(byte[] data){
		if(data==null){
			throw new ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("",8));
		}
		int offset=0;
		Rectangle bounds=ReadRectangle(data,ref offset);
		// origin keeps the original location, because bounds.Location is zeroed just below when it
		// is non-zero.
		PointF origin=bounds.Location;
		if(origin!=PointF.Empty){
			bounds.Width+=1;
			bounds.Height+=1;
			bounds.Location=Point.Empty;
		}
		// When puh() is true the page takes the metafile bounds' size; otherwise it takes the size
		// of kyd().pty().
		SizeF pageSize=kyd().puh() ? (SizeF)bounds.Size : kyd().pty().Size;
		float scaleX=(pageSize.Width==bounds.Width) ? 1f : pageSize.Width/bounds.Width;
		float scaleY=(pageSize.Height+origin.Y==bounds.Height) ? 1f : pageSize.Height/bounds.Height;
		PointF translation=PointF.Empty;
		// A negative origin coordinate folds into that axis's scale instead. Example: page width
		// 200, origin.X -10 and an adjusted bounds width of 100 give scaleX = 190/100 = 1.9.
		if(origin!=PointF.Empty){
			if(origin.X<0f){
				scaleX=(pageSize.Width+origin.X==bounds.Width) ? 1f : (pageSize.Width+origin.X)/bounds.Width;
			}
			if(origin.Y<0f){
				scaleY=(pageSize.Height+origin.Y==bounds.Height) ? 1f : (pageSize.Height+origin.Y)/bounds.Height;
			}
			translation=new PointF(-origin.X+2f,-origin.Y+2f);
		}
		// Scale and translation reach the target only when neither origin coordinate is negative.
		// BeginPage runs after that in every case.
		if(origin.X>=0f && origin.Y>=0f){
			kyd().ptq(translation,new SizeF(scaleX,scaleY));
		}
		BeginPage();
	}
	private void BeginPage(){
		kyd().puu();
	}
	private void EndPage(){
		kyd().puv();
	}
	/// <summary>
	/// Skipped entirely when puh() is true; EndContainer has the same guard, so begin and end
	/// records are dropped together.
	/// </summary>
	private void BeginContainer(byte[] data,int flags){
		if(kyd().puh()){
			return;
		}
		if(data==null){
			throw new ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("",8));
		}
		int offset=0;
		// Both rectangles are read in kxu width regardless of the record's coordinate-size bit.
		int length=ByteSizes.kxu;
		RectangleF destRect=ReadRectangleF(data,ref offset,length);
		RectangleF srcRect=ReadRectangleF(data,ref offset,length);
		// The unit is taken straight from the record flags.
		GraphicsUnit unit=(GraphicsUnit)flags;
		GraphicsContainer container=kyd().ptq(destRect,srcRect,unit);
		int stackIndex=ReadInt32(data,ref offset);
		// The container is filed under the record's stack index, which EndContainer later looks up
		// with odj.
		Objects.__n6b86b273ff34fce19d6b804e(stackIndex,(object)container);
	}
	/// <summary>
	/// Opens a container through pup() with no rectangles and files it under the stack index at
	/// payload offset 0, for EndContainer to retrieve.
	/// </summary>
	private void BeginContainerNoParams(byte[] data){
		if(data==null){
			throw new ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("",11));
		}
		GraphicsContainer container=kyd().pup();
		int offset=0;
		int stackIndex=ReadInt32(data,ref offset);
		Objects.__n6b86b273ff34fce19d6b804e(stackIndex,(object)container);
	}
	/// <summary>
	/// The payload is one colour in blue-green-red-alpha byte order at offset 0, passed to the
	/// target's ptq.
	/// </summary>
	private void Clear(byte[] data){
		if(data==null){
			throw new ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("",0));
		}
		int offset=0;
		Color color=ReadColor(data,ref offset);
		kyd().ptq(color);
	}
	/// <summary>
	/// Payload: start angle and sweep angle in kxu width, then the bounding rectangle in the width
	/// chosen by the flags. The pen comes from the table by the flags' low byte, and the record is
	/// dropped if that slot holds no Pen.
	/// </summary>
	private void DrawArc(byte[] data,int flags){
		if(data==null){
			throw new ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("",6));
		}
		Pen pen=Objects.odi(GetObjectId(flags)) as Pen;
		if(pen==null){
			return;
		}
		int length=ByteSizes.kxu;
		int offset=0;
		float startAngle=__n5feceb66ffc86f38d952786c(data,offset,length);
		offset+=length;
		float sweepAngle=__n5feceb66ffc86f38d952786c(data,offset,length);
		offset+=length;
		length=GetCoordinateSize(flags);
		RectangleF rect=ReadRectangleF(data,ref offset,length);
		kyd().ptu(pen,rect,startAngle,sweepAngle);
	}
	/// <summary>
	/// Payload: a point count, then that many points in the flags' coordinate width; ReadPoints
	/// rejects counts the remaining bytes cannot hold.
	/// </summary>
	private void DrawBeziers(byte[] data,int flags){
		if(data==null){
			throw new ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("",10));
		}
		Pen pen=Objects.odi(GetObjectId(flags)) as Pen;
		if(pen==null){
			return;
		}
		int offset=0;
		int count=BitConverter.ToInt32(data,offset);
		offset+=ByteSizes.kxs;
		int size=GetCoordinateSize(flags);
		PointF[] points=ReadPoints(data,ref offset,count,size);
		kyd().ptw(pen,points);
	}
	/// <summary>
	/// Payload: tension, point count and points; the fill mode passed on is always Winding here.
	/// </summary>
	private void DrawClosedCurve(byte[] data,int flags){
		Pen pen=Objects.odi(GetObjectId(flags)) as Pen;
		int offset=0;
		float tension=__n5feceb66ffc86f38d952786c(data,offset,ByteSizes.kxs);
		offset+=ByteSizes.kxs;
		int count=BitConverter.ToInt32(data,offset);
		offset+=ByteSizes.kxs;
		PointF[] points=ReadPoints(data,ref offset,count,GetCoordinateSize(flags));
		LanvoDex.Graphics.PdfFillMode fillMode=LanvoDex.Graphics.PdfFillMode.Winding;
		kyd().ptq(pen,points,tension,fillMode);
	}
	/// <summary>
	/// Payload: tension, curve offset, a skipped field, point count, then points. The cap points
	/// come from rdu, which holds the path from the most recently read pen that had a custom end
	/// cap.
	/// </summary>
	private void DrawCurve(byte[] data,int flags){
		if(data==null){
			throw new ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("",6));
		}
		Pen pen=Objects.odi(GetObjectId(flags)) as Pen;
		int offset=0;
		float tension=__n5feceb66ffc86f38d952786c(data,offset,ByteSizes.kxs);
		offset+=ByteSizes.kxs;
		float curveOffset=__n5feceb66ffc86f38d952786c(data,offset,ByteSizes.kxs);
		offset+=ByteSizes.kxs;
		offset+=ByteSizes.kxs;
		int count=BitConverter.ToInt32(data,offset);
		offset+=ByteSizes.kxs;
		PointF[] points=ReadPoints(data,ref offset,count,GetCoordinateSize(flags));
		PointF[] capPoints=null;
		if(rdu!=null){
			capPoints=rdu.PathPoints;
		}
		// The curve offset is truncated to an int, so 2.7 becomes 2.
		kyd().ptq(pen,points,capPoints,(int)curveOffset,1,tension);
	}
	private void DrawEllipse(byte[] data,int flags){
		if(data==null){
			throw new ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("",15));
		}
		Pen pen=Objects.odi(GetObjectId(flags)) as Pen;
		if(pen==null){
			return;
		}
		int offset=0;
		int size=GetCoordinateSize(flags);
		RectangleF rect=ReadRectangleF(data,ref offset,size);
		kyd().ptq(pen,rect);
	}
	/// <summary>
	/// Payload: a skipped leading field, the source unit, the source rectangle in kxu width, then
	/// the destination rectangle in the flags' coordinate width.
	/// </summary>
	private void DrawImage(byte[] data,int flags){
		if(data==null){
			throw new ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("",18));
		}
		Image image=Objects.odi(GetObjectId(flags)) as Image;
		if(image==null){
			return;
		}
		int offset=0;
		int length=ByteSizes.kxs;
		offset+=length;
		GraphicsUnit srcUnit=(GraphicsUnit)BitConverter.ToInt32(data,offset);
		offset+=length;
		length=ByteSizes.kxu;
		RectangleF srcRect=ReadRectangleF(data,ref offset,length);
		length=GetCoordinateSize(flags);
		RectangleF destRect=ReadRectangleF(data,ref offset,length);
		// Bitmaps are first re-encoded by EncodeImage; when it returns null, the stored image is
		// drawn directly.
		MemoryStream stream=EncodeImage(image);
		if(stream==null){
			kyd().ptq(image,destRect,srcRect,srcUnit);
			return;
		}
		// The copy is disposed before its stream, because Image.FromStream needs the stream open
		// for as long as the image is used.
		Image copy=Image.FromStream(stream);
		kyd().ptq(copy,destRect,srcRect,srcUnit);
		copy.Dispose();
		stream.Dispose();
	}
	/// <summary>
	/// Payload: an ImageAttributes id, where a negative value means none, then the source unit, the
	/// source rectangle, a point count and the destination points.
	/// </summary>
	private void DrawImagePoints(byte[] data,int flags){
		if(data==null){
			throw new ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("",3));
		}
		Image image=Objects.odi(GetObjectId(flags)) as Image;
		if(image==null){
			return;
		}
		int offset=0;
		int length=ByteSizes.kxs;
		int attributesId=BitConverter.ToInt32(data,offset);
		offset+=length;
		ImageAttributes imageAttributes=(attributesId>=0) ? Objects.odi(attributesId) as ImageAttributes : null;
		GraphicsUnit srcUnit=(GraphicsUnit)BitConverter.ToInt32(data,offset);
		offset+=length;
		length=ByteSizes.kxu;
		RectangleF srcRect=ReadRectangleF(data,ref offset,length);
		int count=BitConverter.ToInt32(data,offset);
		offset+=length;
		length=GetCoordinateSize(flags);
		PointF[] destPoints=ReadPoints(data,ref offset,count,length);
		MemoryStream stream=EncodeImage(image);
		if(stream==null){
			kyd().ptq(image,destPoints,srcRect,srcUnit,imageAttributes);
			return;
		}
		Image copy=Image.FromStream(stream);
		kyd().ptq(copy,destPoints,srcRect,srcUnit,imageAttributes);
		copy.Dispose();
		stream.Dispose();
	}
	/// <summary>
	/// Same layout as DrawBeziers: a count followed by that many points.
	/// </summary>
	private void DrawLines(byte[] data,int flags){
		if(data==null){
			throw new ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("",0));
		}
		Pen pen=Objects.odi(GetObjectId(flags)) as Pen;
		if(pen==null){
			return;
		}
		int offset=0;
		int count=BitConverter.ToInt32(data,offset);
		offset+=ByteSizes.kxs;
		int size=GetCoordinateSize(flags);
		PointF[] points=ReadPoints(data,ref offset,count,size);
		kyd().ptq(pen,points);
	}
	/// <summary>
	/// The pen id is the first Int32 of the payload and the path id is the flags' low byte; if
	/// either slot lacks the expected type, nothing is drawn.
	/// </summary>
	private void DrawPath(byte[] data,int flags){
		if(data==null){
			throw new ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("",4));
		}
		int penId=BitConverter.ToInt32(data,0);
		Pen pen=Objects.odi(penId) as Pen;
		GraphicsPath path=Objects.odi(GetObjectId(flags)) as GraphicsPath;
		if(pen==null || path==null){
			return;
		}
		kyd().ptq(pen,path);
	}
	/// <summary>
	/// Same angle and rectangle layout as DrawArc.
	/// </summary>
	private void DrawPie(byte[] data,int flags){
		if(data==null){
			throw new ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("",4));
		}
		Pen pen=Objects.odi(GetObjectId(flags)) as Pen;
		if(pen==null){
			return;
		}
		int offset=0;
		int length=ByteSizes.kxu;
		float startAngle=__n5feceb66ffc86f38d952786c(data,offset,length);
		offset+=length;
		float sweepAngle=__n5feceb66ffc86f38d952786c(data,offset,length);
		offset+=length;
		length=GetCoordinateSize(flags);
		RectangleF rect=ReadRectangleF(data,ref offset,length);
		kyd().ptq(pen,rect,startAngle,sweepAngle);
	}
	/// <summary>
	/// Payload: a rectangle count, then that many rectangles in the flags' coordinate width.
	/// </summary>
	private void DrawRects(byte[] data,int flags){
		if(data==null){
			throw new ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("",9));
		}
		Pen pen=Objects.odi(GetObjectId(flags)) as Pen;
		if(pen==null){
			return;
		}
		int offset=0;
		int count=BitConverter.ToInt32(data,offset);
		offset+=ByteSizes.kxs;
		int size=GetCoordinateSize(flags);
		RectangleF[] rects=new RectangleF[count];
		for(int i=0;i<count;i++){
			rects[i]=ReadRectangleF(data,ref offset,size);
		}
		kyd().ptq(pen,rects);
	}
	/// <summary>
	/// Draws a string record. Payload: a brush (an inline colour or an object id, per flag bit
	/// 0x8000), a StringFormat id where negative means none, and a character count. Then come the
	/// layout rectangle in kxu width and the UTF-16 characters, so 5 characters take 10 bytes. The
	/// font may be swapped by ReplaceFont or ResolveFont, shifting the rectangle, before one of
	/// three drawing paths is chosen.
	/// </summary>
	private void DrawString(byte[] data,int flags){
		if(data==null){
			throw new ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("",14));
		}
		int offset=0;
		int length=ByteSizes.kxu;
		bool drawAsPath=false;
		Font font=Objects.odg(GetObjectId(flags));
		bool ownsBrush;
		Brush brush=ReadBrush(data,ref offset,flags,out ownsBrush);
		// Clears the state that ResolveFont sets through ptw(true), so it starts false for each
		// string.
		kyd().ptw(false);
		int formatId=BitConverter.ToInt32(data,offset);
		offset+=ByteSizes.kxs;
		StringFormat stringFormat=(formatId>=0) ? Objects.odi(formatId) as StringFormat : null;
		int charCount=BitConverter.ToInt32(data,offset);
		offset+=ByteSizes.kxs;
		RectangleF layoutRectangle=ReadRectangleF(data,ref offset,length);
		char[] chars=System.Text.Encoding.Unicode.GetChars(data,offset,charCount*2);
		string text=new string(chars);
		// For text that TextScriptHelper flags, a PdfTrueTypeFont is built from the font and, if
		// GetLineInFont returns false, a right-to-left format takes the replacement font, while a
		// font whose lowercase name equals the string from PdfNamedAction.b goes through
		// ResolveFont.
		if(TextScriptHelper.__n4b227777d4dd1fc61c6f884f(text)){
			LanvoDex.Graphics.PdfFontBase pdfFont=new LanvoDex.Graphics.PdfTrueTypeFont(font);
			if(!pdfFont.GetLineInFont(text)){
				if(stringFormat!=null && (stringFormat.FormatFlags & StringFormatFlags.DirectionRightToLeft)!=0){
					font=ReplaceFont(font,ref layoutRectangle);
				}
				else if(font.Name.ToLower().Equals(LanvoDex.Actions.PdfNamedAction.b("",14))){
					font=ResolveFont(font,ref layoutRectangle);
				}
			}
			// Text containing any Devanagari character is drawn as a filled outline rather than as
			// text; that choice is made only inside this branch.
			drawAsPath=ContainsDevanagari(text);
		}
		// Independent of the script check, any font whose lowercase name equals the string from
		// PdfNamedAction.b is passed to ResolveFont.
		if(font.Name.ToLower().Equals(LanvoDex.Actions.PdfNamedAction.b("",14))){
			font=ResolveFont(font,ref layoutRectangle);
		}
		// The outline is built with GraphicsPath.AddString from the font's family, style and size
		// and filled with the brush.
		if(drawAsPath){
			GraphicsPath path=new GraphicsPath();
			path.AddString(text,font.FontFamily,(int)font.Style,font.Size,layoutRectangle,stringFormat);
			kyd().ptq(brush,path);
			path.Dispose();
		}
		else if(stringFormat!=null && font!=null && IsValidRect(layoutRectangle)){
			// Reached with a StringFormat and a layout rectangle free of NaN. Without a format the
			// unformatted branch is used, and a rectangle with a NaN component draws nothing.
			kyd().ptq(text,font,brush,layoutRectangle,stringFormat);
		}
		else if(font!=null && IsValidRect(layoutRectangle)){
			// For a zero-size rectangle and the matching font name, the font grows in 0.5 steps
			// until its PDF-measured height reaches the original GDI+ font height. Example:
			// font.Height 15 and a measured screen height 17 give padding 2 and a target of 15, so
			// a PDF height of 13.5 keeps raising the size until the measurement reaches 15.
			// screenSize is measured only once, so the target stays fixed during the loop.
			if(layoutRectangle.Width==0f && layoutRectangle.Height==0f && font.Name.ToLower().Equals(LanvoDex.Actions.PdfNamedAction.b("",14))){
				using(Bitmap bitmap=new Bitmap(1,1)){
					using(Graphics graphics=Graphics.FromImage(bitmap)){
						SizeF screenSize=graphics.MeasureString(text,font);
						SizeF pdfSize=new LanvoDex.Graphics.PdfTrueTypeFont(font).MeasureString(text);
						float padding=screenSize.Height-font.Height;
						while(screenSize.Height-padding>pdfSize.Height){
							float size=font.Size+0.5f;
							font=new Font(font.Name,size,font.Style);
							pdfSize=new LanvoDex.Graphics.PdfTrueTypeFont(font).MeasureString(text);
						}
					}
				}
			}
			kyd().ptq(text,font,brush,layoutRectangle);
		}
		// Only a brush created from an inline colour is disposed; a brush fetched from the object
		// table stays with the table.
		if(ownsBrush){
			brush.Dispose();
		}
	}
	/// <summary>
	/// Looks the font up in the target's puk() dictionary, first by its lowercase original name
	/// plus the suffix ptu returns for its style, then by the bare name. For a name n with suffix
	/// s, it tries n+s before n. A hit builds a Font from the first family of that entry's
	/// PrivateFontCollection, with the same size and style, and calls ptw(true); a miss falls back
	/// to ReplaceFont.
	/// </summary>
	private Font ResolveFont(Font font,ref RectangleF layoutRectangle){
		string name=font.OriginalFontName.ToLowerInvariant();
		string styledName=string.Concat(name,kyd().ptu(font.Style));
		string key=null;
		if(kyd().puk().Count>0 && kyd().puk().ContainsKey(styledName)){
			key=styledName;
		}
		else if(kyd().puk().Count>0 && kyd().puk().ContainsKey(name)){
			key=name;
		}
		if(key==null){
			return ReplaceFont(font,ref layoutRectangle);
		}
		FontEntry entry=kyd().puk()[key];
		PrivateFontCollection fonts=entry.zah();
		Font resolved=new Font(fonts.Families[0],font.Size,font.Style);
		kyd().ptw(true);
		return resolved;
	}
	/// <summary>
	/// Substitutes a font whose family is the string from PdfNamedAction.b, at the same size and
	/// style, and moves the layout rectangle to match. Only the clone used for measuring is
	/// disposed; the caller's font is not.
	/// </summary>
	private Font ReplaceFont(Font font,ref RectangleF layoutRectangle){
		Font original=font.Clone() as Font;
		Font replacement=new Font(LanvoDex.Actions.PdfNamedAction.b("",14),font.Size,font.Style);
		AdjustBaseline(original,replacement,ref layoutRectangle);
		original.Dispose();
		return replacement;
	}
	/// <summary>
	/// Adds to the rectangle's Y the difference of height × (pvb / pvk) between the original and
	/// the replacement PdfTrueTypeFont metrics. Example: 12 × 0.8 = 9.6 for the original and 12 ×
	/// 0.75 = 9 for the replacement increase Y by 0.6.
	/// </summary>
	private void AdjustBaseline(Font original,Font replacement,ref RectangleF layoutRectangle){
		LanvoDex.Graphics.PdfFontBase pdfFontBase=new LanvoDex.Graphics.PdfTrueTypeFont(original);
		LanvoDex.Graphics.PdfFontBase pdfFontBase2=new LanvoDex.Graphics.PdfTrueTypeFont(replacement);
		layoutRectangle.Y+=pdfFontBase.Height*(pdfFontBase.Metrics.pvb/pdfFontBase.Metrics.pvk)-pdfFontBase2.Height*(pdfFontBase2.Metrics.pvb/pdfFontBase2.Metrics.pvk);
	}
	/// <summary>
	/// Payload: brush, two skipped fields, a glyph count, that many UTF-16 characters, then one
	/// kxu-width position per glyph. Each glyph is drawn alone as a one-character string in a
	/// zero-size rectangle whose top is the position's Y minus the font size in points, so a glyph
	/// at (40, 100) with a 12pt font gets a top of 88.
	/// </summary>
	private void DrawDriverString(byte[] data,int flags){
		Font font=Objects.odg(GetObjectId(flags));
		int offset=0;
		int length=ByteSizes.kxu;
		bool ownsBrush;
		Brush brush=ReadBrush(data,ref offset,flags,out ownsBrush);
		offset+=ByteSizes.kxs;
		offset+=ByteSizes.kxs;
		int glyphCount=BitConverter.ToInt32(data,offset);
		offset+=ByteSizes.kxs;
		char[] glyphs=System.Text.Encoding.Unicode.GetChars(data,offset,glyphCount*2);
		offset+=glyphCount*2;
		foreach(char glyph in glyphs){
			PointF position=ReadPoint(data,ref offset,length);
			RectangleF layoutRectangle=new RectangleF(position.X,position.Y-font.SizeInPoints,0f,0f);
			kyd().ptq(glyph.ToString(),font,brush,layoutRectangle);
		}
		if(ownsBrush){
			brush.Dispose();
		}
	}
	/// <summary>
	/// Retrieves the container that BeginContainer filed under the same stack index; a missing or
	/// mismatched entry is passed on as null.
	/// </summary>
	private void EndContainer(byte[] data){
		if(kyd().puh()){
			return;
		}
		if(data==null){
			throw new ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("",7));
		}
		int stackIndex=BitConverter.ToInt32(data,0);
		GraphicsContainer container=Objects.odj(stackIndex) as GraphicsContainer;
		kyd().ptq(container);
	}
	/// <summary>
	/// Payload: brush, tension, point count, points; the fill mode comes from flag bit 0x2000.
	/// </summary>
	private void FillClosedCurve(byte[] data,int flags){
		FillMode fillMode=GetFillMode(flags);
		int offset=0;
		Brush brush=ReadBrush(data,ref offset,flags);
		float tension=__n5feceb66ffc86f38d952786c(data,offset,ByteSizes.kxu);
		offset+=ByteSizes.kxu;
		int count=BitConverter.ToInt32(data,offset);
		offset+=ByteSizes.kxs;
		int size=GetCoordinateSize(flags);
		PointF[] points=ReadPoints(data,ref offset,count,size);
		kyd().ptq(brush,points,fillMode,tension);
	}
	/// <summary>
	/// Payload: a brush, then the ellipse's bounding rectangle in the flags' coordinate width.
	/// </summary>
	private void FillEllipse(byte[] data,int flags){
		if(data==null){
			throw new ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("",9));
		}
		int offset=0;
		Brush brush=ReadBrush(data,ref offset,flags);
		int size=GetCoordinateSize(flags);
		RectangleF rect=ReadRectangleF(data,ref offset,size);
		kyd().ptq(brush,rect);
	}
	/// <summary>
	/// The brush is read before the path check, and the record is dropped when the slot holds no
	/// GraphicsPath.
	/// </summary>
	private void FillPath(byte[] data,int flags){
		if(data==null){
			throw new ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("",4));
		}
		GraphicsPath path=Objects.odi(GetObjectId(flags)) as GraphicsPath;
		int offset=0;
		Brush brush=ReadBrush(data,ref offset,flags);
		if(path==null){
			return;
		}
		kyd().ptq(brush,path);
	}
	/// <summary>
	/// Same angle and rectangle layout as DrawArc, preceded by the brush; the rectangle goes to the
	/// target as four separate numbers.
	/// </summary>
	private void FillPie(byte[] data,int flags){
		if(data==null){
			throw new ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("",10));
		}
		int offset=0;
		Brush brush=ReadBrush(data,ref offset,flags);
		int length=ByteSizes.kxu;
		float startAngle=__n5feceb66ffc86f38d952786c(data,offset,length);
		offset+=length;
		float sweepAngle=__n5feceb66ffc86f38d952786c(data,offset,length);
		offset+=length;
		length=GetCoordinateSize(flags);
		RectangleF rect=ReadRectangleF(data,ref offset,length);
		kyd().ptq(brush,rect.X,rect.Y,rect.Width,rect.Height,startAngle,sweepAngle);
	}
	/// <summary>
	/// Payload: brush, point count, points.
	/// </summary>
	private void FillPolygon(byte[] data,int flags){
		if(data==null){
			throw new ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("",9));
		}
		int offset=0;
		Brush brush=ReadBrush(data,ref offset,flags);
		int count=BitConverter.ToInt32(data,offset);
		offset+=ByteSizes.kxs;
		int size=GetCoordinateSize(flags);
		PointF[] points=ReadPoints(data,ref offset,count,size);
		kyd().ptq(brush,points);
	}
	/// <summary>
	/// Payload: brush, rectangle count, then that many rectangles.
	/// </summary>
	private void FillRects(byte[] data,int flags){
		if(data==null){
			throw new ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("",14));
		}
		int offset=0;
		Brush brush=ReadBrush(data,ref offset,flags);
		int count=BitConverter.ToInt32(data,offset);
		offset+=ByteSizes.kxs;
		int size=GetCoordinateSize(flags);
		RectangleF[] rects=new RectangleF[count];
		for(int i=0;i<count;i++){
			rects[i]=ReadRectangleF(data,ref offset,size);
		}
		// While rdv is true, each FillRects record is tested. One whose brush is not a SolidBrush,
		// or has alpha, red, green or blue equal to 255, is dropped and turns rdv off, after which
		// every later FillRects is drawn. Example: an opaque white first fill is skipped, while a
		// first fill of ARGB(128, 10, 10, 10) is drawn and keeps the test active.
		if(rdv){
			SolidBrush solidBrush=brush as SolidBrush;
			if(solidBrush==null || solidBrush.Color.A==255 || solidBrush.Color.R==255 || solidBrush.Color.G==255 || solidBrush.Color.B==255){
				rdv=false;
				return;
			}
		}
		kyd().ptq(brush,rects);
	}
	/// <summary>
	/// The brush is read before the region lookup; a slot without a Region drops the record.
	/// </summary>
	private void FillRegion(byte[] data,int flags){
		if(data==null){
			throw new ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("",6));
		}
		int offset=0;
		Brush brush=ReadBrush(data,ref offset,flags);
		Region region=Objects.odi(GetObjectId(flags)) as Region;
		if(region==null){
			return;
		}
		kyd().ptq(brush,region);
	}
	/// <summary>
	/// Payload: six kxu-width matrix elements; flag bit 0x2000 selects Append, otherwise Prepend.
	/// </summary>
	private void MultiplyWorldTransform(byte[] data,int flags){
		if(data==null){
			throw new ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("",5));
		}
		int offset=0;
		int length=ByteSizes.kxu;
		Matrix matrix=ReadMatrix(data,ref offset,length);
		MatrixOrder order=GetMatrixOrder(flags);
		kyd().ptq(matrix,order);
	}
	/// <summary>
	/// Decodes an object record and stores it in the table under the flags' low byte, replacing
	/// whatever that slot held. Example: flags 0x0203 give id 3 and a type value of 0x0200.
	/// </summary>
	private void ReadObject(byte[] data,int flags){
		if(data==null){
			throw new ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("",0));
		}
		// The type is masked from bits 8 to 15 without shifting, so it is matched against the
		// ObjectType values as they stand.
		LanvoDex.Graphics.Images.Metafiles.ObjectType objectType=(LanvoDex.Graphics.Images.Metafiles.ObjectType)(flags & 65280);
		int objectId=GetObjectId(flags);
		int offset=0;
		object value=null;
		switch(objectType){
			case LanvoDex.Graphics.Images.Metafiles.ObjectType.Brush:{
				value=ReadBrushObject(data,ref offset);
				break;
			}
			case LanvoDex.Graphics.Images.Metafiles.ObjectType.Pen:{
				value=ReadPen(data,ref offset);
				break;
			}
			case LanvoDex.Graphics.Images.Metafiles.ObjectType.Path:{
				value=ReadPath(data,ref offset);
				break;
			}
			case LanvoDex.Graphics.Images.Metafiles.ObjectType.Region:{
				value=ReadRegion(data,ref offset);
				break;
			}
			case LanvoDex.Graphics.Images.Metafiles.ObjectType.Image:{
				value=ReadImage(data,ref offset);
				break;
			}
			case LanvoDex.Graphics.Images.Metafiles.ObjectType.Font:{
				value=ReadFont(data,ref offset);
				break;
			}
			case LanvoDex.Graphics.Images.Metafiles.ObjectType.StringFormat:{
				value=ReadStringFormat(data,ref offset);
				break;
			}
		}
		// An unlisted type, or a reader returning null, stores nothing and leaves any earlier
		// object at that id in place.
		if(value!=null){
			Objects.odh(objectId,value);
		}
	}
	/// <summary>
	/// Payload: dx then dy in kxu width.
	/// </summary>
	private void OffsetClip(byte[] data){
		if(data==null){
			throw new ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("",0));
		}
		int offset=0;
		int length=ByteSizes.kxu;
		float dx=__n5feceb66ffc86f38d952786c(data,offset,length);
		offset+=length;
		float dy=__n5feceb66ffc86f38d952786c(data,offset,length);
		kyd().ptq(dx,dy);
	}
	private void ResetClip(byte[] data){
		if(data==null){
			throw new ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("",18));
		}
		kyd().puq();
	}
	private void ResetWorldTransform(byte[] data){
		if(data==null){
			throw new ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("",10));
		}
		kyd().pur();
	}
	/// <summary>
	/// Fetches the GraphicsState that Save filed under the same index; if no matching entry exists,
	/// null is passed to the target.
	/// </summary>
	private void Restore(byte[] data){
		if(data==null){
			throw new ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("",10));
		}
		int index=BitConverter.ToInt32(data,0);
		GraphicsState state=Objects.odj(index) as GraphicsState;
		kyd().ptq(state);
	}
	/// <summary>
	/// Payload: a single kxu-width angle; the order comes from flag bit 0x2000.
	/// </summary>
	private void RotateWorldTransform(byte[] data,int flags){
		if(data==null){
			throw new ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("",9));
		}
		int offset=0;
		int length=ByteSizes.kxu;
		float angle=__n5feceb66ffc86f38d952786c(data,offset,length);
		MatrixOrder order=GetMatrixOrder(flags);
		kyd().ptq(angle,order);
	}
	/// <summary>
	/// Stores the target's pus() state under the Int32 index at offset 0, for Restore to fetch.
	/// </summary>
	private void Save(byte[] data){
		if(data==null){
			throw new ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("",2));
		}
		int index=BitConverter.ToInt32(data,0);
		Objects.__n6b86b273ff34fce19d6b804e(index,(object)kyd().pus());
	}
	/// <summary>
	/// Payload: sx then sy; both go to ptu together with the order from flag bit 0x2000.
	/// </summary>
	private void ScaleWorldTransform(byte[] data,int flags){
		if(data==null){
			throw new ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("",11));
		}
		int offset=0;
		int length=ByteSizes.kxu;
		float sx=__n5feceb66ffc86f38d952786c(data,offset,length);
		offset+=length;
		float sy=__n5feceb66ffc86f38d952786c(data,offset,length);
		MatrixOrder order=GetMatrixOrder(flags);
		kyd().ptu(sx,sy,order);
	}
	/// <summary>
	/// The combine mode comes from bits 8 to 15 of the flags and the path from the table slot in
	/// the low byte.
	/// </summary>
	private void SetClipPath(byte[] data,int flags){
		if(data==null){
			throw new ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("",16));
		}
		CombineMode combineMode=GetCombineMode(flags);
		GraphicsPath path=Objects.odi(GetObjectId(flags)) as GraphicsPath;
		try{
			if(path!=null){
				kyd().ptq(path,combineMode);
			}
		}
		finally{
			if(path!=null){
				path.Dispose();
			}
		}
	}
	/// <summary>
	/// The clip rectangle is always read in kxu width; bits 8 to 15 give the combine mode, so flags
	/// 0x0100 yield mode 1.
	/// </summary>
	private void SetClipRect(byte[] data,int flags){
		if(data==null){
			throw new ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("",12));
		}
		int offset=0;
		int length=ByteSizes.kxu;
		RectangleF rect=ReadRectangleF(data,ref offset,length);
		CombineMode combineMode=GetCombineMode(flags);
		kyd().ptq(rect,combineMode);
	}
	/// <summary>
	/// Nothing is applied when the slot holds no Region, or when the region is empty as measured
	/// against the Graphics from Objects.odg().
	/// </summary>
	private void SetClipRegion(byte[] data,int flags){
		if(data==null){
			throw new ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("",11));
		}
		CombineMode combineMode=GetCombineMode(flags);
		Region region=Objects.odi(GetObjectId(flags)) as Region;
		if(region==null || region.IsEmpty(Objects.odg())){
			return;
		}
		kyd().ptq(region,combineMode);
	}
	/// <summary>
	/// Reads the page scale from offset 0 and the unit from the flags. GraphicsUnit.World leaves
	/// the target unchanged; Point stays Point and any other unit becomes Pixel. The target's puc()
	/// value times the scale then goes to ptq, so 1.5 × 2 gives 3.
	/// </summary>
	private void SetPageTransform(byte[] data,int flags){
		if(data==null){
			throw new ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("",16));
		}
		GraphicsUnit unit=(GraphicsUnit)flags;
		float scale=BitConverter.ToSingle(data,0);
		if(unit==GraphicsUnit.World){
			return;
		}
		RenderTarget target=kyd();
		target.ptu((unit==GraphicsUnit.Point) ? GraphicsUnit.Point : GraphicsUnit.Pixel);
		kyd().ptq(kyd().puc()*scale);
	}
	/// <summary>
	/// Payload is two Int32s, x then y.
	/// </summary>
	private void SetRenderingOrigin(byte[] data){
		if(data==null){
			throw new ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("",17));
		}
		int offset=0;
		int x=BitConverter.ToInt32(data,offset);
		offset+=ByteSizes.kxs;
		int y=BitConverter.ToInt32(data,offset);
		kyd().ptq(new Point(x,y));
	}
	/// <summary>
	/// The flags value itself is the hint, set on the object returned by ptz().
	/// </summary>
	private void SetTextRenderingHint(int flags){
		TextRenderingHint hint=(TextRenderingHint)flags;
		kyd().ptz().TextRenderingHint=hint;
	}
	/// <summary>
	/// Payload: six kxu-width matrix elements that replace the world transform through ptu.
	/// </summary>
	private void SetWorldTransform(byte[] data){
		int offset=0;
		int length=ByteSizes.kxu;
		Matrix matrix=ReadMatrix(data,ref offset,length);
		kyd().ptu(matrix);
	}
	/// <summary>
	/// Payload: dx then dy; the order comes from flag bit 0x2000.
	/// </summary>
	private void TranslateWorldTransform(byte[] data,int flags){
		if(data==null){
			throw new ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("",0));
		}
		int offset=0;
		int length=ByteSizes.kxu;
		float dx=__n5feceb66ffc86f38d952786c(data,offset,length);
		offset+=length;
		float dy=__n5feceb66ffc86f38d952786c(data,offset,length);
		MatrixOrder order=GetMatrixOrder(flags);
		kyd().ptq(dx,dy,order);
	}
	/// <summary>
	/// Decodes a pen: version, a skipped field, the optional-data flags, another skipped field and
	/// the width. The optional fields follow in a fixed order, each present only when its flag bit
	/// is set, and the pen's brush comes last. The checks must stay in this order because each one
	/// advances the shared offset. rdu is cleared first, so only a pen with a custom end cap leaves
	/// a cap path for DrawCurve.
	/// </summary>
	private Pen ReadPen(byte[] data,ref int offset){
		if(data==null){
			throw new ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("",18));
		}
		rdu=null;
		int version=BitConverter.ToInt32(data,offset);
		offset+=ByteSizes.kxs;
		offset+=ByteSizes.kxs;
		int length=ByteSizes.kxu;
		LanvoDex.Graphics.Images.Metafiles.PenFlags penFlags=(LanvoDex.Graphics.Images.Metafiles.PenFlags)BitConverter.ToInt32(data,offset);
		offset+=ByteSizes.kxs;
		offset+=ByteSizes.kxs;
		float width=__n5feceb66ffc86f38d952786c(data,offset,length);
		offset+=length;
		// Created with an empty colour; the brush read at the end supplies the paint.
		Pen pen=new Pen(Color.Empty,width);
		if((penFlags & LanvoDex.Graphics.Images.Metafiles.PenFlags.Transform)!=0){
			pen.Transform=ReadMatrix(data,ref offset,ByteSizes.kxu);
		}
		if((penFlags & LanvoDex.Graphics.Images.Metafiles.PenFlags.StartCap)!=0){
			pen.StartCap=(LineCap)BitConverter.ToInt32(data,offset);
			offset+=ByteSizes.kxs;
		}
		if((penFlags & LanvoDex.Graphics.Images.Metafiles.PenFlags.EndCap)!=0){
			pen.EndCap=(LineCap)BitConverter.ToInt32(data,offset);
			offset+=ByteSizes.kxs;
		}
		if((penFlags & LanvoDex.Graphics.Images.Metafiles.PenFlags.LineJoin)!=0){
			pen.LineJoin=(LineJoin)BitConverter.ToInt32(data,offset);
			offset+=ByteSizes.kxs;
		}
		if((penFlags & LanvoDex.Graphics.Images.Metafiles.PenFlags.MiterLimit)!=0){
			pen.MiterLimit=BitConverter.ToSingle(data,offset);
			offset+=ByteSizes.kxu;
		}
		if((penFlags & LanvoDex.Graphics.Images.Metafiles.PenFlags.DashStyle)!=0){
			pen.DashStyle=(DashStyle)BitConverter.ToInt32(data,offset);
			offset+=ByteSizes.kxs;
		}
		if((penFlags & LanvoDex.Graphics.Images.Metafiles.PenFlags.DashCap)!=0){
			pen.DashCap=(DashCap)BitConverter.ToInt32(data,offset);
			offset+=ByteSizes.kxs;
		}
		if((penFlags & LanvoDex.Graphics.Images.Metafiles.PenFlags.DashOffset)!=0){
			pen.DashOffset=BitConverter.ToSingle(data,offset);
			offset+=ByteSizes.kxu;
		}
		if((penFlags & LanvoDex.Graphics.Images.Metafiles.PenFlags.DashPattern)!=0){
			pen.DashPattern=ReadFloatArray(data,ref offset,ByteSizes.kxu);
		}
		if((penFlags & LanvoDex.Graphics.Images.Metafiles.PenFlags.Alignment)!=0){
			pen.Alignment=(PenAlignment)BitConverter.ToInt32(data,offset);
			offset+=ByteSizes.kxs;
		}
		if((penFlags & LanvoDex.Graphics.Images.Metafiles.PenFlags.CompoundArray)!=0){
			pen.CompoundArray=ReadFloatArray(data,ref offset,ByteSizes.kxu);
		}
		// The custom start cap is skipped using its length prefix, without being decoded.
		if((penFlags & LanvoDex.Graphics.Images.Metafiles.PenFlags.CustomStartCap)!=0){
			int capSize=BitConverter.ToInt32(data,offset);
			offset+=ByteSizes.kxs;
			offset+=capSize;
		}
		// For a custom end cap, four fields are skipped and the LineCap is read. The offset then
		// advances in Int32 steps until a value equal to the pen's version appears, and the cap
		// path is read from there. rdu keeps a copy of that path's points and types for DrawCurve.
		if((penFlags & LanvoDex.Graphics.Images.Metafiles.PenFlags.CustomEndCap)!=0){
			offset+=ByteSizes.kxs*4;
			LineCap endCap=(LineCap)BitConverter.ToInt32(data,offset);
			int marker;
			do{
				offset+=ByteSizes.kxs;
				marker=BitConverter.ToInt32(data,offset);
			}
			while(marker!=version);
			// The pen flags serve as the flags for ReadCapPath, so bit 0x4000 of the pen flags
			// picks the cap points' coordinate width.
			GraphicsPath capPath=ReadCapPath(data,ref offset,(int)penFlags);
			rdu=new GraphicsPath(capPath.PathPoints,capPath.PathTypes);
			pen.Width=width;
			pen.EndCap=endCap;
		}
		pen.Brush=ReadBrushObject(data,ref offset);
		return pen;
	}
	/// <summary>
	/// Skips one field, reads the point count, skips another, then reads the points followed by one
	/// type byte per point. The offset ends just past the type bytes, with no alignment padding.
	/// </summary>
	private GraphicsPath ReadCapPath(byte[] data,ref int offset,int flags){
		offset+=ByteSizes.kxs;
		int count=BitConverter.ToInt32(data,offset);
		offset+=ByteSizes.kxs;
		offset+=ByteSizes.kxs;
		PointF[] points=ReadPoints(data,ref offset,count,GetCoordinateSize(flags));
		byte[] types=new byte[count];
		Array.Copy(data,offset,types,0,count);
		GraphicsPath path=new GraphicsPath(points,types);
		offset+=count;
		return path;
	}
	/// <summary>
	/// Decodes an image object after skipping its version field; format value 0 yields null. Bitmap
	/// data is either raw pixels, when width, height and stride are all non-zero, or an encoded
	/// image filling the rest of the buffer, and metafile data carries its own size field. Every
	/// case except raw pixels is loaded with Image.FromStream over a MemoryStream on the buffer,
	/// left open because the image depends on it.
	/// </summary>
	private Image ReadImage(byte[] data,ref int offset){
		if(data==null){
			throw new ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("",14));
		}
		offset+=ByteSizes.kxs;
		int length=ByteSizes.kxs;
		Image image=null;
		LanvoDex.Graphics.Images.Metafiles.ObjectImageFormat format=(LanvoDex.Graphics.Images.Metafiles.ObjectImageFormat)BitConverter.ToInt32(data,offset);
		offset+=length;
		if((int)format==0){
			return image;
		}
		bool isRawBitmap=false;
		int size=0;
		if(format==LanvoDex.Graphics.Images.Metafiles.ObjectImageFormat.Bitmap){
			int width=BitConverter.ToInt32(data,offset);
			offset+=length;
			int height=BitConverter.ToInt32(data,offset);
			offset+=length;
			int stride=BitConverter.ToInt32(data,offset);
			offset+=length;
			PixelFormat pixelFormat=(PixelFormat)BitConverter.ToInt32(data,offset);
			offset+=length;
			// Example: 100 x 50 pixels with stride 400 copy 400 × 50 = 20,000 bytes.
			isRawBitmap=width!=0 && height!=0 && stride!=0;
			offset+=ByteSizes.kxs;
			if(isRawBitmap){
				// The product is computed as a long so large stride and height values cannot wrap
				// before being compared with the bytes left; a negative stride or height, or too
				// few bytes, throws.
				long total=(long)stride*height;
				if(stride<0 || height<0 || total>data.Length-offset){
					throw new ArgumentOutOfRangeException();
				}
				size=(int)total;
				byte[] pixels=new byte[size];
				Array.Copy(data,offset,pixels,0,size);
				Bitmap bitmap=new Bitmap(width,height,pixelFormat);
				// The pixels are copied into the locked bitmap buffer; the bitmap is unlocked in
				// every case and disposed if the copy did not complete.
				BitmapData bitmapData=bitmap.LockBits(new Rectangle(0,0,width,height),ImageLockMode.ReadWrite,pixelFormat);
				bool copied=false;
				try{
					if(bitmapData.Stride<0 || size>(long)bitmapData.Stride*height){
						throw new ArgumentOutOfRangeException();
					}
					Marshal.Copy(pixels,0,bitmapData.Scan0,size);
					copied=true;
				}
				finally{
					bitmap.UnlockBits(bitmapData);
					if(!copied){
						bitmap.Dispose();
					}
				}
				image=bitmap;
			}
			else{
				// Encoded bitmap: everything from here to the end of the buffer is the image
				// stream.
				size=data.Length-offset;
			}
		}
		else if(format==LanvoDex.Graphics.Images.Metafiles.ObjectImageFormat.Metafile){
			// Metafile data: one field is skipped, then the data size is read.
			offset+=ByteSizes.kxs;
			size=BitConverter.ToInt32(data,offset);
			offset+=ByteSizes.kxs;
		}
		if(!isRawBitmap){
			MemoryStream stream=new MemoryStream(data,offset,size);
			image=Image.FromStream(stream);
		}
		return image;
	}
	/// <summary>
	/// Decodes a path: a skipped version field, the point count, the path flags, then the points
	/// and one type byte per point. The fill mode and coordinate width come from the path flags,
	/// and a count of zero or below gives an empty path. Type bytes are padded to a multiple of
	/// four, so 5 points add 3 padding bytes and the offset moves 8 bytes past the points.
	/// </summary>
	private GraphicsPath ReadPath(byte[] data,ref int offset){
		if(data==null){
			throw new ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("",13));
		}
		offset+=ByteSizes.kxs;
		GraphicsPath path;
		int count=BitConverter.ToInt32(data,offset);
		offset+=ByteSizes.kxs;
		int pathFlags=BitConverter.ToInt32(data,offset);
		offset+=ByteSizes.kxs;
		FillMode fillMode=GetFillMode(pathFlags);
		if(count<=0){
			path=new GraphicsPath();
		}
		else{
			PointF[] points=ReadPoints(data,ref offset,count,GetCoordinateSize(pathFlags));
			byte[] types=new byte[count];
			Array.Copy(data,offset,types,0,count);
			path=new GraphicsPath(points,types);
			offset+=count;
			int remainder=count%4;
			if(remainder>0){
				offset+=4-remainder;
			}
		}
		path.FillMode=fillMode;
		return path;
	}
	/// <summary>
	/// Decodes a region. The stored node count is halved to get the number of combine modes, which
	/// are read in order and stored back to front. Example: a count of 4 gives modes m0, m1 stored
	/// as [m1, m0]. The first node becomes the region, the second is combined with m1 and the third
	/// with m0, and reading stops early once the offset reaches the buffer's end.
	/// </summary>
	private Region ReadRegion(byte[] data,ref int offset){
		if(data==null){
			throw new ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("",8));
		}
		offset+=ByteSizes.kxs;
		int length=ByteSizes.kxs;
		int nodeCount=BitConverter.ToInt32(data,offset);
		offset+=length;
		nodeCount/=2;
		CombineMode[] modes=new CombineMode[nodeCount];
		for(int i=0;i<nodeCount;i++){
			modes[modes.Length-1-i]=(CombineMode)BitConverter.ToInt32(data,offset);
			offset+=length;
		}
		Region region=ReadRegionNode(data,ref offset,length);
		// With no modes or no bytes left, the first node is returned unchanged.
		if(offset>=data.Length || modes.Length<=0){
			return region;
		}
		for(int i=0;i<modes.Length;i++){
			if(offset>=data.Length){
				break;
			}
			Region node=ReadRegionNode(data,ref offset,length);
			region=CombineRegions(region,node,modes[i]);
		}
		return region;
	}
	/// <summary>
	/// Decodes a font: a skipped version field, the em size, unit and style, a skipped field, the
	/// family name length in characters and the UTF-16 name. The em size is divided by the target's
	/// puc() value, so 24 / 1.5 gives 16. The name's byte count is the length doubled, so 5
	/// characters take 10 bytes.
	/// </summary>
	private Font ReadFont(byte[] data,ref int offset){
		if(data==null){
			throw new ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("",0));
		}
		offset+=ByteSizes.kxs;
		int length=ByteSizes.kxu;
		float emSize=__n5feceb66ffc86f38d952786c(data,offset,length);
		offset+=length;
		emSize/=kyd().puc();
		GraphicsUnit unit=(GraphicsUnit)BitConverter.ToInt32(data,offset);
		offset+=ByteSizes.kxs;
		FontStyle style=(FontStyle)BitConverter.ToInt32(data,offset);
		offset+=ByteSizes.kxs;
		offset+=ByteSizes.kxs;
		int nameLength=BitConverter.ToInt32(data,offset);
		offset+=ByteSizes.kxs;
		int byteCount=nameLength<<1;
		char[] chars=System.Text.Encoding.Unicode.GetChars(data,offset,byteCount);
		offset+=byteCount;
		string familyName=new string(chars);
		return new Font(familyName,emSize,style,unit);
	}
	/// <summary>
	/// Decodes a string format in a fixed field order. It reads a skipped version, the format
	/// flags, a skipped field, alignment, line alignment, the digit-substitution method and the
	/// language. Then come the first tab offset, hotkey prefix, 12 skipped bytes, trimming, the
	/// tab-stop and range counts, and finally the tab stops and character ranges.
	/// </summary>
	private StringFormat ReadStringFormat(byte[] data,ref int offset){
		if(data==null){
			throw new ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("",16));
		}
		offset+=ByteSizes.kxs;
		int length=ByteSizes.kxs;
		int value=BitConverter.ToInt32(data,offset);
		offset+=length;
		StringFormat format=new StringFormat((StringFormatFlags)value);
		offset+=length;
		value=BitConverter.ToInt32(data,offset);
		offset+=length;
		format.Alignment=(StringAlignment)value;
		value=BitConverter.ToInt32(data,offset);
		offset+=length;
		format.LineAlignment=(StringAlignment)value;
		value=BitConverter.ToInt32(data,offset);
		offset+=length;
		StringDigitSubstitute substitute=(StringDigitSubstitute)value;
		// Only the low 16 bits of the field are kept, so 0x00012345 becomes 0x2345.
		int language=BitConverter.ToInt32(data,offset) & 65535;
		offset+=length;
		format.SetDigitSubstitution(language,substitute);
		float firstTabOffset=BitConverter.ToSingle(data,offset);
		offset+=ByteSizes.kxu;
		value=BitConverter.ToInt32(data,offset);
		offset+=length;
		format.HotkeyPrefix=(HotkeyPrefix)value;
		offset+=12;
		value=BitConverter.ToInt32(data,offset);
		offset+=length;
		format.Trimming=(StringTrimming)value;
		int tabStopCount=BitConverter.ToInt32(data,offset);
		offset+=length;
		int rangeCount=BitConverter.ToInt32(data,offset);
		offset+=length;
		if(tabStopCount>0){
			float[] tabStops=new float[tabStopCount];
			for(int i=0;i<tabStopCount;i++){
				tabStops[i]=BitConverter.ToSingle(data,offset);
				offset+=ByteSizes.kxu;
			}
			format.SetTabStops(firstTabOffset,tabStops);
		}
		if(rangeCount>0){
			CharacterRange[] ranges=new CharacterRange[rangeCount];
			for(int i=0;i<rangeCount;i++){
				int first=BitConverter.ToInt32(data,offset);
				offset+=ByteSizes.kxs;
				int last=BitConverter.ToInt32(data,offset);
				offset+=ByteSizes.kxs;
				// Each range is stored as a first and last position, and the length passed on is
				// their difference, so 2 and 7 give CharacterRange(2, 5).
				ranges[i]=new CharacterRange(first,last-first);
			}
			format.SetMeasurableCharacterRanges(ranges);
		}
		return format;
	}
	/// <summary>
	/// Skips the version field, reads the brush type and decodes the rest by that type; an unlisted
	/// type returns null. Serves both brush objects and the trailing brush of a pen.
	/// </summary>
	private Brush ReadBrushObject(byte[] data,ref int offset){
		offset+=ByteSizes.kxs;
		LanvoDex.Graphics.Images.Metafiles.BrushType brushType=(LanvoDex.Graphics.Images.Metafiles.BrushType)BitConverter.ToInt32(data,offset);
		offset+=ByteSizes.kxs;
		Brush brush=null;
		switch(brushType){
			case LanvoDex.Graphics.Images.Metafiles.BrushType.SolidBrush:{
				Color color=ReadColor(data,ref offset);
				brush=new SolidBrush(color);
				break;
			}
			case LanvoDex.Graphics.Images.Metafiles.BrushType.HatchBrush:{
				brush=ReadHatchBrush(data,ref offset);
				break;
			}
			case LanvoDex.Graphics.Images.Metafiles.BrushType.TextureBrush:{
				brush=ReadTextureBrush(data,ref offset);
				break;
			}
			case LanvoDex.Graphics.Images.Metafiles.BrushType.PathGradientBrush:{
				brush=ReadPathGradientBrush(data,ref offset);
				break;
			}
			case LanvoDex.Graphics.Images.Metafiles.BrushType.LienarGradientBrush:{
				brush=ReadLinearGradientBrush(data,ref offset);
				break;
			}
		}
		return brush;
	}
	/// <summary>
	/// Payload: hatch style, foreground colour, background colour.
	/// </summary>
	private Brush ReadHatchBrush(byte[] data,ref int offset){
		if(data==null){
			throw new ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("",2));
		}
		HatchStyle style=(HatchStyle)BitConverter.ToInt32(data,offset);
		offset+=ByteSizes.kxs;
		Color foreColor=ReadColor(data,ref offset);
		Color backColor=ReadColor(data,ref offset);
		return new HatchBrush(style,foreColor,backColor);
	}
	/// <summary>
	/// Reads flags, wrap mode, the rectangle and four colours; only the first two become the start
	/// and end colours, and the others only advance the offset. Optional parts follow in flag
	/// order: bit 2 a transform, bit 8 blend factors, and bit 4 interpolation colours, read only
	/// while bytes remain. Bit 128 turns on gamma correction.
	/// </summary>
	private Brush ReadLinearGradientBrush(byte[] data,ref int offset){
		if(data==null){
			throw new ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("",6));
		}
		int colorCount=4;
		LanvoDex.Graphics.Images.Metafiles.GradientBrushFlags brushFlags=ReadGradientFlags(data,ref offset);
		WrapMode wrapMode=ReadWrapMode(data,ref offset);
		int length=ByteSizes.kxu;
		RectangleF rect=ReadRectangleF(data,ref offset,length);
		Color[] colors=new Color[colorCount];
		for(int i=0;i<colorCount;i++){
			colors[i]=ReadColor(data,ref offset);
		}
		LinearGradientBrush brush=new LinearGradientBrush(rect,colors[0],colors[1],0f);
		// The blend is reset before any blend data from the record is applied.
		brush.Blend=new Blend();
		brush.WrapMode=wrapMode;
		if(((int)brushFlags & 2)>0){
			brush.Transform=ReadMatrix(data,ref offset,length);
		}
		if(((int)brushFlags & 8)>0){
			float[] positions;
			float[] factors;
			offset=ReadBlend(data,offset,ByteSizes.kxu,out positions,out factors);
			Blend blend=new Blend();
			blend.Factors=factors;
			blend.Positions=positions;
			brush.Blend=blend;
		}
		if(((int)brushFlags & 4)>0 && offset<data.Length){
			brush.InterpolationColors=ReadColorBlend(data,ref offset,ByteSizes.kxu);
		}
		brush.GammaCorrection=((int)brushFlags & 128)>0;
		return brush;
	}
	/// <summary>
	/// Reads flags, wrap mode, centre colour and point, then the count and surround colours, and
	/// skips one field before the boundary path. An optional transform, blend, colour blend and
	/// focus scales follow in that order, each gated by its flag.
	/// </summary>
	private Brush ReadPathGradientBrush(byte[] data,ref int offset){
		if(data==null){
			throw new ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("",19));
		}
		LanvoDex.Graphics.Images.Metafiles.GradientBrushFlags brushFlags=ReadGradientFlags(data,ref offset);
		WrapMode wrapMode=ReadWrapMode(data,ref offset);
		Color centerColor=ReadColor(data,ref offset);
		PointF centerPoint=ReadPoint(data,ref offset,ByteSizes.kxu);
		int surroundCount=BitConverter.ToInt32(data,offset);
		offset+=ByteSizes.kxs;
		Color[] surroundColors=new Color[surroundCount];
		for(int i=0;i<surroundCount;i++){
			surroundColors[i]=ReadColor(data,ref offset);
		}
		offset+=ByteSizes.kxs;
		GraphicsPath boundary=ReadPath(data,ref offset);
		PathGradientBrush brush=new PathGradientBrush(boundary.PathPoints,wrapMode);
		brush.CenterColor=centerColor;
		brush.CenterPoint=centerPoint;
		brush.SurroundColors=surroundColors;
		brush.Blend=new Blend();
		if((brushFlags & LanvoDex.Graphics.Images.Metafiles.GradientBrushFlags.Matrix)!=0){
			brush.Transform=ReadMatrix(data,ref offset,ByteSizes.kxu);
		}
		if((brushFlags & LanvoDex.Graphics.Images.Metafiles.GradientBrushFlags.Blend)!=0){
			float[] positions;
			float[] factors;
			offset=ReadBlend(data,offset,ByteSizes.kxu,out positions,out factors);
			Blend blend=new Blend();
			blend.Factors=factors;
			blend.Positions=positions;
			brush.Blend=blend;
		}
		if((brushFlags & LanvoDex.Graphics.Images.Metafiles.GradientBrushFlags.ColorBlend)!=0){
			brush.InterpolationColors=ReadColorBlend(data,ref offset,ByteSizes.kxu);
		}
		if((brushFlags & LanvoDex.Graphics.Images.Metafiles.GradientBrushFlags.FocusScales)!=0){
			// One field comes before the focus-scale pair and is skipped.
			offset+=ByteSizes.kxs;
			brush.FocusScales=ReadPoint(data,ref offset,ByteSizes.kxu);
		}
		return brush;
	}
	/// <summary>
	/// Flag bit 2 means a transform follows the wrap mode. The texture image is then decoded with
	/// ReadImage, and the transform is applied once the brush exists.
	/// </summary>
	private Brush ReadTextureBrush(byte[] data,ref int offset){
		int brushFlags=BitConverter.ToInt32(data,offset);
		offset+=ByteSizes.kxs;
		bool hasTransform=(brushFlags & 2)!=0;
		WrapMode wrapMode=ReadWrapMode(data,ref offset);
		Matrix transform=null;
		if(hasTransform){
			transform=ReadMatrix(data,ref offset,ByteSizes.kxu);
		}
		Image image=ReadImage(data,ref offset);
		TextureBrush brush=new TextureBrush(image,wrapMode);
		if(hasTransform){
			brush.Transform=transform;
		}
		return brush;
	}
	/// <summary>
	/// Flag bit 0x4000 selects kxt-width coordinates; without it, coordinates are kxu wide.
	/// </summary>
	private int GetCoordinateSize(int flags){
		if((flags & 16384)!=0){
			return ByteSizes.kxt;
		}
		return ByteSizes.kxu;
	}
	private WrapMode ReadWrapMode(byte[] data,ref int offset){
		int value=BitConverter.ToInt32(data,offset);
		offset+=ByteSizes.kxs;
		return (WrapMode)value;
	}
	private LanvoDex.Graphics.Images.Metafiles.GradientBrushFlags ReadGradientFlags(byte[] data,ref int offset){
		int value=BitConverter.ToInt32(data,offset);
		offset+=ByteSizes.kxs;
		return (LanvoDex.Graphics.Images.Metafiles.GradientBrushFlags)value;
	}
	/// <summary>
	/// Takes the offset by value and returns the new position. Reads a count, then that many
	/// positions and that many factors. Array.Sort with the positions as keys keeps each factor
	/// paired with its position, so positions [1, 0] and factors [0.2, 0.8] become [0, 1] and [0.8,
	/// 0.2].
	/// </summary>
	private int ReadBlend(byte[] data,int offset,int size,out float[] positions,out float[] factors){
		int position=offset;
		int count=BitConverter.ToInt32(data,position);
		position+=ByteSizes.kxs;
		positions=new float[count];
		factors=new float[count];
		for(int i=0;i<count;i++){
			positions[i]=__n5feceb66ffc86f38d952786c(data,position,size);
			position+=size;
		}
		for(int i=0;i<count;i++){
			factors[i]=__n5feceb66ffc86f38d952786c(data,position,size);
			position+=size;
		}
		Array.Sort(positions,factors);
		return position;
	}
	/// <summary>
	/// Reads a count, then that many positions and colours. The colours are sorted with their
	/// positions as keys and returned as a ColorBlend.
	/// </summary>
	private ColorBlend ReadColorBlend(byte[] data,ref int offset,int size){
		int count=BitConverter.ToInt32(data,offset);
		offset+=ByteSizes.kxs;
		float[] positions=new float[count];
		for(int i=0;i<count;i++){
			positions[i]=__n5feceb66ffc86f38d952786c(data,offset,size);
			offset+=size;
		}
		Color[] colors=new Color[count];
		for(int i=0;i<count;i++){
			colors[i]=ReadColor(data,ref offset);
		}
		ColorBlend colorBlend=new ColorBlend(count);
		Array.Sort(positions,colors);
		colorBlend.Positions=positions;
		colorBlend.Colors=colors;
		return colorBlend;
	}
	/// <summary>
	/// Rejects a negative count, a non-positive size, an offset outside the buffer, or more points
	/// than the remaining bytes can hold. Example: 100 bytes, offset 4 and size 4 allow at most 96
	/// / 8 = 12 points.
	/// </summary>
	private PointF[] ReadPoints(byte[] data,ref int offset,int count,int size){
		if(count<0 || size<=0 || offset<0 || offset>data.Length || count>(data.Length-offset)/(2*size)){
			throw new ArgumentOutOfRangeException();
		}
		PointF[] points=new PointF[count];
		for(int i=0;i<count;i++){
			points[i]=ReadPoint(data,ref offset,size);
		}
		return points;
	}
	/// <summary>
	/// Reads x then y, each of the given width, and advances the offset past both.
	/// </summary>
	private PointF ReadPoint(byte[] data,ref int offset,int size){
		float x=__n5feceb66ffc86f38d952786c(data,offset,size);
		offset+=size;
		float y=__n5feceb66ffc86f38d952786c(data,offset,size);
		offset+=size;
		return new PointF(x,y);
	}
	/// <summary>
	/// Reads x, y, width and height in that order, each of the given width.
	/// </summary>
	private RectangleF ReadRectangleF(byte[] data,ref int offset,int size){
		if(data==null){
			throw new ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("",13));
		}
		float x=__n5feceb66ffc86f38d952786c(data,offset,size);
		offset+=size;
		float y=__n5feceb66ffc86f38d952786c(data,offset,size);
		offset+=size;
		float width=__n5feceb66ffc86f38d952786c(data,offset,size);
		offset+=size;
		float height=__n5feceb66ffc86f38d952786c(data,offset,size);
		offset+=size;
		return new RectangleF(x,y,width,height);
	}
	/// <summary>
	/// Reads at the offset without advancing it; callers that read further must move the offset
	/// themselves.
	/// </summary>
	private int ReadInt32(byte[] data,ref int offset){
		return BitConverter.ToInt32(data,offset);
	}
	/// <summary>
	/// Colours are stored blue, green, red, alpha, so bytes 10, 20, 30, 255 give ARGB(255, 30, 20,
	/// 10); the offset moves four bytes.
	/// </summary>
	private Color ReadColor(byte[] data,ref int offset){
		if(data==null){
			throw new ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("",18));
		}
		byte blue=data[offset];
		offset+=1;
		byte green=data[offset];
		offset+=1;
		byte red=data[offset];
		offset+=1;
		byte alpha=data[offset];
		offset+=1;
		return Color.FromArgb(alpha,red,green,blue);
	}
	/// <summary>
	/// The six elements are read in the order the Matrix constructor takes them: m11, m12, m21,
	/// m22, dx, dy.
	/// </summary>
	private Matrix ReadMatrix(byte[] data,ref int offset,int size){
		if(data==null){
			throw new ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("",10));
		}
		float[] elements=new float[6];
		for(int i=0;i<elements.Length;i++){
			elements[i]=__n5feceb66ffc86f38d952786c(data,offset,size);
			offset+=size;
		}
		return new Matrix(elements[0],elements[1],elements[2],elements[3],elements[4],elements[5]);
	}
	/// <summary>
	/// Bits 8 to 15 of the flags hold the combine mode.
	/// </summary>
	private CombineMode GetCombineMode(int flags){
		return (CombineMode)(flags>>8 & 255);
	}
	/// <summary>
	/// Flag bit 0x2000 selects Append; otherwise Prepend.
	/// </summary>
	private MatrixOrder GetMatrixOrder(int flags){
		if((flags & 8192)!=0){
			return MatrixOrder.Append;
		}
		return MatrixOrder.Prepend;
	}
	/// <summary>
	/// Reads an Int32 count followed by that many values of the given width.
	/// </summary>
	private float[] ReadFloatArray(byte[] data,ref int offset,int size){
		if(data==null){
			throw new ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("",16));
		}
		int count=BitConverter.ToInt32(data,offset);
		offset+=ByteSizes.kxs;
		float[] values=new float[count];
		for(int i=0;i<count;i++){
			values[i]=__n5feceb66ffc86f38d952786c(data,offset,size);
			offset+=size;
		}
		return values;
	}
	/// <summary>
	/// Skips the node's leading field and then decodes the path, which starts with its own skipped
	/// version field.
	/// </summary>
	private GraphicsPath ReadRegionPath(byte[] data,ref int offset){
		if(data==null){
			throw new ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("",7));
		}
		offset+=ByteSizes.kxs;
		return ReadPath(data,ref offset);
	}
	/// <summary>
	/// Reads the node's init-state type and its payload: a rectangle, a path, an empty region or an
	/// infinite one. An unlisted type returns null, which CombineRegions rejects.
	/// </summary>
	private Region ReadRegionNode(byte[] data,ref int offset,int size){
		if(data==null){
			throw new ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("",2));
		}
		Region region=null;
		LanvoDex.Graphics.Images.Metafiles.ObjectRegionInitState state=(LanvoDex.Graphics.Images.Metafiles.ObjectRegionInitState)BitConverter.ToInt32(data,offset);
		offset+=ByteSizes.kxs;
		switch(state){
			case LanvoDex.Graphics.Images.Metafiles.ObjectRegionInitState.Rectangle:{
				RectangleF rect=ReadRectangleF(data,ref offset,size);
				region=new Region(rect);
				break;
			}
			case LanvoDex.Graphics.Images.Metafiles.ObjectRegionInitState.GraphpicsPath:{
				GraphicsPath path=ReadRegionPath(data,ref offset);
				if(path!=null){
					region=new Region(path);
				}
				break;
			}
			case LanvoDex.Graphics.Images.Metafiles.ObjectRegionInitState.Empty:{
				region=new Region(RectangleF.Empty);
				region.MakeEmpty();
				break;
			}
			case LanvoDex.Graphics.Images.Metafiles.ObjectRegionInitState.Infinity:{
				region=new Region();
				region.MakeInfinite();
				break;
			}
		}
		return region;
	}
	/// <summary>
	/// Combines other into region in place for every mode except Replace, which returns a clone of
	/// other; an unlisted mode returns region unchanged, and null on either side throws.
	/// </summary>
	private Region CombineRegions(Region region,Region other,CombineMode combineMode){
		if(region==null){
			throw new ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("",11));
		}
		if(other==null){
			throw new ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("",11));
		}
		switch(combineMode){
			case CombineMode.Replace:{
				region=other.Clone();
				break;
			}
			case CombineMode.Intersect:{
				region.Intersect(other);
				break;
			}
			case CombineMode.Union:{
				region.Union(other);
				break;
			}
			case CombineMode.Xor:{
				region.Xor(other);
				break;
			}
			case CombineMode.Exclude:{
				region.Exclude(other);
				break;
			}
			case CombineMode.Complement:{
				region.Complement(other);
				break;
			}
		}
		return region;
	}
	/// <summary>
	/// The object id is the low byte of the flags, so ids range from 0 to 255.
	/// </summary>
	private int GetObjectId(int flags){
		return flags & 255;
	}
	/// <summary>
	/// Bit 0x8000 means the brush is given as an inline colour rather than an object id.
	/// </summary>
	private bool HasColorFlag(int flags){
		return (flags & 32768)>0;
	}
	/// <summary>
	/// The same bit 0x2000 is read here as the fill mode: Winding when set, Alternate otherwise.
	/// </summary>
	private FillMode GetFillMode(int flags){
		if((flags & 8192)!=0){
			return FillMode.Winding;
		}
		return FillMode.Alternate;
	}
	/// <summary>
	/// Returns either a new SolidBrush from an inline colour or the table's brush for an Int32 id,
	/// depending on flag bit 0x8000.
	/// </summary>
	private Brush ReadBrush(byte[] data,ref int offset,int flags){
		if(HasColorFlag(flags)){
			Color color=ReadColor(data,ref offset);
			return new SolidBrush(color);
		}
		int brushId=BitConverter.ToInt32(data,offset);
		offset+=ByteSizes.kxs;
		return Objects.odh(brushId);
	}
	/// <summary>
	/// Same as the overload above, and also reports through ownsBrush whether the brush was created
	/// here and must be disposed by the caller.
	/// </summary>
	private Brush ReadBrush(byte[] data,ref int offset,int flags,out bool ownsBrush){
		if(HasColorFlag(flags)){
			Color color=ReadColor(data,ref offset);
			ownsBrush=true;
			return new SolidBrush(color);
		}
		int brushId=BitConverter.ToInt32(data,offset);
		offset+=ByteSizes.kxs;
		ownsBrush=false;
		return Objects.odh(brushId);
	}
	/// <summary>
	/// Reads four Int32s: x, y, width and height.
	/// </summary>
	private Rectangle ReadRectangle(byte[] data,ref int offset){
		int length=ByteSizes.kxs;
		int x=BitConverter.ToInt32(data,offset);
		offset+=length;
		int y=BitConverter.ToInt32(data,offset);
		offset+=length;
		int width=BitConverter.ToInt32(data,offset);
		offset+=length;
		int height=BitConverter.ToInt32(data,offset);
		offset+=length;
		return new Rectangle(x,y,width,height);
	}
	/// <summary>
	/// A GetDC record in a metafile that is not EmfPlusDual sets rdt and is not played itself. From
	/// then on, each record whose type value lies between EmfMin and EmfMax (1 to 122), the classic
	/// EMF range, is played by the base, and the first record outside that range clears rdt.
	/// Nothing is forwarded while rdt is false.
	/// </summary>
	private void PlayEmfRecord(EmfPlusRecordType recordType,int flags,int dataSize,IntPtr data,PlayRecordCallback callback){
		if(recordType==EmfPlusRecordType.GetDC && MetafileKind()!=MetafileType.EmfPlusDual){
			rdt=true;
			return;
		}
		if(!rdt){
			return;
		}
		int value=(int)recordType;
		if(value>=1 && value<=122){
			PlayRecord(recordType,flags,dataSize,data,callback);
		}
		else{
			rdt=false;
		}
	}
	/// <summary>
	/// Only NaN components are rejected; infinite or negative values pass.
	/// </summary>
	private bool IsValidRect(RectangleF rect){
		if(float.IsNaN(rect.X) || float.IsNaN(rect.Y) || float.IsNaN(rect.Width)){
			return false;
		}
		return !float.IsNaN(rect.Height);
	}
	/// <summary>
	/// Re-encodes a bitmap at quality 100 through the encoder whose MIME type equals the string
	/// from PdfNamedAction.b. It returns null for a null image, a non-Bitmap, a source already in
	/// PNG format, no matching encoder, or a failed save, and callers then draw the original image.
	/// The returned stream belongs to the caller.
	/// </summary>
	private MemoryStream EncodeImage(Image image){
		if(image==null || !(image is Bitmap) || image.RawFormat.Equals(ImageFormat.Png)){
			return null;
		}
		MemoryStream stream=new MemoryStream();
		EncoderParameter quality=new EncoderParameter(Encoder.Quality,(byte)100);
		EncoderParameters parameters=new EncoderParameters(1);
		parameters.Param[0]=quality;
		ImageCodecInfo codec=null;
		foreach(ImageCodecInfo encoder in ImageCodecInfo.GetImageEncoders()){
			if(encoder.MimeType==LanvoDex.Actions.PdfNamedAction.b("",2)){
				codec=encoder;
				break;
			}
		}
		if(codec==null){
			stream.Dispose();
			return null;
		}
		try{
			try{
				image.Save(stream,codec,parameters);
			}
			catch{
				stream.Dispose();
				stream=null;
			}
		}
		finally{
			quality.Dispose();
		}
		return stream;
	}
	/// <summary>
	/// Returns true at the first character in U+0900 to U+097F, the Devanagari block; an empty
	/// string gives false.
	/// </summary>
	private bool ContainsDevanagari(string text){
		foreach(char c in text){
			if(c>='\u0900' && c<='\u097F'){
				return true;
			}
		}
		return false;
	}
}
