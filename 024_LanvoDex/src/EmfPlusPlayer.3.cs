using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.IO;
using System.Text;
using LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player;

/// <summary>
/// Plays the EMF+ records of a metafile and passes the resulting elements to the renderer.
/// </summary>
internal class EmfPlusPlayer : IDisposable
{
	/// <summary>
	/// The signature of an EMF+ record block ("EMF+").
	/// </summary>
	private const int EmfPlusSignature = 726027589;

	/// <summary>
	/// The state shared by the fill records.
	/// </summary>
	private readonly RecordState m_recordState;

	/// <summary>
	/// The registry that handles object records.
	/// </summary>
	private readonly ObjectRegistry m_objectRegistry;

	/// <summary>
	/// The renderer that hosts this player.
	/// </summary>
	private readonly MetafileRenderer m_host;

	private long m_skippedRecordLength;

	private int m_endOfEmfDataPosition;

	private bool m_deviceContextHeld;

	private Stream m_baseStream;

	/// <summary>
	/// Initializes a new instance of the <see cref="EmfPlusPlayer"/> class.
	/// </summary>
	/// <param name="host">The renderer to use.</param>
	public EmfPlusPlayer(MetafileRenderer host)
	{
		m_host = host;
		m_recordState = new RecordState(m_host);
		m_objectRegistry = new ObjectRegistry(m_host);
	}

	/// <summary>
	/// Releases the underlying stream.
	/// </summary>
	public void Dispose()
	{
		if (this.m_baseStream != null)
		{
			this.m_baseStream.Dispose();
		}
		System.GC.Collect();
	}

	/// <summary>
	/// Gets a value indicating whether a GetDC record has been played.
	/// </summary>
	public bool DeviceContextHeld
	{
		get
		{
			return this.m_deviceContextHeld;
		}
	}

	/// <summary>
	/// Gets the header of the current record.
	/// </summary>
	public RecordHeader2 CurrentHeader
	{
		get
		{
			return this.m_host.Decoder;
		}
	}

	/// <summary>
	/// Gets the reader.
	/// </summary>
	public EmfPlusReader Reader
	{
		get
		{
			return this.m_host.Reader;
		}
	}

	/// <summary>
	/// Gets the reader for point lists.
	/// </summary>
	protected PointReader PointReaderSource
	{
		get
		{
			return this.m_host.Dispatcher;
		}
	}

	/// <summary>
	/// Gets the canvas the elements are added to.
	/// </summary>
	private Canvas2 Canvas
	{
		get
		{
			return this.m_host.Layout;
		}
	}

	/// <summary>
	/// Gets the factory that creates the drawing elements.
	/// </summary>
	private DrawableFactory Factory
	{
		get
		{
			return this.m_host.Painter;
		}
	}

	/// <summary>
	/// Gets the table of the registered objects.
	/// </summary>
	private ObjectTable2 Objects
	{
		get
		{
			return this.m_host.ShapeHandler;
		}
	}

	/// <summary>
	/// Plays the records up to the end of the EMF+ data.
	/// </summary>
	/// <param name="reader">The reader.</param>
	/// <param name="stopAtDeviceContext">Whether to stop when the context becomes active.</param>
	public void ProcessRecords(EmfPlusReader reader, bool stopAtDeviceContext)
	{
		if (!this.VerifyHeader())
		{
			return;
		}
		this.m_deviceContextHeld = false;
		while (this.m_baseStream.Position < this.m_endOfEmfDataPosition)
		{
			if (this.m_host.Context.IsActive() && stopAtDeviceContext)
			{
				return;
			}
			if (this.m_baseStream.Position + 8L > this.m_endOfEmfDataPosition)
			{
				return;
			}
			this.CurrentHeader.ReadNext();
			if (this.CurrentHeader.GetSize() < 8)
			{
				return;
			}
			if (!this.PlayRecord())
			{
				return;
			}
			this.CurrentHeader.MoveToEnd();
		}
	}

