/*
 * Replays a stream of EMF+ records into a render target, turning each drawing record into a
 * command built by the context's factory. PlayRecords first checks a size and signature prefix and
 * fixes where the payload ends, then loops: the cursor reads each record header, PlayRecord
 * dispatches on the record type, and the cursor moves to the next record. Each handler reads its
 * fields in stream order from the shared reader, taking object ids, combine modes and compressed
 * or relative choices from the cursor's flag bits. Fill handlers refill the shared state buffer
 * before building their command, while draw handlers pass a pen id and null. Counts read from the
 * stream are checked against the bytes left before any array is read.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Text;
using LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player;

/// <summary>
/// A single DrawingStateBuffer is reused by every fill and string record, and each of those
/// handlers calls Read on it before handing it to the factory.
/// </summary>
internal class EmfPlusRecordReader : IDisposable
  {
    private readonly DrawingStateBuffer stateBuffer;
    private readonly ObjectStore objectStore;
    private readonly MetafilePlaybackContext context;
    /// <summary>
    /// The size value from the prefix, which covers the signature and the payload after it.
    /// </summary>
    private long recordSize;
    /// <summary>
    /// Stream position at which record playback stops, clamped so it never passes the stream's
    /// length.
    /// </summary>
    private int endPosition;
    /// <summary>
    /// Becomes true when a GetDC record is met and is cleared at the start of each PlayRecords
    /// call.
    /// </summary>
    private bool hasDeviceContext;
    /// <summary>
    /// The reader's base stream, captured only once ReadHeader accepts the prefix, so it stays null
    /// if playback never started.
    /// </summary>
    private System.IO.Stream stream;

    /// <summary>
    /// The state buffer and the object store are both built on the same context as this reader, so
    /// all three work through the same reader, cursor and object table.
    /// </summary>
    public EmfPlusRecordReader(MetafilePlaybackContext context)
    {
      this.context = context;
      this.stateBuffer = new DrawingStateBuffer(this.context);
      this.objectStore = new ObjectStore(this.context);
    }

    /// <summary>
    /// Disposing closes the base stream that the context's reader reads from, but only if
    /// ReadHeader captured it.
    /// </summary>
    public void Dispose()
    {
      if (this.stream != null)
        this.stream.Dispose();
      GC.Collect();
    }

    /// <summary>
    /// Reports whether a GetDC record appeared during the most recent PlayRecords call.
    /// </summary>
    public bool HasDeviceContext() => this.hasDeviceContext;

    /// <summary>
    /// These accessors ask the context every time instead of caching, so whatever reader, cursor,
    /// target or table the context holds at call time is the one used.
    /// </summary>
    public RecordCursor Cursor() => this.context.GetCursor();

    public RecordReader Reader() => this.context.GetReader();

    protected PointArrayBuilder PointReader() => this.context.GetPointBuilder();

    private RenderTarget Target() => this.context.GetRenderTarget();

    private DrawCommandFactory Factory() => this.context.GetCommandFactory();

    private ObjectTable Objects() => this.context.GetObjectTable();

    /// <summary>
    /// Playback ends at the payload end, at an end-of-file record, at a record whose size is under
    /// 8, or, when stopWhenComplete is true, once the text tracker reports completion. If the
    /// prefix check fails nothing is played and the flag from a previous call is left as it was.
    /// </summary>
    public void PlayRecords(RecordReader reader, bool stopWhenComplete)
    {
      if (!this.ReadHeader())
        return;
      this.hasDeviceContext = false;
      while (this.stream.Position < (long) this.endPosition)
      {
        // Checked before every record, so an already complete tracker stops playback before the
        // first record is read.
        if (this.context.GetTextTracker().IsComplete() && stopWhenComplete)
          return;
        // A record header needs 8 bytes. Stopping here avoids reading a partial header at the tail
        // of the payload.
        if (this.stream.Position + 8L > (long) this.endPosition)
          return;
        this.Cursor().ReadHeader();
        // A size below 8 cannot even cover the header just read, so the loop stops instead of
        // advancing by that size.
        if (this.Cursor().Size() < 8)
          return;
        // PlayRecord returns false only for an end-of-file record.
        if (!this.PlayRecord())
          return;
        // Advancing happens only after the handler has read the record's fields through the shared
        // reader.
        this.Cursor().MoveNext();
      }
    }

    /// <summary>
    /// Returns false, with no field changed, when the size is below 4 or the signature does not
    /// match the fixed constant.
    /// </summary>
    private bool ReadHeader()
    {
      int size = this.Reader().ReadInt32();
      if (size < 4)
        return false;
      int signature = this.Reader().ReadInt32();
      if (0x2B464D45 != signature)
        return false;
      this.recordSize = (long) size;
      this.stream = this.Reader().BaseStream;
      // The end is measured from just after the signature, so the 4 signature bytes are
      // subtracted. For example, if the prefix starts at 0 with size 100, the position is 8 after
      // both reads and the end becomes 8 + 100 - 4 = 104.
      this.endPosition = (int) (this.stream.Position + this.recordSize - 4L);
      // A size claiming more bytes than the stream holds is cut back to the stream length, so the
      // loop never reads past the end.
      if (this.endPosition > this.stream.Length)
        this.endPosition = (int) this.stream.Length;
      return true;
    }

    /// <summary>
    /// Dispatches on the cursor's record type and returns true for every type except end of file,
    /// including types that are skipped or reported.
    /// </summary>
    private bool PlayRecord()
    {
      GdiEmfPlusRecordType recordType = this.Cursor().RecordType();
      switch (recordType)
      {
        case GdiEmfPlusRecordType.EmfPlusHeader:
          this.PlayHeader();
          break;
        case GdiEmfPlusRecordType.EmfPlusEndOfFile:
          return false;
        // Comment and multi-format records are consumed without producing any command.
        case GdiEmfPlusRecordType.EmfPlusComment:
        case GdiEmfPlusRecordType.EmfPlusMultiFormatStart:
        case GdiEmfPlusRecordType.EmfPlusMultiFormatSection:
        case GdiEmfPlusRecordType.EmfPlusMultiFormatEnd:
          break;
        // Only the flag is set; no command is added for a GetDC record.
        case GdiEmfPlusRecordType.EmfPlusGetDC:
          this.hasDeviceContext = true;
          break;
        // Object definitions go to the object store, and later records find them again by the
        // object id in their flags.
        case GdiEmfPlusRecordType.EmfPlusObject:
          this.objectStore.ReadObject();
          break;
        case GdiEmfPlusRecordType.EmfPlusClear:
          this.PlayClear();
          break;
        case GdiEmfPlusRecordType.EmfPlusFillRects:
          this.PlayFillRects();
          break;
        case GdiEmfPlusRecordType.EmfPlusDrawRects:
          this.PlayDrawRects();
          break;
        case GdiEmfPlusRecordType.EmfPlusFillPolygon:
          this.PlayFillPolygon();
          break;
        case GdiEmfPlusRecordType.EmfPlusDrawLines:
          this.PlayDrawLines();
          break;
        case GdiEmfPlusRecordType.EmfPlusFillEllipse:
          this.PlayFillEllipse();
          break;
        case GdiEmfPlusRecordType.EmfPlusDrawEllipse:
          this.PlayDrawEllipse();
          break;
        case GdiEmfPlusRecordType.EmfPlusFillPie:
          this.PlayFillPie();
          break;
        case GdiEmfPlusRecordType.EmfPlusDrawPie:
          this.PlayDrawPie();
          break;
        case GdiEmfPlusRecordType.EmfPlusDrawArc:
          this.PlayDrawArc();
          break;
        case GdiEmfPlusRecordType.EmfPlusFillRegion:
          this.PlayFillRegion();
          break;
        case GdiEmfPlusRecordType.EmfPlusFillPath:
          this.PlayFillPath();
          break;
        case GdiEmfPlusRecordType.EmfPlusDrawPath:
          this.PlayDrawPath();
          break;
        case GdiEmfPlusRecordType.EmfPlusFillClosedCurve:
          this.PlayFillClosedCurve();
          break;
        case GdiEmfPlusRecordType.EmfPlusDrawClosedCurve:
          this.PlayDrawClosedCurve();
          break;
        case GdiEmfPlusRecordType.EmfPlusDrawCurve:
          this.PlayDrawCurve();
          break;
        case GdiEmfPlusRecordType.EmfPlusDrawBeziers:
          this.PlayDrawBeziers();
          break;
        case GdiEmfPlusRecordType.EmfPlusDrawImage:
          this.PlayDrawImage();
          break;
        case GdiEmfPlusRecordType.EmfPlusDrawImagePoints:
          this.PlayDrawImagePoints();
          break;
        case GdiEmfPlusRecordType.EmfPlusDrawString:
          this.PlayDrawString();
          break;
        // Rendering-hint and compositing records are skipped, so they have no effect on the
        // commands produced.
        case GdiEmfPlusRecordType.EmfPlusSetRenderingOrigin:
        case GdiEmfPlusRecordType.EmfPlusSetAntiAliasMode:
        case GdiEmfPlusRecordType.EmfPlusSetTextRenderingHint:
        case GdiEmfPlusRecordType.EmfPlusSetTextContrast:
        case GdiEmfPlusRecordType.EmfPlusSetInterpolationMode:
        case GdiEmfPlusRecordType.EmfPlusSetPixelOffsetMode:
        case GdiEmfPlusRecordType.EmfPlusSetCompositingMode:
        case GdiEmfPlusRecordType.EmfPlusSetCompositingQuality:
          break;
        case GdiEmfPlusRecordType.EmfPlusSave:
          this.PlaySave();
          break;
        case GdiEmfPlusRecordType.EmfPlusRestore:
          this.PlayRestore();
          break;
        case GdiEmfPlusRecordType.EmfPlusBeginContainer:
          this.PlayBeginContainer();
          break;
        case GdiEmfPlusRecordType.EmfPlusBeginContainerNoParams:
          this.PlayBeginContainerNoParams();
          break;
        case GdiEmfPlusRecordType.EmfPlusEndContainer:
          this.PlayEndContainer();
          break;
        case GdiEmfPlusRecordType.EmfPlusSetWorldTransform:
          this.PlaySetWorldTransform();
          break;
        case GdiEmfPlusRecordType.EmfPlusResetWorldTransform:
          // A null matrix with Identity mode resets the world transform without reading any record
          // body.
          this.Target().Transforms().Apply((TransformMatrix) null, GdiTransformMode.Identity);
          break;
        case GdiEmfPlusRecordType.EmfPlusMultiplyWorldTransform:
          this.PlayMultiplyWorldTransform();
          break;
        case GdiEmfPlusRecordType.EmfPlusTranslateWorldTransform:
          this.PlayTranslateWorldTransform();
          break;
        case GdiEmfPlusRecordType.EmfPlusScaleWorldTransform:
          this.PlayScaleWorldTransform();
          break;
        case GdiEmfPlusRecordType.EmfPlusRotateWorldTransform:
          this.PlayRotateWorldTransform();
          break;
        case GdiEmfPlusRecordType.EmfPlusSetPageTransform:
          this.PlaySetPageTransform();
          break;
        case GdiEmfPlusRecordType.EmfPlusResetClip:
          this.Target().ResetClip();
          break;
        case GdiEmfPlusRecordType.EmfPlusSetClipRect:
          this.PlaySetClipRect();
          break;
        case GdiEmfPlusRecordType.EmfPlusSetClipPath:
          this.PlaySetClipPath();
          break;
        case GdiEmfPlusRecordType.EmfPlusSetClipRegion:
          this.PlaySetClipRegion();
          break;
        case GdiEmfPlusRecordType.EmfPlusOffsetClip:
          this.PlayOffsetClip();
          break;
        case GdiEmfPlusRecordType.EmfPlusDrawDriverString:
          this.PlayDrawDriverString();
          break;
        case GdiEmfPlusRecordType.EmfPlusSerializableObject:
        case GdiEmfPlusRecordType.EmfPlusSetTSGraphics:
        case GdiEmfPlusRecordType.EmfPlusSetTSClip:
          break;
        // StrokeFillPath is grouped with default, so it is reported to the context as unsupported
        // like any unknown type.
        case GdiEmfPlusRecordType.EmfPlusStrokeFillPath:
        default:
          this.context.ReportUnsupportedRecord(this.Cursor().RecordType());
          break;
      }
      return true;
    }

    /// <summary>
    /// Skips two 32-bit fields and then stores the horizontal and vertical DPI, read as unsigned
    /// values, on the units object that PlaySetPageTransform later uses to build page transforms.
    /// </summary>
    private void PlayHeader()
    {
      this.Reader().ReadInt32();
      this.Reader().ReadInt32();
      this.context.GetUnits().SetDpiX((double) this.Reader().ReadUInt32());
      this.context.GetUnits().SetDpiY((double) this.Reader().ReadUInt32());
    }

    /// <summary>
    /// The 32-bit identifier is passed unchanged to the target, which receives the same value from
    /// the matching begin record.
    /// </summary>
    private void PlayEndContainer()
    {
      int num = this.Reader().ReadInt32();
      this.Target().EndContainer(num);
    }

    private void PlayBeginContainerNoParams()
    {
      int num = this.Reader().ReadInt32();
      this.Target().BeginContainer(num);
    }

    /// <summary>
    /// Both rectangles are always read in full float form whatever the compression flag says,
    /// followed by the identifier.
    /// </summary>
    private void PlayBeginContainer()
    {
      RectangleF rect = this.Reader().ReadRectangle();
      RectangleF src = this.Reader().ReadRectangle();
      int num = this.Reader().ReadInt32();
      this.Target().BeginContainer(rect, src, num);
    }

    /// <summary>
    /// The identifier from the record is handed to the target as it stands, matching the value
    /// given by an earlier save record.
    /// </summary>
    private void PlayRestore()
    {
      int num = this.Reader().ReadInt32();
      this.Target().Restore(num);
    }

    private void PlaySave()
    {
      int num = this.Reader().ReadInt32();
      this.Target().Save(num);
    }

    /// <summary>
    /// The horizontal and vertical offsets are read in that order as two floats.
    /// </summary>
    private void PlayOffsetClip()
    {
      SizeF size = new SizeF(this.Reader().ReadSingle(), this.Reader().ReadSingle());
      this.Target().OffsetClip(size);
    }

    private void PlaySetClipRegion()
    {
      // The region id comes from flag bits 8 to 15 and the combine mode from bits 4 to 7; the mode
      // is cast straight to CombineMode, so its numbering must match that enumeration.
      int regionId = this.Cursor().Flags().Bits(8, 15);
      CombineMode combineMode = (CombineMode) this.Cursor().Flags().Bits(4, 7);
      this.Target().SetClipRegion(regionId, combineMode);
    }

    /// <summary>
    /// Same flag layout as the clip-region record, with a path id in place of the region id.
    /// </summary>
    private void PlaySetClipPath()
    {
      int pathId = this.Cursor().Flags().Bits(8, 15);
      CombineMode combineMode = (CombineMode) this.Cursor().Flags().Bits(4, 7);
      this.Target().SetClipPath(pathId, combineMode);
    }

    /// <summary>
    /// Unlike the clip-path and clip-region records, the clip rectangle is read from the body,
    /// always in full float form.
    /// </summary>
    private void PlaySetClipRect()
    {
      RectangleF rect = this.Reader().ReadRectangle();
      CombineMode combineMode = (CombineMode) this.Cursor().Flags().Bits(4, 7);
      this.Target().SetClipRect(rect, combineMode);
    }

    /// <summary>
    /// The image is looked up by the flag's object id before any body field is read; if no image
    /// comes back the record is skipped.
    /// </summary>
    private void PlayDrawImage()
    {
      ImageObject image = this.GetImage(this.Cursor().Flags().ObjectId());
      if (image == null)
        return;
      int attributesId = this.Reader().ReadInt32();
      EmfPlusUnitType unitType = (EmfPlusUnitType) this.Reader().ReadInt32();
      // The source rectangle is always read in full float form, while the destination follows the
      // compression flag.
      RectangleF source = this.Reader().ReadRectangle();
      RectangleF destination = this.ReadRectangle();
      RenderCommand command = this.Factory().CreateImage(image, attributesId, source, unitType, destination);
      this.Target().Add(command);
    }

    private void PlayDrawImagePoints()
    {
      ImageObject image = this.GetImage(this.Cursor().Flags().ObjectId());
      if (image == null)
        return;
      int attributesId = this.Reader().ReadInt32();
      EmfPlusUnitType unitType = (EmfPlusUnitType) this.Reader().ReadInt32();
      RectangleF source = this.Reader().ReadRectangle();
      int count = this.Reader().ReadInt32();
      // Each point needs at least MinPointSize bytes, so for example 3 absolute uncompressed
      // points need 24 bytes left in the stream.
      if (!this.CountFits(count, this.MinPointSize(this.Cursor().Flags().IsRelative())))
        return;
      PointF[] points = this.PointReader().ReadPoints(count, this.Cursor().Flags().IsRelative(), this.Cursor().Flags().IsCompressed());
      RenderCommand command = this.Factory().CreateImage(image, attributesId, source, unitType, points);
      this.Target().Add(command);
    }

    /// <summary>
    /// The region id comes from flag bits 8 to 15, and the brush comes from the state buffer read
    /// just before the command is built.
    /// </summary>
    private void PlayFillRegion()
    {
      int regionId = this.Cursor().Flags().Bits(8, 15);
      this.stateBuffer.Read();
      this.Target().Add(this.Factory().CreateRegion(regionId, this.stateBuffer));
    }

    private ImageObject GetImage(int objectId)
    {
      return (ImageObject) this.Objects().Get(objectId);
    }

    /// <summary>
    /// The brush state is read before the format id, the character count and the layout rectangle,
    /// in that order.
    /// </summary>
    private void PlayDrawString()
    {
      this.stateBuffer.Read();
      int formatId = this.Reader().ReadInt32();
      int length = this.Reader().ReadInt32();
      RectangleF layout = this.Reader().ReadRectangle();
      // A negative width is turned into the same span with a positive width. For example, X = 10
      // and width = -30 become X = -20 and width = 30.
      if (layout.Width < 0f)
        layout = new RectangleF(layout.X + layout.Width, layout.Y, -layout.Width, layout.Height);
      // Each character takes 2 bytes, so a length of 5 needs at least 10 bytes left.
      if (!this.CountFits(length, 2))
        return;
      string text = this.Reader().ReadString(length);
      // The font id is taken from the flags and passed on without being looked up here, unlike the
      // driver-string handler.
      int fontId = this.Cursor().Flags().ObjectId();
      RenderCommand command = this.Factory().CreateString(text, layout, formatId, this.stateBuffer, fontId);
      // Text regions are attached before the command is added to the target.
      this.AttachTextRegions(command, layout);
      this.Target().Add(command);
    }

    /// <summary>
    /// Does nothing unless the text tracker has a position table containing the layout's top-left
    /// corner. It then attaches each non-empty fragment, from every fragment group, whose rectangle
    /// origin equals that corner; the float comparison is exact, so X = 10 matches 10 but not
    /// 10.0001. Because the layout was normalized first, the corner used is the left edge after a
    /// negative width was flipped.
    /// </summary>
    private void AttachTextRegions(RenderCommand command, RectangleF layout)
    {
      if (this.context.GetTextTracker().Positions() == null)
        return;
      if (!this.context.GetTextTracker().Positions().ContainsKey(new PointF(layout.X, layout.Y)))
        return;
      for (int index = 0; index < this.context.GetTextTracker().Fragments().Count; ++index)
      {
        foreach (KeyValuePair<string, RectangleF> fragment in this.context.GetTextTracker().Fragments()[index])
        {
          RectangleF bounds = fragment.Value;
          string text = fragment.Key;
          // Fragments with an empty string key are ignored even when their origin matches.
          if (text.Equals(string.Empty))
            continue;
          if (bounds.X == layout.X && bounds.Y == layout.Y)
            command.AddTextRegion(new TextRegion(bounds, text));
        }
      }
    }

    /// <summary>
    /// The font is looked up before the state buffer or any body field is read, so a missing font
    /// skips the whole record.
    /// </summary>
    private void PlayDrawDriverString()
    {
      int fontId = this.Cursor().Flags().ObjectId();
      FontInfo font = (FontInfo) this.Objects().Get(fontId);
      if (font == null)
        return;
      this.stateBuffer.Read();
      EmfPlusDriverStringOptions options = (EmfPlusDriverStringOptions) this.Reader().ReadInt32();
      // Any positive value means a transform matrix follows the positions.
      bool hasMatrix = this.Reader().ReadInt32() > 0;
      int glyphCount = this.Reader().ReadInt32();
      // Each glyph needs at least 2 bytes, so 4 glyphs require 8 bytes left.
      if (!this.CountFits(glyphCount, 2))
        return;
      string text;
      // Without the CmapLookup option the values are glyph indices turned into characters through
      // the font; with it they are read directly as characters.
      if ((options & EmfPlusDriverStringOptions.CmapLookup) == 0)
      {
        int[] glyphs = this.Reader().ReadGlyphIndices(glyphCount);
        text = this.DecodeGlyphs(font, glyphs);
      }
      else
        text = this.Reader().ReadString(glyphCount);
      // Positions are read as plain float points, one per glyph, through the reader instead of the
      // point builder, so relative or compressed forms are not used here.
      PointF[] positions = this.Reader().ReadPoints(glyphCount);
      // When no matrix is present a newly constructed TransformMatrix is passed instead.
      TransformMatrix matrix = hasMatrix ? this.Reader().ReadMatrix() : new TransformMatrix();
      RenderCommand command = this.Factory().CreateDriverString(text, font, positions, this.stateBuffer, options, matrix);
      this.Target().Add(command);
    }

    /// <summary>
    /// Maps each glyph index through the font's glyph table to a character code and appends it via
    /// TextEncoder.FromCodePoint, keeping the glyph order.
    /// </summary>
    private string DecodeGlyphs(FontInfo font, int[] glyphs)
    {
      StringBuilder builder = new StringBuilder();
      foreach (int glyphIndex in glyphs)
        builder.Append(TextEncoder.FromCodePoint(font.Font().Glyphs().Glyph(glyphIndex).CharCode()));
      return builder.ToString();
    }

    /// <summary>
    /// Draw handlers pass the flag's pen id and null; fill handlers pass int.MaxValue and the state
    /// buffer.
    /// </summary>
    private void PlayDrawBeziers()
    {
      int penId = this.Cursor().Flags().ObjectId();
      int count = this.Reader().ReadInt32();
      if (!this.CountFits(count, this.MinPointSize(this.Cursor().Flags().IsRelative())))
        return;
      PointF[] points = this.PointReader().ReadPoints(count, this.Cursor().Flags().IsRelative(), this.Cursor().Flags().IsCompressed());
      ShapeCommand command = this.Factory().CreateBeziers(points, penId, null);
      this.Target().Add(command);
    }

    /// <summary>
    /// Start and sweep angles come before the bounding rectangle, whose form follows the
    /// compression flag.
    /// </summary>
    private void PlayDrawArc()
    {
      int penId = this.Cursor().Flags().ObjectId();
      float startAngle = this.Reader().ReadSingle();
      float sweepAngle = this.Reader().ReadSingle();
      RectangleF bounds = this.ReadRectangle();
      ShapeCommand command = this.Factory().CreateArc(bounds, startAngle, sweepAngle, penId, null);
      this.Target().Add(command);
    }

    /// <summary>
    /// Picks compressed or full rectangle reading from the current record's flags.
    /// </summary>
    private RectangleF ReadRectangle()
    {
      return this.ReadRectangle(this.Cursor().Flags().IsCompressed());
    }

    /// <summary>
    /// The curve uses segments + 1 points starting at offset, so they must lie within count. For
    /// example, offset 1 with 2 segments needs at least 4 points.
    /// </summary>
    private void PlayDrawCurve()
    {
      int penId = this.Cursor().Flags().ObjectId();
      float tension = this.Reader().ReadSingle();
      int offset = this.Reader().ReadInt32();
      int segments = this.Reader().ReadInt32();
      int count = this.Reader().ReadInt32();
      if (offset + segments + 1 > count)
        return;
      // Points are always read as absolute here, so the size check uses the absolute minimum
      // regardless of the relative flag.
      if (!this.CountFits(count, this.MinPointSize(false)))
        return;
      PointF[] points = this.PointReader().ReadPoints(count, false, this.Cursor().Flags().IsCompressed());
      ShapeCommand command = this.Factory().CreateCurve(points, offset, segments, tension, penId);
      this.Target().Add(command);
    }

    private void PlayDrawClosedCurve()
    {
      int penId = this.Cursor().Flags().ObjectId();
      float tension = this.Reader().ReadSingle();
      int count = this.Reader().ReadInt32();
      if (!this.CountFits(count, this.MinPointSize(this.Cursor().Flags().IsRelative())))
        return;
      PointF[] points = this.PointReader().ReadPoints(count, this.Cursor().Flags().IsRelative(), this.Cursor().Flags().IsCompressed());
      ShapeCommand command = this.Factory().CreateClosedCurve(points, tension, penId, null);
      this.Target().Add(command);
    }

    private void PlayFillClosedCurve()
    {
      // Flag bit 2 selects Winding when set and Alternate otherwise, and the choice is applied to
      // the command after it is built.
      FillMode fillMode = this.Cursor().Flags().IsSet(2) ? FillMode.Winding : FillMode.Alternate;
      this.stateBuffer.Read();
      float tension = this.Reader().ReadSingle();
      int count = this.Reader().ReadInt32();
      if (!this.CountFits(count, this.MinPointSize(this.Cursor().Flags().IsRelative())))
        return;
      PointF[] points = this.PointReader().ReadPoints(count, this.Cursor().Flags().IsRelative(), this.Cursor().Flags().IsCompressed());
      ShapeCommand command = this.Factory().CreateClosedCurve(points, tension, int.MaxValue, this.stateBuffer);
      command.SetFillMode(fillMode);
      this.Target().Add(command);
    }

    private void PlayFillPie()
    {
      this.stateBuffer.Read();
      float startAngle = this.Reader().ReadSingle();
      float sweepAngle = this.Reader().ReadSingle();
      RectangleF bounds = this.ReadRectangle();
      ShapeCommand command = this.Factory().CreatePie(bounds, startAngle, sweepAngle, int.MaxValue, this.stateBuffer);
      this.Target().Add(command);
    }

    private void PlayDrawPie()
    {
      int penId = this.Cursor().Flags().ObjectId();
      float startAngle = this.Reader().ReadSingle();
      float sweepAngle = this.Reader().ReadSingle();
      RectangleF bounds = this.ReadRectangle();
      ShapeCommand command = this.Factory().CreatePie(bounds, startAngle, sweepAngle, penId, null);
      this.Target().Add(command);
    }

    private void PlayDrawEllipse()
    {
      int penId = this.Cursor().Flags().ObjectId();
      RectangleF bounds = this.ReadRectangle();
      ShapeCommand command = this.Factory().CreateEllipse(bounds, penId, null);
      this.Target().Add(command);
    }

    private void PlayFillEllipse()
    {
      this.stateBuffer.Read();
      RectangleF bounds = this.ReadRectangle();
      ShapeCommand command = this.Factory().CreateEllipse(bounds, int.MaxValue, this.stateBuffer);
      this.Target().Add(command);
    }

    /// <summary>
    /// This record reverses the usual layout: the pen id is read from the body and the path id from
    /// the flags.
    /// </summary>
    private void PlayDrawPath()
    {
      int penId = this.Reader().ReadInt32();
      int pathId = this.Cursor().Flags().ObjectId();
      ShapeCommand command = this.Factory().CreatePath(pathId, penId, null);
      this.Target().Add(command);
    }

    private void PlayFillPath()
    {
      this.stateBuffer.Read();
      int pathId = this.Cursor().Flags().ObjectId();
      ShapeCommand command = this.Factory().CreatePath(pathId, int.MaxValue, this.stateBuffer);
      this.Target().Add(command);
    }

    private void PlayDrawLines()
    {
      int penId = this.Cursor().Flags().ObjectId();
      int count = this.Reader().ReadInt32();
      if (!this.CountFits(count, this.MinPointSize(this.Cursor().Flags().IsRelative())))
        return;
      PointF[] points = this.PointReader().ReadPoints(count, this.Cursor().Flags().IsRelative(), this.Cursor().Flags().IsCompressed());
      // The same flag bit that selects the fill mode in curve fills decides here whether the line
      // set is closed.
      bool closed = this.Cursor().Flags().IsSet(2);
      ShapeCommand command = this.Factory().CreateLines(points, closed, penId, null);
      this.Target().Add(command);
    }

    private void PlayFillPolygon()
    {
      this.stateBuffer.Read();
      int count = this.Reader().ReadInt32();
      if (!this.CountFits(count, this.MinPointSize(this.Cursor().Flags().IsRelative())))
        return;
      PointF[] points = this.PointReader().ReadPoints(count, this.Cursor().Flags().IsRelative(), this.Cursor().Flags().IsCompressed());
      // A filled polygon is built as a closed line set with the state buffer as its brush.
      ShapeCommand command = this.Factory().CreateLines(points, true, int.MaxValue, this.stateBuffer);
      this.Target().Add(command);
    }

    private void PlayFillRects()
    {
      this.stateBuffer.Read();
      int count = this.Reader().ReadInt32();
      // A compressed rectangle is four 16-bit values (8 bytes) and a full one four floats (16
      // bytes); 10 full rectangles need 160 bytes left.
      if (!this.CountFits(count, this.Cursor().Flags().IsCompressed() ? 8 : 16))
        return;
      RectangleF[] rects = this.ReadRectangles(count);
      ShapeCommand command = this.Factory().CreateRectangles(rects, int.MaxValue, this.stateBuffer);
      this.Target().Add(command);
    }

    private void PlayDrawRects()
    {
      int penId = this.Cursor().Flags().ObjectId();
      int count = this.Reader().ReadInt32();
      if (!this.CountFits(count, this.Cursor().Flags().IsCompressed() ? 8 : 16))
        return;
      RectangleF[] rects = this.ReadRectangles(count);
      ShapeCommand command = this.Factory().CreateRectangles(rects, penId, null);
      this.Target().Add(command);
    }

    /// <summary>
    /// Negative counts fail. The product is computed in long so large counts cannot overflow;
    /// 300,000,000 points of 8 bytes give 2,400,000,000, above int.MaxValue. The limit is the bytes
    /// left in the whole stream, not the record's own size.
    /// </summary>
    private bool CountFits(int count, int minItemSize)
    {
      return count >= 0 && (long) count * (long) minItemSize <= this.stream.Length - this.stream.Position;
    }

    /// <summary>
    /// Relative points need at least 1 byte each; otherwise compressed points take 4 bytes (two
    /// 16-bit values) and full points 8 (two floats).
    /// </summary>
    private int MinPointSize(bool relative)
    {
      if (relative)
        return 1;
      return this.Cursor().Flags().IsCompressed() ? 4 : 8;
    }

    /// <summary>
    /// Every rectangle uses the same compression flag from the current record.
    /// </summary>
    private RectangleF[] ReadRectangles(int count)
    {
      RectangleF[] rects = new RectangleF[count];
      for (int index = 0; index < count; ++index)
        rects[index] = this.ReadRectangle(this.Cursor().Flags().IsCompressed());
      return rects;
    }

    /// <summary>
    /// Compressed rectangles are four 16-bit integers widened to float in X, Y, width, height
    /// order.
    /// </summary>
    private RectangleF ReadRectangle(bool compressed)
    {
      if (compressed)
      {
        short x = this.Reader().ReadInt16();
        short y = this.Reader().ReadInt16();
        short width = this.Reader().ReadInt16();
        short height = this.Reader().ReadInt16();
        return new RectangleF((float) x, (float) y, (float) width, (float) height);
      }
      return this.Reader().ReadRectangle();
    }

    private void PlayClear()
    {
      Argb color = this.Reader().ReadArgb();
      this.Target().Clear(color);
    }

    /// <summary>
    /// The unit comes from the flags and the scale from the body; the units object combines them
    /// with the DPI stored by the header record.
    /// </summary>
    private void PlaySetPageTransform()
    {
      EmfPlusUnitType unit = (EmfPlusUnitType) this.Cursor().Flags().Unit();
      float scale = this.Reader().ReadSingle();
      this.Target().Transforms().SetPageTransform(this.context.GetUnits().CreatePageTransform((double) scale, unit));
    }

    /// <summary>
    /// The multiply mode comes from the flags, so it is settled before the angle is read from the
    /// body.
    /// </summary>
    private void PlayRotateWorldTransform()
    {
      GdiTransformMode transformMode = this.ReadMultiplyMode();
      float angle = this.Reader().ReadSingle();
      TransformMatrix matrix = new TransformMatrix();
      matrix.Rotate(angle);
      this.Target().Transforms().Apply(matrix, transformMode);
    }

    private void PlayScaleWorldTransform()
    {
      GdiTransformMode transformMode = this.ReadMultiplyMode();
      float num1 = this.Reader().ReadSingle();
      float num2 = this.Reader().ReadSingle();
      TransformMatrix matrix = new TransformMatrix();
      matrix.Scale(num1, num2);
      this.Target().Transforms().Apply(matrix, transformMode);
    }

    /// <summary>
    /// Set mode replaces the current world transform with the matrix read from the body.
    /// </summary>
    private void PlaySetWorldTransform()
    {
      TransformMatrix matrix = this.ReadMatrix();
      this.Target().Transforms().Apply(matrix, GdiTransformMode.Set);
    }

    private void PlayTranslateWorldTransform()
    {
      GdiTransformMode transformMode = this.ReadMultiplyMode();
      float num1 = this.Reader().ReadSingle();
      float num2 = this.Reader().ReadSingle();
      TransformMatrix matrix = new TransformMatrix();
      matrix.Translate(num1, num2);
      this.Target().Transforms().Apply(matrix, transformMode);
    }

    /// <summary>
    /// The matrix is read from the body first, and the mode comes from the flags, which consumes no
    /// stream bytes.
    /// </summary>
    private void PlayMultiplyWorldTransform()
    {
      TransformMatrix m = this.ReadMatrix();
      GdiTransformMode transformMode = this.ReadMultiplyMode();
      this.Target().Transforms().Apply(m, transformMode);
    }

    /// <summary>
    /// Flag bit 2 selects right multiplication when set and left multiplication otherwise.
    /// </summary>
    private GdiTransformMode ReadMultiplyMode()
    {
      if (this.Cursor().Flags().IsSet(2))
        return GdiTransformMode.RightMultiply;
      return GdiTransformMode.LeftMultiply;
    }

    private TransformMatrix ReadMatrix()
    {
      return this.Reader().ReadMatrix();
    }
  }
