/*
 * Walks the EMF+ records of a metafile block and turns each drawing, clipping, state and transform
 * record into calls on a page renderer. PlayRecords first checks a size and a signature through
 * OpenMetafile, which fixes the byte offset where the block ends; the loop and every count check
 * compare against that offset. The loop reads a record header, dispatches on its type in
 * DoPlayPlusRecord, and has the header reader skip to the record end before the next header.
 * Handlers take object IDs and flags from the header payload and operands from the shared data
 * reader, build an element with the record builder and add it to the renderer, while transform and
 * state records act on the renderer's current state. The readers, the object table and the
 * renderer are all reached through the one MetafileContext given to the constructor.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.IO;
using System.Text;

using LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player;


/// <summary>
/// Plays the EMF+ records of a metafile.
/// </summary>
internal class MetafilePlayer3 : IDisposable
{
	/// <summary>
	/// Compared with the second 32-bit value of the block in OpenMetafile; any other value stops
	/// playback before a record is read.
	/// </summary>
	private const int EmfPlusSignature = 0x2B464D45; // "EMF+"

	private readonly ObjectReferenceReader	objectReader;
	private readonly MetafileRecordReader	recordReader;
	private readonly MetafileContext		renderContext;

	/// <summary>
	/// Block size as read from the stream; together with the stream position it fixes metafileEnd.
	/// </summary>
	private long					metafileLength;
	/// <summary>
	/// Absolute stream offset where playback stops, clamped to the stream length; held as an int,
	/// so positions past int.MaxValue are not representable.
	/// </summary>
	private int						metafileEnd;
	/// <summary>
	/// Reset at the start of each PlayRecords call and set only by an EmfPlusGetDC record, so after
	/// playback it tells the caller whether such a record was seen.
	/// </summary>
	private bool					bDeviceContextRequested;
	/// <summary>
	/// Set to the data reader's base stream in OpenMetafile and disposed by Dispose, so disposing
	/// the player also disposes the reader's stream.
	/// </summary>
	private Stream					metafileStream;


	#region Constructor

	public MetafilePlayer3( MetafileContext renderContext )
	{
		this.renderContext	= renderContext;
		// Both readers get the same context, so they share its data reader and object table with
		// this player.
		this.objectReader	= new ObjectReferenceReader( this.renderContext );
		this.recordReader	= new MetafileRecordReader( this.renderContext );
	}


	#endregion

	#region Methods

	#region Dispose

	public void Dispose()
	{
		// Stays null when PlayRecords was never called or OpenMetafile rejected the block, so
		// Dispose is harmless then.
		if( this.metafileStream != null )
		{
			this.metafileStream.Dispose();
		}
		// Forces a full garbage collection after the stream is released.
		GC.Collect();
	}

	#endregion

	#region Public Properties

	public bool IsDeviceContextRequested
	{
		get { return this.bDeviceContextRequested; }
	}

	public EmfPlusRecordReader Header
	{
		// Each property below calls the context accessor anew on every use instead of caching the
		// result.
		get { return this.renderContext.Parser(); }
	}

	public MetafileReader DataReader
	{
		get { return this.renderContext.Reader(); }
	}

	protected EmfPlusPathParser Points
	{
		get { return this.renderContext.PathHandler(); }
	}

	private PageRenderer Renderer
	{
		get { return this.renderContext.ResultCollector(); }
	}

	private MetafileRecordBuilder Builder
	{
		get { return this.renderContext.Painter(); }
	}

	private ItemTable2 Objects
	{
		get { return this.renderContext.RecordHandler(); }
	}

	#endregion

	#region PlayRecords

	/// <summary>
	/// The sourceStream argument is not read; all data comes from the context's DataReader. When
	/// bStopOnRequest is true, playback ends as soon as the render state reports IsHidden.
	/// </summary>
	public void PlayRecords( MetafileReader sourceStream, bool bStopOnRequest )
	{
		// A failed size or signature check leaves metafileStream unset and bDeviceContextRequested
		// unchanged.
		if( !this.OpenMetafile() )
		{
			return;
		}

		this.bDeviceContextRequested = false;

		while( this.metafileStream.Position < this.metafileEnd )
		{
			if( this.renderContext.RenderState().IsHidden && bStopOnRequest )
			{
				return;
			}

			// A record header needs 8 bytes; fewer remaining bytes end playback rather than
			// risking a read past metafileEnd.
			if( this.metafileStream.Position + 8 > this.metafileEnd )
			{
				return;
			}

			this.Header.ReadHeader();
			// A record whose declared size is smaller than its own 8-byte header cannot be skipped
			// reliably, so playback stops.
			if( this.Header.DataSize < 8 )
			{
				return;
			}

			// Only EmfPlusEndOfFile makes this false; unknown or unsupported types still return
			// true and playback goes on.
			if( !this.DoPlayPlusRecord() )
			{
				return;
			}

			// Called after each record the switch accepts, including handlers that read nothing or
			// return early on a rejected count, so the next header is read from the header
			// reader's record end rather than wherever the handler stopped.
			this.Header.SkipToEnd();
		}
	}

	private bool OpenMetafile()
	{
		// Both values are read from the current reader position, so the reader must already be at
		// the start of the EMF+ block.
		int blockSize = this.DataReader.ReadInt32();
		if( blockSize < 4 )
		{
			return false;
		}

		int signature = this.DataReader.ReadInt32();
		if( signature != EmfPlusSignature )
		{
			return false;
		}

		this.metafileLength	= blockSize;
		this.metafileStream	= this.DataReader.BaseStream;
		// The block size counts from the signature onward, hence minus 4 after both ints are read.
		// Example: block size read at offset 100, signature ends at 108, block size 60, so
		// metafileEnd = 108 + 60 - 4 = 164.
		this.metafileEnd	= (int) (this.metafileStream.Position + this.metafileLength - 4);
		// A block size larger than the stream would otherwise let reads run past the data.
		if( this.metafileEnd > this.metafileStream.Length )
		{
			this.metafileEnd = (int) this.metafileStream.Length;
		}
		return true;
	}


	#endregion

	/// <summary>Parsing EMF+ Record</summary>
	/// <returns> false : parsing is end </returns>
	private bool DoPlayPlusRecord()
	{
		// The record type comes from the header read just before this call in PlayRecords.
		GdiEmfPlusRecordType	plusType = this.Header.RecordType;

		switch(plusType)
		{
			case GdiEmfPlusRecordType.EmfPlusHeader: this.LocalPlayHeaderRecord(); break;
			case GdiEmfPlusRecordType.EmfPlusEndOfFile: return false;

			#region Comment/MultiFormat

			// These record kinds carry nothing this player uses; returning true lets SkipToEnd
			// step over their data.
			case GdiEmfPlusRecordType.EmfPlusComment:
			case GdiEmfPlusRecordType.EmfPlusMultiFormatStart:
			case GdiEmfPlusRecordType.EmfPlusMultiFormatSection:
			case GdiEmfPlusRecordType.EmfPlusMultiFormatEnd:
				break;

			#endregion


			#region GetDC

			case GdiEmfPlusRecordType.EmfPlusGetDC:
				// Only the flag is recorded; no drawing happens for this record.
				this.bDeviceContextRequested = true;
				break;


			#endregion

			#region Object Record

			case GdiEmfPlusRecordType.EmfPlusObject:
				// Object definitions are handed to the record reader, which shares the object
				// table later looked up by ID in this class.
				this.recordReader.ReadRecord();
				break;

			#endregion

			#region Drawing Record

			case GdiEmfPlusRecordType.EmfPlusClear: this.LocalPlayClearRecord(); break;
			case GdiEmfPlusRecordType.EmfPlusFillRects: this.LocalPlayFillRectsRecord(); break;
			case GdiEmfPlusRecordType.EmfPlusDrawRects: this.LocalPlayDrawRectsRecord(); break;
			case GdiEmfPlusRecordType.EmfPlusFillPolygon: this.LocalPlayFillPolygonRecord(); break;
			case GdiEmfPlusRecordType.EmfPlusDrawLines: this.LocalPlayDrawLinesRecord(); break;

			case GdiEmfPlusRecordType.EmfPlusFillEllipse: this.LocalPlayFillEllipseRecord();break;
			case GdiEmfPlusRecordType.EmfPlusDrawEllipse: this.LocalPlayDrawEllipseRecord(); break;
			case GdiEmfPlusRecordType.EmfPlusFillPie: this.LocalPlayFillPieRecord(); break;
			case GdiEmfPlusRecordType.EmfPlusDrawPie: this.LocalPlayDrawPieRecord(); break;
			case GdiEmfPlusRecordType.EmfPlusDrawArc: this.LocalPlayDrawArcRecord(); break;

			case GdiEmfPlusRecordType.EmfPlusFillRegion: this.LocalPlayFillRegionRecord(); break;
			case GdiEmfPlusRecordType.EmfPlusFillPath: this.LocalPlayFillPathRecord(); break;
			case GdiEmfPlusRecordType.EmfPlusDrawPath: this.LocalPlayDrawPathRecord(); break;
			case GdiEmfPlusRecordType.EmfPlusFillClosedCurve: this.LocalPlayFillClosedCurveRecord(); break;
			case GdiEmfPlusRecordType.EmfPlusDrawClosedCurve: this.LocalPlayDrawClosedCurveRecord(); break;
			case GdiEmfPlusRecordType.EmfPlusDrawCurve: this.LocalPlayDrawCurveRecord(); break;
			case GdiEmfPlusRecordType.EmfPlusDrawBeziers: this.LocalPlayDrawBeziersRecord(); break;
			case GdiEmfPlusRecordType.EmfPlusDrawImage: this.LocalPlayDrawImageRecord(); break;
			case GdiEmfPlusRecordType.EmfPlusDrawImagePoints: this.LocalDrawImagePointsRecord(); break;
			case GdiEmfPlusRecordType.EmfPlusDrawString: this.LocalPlayDrawStringRecord(); break;

			#endregion

			#region Set Record

			// Rendering-quality settings are ignored, so output does not depend on them.
			case GdiEmfPlusRecordType.EmfPlusSetRenderingOrigin:
			case GdiEmfPlusRecordType.EmfPlusSetAntiAliasMode:
			case GdiEmfPlusRecordType.EmfPlusSetTextRenderingHint:
			case GdiEmfPlusRecordType.EmfPlusSetTextContrast:
			case GdiEmfPlusRecordType.EmfPlusSetInterpolationMode:
			case GdiEmfPlusRecordType.EmfPlusSetPixelOffsetMode:
			case GdiEmfPlusRecordType.EmfPlusSetCompositingMode:
			case GdiEmfPlusRecordType.EmfPlusSetCompositingQuality:
				break;

			#endregion

			#region State Record

			case GdiEmfPlusRecordType.EmfPlusSave: this.LocalPlaySaveRecord(); break;
			case GdiEmfPlusRecordType.EmfPlusRestore: this.LocalPlayRestoreRecord(); break;
			case GdiEmfPlusRecordType.EmfPlusBeginContainer: this.LocalPlayBeginContainerRecord(); break;
			case GdiEmfPlusRecordType.EmfPlusBeginContainerNoParams: this.LocalPlayBeginContainerNoParamsRecord(); break;
			case GdiEmfPlusRecordType.EmfPlusEndContainer: this.LocalPlayEndContainerRecord(); break;

			#endregion

			#region Matrix Record

			case GdiEmfPlusRecordType.EmfPlusSetWorldTransform: this.LocalPlaySetWorldTransformRecord(); break;
			// A null matrix with Identity mode resets the current state's world transform without
			// reading any record data.
			case GdiEmfPlusRecordType.EmfPlusResetWorldTransform: this.Renderer.CurrentState().ApplyTransform( null, GdiTransformMode.Identity ); break;
			case GdiEmfPlusRecordType.EmfPlusMultiplyWorldTransform: this.LocalPlayMultiplyWorldTransformRecord(); break;
			case GdiEmfPlusRecordType.EmfPlusTranslateWorldTransform: this.LocalPlayTranslateWorldTransformRecord(); break;
			case GdiEmfPlusRecordType.EmfPlusScaleWorldTransform: this.LocalPlayScaleWorldTransformRecord(); break;
			case GdiEmfPlusRecordType.EmfPlusRotateWorldTransform: this.LocalPlayRotateWorldTransformRecord(); break;
			case GdiEmfPlusRecordType.EmfPlusSetPageTransform: this.LocalPlaySetPageTransformRecord(); break;

			#endregion

			#region Clip Record

			// Resetting the clip is passed to the renderer's Commit.
			case GdiEmfPlusRecordType.EmfPlusResetClip: this.Renderer.Commit(); break;
			case GdiEmfPlusRecordType.EmfPlusSetClipRect: this.LocalPlaySetClipRectRecord(); break;
			case GdiEmfPlusRecordType.EmfPlusSetClipPath: this.LocalPlaySetClipPathRecord(); break;
			case GdiEmfPlusRecordType.EmfPlusSetClipRegion: this.LocalPlaySetClipRegionRecord(); break;
			case GdiEmfPlusRecordType.EmfPlusOffsetClip: this.LocalPlayOffsetClipRecord(); break;

			#endregion

			case GdiEmfPlusRecordType.EmfPlusDrawDriverString: this.LocalPlayDrawDriverStringRecord(); break;

			case GdiEmfPlusRecordType.EmfPlusSerializableObject:
			case GdiEmfPlusRecordType.EmfPlusSetTSGraphics:
			case GdiEmfPlusRecordType.EmfPlusSetTSClip:
				break;

			#region Stroke Fill

			// EmfPlusStrokeFillPath and any unlisted type go to the context's ValidateRecord with
			// the type, and playback continues.
			case GdiEmfPlusRecordType.EmfPlusStrokeFillPath:
			default:
				this.renderContext.ValidateRecord( this.Header.RecordType );
				break;

			#endregion
		}
		return	true;
	}

	/// <summary>EmfPlusHeader</summary>
	private void LocalPlayHeaderRecord()
	{
		// Version and flags are read only to move past them; the two DPI values that follow are
		// stored in the unit converter used by SetPageTransform.
		this.DataReader.ReadInt32(); // Version
		this.DataReader.ReadInt32(); // Flags
		this.renderContext.UnitConverter().DpiX( this.DataReader.ReadUInt32() );
		this.renderContext.UnitConverter().DpiY( this.DataReader.ReadUInt32() );
	}

	/// <summary>EmfPlusEndContainerRecord</summary>
	private void LocalPlayEndContainerRecord()
	{
		// The stack index from the record is handed straight to the renderer, which pairs it with
		// the index given by the matching begin-container record.
		int	stackIndex = this.DataReader.ReadInt32();
		this.Renderer.RestoreState( stackIndex );
	}

	/// <summary>EmfPlusBeginContainerNoParams</summary>
	private void LocalPlayBeginContainerNoParamsRecord()
	{
		int	stackIndex = this.DataReader.ReadInt32();
		this.Renderer.PushStateDirect( stackIndex );
	}

	/// <summary>EmfPlusContainerRecord</summary>
	private void LocalPlayBeginContainerRecord()
	{
		// Operands are in this order: destination rectangle, source rectangle, then stack index;
		// reordering the reads would misassign every value.
		RectangleF destRect = this.DataReader.ReadRectangleF();
		RectangleF srcRect = this.DataReader.ReadRectangleF();
		int	stackIndex = this.DataReader.ReadInt32();
		this.Renderer.PushStateWithBounds( destRect, srcRect, stackIndex );
	}

	/// <summary>EmfPlusRestoreRecord</summary>
	private void LocalPlayRestoreRecord()
	{
		int stackIndex = this.DataReader.ReadInt32();
		this.Renderer.PopState( stackIndex );
	}

	/// <summary>EmfPlusSaveRecord</summary>
	private void LocalPlaySaveRecord()
	{
		// Save and Restore pass the same kind of stack index to PushState and PopState, mirroring
		// the container pair above.
		int stackIndex = this.DataReader.ReadInt32();
		this.Renderer.PushState( stackIndex );
	}

	/// <summary>EmfPlusOffsetClipRecord</summary>
	private void LocalPlayOffsetClipRecord()
	{
		// Two floats, X then Y; the offset is passed to the renderer's ApplyScale.
		SizeF offset = new SizeF( this.DataReader.ReadSingle(), this.DataReader.ReadSingle() );
		this.Renderer.ApplyScale( offset );
	}

	/// <summary>EmfPlusSetClipRegionRecord</summary>
	private void LocalPlaySetClipRegionRecord()
	{
		// Bits 8 to 15 of the header payload hold the object index and bits 4 to 7 the combine
		// mode; nothing is read from the record data.
		int	regionIndex = this.Header.Payload.GetBits( 8, 15 ); // Object Index
		CombineMode mode = (CombineMode) this.Header.Payload.GetBits( 4, 7 ); // Combine mode
		this.Renderer.ClipToStoredRegion( regionIndex, mode );
	}

	/// <summary>EmfPlusSetClipPathRecord</summary>
	private void LocalPlaySetClipPathRecord()
	{
		int		regionIndex = this.Header.Payload.GetBits( 8, 15 );
		CombineMode	mode = (CombineMode) this.Header.Payload.GetBits( 4, 7 );
		// Same bit layout as the region clip; the index is passed as a path element reference.
		this.Renderer.ClipToElementPath( regionIndex, mode );
	}

	/// <summary>EmfPlusSetClipRectRecord</summary>
	private void LocalPlaySetClipRectRecord()
	{
		RectangleF rect = this.DataReader.ReadRectangleF();
		// Only the combine mode comes from the payload here; the rectangle is always read as four
		// floats regardless of the compressed flag.
		CombineMode mode = (CombineMode) this.Header.Payload.GetBits( 4, 7 );
		this.Renderer.ClipToRectangle( rect, mode );
	}

	/// <summary>EmfPlusDrawImageRecord</summary>
	private void LocalPlayDrawImageRecord()
	{
		// GetImage casts directly, so an object that is not a LazyMetafileSource throws instead of
		// giving null; a missing entry returns early and SkipToEnd discards the operands.
		LazyMetafileSource image = this.GetImage( this.Header.Payload.GetObjectId() );
		if( image == null )
		{
			return;
		}

		int imageAttrID = this.DataReader.ReadInt32();
		EmfPlusUnitType unitType = (EmfPlusUnitType) this.DataReader.ReadInt32();
		RectangleF srcRect = this.DataReader.ReadRectangleF();
		// Unlike srcRect, the destination honours the compressed flag through ReadRect.
		RectangleF destRect = this.ReadRect();
		ChartSeriesElement element = this.Builder.BuildFillRectRecord( image, imageAttrID, srcRect, unitType, destRect );
		this.Renderer.AddElement( element );
	}

	///<summary>DrawImagePointsRecord</summary>
	private void LocalDrawImagePointsRecord()
	{
		LazyMetafileSource image = this.GetImage( this.Header.Payload.GetObjectId() );
		if( image == null )
		{
			return;
		}

		int imageAttrID = this.DataReader.ReadInt32();
		EmfPlusUnitType unitType = (EmfPlusUnitType) this.DataReader.ReadInt32();
		RectangleF srcRect = this.DataReader.ReadRectangleF();
		int count = this.DataReader.ReadInt32();
		// Element size 1 is only a lower bound on the bytes per point; it still rejects negative
		// or impossibly large counts before an array is allocated.
		if( !this.IsCountInRange( count, 1 ) )
		{
			return;
		}
		// Points may be relative or compressed according to the payload flags, which the path
		// parser applies while reading.
		PointF[] destPoints = this.Points.ReadPointArray( count, this.Header.Payload.IsRelative, this.Header.Payload.IsCompressed );
		ChartSeriesElement element = this.Builder.BuildFillPolygonRecord( image, imageAttrID, srcRect, unitType, destPoints );
		this.Renderer.AddElement( element );
	}

	///<summary>EmfPlusFillRegion</summary>
	private void LocalPlayFillRegionRecord()
	{
		// The region is named by the payload index, while objectReader.Read consumes the brush
		// operand from the data and is passed on to the builder.
		int regionIndex = this.Header.Payload.GetBits( 8, 15 );
		this.objectReader.Read();
		this.Renderer.AddElement( this.Builder.CreateRegionRecord( regionIndex, this.objectReader ) );
	}

	private LazyMetafileSource GetImage( int objectIndex )
	{
		return (LazyMetafileSource) this.Objects.GetItem( objectIndex );
	}

	/// <summary>DrawStringRecord</summary>
	private void LocalPlayDrawStringRecord()
	{
		// The brush operand comes first in the data, so it must be read before formatID and
		// length.
		this.objectReader.Read();
		int formatID = this.DataReader.ReadInt32();
		int length = this.DataReader.ReadInt32();
		// Length counts UTF-16 characters, two bytes each, so the check stops a string read past
		// metafileEnd.
		if( !this.IsCountInRange( length, 2 ) )
		{
			return;
		}
		RectangleF layoutRect = this.DataReader.ReadRectangleF();

		// A negative width is turned into a positive one by shifting X by the width and negating
		// the width, so the layout rectangle covers the same area.
		if( layoutRect.Width < 0 )
		{
			// Example: X = 100, Width = -40 becomes X = 60, Width = 40.
			layoutRect = new RectangleF( layoutRect.X + layoutRect.Width, layoutRect.Y, -layoutRect.Width, layoutRect.Height );
		}

		string text = this.DataReader.ReadUnicodeString( length );
		// The font is named by the payload object ID and passed by ID; it is not looked up here.
		int fontID = this.Header.Payload.GetObjectId();
		ChartSeriesElement element = this.Builder.BuildDrawStringRecord( text, layoutRect, formatID, this.objectReader, fontID );
		this.ApplyHyperlink( element, layoutRect );
		this.Renderer.AddElement( element );
	}

	/// <summary>
	/// Attaches a link format only when the render state has point labels and one of them is keyed
	/// at the layout rectangle's top-left corner.
	/// </summary>
	private void ApplyHyperlink( ChartSeriesElement element, RectangleF layoutRect )
	{
		if( this.renderContext.RenderState().PointLabels == null )
		{
			return;
		}

		if( !this.renderContext.RenderState().PointLabels.ContainsKey( new PointF( layoutRect.X, layoutRect.Y ) ) )
		{
			return;
		}

		// Every page's rectangles are scanned; each entry with a non-empty key and the same
		// top-left corner replaces the format, so the last match across pages wins.
		for( int i = 0; i < this.renderContext.RenderState().PageRects.Count; i++ )
		{
			foreach( KeyValuePair<string, RectangleF> link in this.renderContext.RenderState().PageRects[i] )
			{
				RectangleF rectangle = link.Value;
				string key = link.Key;
				if( key.Equals( string.Empty ) )
				{
					continue;
				}
				// Only X and Y are compared; the width and height of the stored rectangle are
				// ignored when matching.
				if( rectangle.X != layoutRect.X || rectangle.Y != layoutRect.Y )
				{
					continue;
				}
				element.Format = new PsHyperlink( rectangle, key );
			}
		}
	}

	/// <summary>DrawDriverStringRecord</summary>
	private void LocalPlayDrawDriverStringRecord()
	{
		int fontID = this.Header.Payload.GetObjectId();
		// A direct cast, so a non-font object throws; a missing font returns before any operand is
		// read.
		ScaledFont font = (ScaledFont) this.Objects.GetItem( fontID );
		if( font == null )
		{
			return;
		}

		this.objectReader.Read();
		EmfPlusDriverStringOptions options = (EmfPlusDriverStringOptions) this.DataReader.ReadInt32();
		// Any positive value means a matrix follows the positions.
		bool bHasMatrix = this.DataReader.ReadInt32() > 0;
		int glyphCount = this.DataReader.ReadInt32();
		// Checked at two bytes per glyph, the size of one glyph index or one UTF-16 character.
		if( !this.IsCountInRange( glyphCount, 2 ) )
		{
			return;
		}

		string text;
		// With CmapLookup clear the data holds 16-bit glyph indices that are mapped back to
		// characters through the font; with it set the data is plain UTF-16 text of the same
		// length.
		if( (options & EmfPlusDriverStringOptions.CmapLookup) == 0 )
		{
			int[] glyphs = this.DataReader.ReadInt16Array( glyphCount );
			text = this.GetGlyphText( font, glyphs );
		}
		else
		{
			text = this.DataReader.ReadUnicodeString( glyphCount );
		}

		// One position per glyph, read after the glyphs and before the optional matrix, matching
		// the record's operand order.
		PointF[] positions = this.DataReader.ReadPointFArray( glyphCount );
		// Without a matrix a newly constructed TransformMatrix is used.
		TransformMatrix matrix = bHasMatrix ? this.DataReader.ReadMatrix() : new TransformMatrix();
		ChartSeriesElement element = this.Builder.BuildDriverStringRecord( text, font, positions, this.objectReader, options, matrix );
		this.Renderer.AddElement( element );
	}

	private string GetGlyphText( ScaledFont font, int[] glyphs )
	{
		StringBuilder builder = new StringBuilder();
		foreach( int glyph in glyphs )
		{
			// Each glyph ID is looked up in the typeface's glyph map and the Left value of the
			// found entry is turned into text with CodePoints.FromCodePoint, so the output has one
			// code point per glyph.
			builder.Append( CodePoints.FromCodePoint( font.Typeface.GlyphMap.FindById( glyph ).Left ) );
		}
		return builder.ToString();
	}

	///<summary>DrawBeziersRecord</summary>
	private void LocalPlayDrawBeziersRecord()
	{
		int penID = this.Header.Payload.GetObjectId();
		int count = this.DataReader.ReadInt32();
		if( !this.IsCountInRange( count, 1 ) )
		{
			return;
		}
		PointF[] points = this.Points.ReadPointArray( count, this.Header.Payload.IsRelative, this.Header.Payload.IsCompressed );
		// Beziers are handed to CreatePolygonRecord with the pen ID and no brush.
		PathGeometry2 element = this.Builder.CreatePolygonRecord( points, penID, null );
		this.Renderer.AddElement( element );
	}

	/// <summary>DrawArcRecord</summary>
	private void LocalPlayDrawArcRecord()
	{
		int penID = this.Header.Payload.GetObjectId();
		float startAngle = this.DataReader.ReadSingle();
		float sweepAngle = this.DataReader.ReadSingle();
		RectangleF arcRect = this.ReadRect();
		// Angles are read before the rectangle, which honours the compressed flag.
		PathGeometry2 element = this.Builder.CreateEllipseRecord( arcRect, startAngle, sweepAngle, penID, null );
		this.Renderer.AddElement( element );
	}

	private RectangleF ReadRect()
	{
		return this.ReadRect( this.Header.Payload.IsCompressed );
	}

	///<summary>DrawCurveRecord</summary>
	private void LocalPlayDrawCurveRecord()
	{
		int penID = this.Header.Payload.GetObjectId();
		float tension = this.DataReader.ReadSingle();
		int offset = this.DataReader.ReadInt32();
		int segments = this.DataReader.ReadInt32();
		int count = this.DataReader.ReadInt32();
		// Rejects a range that needs points beyond the array: with count 5, offset 1 and segments
		// 3 the last point is 5, accepted; segments 4 needs 6 points and is rejected.
		if( offset + segments + 1 > count || !this.IsCountInRange( count, 1 ) )
		{
			return;
		}

		// Relative coding is never applied here, unlike the other point records; only the
		// compressed flag is passed on.
		PointF[] points = this.Points.ReadPointArray( count, false, this.Header.Payload.IsCompressed );
		PathGeometry2 element = this.Builder.CreatePathRecord( points, offset, segments, tension, penID );
		this.Renderer.AddElement( element );
	}

	/// <summary>EmfPlusDrawClosedCurveRecord</summary>
	private void LocalPlayDrawClosedCurveRecord()
	{
		int penID = this.Header.Payload.GetObjectId();
		float tension = this.DataReader.ReadSingle();
		int count = this.DataReader.ReadInt32();
		if( !this.IsCountInRange( count, 1 ) )
		{
			return;
		}
		PointF[] points = this.Points.ReadPointArray( count, this.Header.Payload.IsRelative, this.Header.Payload.IsCompressed );
		PathGeometry2 element = this.Builder.CreateClosedCurveRecord( points, tension, penID, null );
		this.Renderer.AddElement( element );
	}

	/// <summary>FillClosedCurveRecord</summary>
	private void LocalPlayFillClosedCurveRecord()
	{
		// Payload flag 2 selects winding fill; otherwise alternate.
		FillMode fillMode = this.Header.Payload.HasFlag( 2 ) ? FillMode.Winding : FillMode.Alternate;
		this.objectReader.Read();
		float tension = this.DataReader.ReadSingle();
		int count = this.DataReader.ReadInt32();
		if( !this.IsCountInRange( count, 1 ) )
		{
			return;
		}
		PointF[] points = this.Points.ReadPointArray( count, this.Header.Payload.IsRelative, this.Header.Payload.IsCompressed );
		// Fill records pass int.MaxValue in the pen position and the object reader as brush, the
		// reverse of draw records, which pass a pen ID and null.
		PathGeometry2 element = this.Builder.CreateClosedCurveRecord( points, tension, int.MaxValue, this.objectReader );
		element.FillRule(fillMode);
		this.Renderer.AddElement( element );
	}

	/// <summary>EmfPlusFillPieRecord</summary>
	private void LocalPlayFillPieRecord()
	{
		this.objectReader.Read();
		float startAngle = this.DataReader.ReadSingle();
		float sweepAngle = this.DataReader.ReadSingle();
		RectangleF rect = this.ReadRect();
		// Pie records use CreateRoundRectRecord with the start and sweep angles; fill and draw
		// differ only in the pen and brush arguments.
		PathGeometry2 element = this.Builder.CreateRoundRectRecord( rect, startAngle, sweepAngle, int.MaxValue, this.objectReader );
		this.Renderer.AddElement( element );
	}

	/// <summary>DrawPieRecord</summary>
	private void LocalPlayDrawPieRecord()
	{
		int penID = this.Header.Payload.GetObjectId();
		float startAngle = this.DataReader.ReadSingle();
		float sweepAngle = this.DataReader.ReadSingle();
		RectangleF rect = this.ReadRect();
		PathGeometry2 element = this.Builder.CreateRoundRectRecord( rect, startAngle, sweepAngle, penID, null );
		this.Renderer.AddElement( element );
	}

	/// <summary>EmfPlusDrawEllipseRecord</summary>
	private void LocalPlayDrawEllipseRecord()
	{
		int penID = this.Header.Payload.GetObjectId();
		RectangleF rect = this.ReadRect();
		// Ellipses go through CreateRectRecord with the bounding rectangle.
		PathGeometry2 element = this.Builder.CreateRectRecord( rect, penID, null );
		this.Renderer.AddElement( element );
	}

	///<summary>EmfPlusFillEllipse</summary>
	private void LocalPlayFillEllipseRecord()
	{
		this.objectReader.Read();
		RectangleF rect = this.ReadRect();
		PathGeometry2 element = this.Builder.CreateRectRecord( rect, int.MaxValue, this.objectReader );
		this.Renderer.AddElement( element );
	}

	///<summary>DrawPathRecord</summary>
	private void LocalPlayDrawPathRecord()
	{
		// The pen ID is read from the record data while the path ID comes from the payload, unlike
		// the other draw records, which take the pen from the payload.
		int penID = this.DataReader.ReadInt32();
		int pathID = this.Header.Payload.GetObjectId();
		PathGeometry2 element = this.Builder.CreateCachedRecord( pathID, penID, null );
		this.Renderer.AddElement( element );
	}

	/// <summary>FillPathRecord</summary>
	private void LocalPlayFillPathRecord()
	{
		this.objectReader.Read();
		int pathID = this.Header.Payload.GetObjectId();
		PathGeometry2 element = this.Builder.CreateCachedRecord( pathID, int.MaxValue, this.objectReader );
		this.Renderer.AddElement( element );
	}

	/// <summary>DrawLinesRecord</summary>
	private void LocalPlayDrawLinesRecord()
	{
		int penID = this.Header.Payload.GetObjectId();
		int count = this.DataReader.ReadInt32();
		if( !this.IsCountInRange( count, 1 ) )
		{
			return;
		}
		PointF[] points = this.Points.ReadPointArray( count, this.Header.Payload.IsRelative, this.Header.Payload.IsCompressed );
		// Payload flag 2 decides whether the line set is closed.
		bool bClosed = this.Header.Payload.HasFlag( 2 );
		PathGeometry2 element = this.Builder.CreateOpenCurveRecord( points, bClosed, penID, null );
		this.Renderer.AddElement( element );
	}

	/// <summary>EmfPlusFillPolygonRecord</summary>
	private void LocalPlayFillPolygonRecord()
	{
		this.objectReader.Read();
		int count = this.DataReader.ReadInt32();
		if( !this.IsCountInRange( count, 1 ) )
		{
			return;
		}
		PointF[] points = this.Points.ReadPointArray( count, this.Header.Payload.IsRelative, this.Header.Payload.IsCompressed );
		// A polygon fill is an open-curve record forced to closed.
		PathGeometry2 element = this.Builder.CreateOpenCurveRecord( points, true, int.MaxValue, this.objectReader );
		this.Renderer.AddElement( element );
	}

	/// <summary>EmfPlusFillRects</summary>
	private void LocalPlayFillRectsRecord()
	{
		this.objectReader.Read();
		int count = this.DataReader.ReadInt32();
		// Compressed rectangles take 8 bytes (four 16-bit values), otherwise 16 bytes (four
		// floats). Example: 200 bytes left, uncompressed, so a count of 12 (192 bytes) passes and
		// 13 (208) is rejected.
		if( !this.IsCountInRange( count, this.Header.Payload.IsCompressed ? 8 : 16 ) )
		{
			return;
		}
		RectangleF[] rects = this.ReadRects( count );
		PathGeometry2 element = this.Builder.CreateRectanglesRecord( rects, int.MaxValue, this.objectReader );
		this.Renderer.AddElement( element );
	}

	/// <summary>DrawRectsRecord</summary>
	private void LocalPlayDrawRectsRecord()
	{
		int penID = this.Header.Payload.GetObjectId();
		int count = this.DataReader.ReadInt32();
		if( !this.IsCountInRange( count, this.Header.Payload.IsCompressed ? 8 : 16 ) )
		{
			return;
		}
		RectangleF[] rects = this.ReadRects( count );
		PathGeometry2 element = this.Builder.CreateRectanglesRecord( rects, penID, null );
		this.Renderer.AddElement( element );
	}

	private bool IsCountInRange( int count, int elementSize )
	{
		// The product is taken in long so that a large count times the element size cannot
		// overflow and wrap below the remaining byte count; negative counts are rejected before
		// any allocation.
		return count >= 0 && (long) count * elementSize <= this.metafileEnd - this.metafileStream.Position;
	}

	private RectangleF[] ReadRects( int count )
	{
		RectangleF[] rects = new RectangleF[count];
		for( int i = 0; i < count; i++ )
		{
			// The compressed flag is read from the current header for each rectangle, so all
			// rectangles of one record share the same encoding.
			rects[i] = this.ReadRect( this.Header.Payload.IsCompressed );
		}
		return rects;
	}

	private RectangleF ReadRect( bool bCompressed )
	{
		if( bCompressed )
		{
			short x = this.DataReader.ReadInt16();
			short y = this.DataReader.ReadInt16();
			short width = this.DataReader.ReadInt16();
			short height = this.DataReader.ReadInt16();
			// Compressed values are whole numbers from -32768 to 32767, widened to float.
			return new RectangleF( (float) x, (float) y, (float) width, (float) height );
		}
		return this.DataReader.ReadRectangleF();
	}

	///<summary>ClearRecord</summary>
	private void LocalPlayClearRecord()
	{
		ArgbColor color = this.DataReader.ReadArgbColor();
		// The clear color is passed to the renderer's SetViewMode; no rectangle is involved.
		this.Renderer.SetViewMode( color );
	}

	/// <summary>SetPageTransformRecord</summary>
	private void LocalPlaySetPageTransformRecord()
	{
		// The unit comes from the header payload, while the scale factor is the only data operand.
		EmfPlusUnitType unit = (EmfPlusUnitType) this.Header.Payload.UnitType;
		float scaling = this.DataReader.ReadSingle();
		// The scale is converted from pixels in the given unit using the DPI stored by the header
		// record, then set as one uniform scale on the current state.
		this.Renderer.CurrentState().SetUniformScale( this.renderContext.UnitConverter().FromPixels( (double) scaling, unit ) );
	}

	/// <summary>RotateWorldTransformRecord</summary>
	private void LocalPlayRotateWorldTransformRecord()
	{
		GdiTransformMode transformMode = this.GetTransformMode();
		float angle = this.DataReader.ReadSingle();
		var	matrix = new TransformMatrix();
		// A fresh matrix holds only the rotation, so the record's effect relative to the existing
		// transform depends on the multiply order chosen from the payload.
		matrix.Rotate( angle );
		this.Renderer.CurrentState().ApplyTransform( matrix, transformMode );
	}

	/// <summary>ScaleWorldTransformRecord</summary>
	private void LocalPlayScaleWorldTransformRecord()
	{
		GdiTransformMode mode = this.GetTransformMode();
		float scaleX = this.DataReader.ReadSingle();
		float scaleY = this.DataReader.ReadSingle();
		var	matrix = new TransformMatrix();
		matrix.Scale( scaleX, scaleY );
		this.Renderer.CurrentState().ApplyTransform( matrix, mode );
	}

	///<summary>SetWorldTransformRecord</summary>
	private void LocalPlaySetWorldTransformRecord()
	{
		TransformMatrix matrix = this.GetMatrixData();
		// Set mode replaces the current world transform instead of combining with it.
		this.Renderer.CurrentState().ApplyTransform( matrix, GdiTransformMode.Set );
	}

	/// <summary>TranslateWorldTransformRecord</summary>
	private void LocalPlayTranslateWorldTransformRecord()
	{
		GdiTransformMode mode = this.GetTransformMode();
		float offsetX = this.DataReader.ReadSingle();
		float offsetY = this.DataReader.ReadSingle();
		var	matrix = new TransformMatrix();
		matrix.Translate( offsetX, offsetY );
		this.Renderer.CurrentState().ApplyTransform( matrix, mode );
	}

	/// <summary>MultiplyWorldTransformRecord</summary>
	private void LocalPlayMultiplyWorldTransformRecord()
	{
		// The mode comes only from the header payload, so reading the matrix first does not change
		// which data is consumed.
		TransformMatrix	matrix = this.GetMatrixData();
		GdiTransformMode mode = this.GetTransformMode();
		this.Renderer.CurrentState().ApplyTransform( matrix, mode );
	}

	private GdiTransformMode GetTransformMode()
	{
		// Payload flag 2 selects right multiplication, otherwise left; the translate, scale,
		// rotate and multiply records all use this.
		return this.Header.Payload.HasFlag( 2 ) ? GdiTransformMode.RightMultiply : GdiTransformMode.LeftMultiply;
	}

	private TransformMatrix GetMatrixData()
	{
		return this.DataReader.ReadMatrix();
	}

	#endregion
}