	/// <summary>
	/// Verifies the header of the EMF+ data.
	/// </summary>
	/// <returns><c>true</c> if the data starts with a valid EMF+ block; otherwise <c>false</c>.</returns>
	private bool VerifyHeader()
	{
		int dataSize = this.Reader.ReadInt32();
		if (dataSize < 4)
		{
			return false;
		}
		int signature = this.Reader.ReadInt32();
		if (signature != EmfPlusSignature)
		{
			return false;
		}
		this.m_skippedRecordLength = dataSize;
		this.m_baseStream = this.Reader.BaseStream;
		this.m_endOfEmfDataPosition = (int)(this.m_baseStream.Position + this.m_skippedRecordLength - 4L);
		if (this.m_endOfEmfDataPosition > this.m_baseStream.Length)
		{
			this.m_endOfEmfDataPosition = (int)this.m_baseStream.Length;
		}
		return true;
	}

	/// <summary>
	/// Plays the current record.
	/// </summary>
	/// <returns><c>false</c> at the end of the file; otherwise <c>true</c>.</returns>
	private bool PlayRecord()
	{
		GdiEmfPlusRecordType recordType = this.CurrentHeader.GetRecordType();
		switch (recordType)
		{
			case GdiEmfPlusRecordType.EmfPlusHeader:
				this.HandleHeader();
				break;
			case GdiEmfPlusRecordType.EmfPlusEndOfFile:
				return false;
			case GdiEmfPlusRecordType.EmfPlusComment:
			case GdiEmfPlusRecordType.EmfPlusMultiFormatStart:
			case GdiEmfPlusRecordType.EmfPlusMultiFormatSection:
			case GdiEmfPlusRecordType.EmfPlusMultiFormatEnd:
			case GdiEmfPlusRecordType.EmfPlusSetRenderingOrigin:
			case GdiEmfPlusRecordType.EmfPlusSetAntiAliasMode:
			case GdiEmfPlusRecordType.EmfPlusSetTextRenderingHint:
			case GdiEmfPlusRecordType.EmfPlusSetTextContrast:
			case GdiEmfPlusRecordType.EmfPlusSetInterpolationMode:
			case GdiEmfPlusRecordType.EmfPlusSetPixelOffsetMode:
			case GdiEmfPlusRecordType.EmfPlusSetCompositingMode:
			case GdiEmfPlusRecordType.EmfPlusSetCompositingQuality:
			case GdiEmfPlusRecordType.EmfPlusSerializableObject:
			case GdiEmfPlusRecordType.EmfPlusSetTSGraphics:
			case GdiEmfPlusRecordType.EmfPlusSetTSClip:
				break;
			case GdiEmfPlusRecordType.EmfPlusGetDC:
				this.m_deviceContextHeld = true;
				break;
			case GdiEmfPlusRecordType.EmfPlusObject:
				this.m_objectRegistry.ProcessObject();
				break;
			case GdiEmfPlusRecordType.EmfPlusClear:
				this.HandleClear();
				break;
			case GdiEmfPlusRecordType.EmfPlusFillRects:
				this.HandleFillRects();
				break;
			case GdiEmfPlusRecordType.EmfPlusDrawRects:
				this.HandleDrawRects();
				break;
			case GdiEmfPlusRecordType.EmfPlusFillPolygon:
				this.HandleFillPolygon();
				break;
			case GdiEmfPlusRecordType.EmfPlusDrawLines:
				this.HandleDrawLines();
				break;
			case GdiEmfPlusRecordType.EmfPlusFillEllipse:
				this.HandleFillEllipse();
				break;
			case GdiEmfPlusRecordType.EmfPlusDrawEllipse:
				this.HandleDrawEllipse();
				break;
			case GdiEmfPlusRecordType.EmfPlusFillPie:
				this.HandleFillPie();
				break;
			case GdiEmfPlusRecordType.EmfPlusDrawPie:
				this.HandleDrawPie();
				break;
			case GdiEmfPlusRecordType.EmfPlusDrawArc:
				this.HandleDrawArc();
				break;
			case GdiEmfPlusRecordType.EmfPlusFillRegion:
				this.HandleFillRegion();
				break;
			case GdiEmfPlusRecordType.EmfPlusFillPath:
				this.HandleFillPath();
				break;
			case GdiEmfPlusRecordType.EmfPlusDrawPath:
				this.HandleDrawPath();
				break;
			case GdiEmfPlusRecordType.EmfPlusFillClosedCurve:
				this.HandleFillClosedCurve();
				break;
			case GdiEmfPlusRecordType.EmfPlusDrawClosedCurve:
				this.HandleDrawClosedCurve();
				break;
			case GdiEmfPlusRecordType.EmfPlusDrawCurve:
				this.HandleDrawCurve();
				break;
			case GdiEmfPlusRecordType.EmfPlusDrawBeziers:
				this.HandleDrawBeziers();
				break;
			case GdiEmfPlusRecordType.EmfPlusDrawImage:
				this.HandleDrawImage();
				break;
			case GdiEmfPlusRecordType.EmfPlusDrawImagePoints:
				this.HandleDrawImagePoints();
				break;
			case GdiEmfPlusRecordType.EmfPlusDrawString:
				this.HandleDrawString();
				break;
			case GdiEmfPlusRecordType.EmfPlusSave:
				this.HandleSave();
				break;
			case GdiEmfPlusRecordType.EmfPlusRestore:
				this.HandleRestore();
				break;
			case GdiEmfPlusRecordType.EmfPlusBeginContainer:
				this.HandleBeginContainer();
				break;
			case GdiEmfPlusRecordType.EmfPlusBeginContainerNoParams:
				this.HandleBeginContainerNoParams();
				break;
			case GdiEmfPlusRecordType.EmfPlusEndContainer:
				this.HandleEndContainer();
				break;
			case GdiEmfPlusRecordType.EmfPlusSetWorldTransform:
				this.HandleSetWorldTransform();
				break;
			case GdiEmfPlusRecordType.EmfPlusResetWorldTransform:
				this.Canvas.GetTransform().Apply(null, GdiTransformMode.Identity);
				break;
			case GdiEmfPlusRecordType.EmfPlusMultiplyWorldTransform:
				this.HandleMultiplyWorldTransform();
				break;
			case GdiEmfPlusRecordType.EmfPlusTranslateWorldTransform:
				this.HandleTranslateWorldTransform();
				break;
			case GdiEmfPlusRecordType.EmfPlusScaleWorldTransform:
				this.HandleScaleWorldTransform();
				break;
			case GdiEmfPlusRecordType.EmfPlusRotateWorldTransform:
				this.HandleRotateWorldTransform();
				break;
			case GdiEmfPlusRecordType.EmfPlusSetPageTransform:
				this.HandleSetPageTransform();
				break;
			case GdiEmfPlusRecordType.EmfPlusResetClip:
				this.Canvas.ResetClip();
				break;
			case GdiEmfPlusRecordType.EmfPlusSetClipRect:
				this.HandleSetClipRect();
				break;
			case GdiEmfPlusRecordType.EmfPlusSetClipPath:
				this.HandleSetClipPath();
				break;
			case GdiEmfPlusRecordType.EmfPlusSetClipRegion:
				this.HandleSetClipRegion();
				break;
			case GdiEmfPlusRecordType.EmfPlusOffsetClip:
				this.HandleOffsetClip();
				break;
			case GdiEmfPlusRecordType.EmfPlusDrawDriverString:
				this.HandleDrawDriverString();
				break;
			case GdiEmfPlusRecordType.EmfPlusStrokeFillPath:
				this.m_host.IgnoreRecord(this.CurrentHeader.GetRecordType());
				break;
			default:
				this.m_host.IgnoreRecord(this.CurrentHeader.GetRecordType());
				break;
		}
		return true;
	}

