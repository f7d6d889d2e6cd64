/*
 * Helpers for a class that works against the handle returned by ᜈ().ᜏ(). They map points, sizes
 * and rectangles between logical and device coordinates through the spr᷈ DPtoLP and LPtoDP calls,
 * and read rectangles, integers and point lists from a byte array through a shared ref index, so
 * reads must follow the record's field order. They also build images from unmanaged bitmap bits,
 * fill a struct from unmanaged memory by reflection, compute angles and arc end points, and query
 * font data through a temporary graphics handle.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;
using LanvoDex.Native;

internal partial class spr᫋ : tx
{
	private const uint CBM_INIT = 4;

	/// <summary>
	/// Walks the public fields of the boxed struct and reads each one from consecutive unmanaged
	/// memory, advancing par_1 by Marshal.SizeOf of the field type. An array field takes its length
	/// from the most recent UInt32 field read, and is empty if none came before. For example,
	/// fields {uint Count = 3; int[] Items} read Count, then three ints. Fields are set on the
	/// boxed object, and that same box is returned.
	/// </summary>
	private System.ValueType ReadStructure(System.IntPtr ptr, System.ValueType value)
	{
		System.Array array = null;
		System.Collections.ArrayList objList = null;
		System.IntPtr par_1 = new System.IntPtr(ptr.ToInt64());
		System.Object thisObject = value;
		System.Type t = value.GetType();
		System.Reflection.FieldInfo[] fields = t.GetFields();
		System.Object iValue = null;
		System.Reflection.FieldInfo fi;
		System.Type iType;
		System.Type elementType;
		int ptrSize;
		uint numFields = 0;
		int i;
		for( i = 0; i < fields.Length; ++i )
		{
			fi = fields[i];
			iType = fi.FieldType;
			if( iType.IsArray )
			{
				elementType = iType.GetElementType();
				ptrSize = System.Runtime.InteropServices.Marshal.SizeOf( elementType );
				objList = new System.Collections.ArrayList();
				// The array itself takes no space of its own; only its numFields elements advance
				// the pointer, by one element size each.
				for( uint iC = 0; iC < numFields; iC++ )
				{
					iValue = null;
					iValue = System.Runtime.InteropServices.Marshal.PtrToStructure( par_1, elementType );
					objList.Add( iValue );
					par_1 = new System.IntPtr( par_1.ToInt64() + ptrSize );
				}
				array = objList.ToArray( elementType );
				fi.SetValue( thisObject, array, System.Reflection.BindingFlags.Instance, null, System.Globalization.CultureInfo.InvariantCulture );
			}
			else
			{
				iValue = System.Runtime.InteropServices.Marshal.PtrToStructure( par_1, iType );
				fi.SetValue( thisObject, iValue, System.Reflection.BindingFlags.Public, null, System.Globalization.CultureInfo.InvariantCulture );
				// A later UInt32 field replaces the count, so each array uses the UInt32 closest
				// before it.
				if( iType == typeof( System.UInt32 ) )
				{
					numFields = (System.UInt32)iValue;
				}
				int ptrGap = System.Runtime.InteropServices.Marshal.SizeOf( iType );
				par_1 = new System.IntPtr( par_1.ToInt64() + ptrGap );
			}
		}

		value = (System.ValueType)thisObject;

		return value;
	}

	/// <summary>
	/// The point is truncated to integers before mapping, so (2.7, 3.9) is sent as (2, 3) and
	/// fractions are lost.
	/// </summary>
	private System.Drawing.PointF TransformFromDevice( System.Drawing.PointF point )
	{
		sprᦑ[] dpToLP = new sprᦑ[1]{ sprᦑ.ᜀ( Point.Truncate( point ) ) };
		spr᷈.DPtoLP( ᜈ().ᜏ(), dpToLP, 1 );
		return sprᦑ.ᜁ( dpToLP[0] );
	}
	private RectangleF TransformFromDevice( RectangleF rectangle )
	{
		RectangleF local = RectangleF.Empty;
		local.Location = TransformFromDevice( rectangle.Location );
		local.Width = WidthFromDevice( rectangle.Width );
		local.Height = HeightFromDevice( rectangle.Height );
		return local;
	}
	/// <summary>
	/// Only the X of the mapped result is used, so putting x in both coordinates leaves the Y
	/// mapping unused; x is truncated toward zero.
	/// </summary>
	private float XToDevice( float x )
	{
		sprᦑ[] lpToDP = new sprᦑ[1] { sprᦑ.ᜀ( new Point( (int)x, (int)x ) ) };
		spr᷈.LPtoDP( ᜈ().ᜏ(), lpToDP, 1 );
		return sprᦑ.ᜁ(lpToDP[0]).X;
	}
	private float YToDevice( float y )
	{
		sprᦑ[] lpToDP = new sprᦑ[1] { sprᦑ.ᜀ( new Point( (int)y, (int)y ) ) };
		spr᷈.LPtoDP( ᜈ().ᜏ(), lpToDP, 1 );
		return sprᦑ.ᜁ(lpToDP[0]).Y;
	}
	/// <summary>
	/// Maps (w, w) and the origin and subtracts, so any translation cancels and only scale remains.
	/// Under a scale of 2 plus an offset of 10, width 5 gives 20 - 10 = 10.
	/// </summary>
	private float WidthFromDevice( float width )
	{
		PointF point = new PointF( width, width );
		PointF a = this.TransformFromDevice( point );
		PointF b = this.TransformFromDevice( PointF.Empty );
		return a.X - b.X;
	}
	private float HeightFromDevice( float height )
	{
		PointF point = new PointF( height, height );
		PointF p_1 = TransformFromDevice( point );
		PointF p_2 = TransformFromDevice( PointF.Empty );
		return p_1.Y - p_2.Y;
	}
	private PointF TransformToDevice( PointF point )
	{
		sprᦑ[] lpToDP = new sprᦑ[1]{ sprᦑ.ᜀ( Point.Truncate( point ) ) };
		spr᷈.LPtoDP(ᜈ().ᜏ(), lpToDP, 1);
		return sprᦑ.ᜁ( lpToDP[0] );
	}
	private float WidthToDevice( float width )
	{
		PointF point = new PointF( width, width );
		PointF a = this.TransformToDevice( point );
		PointF b = this.TransformToDevice( PointF.Empty );
		return a.X - b.X;
	}
	private float HeightToDevice( float height )
	{
		PointF point = new PointF( height, height );
		PointF a = this.TransformToDevice( point );
		PointF b = this.TransformToDevice( PointF.Empty );
		return a.Y - b.Y;
	}
	public RectangleF TransformToDevice( RectangleF r )
	{
		RectangleF newRect = RectangleF.Empty;
		newRect.Location = this.TransformToDevice( r.Location );
		newRect.Width = this.WidthToDevice(r.Width);
		newRect.Height = this.HeightToDevice( r.Height );
		return newRect;
	}


	/// <summary>
	/// Reads four Int32 values in the order left, top, right, bottom, advancing index by tx.jtp
	/// after each, so the caller continues right after the rectangle. Too short an array makes
	/// BitConverter throw.
	/// </summary>
	private cfj ReadRect( byte[] array, ref int index )
	{
		if( array == null ) { throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("",10)); }
		int bLeft = tx.jtp;
		int left = System.BitConverter.ToInt32(array, index);
		index += bLeft;
		int top = System.BitConverter.ToInt32(array, index);
		index += bLeft;
		int right = System.BitConverter.ToInt32(array, index);
		index += bLeft;
		int bottom = System.BitConverter.ToInt32(array, index);
		index += bLeft;
		return new cfj( left, top, right, bottom );
	}
	/// <summary>
	/// A count of zero returns an empty array and leaves index unchanged; a negative count makes
	/// the array allocation throw.
	/// </summary>
	private int[] ReadIntArray(byte[] array, int num_e, ref int index)
	{
		int[] result = default( int[] );
		if( array == null ) 
		{
			throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("",3));
		}
		result = new int[num_e];
		for( int i = 0; i < num_e; i++ )
		{
			int value = System.BitConverter.ToInt32( array, index );
			index += tx.jtp;
			result[i] = value;
		}
		return result;
	}
	/// <summary>
	/// Each point is read as x then y, as 32-bit values when advanced is true and 16-bit values
	/// otherwise.
	/// </summary>
	private System.Drawing.Point[] ReadPoints( byte[] array, int numPoints, ref int index, bool advanced )
	{
		System.Drawing.Point[] pointArray = null;
		if( array == null ) { throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("",15)); }
		pointArray = new System.Drawing.Point[numPoints];
		int nn;
		for( nn = 0; nn < numPoints; nn++ )
		{
			int x = ReadInt( array, ref index, advanced );
			int y = ReadInt( array, ref index, advanced );
			System.Drawing.Point point = new System.Drawing.Point( x, y );
			// Non-advanced points are always mapped to device space. Advanced points are mapped
			// only when ᜈ().ᜂ().Width exceeds 1 and there are more than 1360 points; otherwise
			// they are kept as read.
			if( !advanced || ( ᜈ().ᜂ().Width > 1f && numPoints > 1360 ) )
			{
				pointArray[nn] = System.Drawing.Point.Truncate( TransformToDevice( (System.Drawing.PointF)point ) );
			}
			else
			{
				pointArray[nn] = System.Drawing.Point.Truncate( (System.Drawing.PointF)point );
			}
		}
		return pointArray;
	}
	private int ReadInt( byte[] array, ref int index, bool advanced )
	{
		int result = default( int );
		if( array == null )
		{
			throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("",6));
		}
		if( advanced )
		{
			result = System.BitConverter.ToInt32( array, index );
			index += tx.jtp;
		}
		else
		{
			// The Int16 is sign-extended, so the bytes for -1 give the int -1, and index advances
			// by tx.ᜃ instead of tx.jtp.
			result = System.BitConverter.ToInt16( array, index );
			index += tx.ᜃ;
		}
		return result;
	}
	private void EnsureAdvancedGraphicsMode()
	{
		int currentGraphicsMode = spr᷈.GetGraphicsMode( ᜈ().ᜏ() );
		// A non-positive result from GetGraphicsMode returns without changing anything.
		if( currentGraphicsMode <= 0 )
		{
			return;
		}
		GM_GraphicsMode graphicsMode = (GM_GraphicsMode)currentGraphicsMode;
		if( graphicsMode != GM_GraphicsMode.GM_ADVANCED )
		{
			spr᷈.SetGraphicsMode(ᜈ().ᜏ(), (int)GM_GraphicsMode.GM_ADVANCED );
		}
	}
	private System.Drawing.PointF[] TransformToDevice( cfg[] points )
	{
		if( points == null ) { throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("",9)); }
		System.Drawing.PointF[] result = new System.Drawing.PointF[points.Length];
		for(int i = 0; i < points.Length; ++i )
		{
			result[i] = TransformToDevice( cfg.ᜀ( points[i] ) );
		}
		return result;
	}
	/// <summary>
	/// Applies the same Width and 1360-point condition as ReadPoints; points outside it are
	/// converted to PointF without any mapping.
	/// </summary>
	private System.Drawing.PointF[] TransformToDevice( sprᦑ[] points )
	{
		if( points == null ) { throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("",13)); }
		PointF[] result = new PointF[points.Length];
		if( (ᜈ().ᜂ().Width > 1f) && (points.Length > 1360) )
		{
			for( int i = 0; i < points.Length; i++ )
			{
				result[i] = TransformToDevice( sprᦑ.ᜀ( points[i] ) );
			}
		}
		else
		{
			for( int i = 0; i < points.Length; i++ )
			{
				result[i] = sprᦑ.ᜀ( points[i] );
			}
		}
		return result;
	}
	private sprᦑ[] TransformToSysAPIAndValidatePoints( cfg[] points )
	{
		if( points == null ) { throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("",16)); }
		sprᦑ[] result = new sprᦑ[points.Length];
		for( int i = 0; i < points.Length; i++ )
		{
			cfg point = points[i];
			// The casts truncate toward zero, so -1.5 becomes -1 and 2.9 becomes 2.
			sprᦑ p = new sprᦑ( (int)point.vdm, (int)point.vdn );
			result[i] = p;
		}
		return result;
	}
	private PointF[] PrependCurrentPosition(System.Drawing.PointF[] points)
	{
		if( points == null ) { throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("",6)); }
		ᜈ().ᜃ();
		// The result is one longer than the input. Slot 0 holds the device-mapped value of
		// ᜈ().ᜃ(), and the input points follow unchanged.
		PointF[] result = new PointF[points.Length + 1];
		result[0] = TransformToDevice( ᜈ().ᜃ() );
		Array.Copy( points, 0, result, 1, points.Length );
		return result;
	}

	private System.Drawing.Drawing2D.Matrix GetMatrix( sprὠ xf )
	{
		// The six values fill Matrix(m11, m12, m21, m22, dx, dy) in that order.
		System.Drawing.Drawing2D.Matrix mat = new System.Drawing.Drawing2D.Matrix( xf.vdj, xf.ᜁ, xf.ᜂ, xf.ᜃ, xf.ᜄ, xf.ᜅ );
		return mat;
	}
	/// <summary>
	/// Returns the direction from lo to hi in degrees within [0, 360), or 0 for a zero-length
	/// vector. For lo (0,0) and hi (0,-1), acos(0) gives 90, hiY &lt; loY negates it to -90, and
	/// adding 360 gives 270.
	/// </summary>
	private float GetAngle( float loX, float loY, float hiX, float hiY )
	{
		double lenOfVect = Math.Sqrt(Math.Pow(hiX - loX, 2) + Math.Pow(hiY - loY, 2));
		float angle = 0;
		if (lenOfVect == 0)
		{
			return angle;
		}
		float radians = (float)Math.Acos((hiX - loX) / lenOfVect);
		angle = (float)(radians / Math.PI * 180.0);
		if (hiY < loY)
		{
			angle = -angle;
		}
		if (angle < 0)
		{
			angle = 360 + angle;
		}
		return angle;
	}
	/// <summary>
	/// The value from ᜈ().ᜃ() is saved before ArcTo and read again after it. The saved value is
	/// then passed back through ᜈ().ᜀ, and the post-arc value is returned. pt is passed as both
	/// radial points.
	/// </summary>
	private System.Drawing.PointF DrawArc( System.Drawing.Rectangle rect, System.Drawing.Point pt )
	{
		System.Drawing.PointF retVal = new System.Drawing.PointF();
		System.Drawing.PointF p_1 = ᜈ().ᜃ();
		spr᷈.ArcTo( ᜈ().ᜏ(), rect.Left, rect.Top, rect.Right, rect.Bottom, pt.X, pt.Y, pt.X, pt.Y );
		System.Drawing.PointF p_2 = ᜈ().ᜃ();
		ᜈ().ᜀ(p_1);
		retVal = p_2;
		return retVal;
	}

	private System.Drawing.Image CreatePAImageFromBits( int headerSize, uint dataSize, System.IntPtr bits, System.IntPtr info, sprΩ bi, int usage )
	{
		// The header offset is reduced by two tx.jtp units before it is added to bits; the same
		// adjustment appears in both bitmap builders below.
		headerSize = headerSize - 2 * tx.jtp;      
        System.IntPtr p_1 = new System.IntPtr( bits.ToInt64() + headerSize );
		byte[] arrayBmp = new byte[dataSize];
		System.Runtime.InteropServices.Marshal.Copy( p_1, arrayBmp, 0, arrayBmp.Length );
		System.Drawing.Bitmap bitmap = new System.Drawing.Bitmap( bi.ᜁ, bi.ᜂ, System.Drawing.Imaging.PixelFormat.Format32bppPArgb );
		System.Drawing.Imaging.BitmapData bmpData = new System.Drawing.Imaging.BitmapData();
		System.Drawing.Rectangle newRect = new System.Drawing.Rectangle( 0, 0, bi.ᜁ, bi.ᜂ );
		bitmap.LockBits( newRect, System.Drawing.Imaging.ImageLockMode.WriteOnly, PixelFormat.Format32bppPArgb, bmpData );
		// Copying the smaller of dataSize and stride × height keeps the copy within both the
		// source array and the locked bitmap; Abs handles a negative stride.
		System.Runtime.InteropServices.Marshal.Copy(arrayBmp, 0, bmpData.Scan0, System.Math.Min(arrayBmp.Length, System.Math.Abs(bmpData.Stride) * bmpData.Height)); 
        bitmap.UnlockBits( bmpData );
		// Rotate180FlipX is the same as a vertical flip, so the rows are reversed top to bottom.
		bitmap.RotateFlip( System.Drawing.RotateFlipType.Rotate180FlipX );
		System.IO.MemoryStream stream = new System.IO.MemoryStream();
		bitmap.Save( (System.IO.Stream)stream, System.Drawing.Imaging.ImageFormat.Png );
		bitmap.Dispose();
		// Image.FromStream needs its stream to stay open for the image's lifetime, so the memory
		// stream is left undisposed here.
		System.Drawing.Image hbm = Image.FromStream(stream);
		return hbm;
	}
	private System.Drawing.Bitmap CreateBmpFromBits(int headerSize, uint dataSize,
		System.IntPtr bits, System.IntPtr info, int usage )
	{
		System.IntPtr p;
		byte[] arrayBmp;
		System.IntPtr hbm;
		System.Drawing.Bitmap retBmp = default( System.Drawing.Bitmap );
		headerSize = headerSize - 2*tx.jtp;
		p = new System.IntPtr(bits.ToInt64() + headerSize);
		arrayBmp = new byte[dataSize];
		System.Runtime.InteropServices.Marshal.Copy(p, arrayBmp, 0, arrayBmp.Length);
		// info is passed as both header arguments, and CBM_INIT as the flag that supplies arrayBmp
		// as the initial bits.
		hbm = spr᷈.CreateDIBitmap(ᜈ().ᜏ(), info, CBM_INIT,  arrayBmp, info, (uint)usage);
		if( hbm != System.IntPtr.Zero )
		{
			Bitmap bmpImg = System.Drawing.Image.FromHbitmap( hbm ) as Bitmap;
			// The clone holds its own pixel data, so it stays usable after the handle is deleted;
			// a zero handle leaves the result null.
			retBmp = bmpImg.Clone() as Bitmap;
		}
		spr᷈.DeleteObject(hbm);
		return retBmp;
	}
	private System.IntPtr CreateBmpIntPtrFromBits(int headerSize, uint dataSize, System.IntPtr bits, System.IntPtr info, int usage )
	{
		headerSize = headerSize - 2 * tx.jtp;      
        System.IntPtr p_1 = new System.IntPtr( bits.ToInt64() + headerSize );
		byte[] arrayBmp = new byte[dataSize];
		System.Runtime.InteropServices.Marshal.Copy( p_1, arrayBmp, 0, arrayBmp.Length );
		// The handle is returned without being deleted here, so the caller must release it.
		System.IntPtr handle = spr᷈.CreateDIBitmap(ᜈ().ᜏ(), info, CBM_INIT,  arrayBmp, info, (uint)usage);
		return handle;
	}
	/// <summary>
	/// The magnitude is scaled by the vertical device mapping, and Abs is taken again so a flipped
	/// y axis still gives a positive value; under a y scale of -2, 30 gives -60 and then 60.
	/// </summary>
	private float GetDeviceAngle(float dAngle)
	{
		dAngle = Math.Abs(dAngle);
		float angle = this.HeightToDevice(dAngle);
		float tempAgl = Math.Abs(angle);
		return tempAgl;
	}
	private sprᡡ GetFontObject(System.Drawing.Font myFont)
	{
		if (myFont == null)
		{
			throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("",19));
		}
		sprᡡ rtn_OUT = default(sprᡡ);
		System.IntPtr fontPtr = myFont.ToHfont();

		using (System.Drawing.Bitmap g = new System.Drawing.Bitmap(1, 1))
		using (System.Drawing.Graphics newGraphics = System.Drawing.Graphics.FromImage(g))
		{
			System.IntPtr replacedPtr, dc;
			int objCount;
			dc = newGraphics.GetHdc();
			replacedPtr = spr᷈.SelectObject(dc, fontPtr);
			// The count from this first call, made with no buffer, sizes the HGlobal buffer for
			// the second call. A zero from either call leaves the default sprᡡ as the result.
			objCount = spr᷈.ᜀ(dc, 0, System.IntPtr.Zero);

			if (objCount != 0)
			{
				System.IntPtr tPtr =
							  System.Runtime.InteropServices.Marshal.AllocHGlobal(objCount);
				objCount = spr᷈.ᜀ(dc, objCount, tPtr);
				if (objCount != 0)
				{
					rtn_OUT = (sprᡡ)ᜀ(tPtr, typeof(sprᡡ));
				}
				System.Runtime.InteropServices.Marshal.FreeHGlobal(tPtr);
			}
			// The earlier object is selected back before the font handle is deleted, so fontPtr is
			// no longer selected into dc when DeleteObject runs. dc is then released while the
			// Graphics is still alive.
			spr᷈.SelectObject(dc, replacedPtr);
			spr᷈.DeleteObject(fontPtr);
			newGraphics.ReleaseHdc(dc);
		}
		return rtn_OUT;
	}
}