	/// <summary>
	/// Handles the header.
	/// </summary>
	private void HandleHeader()
	{
		this.Reader.ReadInt32();
		this.Reader.ReadInt32();
		this.m_host.Converter.SetDpiX(this.Reader.ReadUInt32());
		this.m_host.Converter.SetDpiY(this.Reader.ReadUInt32());
	}

	/// <summary>
	/// Handles the end of containers.
	/// </summary>
	private void HandleEndContainer()
	{
		int containerId = this.Reader.ReadInt32();
		this.Canvas.EndContainer(containerId);
	}

	/// <summary>
	/// Handles the begin of containers without parameters.
	/// </summary>
	private void HandleBeginContainerNoParams()
	{
		int containerId = this.Reader.ReadInt32();
		this.Canvas.BeginContainer(containerId);
	}

	/// <summary>
	/// Handles the begin of containers.
	/// </summary>
	private void HandleBeginContainer()
	{
		RectangleF dstRectangle = this.Reader.ReadRectangleF();
		RectangleF srcRectangle = this.Reader.ReadRectangleF();
		int containerId = this.Reader.ReadInt32();
		this.Canvas.BeginContainer(dstRectangle, srcRectangle, containerId);
	}

	/// <summary>
	/// Handles the restoring of saved states.
	/// </summary>
	private void HandleRestore()
	{
		int stackIndex = this.Reader.ReadInt32();
		this.Canvas.Restore(stackIndex);
	}

	/// <summary>
	/// Handles the saving of states.
	/// </summary>
	private void HandleSave()
	{
		int stackIndex = this.Reader.ReadInt32();
		this.Canvas.Save(stackIndex);
	}

	/// <summary>
	/// Handles the shifting of clips.
	/// </summary>
	private void HandleOffsetClip()
	{
		SizeF offset = new SizeF(this.Reader.ReadSingle(), this.Reader.ReadSingle());
		this.Canvas.OffsetClip(offset);
	}

	/// <summary>
	/// Handles the setting of clip regions.
	/// </summary>
	private void HandleSetClipRegion()
	{
		int regionObjectId = this.CurrentHeader.GetFlags().GetBits(8, 15);
		CombineMode combineMode = (CombineMode)this.CurrentHeader.GetFlags().GetBits(4, 7);
		this.Canvas.SetClipRegion(regionObjectId, combineMode);
	}

	/// <summary>
	/// Handles the setting of clip paths.
	/// </summary>
	private void HandleSetClipPath()
	{
		int pathObjectId = this.CurrentHeader.GetFlags().GetBits(8, 15);
		CombineMode combineMode = (CombineMode)this.CurrentHeader.GetFlags().GetBits(4, 7);
		this.Canvas.SetClipPath(pathObjectId, combineMode);
	}

	/// <summary>
	/// Handles the setting of clip rectangles.
	/// </summary>
	private void HandleSetClipRect()
	{
		RectangleF clipRectangle = this.Reader.ReadRectangleF();
		CombineMode combineMode = (CombineMode)this.CurrentHeader.GetFlags().GetBits(4, 7);
		this.Canvas.SetClipRect(clipRectangle, combineMode);
	}

	/// <summary>
	/// Handles the drawing of images.
	/// </summary>
	private void HandleDrawImage()
	{
		EmfImage image = this.GetImage(this.CurrentHeader.GetFlags().GetObjectId());
		if (image == null)
		{
			return;
		}
		int attributesId = this.Reader.ReadInt32();
		EmfPlusUnitType srcUnit = (EmfPlusUnitType)this.Reader.ReadInt32();
		RectangleF srcRectangle = this.Reader.ReadRectangleF();
		RectangleF dstRectangle = this.ReadRectangle();
		PdfAnnotation element = this.Factory.CreateImage(image, attributesId, srcRectangle, srcUnit, dstRectangle);
		this.Canvas.Add(element);
	}

	/// <summary>
	/// Handles the drawing of images to points.
	/// </summary>
	private void HandleDrawImagePoints()
	{
		EmfImage image = this.GetImage(this.CurrentHeader.GetFlags().GetObjectId());
		if (image == null)
		{
			return;
		}
		int attributesId = this.Reader.ReadInt32();
		EmfPlusUnitType srcUnit = (EmfPlusUnitType)this.Reader.ReadInt32();
		RectangleF srcRectangle = this.Reader.ReadRectangleF();
		int pointCount = this.Reader.ReadInt32();
		PointF[] points = this.PointReaderSource.ReadPoints(pointCount, this.CurrentHeader.GetFlags().IsRelative(), this.CurrentHeader.GetFlags().IsCompressed());
		PdfAnnotation element = this.Factory.CreateImage(image, attributesId, srcRectangle, srcUnit, points);
		this.Canvas.Add(element);
	}

	/// <summary>
	/// Handles the filling of regions.
	/// </summary>
	private void HandleFillRegion()
	{
		int regionObjectId = this.CurrentHeader.GetFlags().GetBits(8, 15);
		this.m_recordState.Reset();
		this.Canvas.Add((PdfElement2)this.Factory.CreateRegion(regionObjectId, this.m_recordState));
	}

	/// <summary>
	/// Gets a registered image.
	/// </summary>
	/// <param name="objectId">The object id.</param>
	/// <returns>The image, or <c>null</c> if none is registered.</returns>
	private EmfImage GetImage(int objectId)
	{
		EmfImage image = (EmfImage)this.Objects.GetObject(objectId);
		if (image == null)
		{
			return null;
		}
		return image;
	}

	/// <summary>
	/// Handles the drawing of strings.
	/// </summary>
	private void HandleDrawString()
	{
		this.m_recordState.Reset();
		int brushId = this.Reader.ReadInt32();
		int stringLength = this.Reader.ReadInt32();
		RectangleF layoutRectangle = this.Reader.ReadRectangleF();
		if (layoutRectangle.Width < 0f)
		{
			layoutRectangle = new RectangleF(layoutRectangle.X + layoutRectangle.Width, layoutRectangle.Y, -layoutRectangle.Width, layoutRectangle.Height);
		}
		string stringToDraw = this.Reader.ReadUnicodeString(stringLength);
		int fontId = this.CurrentHeader.GetFlags().GetObjectId();
		PdfAnnotation element = this.Factory.CreateString(stringToDraw, layoutRectangle, brushId, this.m_recordState, fontId);
		this.AttachFormItems(element, layoutRectangle);
		this.Canvas.Add(element);
	}

	/// <summary>
	/// Attaches the form items that lie at the position of a string.
	/// </summary>
	/// <param name="element">The string element.</param>
	/// <param name="bounds">The bounds of the string.</param>
	private void AttachFormItems(PdfAnnotation element, RectangleF bounds)
	{
		if (this.m_host.Context.GetFieldPositions() == null)
		{
			return;
		}
		if (!this.m_host.Context.GetFieldPositions().ContainsKey(new PointF(bounds.X, bounds.Y)))
		{
			return;
		}
		for (int i = 0; i < this.m_host.Context.GetFieldGroups().Count; i++)
		{
			foreach (KeyValuePair<string, RectangleF> pair in this.m_host.Context.GetFieldGroups()[i])
			{
				RectangleF itemBounds = pair.Value;
				string itemName = pair.Key;
				if (itemName.Equals(string.Empty))
				{
					continue;
				}
				if (itemBounds.X != bounds.X)
				{
					continue;
				}
				if (itemBounds.Y != bounds.Y)
				{
					continue;
				}
				element.SetPage(new FormItem(itemBounds, itemName));
			}
		}
	}

	/// <summary>
	/// Handles the drawing of driver strings.
	/// </summary>
	private void HandleDrawDriverString()
	{
		int fontId = this.CurrentHeader.GetFlags().GetObjectId();
		EmfFont fontToDraw = (EmfFont)this.Objects.GetObject(fontId);
		if (fontToDraw == null)
		{
			return;
		}
		this.m_recordState.Reset();
		EmfPlusDriverStringOptions options = (EmfPlusDriverStringOptions)this.Reader.ReadInt32();
		bool hasTransform = this.Reader.ReadInt32() > 0;
		int glyphCount = this.Reader.ReadInt32();
		string stringToDraw;
		if ((options & EmfPlusDriverStringOptions.CmapLookup) == 0)
		{
			int[] glyphList = this.Reader.ReadGlyphIndices(glyphCount);
			stringToDraw = this.GetDecodedString(fontToDraw, glyphList);
		}
		else
		{
			stringToDraw = this.Reader.ReadUnicodeString(glyphCount);
		}
		PointF[] glyphPositions = this.Reader.ReadPoints(glyphCount);
		AffineMatrix3 transformMatrix = hasTransform ? this.Reader.ReadMatrix() : new AffineMatrix3();
		PdfAnnotation element = this.Factory.CreateDriverString(stringToDraw, fontToDraw, glyphPositions, this.m_recordState, options, transformMatrix);
		this.Canvas.Add(element);
	}

	/// <summary>
	/// Gets the decoded string.
	/// </summary>
	/// <param name="drawnFont">The font.</param>
	/// <param name="glyphList">The glyph indices.</param>
	private string GetDecodedString(EmfFont drawnFont, int[] glyphList)
	{
		StringBuilder stringOut = new StringBuilder();
		for (int i = 0; i < glyphList.Length; i++)
		{
			int glyphIndex = glyphList[i];
			stringOut.Append(CharCodeConverter.ToUnicode(drawnFont.GetFontProgram().GetCmap().GetEntry(glyphIndex).GetCode()));
		}
		return stringOut.ToString();
	}

	/// <summary>
	/// Handles the drawing of beziers.
	/// </summary>
	private void HandleDrawBeziers()
	{
		int penId = this.CurrentHeader.GetFlags().GetObjectId();
		int pointCount = this.Reader.ReadInt32();
		PointF[] points = this.PointReaderSource.ReadPoints(pointCount, this.CurrentHeader.GetFlags().IsRelative(), this.CurrentHeader.GetFlags().IsCompressed());
		GraphicsPath3 path = this.Factory.CreateBeziers(points, penId, null);
		this.Canvas.Add(path);
	}

	/// <summary>
	/// Handles the drawing of arcs.
	/// </summary>
	private void HandleDrawArc()
	{
		int penId = this.CurrentHeader.GetFlags().GetObjectId();
		float startAngle = this.Reader.ReadSingle();
		float sweepAngle = this.Reader.ReadSingle();
		RectangleF boundingBox = this.ReadRectangle();
		GraphicsPath3 path = this.Factory.CreateArc(boundingBox, startAngle, sweepAngle, penId, null);
		this.Canvas.Add(path);
	}

	/// <summary>
	/// Reads a rectangle in the form given by the record flags.
	/// </summary>
	private RectangleF ReadRectangle()
	{
		return this.ReadRectangle(this.CurrentHeader.GetFlags().IsCompressed());
	}

	/// <summary>
	/// Handles the drawing of cardinal curves.
	/// </summary>
	private void HandleDrawCurve()
	{
		int penId = this.CurrentHeader.GetFlags().GetObjectId();
		float tension = this.Reader.ReadSingle();
		int offset = this.Reader.ReadInt32();
		int segmentCount = this.Reader.ReadInt32();
		int pointCount = this.Reader.ReadInt32();
		if (offset + segmentCount + 1 > pointCount)
		{
			return;
		}
		PointF[] points = this.PointReaderSource.ReadPoints(pointCount, false, this.CurrentHeader.GetFlags().IsCompressed());
		GraphicsPath3 path = this.Factory.CreateCurve(points, offset, segmentCount, tension, penId);
		this.Canvas.Add(path);
	}

	/// <summary>
	/// Handles the drawing of closed curves.
	/// </summary>
	private void HandleDrawClosedCurve()
	{
		int penId = this.CurrentHeader.GetFlags().GetObjectId();
		float tension = this.Reader.ReadSingle();
		int pointCount = this.Reader.ReadInt32();
		PointF[] points = this.PointReaderSource.ReadPoints(pointCount, this.CurrentHeader.GetFlags().IsRelative(), this.CurrentHeader.GetFlags().IsCompressed());
		GraphicsPath3 path = this.Factory.CreateClosedCurve(points, tension, penId, null);
		this.Canvas.Add(path);
	}

	/// <summary>
	/// Handles the filling of closed curves.
	/// </summary>
	private void HandleFillClosedCurve()
	{
		FillMode fillMode = this.CurrentHeader.GetFlags().IsFlagSet(2) ? FillMode.Winding : FillMode.Alternate;
		this.m_recordState.Reset();
		float tension = this.Reader.ReadSingle();
		int pointCount = this.Reader.ReadInt32();
		PointF[] points = this.PointReaderSource.ReadPoints(pointCount, this.CurrentHeader.GetFlags().IsRelative(), this.CurrentHeader.GetFlags().IsCompressed());
		GraphicsPath3 path = this.Factory.CreateClosedCurve(points, tension, int.MaxValue, this.m_recordState);
		path.SetFillMode(fillMode);
		this.Canvas.Add(path);
	}

	/// <summary>
	/// Handles the filling of pies.
	/// </summary>
	private void HandleFillPie()
	{
		this.m_recordState.Reset();
		float startAngle = this.Reader.ReadSingle();
		float sweepAngle = this.Reader.ReadSingle();
		RectangleF boundingBox = this.ReadRectangle();
		GraphicsPath3 path = this.Factory.CreatePie(boundingBox, startAngle, sweepAngle, int.MaxValue, this.m_recordState);
		this.Canvas.Add(path);
	}

	/// <summary>
	/// Handles the drawing of pies.
	/// </summary>
	private void HandleDrawPie()
	{
		int penId = this.CurrentHeader.GetFlags().GetObjectId();
		float startAngle = this.Reader.ReadSingle();
		float sweepAngle = this.Reader.ReadSingle();
		RectangleF boundingBox = this.ReadRectangle();
		GraphicsPath3 path = this.Factory.CreatePie(boundingBox, startAngle, sweepAngle, penId, null);
		this.Canvas.Add(path);
	}

	/// <summary>
	/// Handles the drawing of ellipses.
	/// </summary>
	private void HandleDrawEllipse()
	{
		int penId = this.CurrentHeader.GetFlags().GetObjectId();
		RectangleF boundingBox = this.ReadRectangle();
		GraphicsPath3 path = this.Factory.CreateEllipse(boundingBox, penId, null);
		this.Canvas.Add(path);
	}

	/// <summary>
	/// Handles the filling of ellipses.
	/// </summary>
	private void HandleFillEllipse()
	{
		this.m_recordState.Reset();
		RectangleF boundingBox = this.ReadRectangle();
		GraphicsPath3 path = this.Factory.CreateEllipse(boundingBox, int.MaxValue, this.m_recordState);
		this.Canvas.Add(path);
	}

	/// <summary>
	/// Handles the drawing of paths.
	/// </summary>
	private void HandleDrawPath()
	{
		int penId = this.Reader.ReadInt32();
		int pathObjectId = this.CurrentHeader.GetFlags().GetObjectId();
		GraphicsPath3 path = this.Factory.CreatePath(pathObjectId, penId, null);
		this.Canvas.Add(path);
	}

	/// <summary>
	/// Handles the filling of paths.
	/// </summary>
	private void HandleFillPath()
	{
		this.m_recordState.Reset();
		int pathObjectId = this.CurrentHeader.GetFlags().GetObjectId();
		GraphicsPath3 path = this.Factory.CreatePath(pathObjectId, int.MaxValue, this.m_recordState);
		this.Canvas.Add(path);
	}

	/// <summary>
	/// Handles the drawing of lines.
	/// </summary>
	private void HandleDrawLines()
	{
		int penId = this.CurrentHeader.GetFlags().GetObjectId();
		int pointCount = this.Reader.ReadInt32();
		PointF[] points = this.PointReaderSource.ReadPoints(pointCount, this.CurrentHeader.GetFlags().IsRelative(), this.CurrentHeader.GetFlags().IsCompressed());
		bool closed = this.CurrentHeader.GetFlags().IsFlagSet(2);
		GraphicsPath3 path = this.Factory.CreatePolygon(points, closed, penId, null);
		this.Canvas.Add(path);
	}

	/// <summary>
	/// Handles the filling of polygons.
	/// </summary>
	private void HandleFillPolygon()
	{
		this.m_recordState.Reset();
		int pointCount = this.Reader.ReadInt32();
		PointF[] points = this.PointReaderSource.ReadPoints(pointCount, this.CurrentHeader.GetFlags().IsRelative(), this.CurrentHeader.GetFlags().IsCompressed());
		GraphicsPath3 path = this.Factory.CreatePolygon(points, true, int.MaxValue, this.m_recordState);
		this.Canvas.Add(path);
	}

	/// <summary>
	/// Handles the filling of rectangles.
	/// </summary>
	private void HandleFillRects()
	{
		this.m_recordState.Reset();
		int rectangleCount = this.Reader.ReadInt32();
		if (!this.IsRectangleCountInRange(rectangleCount))
		{
			return;
		}
		RectangleF[] rectangles = this.ReadRectangles(rectangleCount);
		GraphicsPath3 path = this.Factory.CreateRectangles(rectangles, int.MaxValue, this.m_recordState);
		this.Canvas.Add(path);
	}

	/// <summary>
	/// Handles the drawing of rectangles.
	/// </summary>
	private void HandleDrawRects()
	{
		int penId = this.CurrentHeader.GetFlags().GetObjectId();
		int rectangleCount = this.Reader.ReadInt32();
		if (!this.IsRectangleCountInRange(rectangleCount))
		{
			return;
		}
		RectangleF[] rectangles = this.ReadRectangles(rectangleCount);
		GraphicsPath3 path = this.Factory.CreateRectangles(rectangles, penId, null);
		this.Canvas.Add(path);
	}

	/// <summary>
	/// Checks that a number of rectangles fits into the remaining data.
	/// </summary>
	/// <param name="rectangleCount">The number of rectangles.</param>
	private bool IsRectangleCountInRange(int rectangleCount)
	{
		if (rectangleCount < 0)
		{
			return false;
		}
		long rectangleSize = this.CurrentHeader.GetFlags().IsCompressed() ? 8L : 16L;
		return rectangleCount * rectangleSize <= this.m_baseStream.Length - this.m_baseStream.Position;
	}

	/// <summary>
	/// Reads a number of rectangles.
	/// </summary>
	/// <param name="rectangleCount">The number of rectangles.</param>
	private RectangleF[] ReadRectangles(int rectangleCount)
	{
		RectangleF[] rectangles = new RectangleF[rectangleCount];
		for (int i = 0; i < rectangleCount; i++)
		{
			rectangles[i] = this.ReadRectangle(this.CurrentHeader.GetFlags().IsCompressed());
		}
		return rectangles;
	}

	/// <summary>
	/// Reads a rectangle.
	/// </summary>
	/// <param name="compressed">Whether the rectangle is stored as 16-bit values.</param>
	private RectangleF ReadRectangle(bool compressed)
	{
		if (compressed)
		{
			short x = this.Reader.ReadInt16();
			short y = this.Reader.ReadInt16();
			short width = this.Reader.ReadInt16();
			short height = this.Reader.ReadInt16();
			return new RectangleF(x, y, width, height);
		}
		return this.Reader.ReadRectangleF();
	}

	/// <summary>
	/// Handles the clearing of contexts.
	/// </summary>
	private void HandleClear()
	{
		ActionValue color = this.Reader.ReadColor();
		this.Canvas.Clear(color);
	}

	/// <summary>
	/// Handles the setting of page transformations.
	/// </summary>
	private void HandleSetPageTransform()
	{
		EmfPlusUnitType unit = (EmfPlusUnitType)this.CurrentHeader.GetFlags().GetUnit();
		float scale = this.Reader.ReadSingle();
		this.Canvas.GetTransform().SetPageTransform(this.m_host.Converter.GetPageTransform(scale, unit));
	}

	/// <summary>
	/// Handles the rotation of world transformation.
	/// </summary>
	private void HandleRotateWorldTransform()
	{
		GdiTransformMode matrixOrder = this.GetTransformType();
		float angle = this.Reader.ReadSingle();
		AffineMatrix3 matrix = new AffineMatrix3();
		matrix.Rotate(angle);
		this.Canvas.GetTransform().Apply(matrix, matrixOrder);
	}

	/// <summary>
	/// Handles the scaling of world transformation.
	/// </summary>
	private void HandleScaleWorldTransform()
	{
		GdiTransformMode matrixOrder = this.GetTransformType();
		float xScale = this.Reader.ReadSingle();
		float yScale = this.Reader.ReadSingle();
		AffineMatrix3 matrix = new AffineMatrix3();
		matrix.Scale(xScale, yScale);
		this.Canvas.GetTransform().Apply(matrix, matrixOrder);
	}

	/// <summary>
	/// Handles the setting of world transformation.
	/// </summary>
	private void HandleSetWorldTransform()
	{
		AffineMatrix3 transform = this.ReadTransform();
		this.Canvas.GetTransform().Apply(transform, GdiTransformMode.Set);
	}

	/// <summary>
	/// Handles and sets translated world transformations.
	/// </summary>
	private void HandleTranslateWorldTransform()
	{
		GdiTransformMode matrixOrder = this.GetTransformType();
		float dx = this.Reader.ReadSingle();
		float dy = this.Reader.ReadSingle();
		AffineMatrix3 matrix = new AffineMatrix3();
		matrix.Translate(dx, dy);
		this.Canvas.GetTransform().Apply(matrix, matrixOrder);
	}

	/// <summary>
	/// Handles and sets multiple world transformations.
	/// </summary>
	private void HandleMultiplyWorldTransform()
	{
		AffineMatrix3 transform = this.ReadTransform();
		GdiTransformMode matrixOrder = this.GetTransformType();
		this.Canvas.GetTransform().Apply(transform, matrixOrder);
	}

	/// <summary>
	/// Gets the transform order from the record flags.
	/// </summary>
	/// <returns></returns>
	private GdiTransformMode GetTransformType()
	{
		bool transformType = this.CurrentHeader.GetFlags().IsFlagSet(2);
		if (transformType)
		{
			return GdiTransformMode.RightMultiply;
		}
		return GdiTransformMode.LeftMultiply;
	}

	/// <summary>
	/// Reads a transformation matrix.
	/// </summary>
	private AffineMatrix3 ReadTransform()
	{
		return this.Reader.ReadMatrix();
	}
}
