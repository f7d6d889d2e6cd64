/*
 * Plays back the EMF+ records carried inside one metafile comment, turning each drawing record
 * into a shape from the context's factory and handing it, along with clip, state and transform
 * changes, to the context's output. ᜀ must run first: ReadCommentHeader checks the size and
 * signature and sets stream and commentEnd, which bound every later read. On each loop pass, ᜭ
 * steps to the next record and PlayRecord dispatches on its type. The Play methods then pull
 * fields from ᜱ and flag values from ᜭ.ᜈ(). A single sprΊ instance, brushReader, is reused by
 * every fill and text record instead of being created per record.
 */
using System;
using System.IO;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Collections.Generic;
using LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player;
using System.Text;

internal class spr᪶ : IDisposable
{
    /// <summary>
    /// Shared by every fill and text record: ᜀ() is invoked on it before that record's own fields
    /// are read, and the same instance is then passed to the factory.
    /// </summary>
    private readonly sprΊ brushReader;

    private readonly sprᲞ objectReader;

    /// <summary>
    /// Source of every collaborator used here. The readers, output, shape factory, object table and
    /// settings are fetched from it through the properties below on each access.
    /// </summary>
    private readonly oy context;

    /// <summary>
    /// Declared size from the comment header; it only feeds the computation of commentEnd.
    /// </summary>
    private long commentSize;

    /// <summary>
    /// Absolute stream offset where the comment payload ends, clamped to the stream length. The
    /// record loop and IsRectangleCountInRange both measure the remaining bytes against it.
    /// </summary>
    private int commentEnd;

    /// <summary>
    /// Reset to false in each ᜀ call that passes the header check, and set when an EmfPlusGetDC
    /// record is seen, so ᜰ reports only the most recent comment.
    /// </summary>
    private bool getDcFound;

    /// <summary>
    /// Set from ᜱ.BaseStream in ReadCommentHeader and null until a header is accepted, which is why
    /// Dispose checks it.
    /// </summary>
    private Stream stream;

    /// <summary>
    /// Both sub-readers receive the same context instance as this class.
    /// </summary>
    public spr᪶(oy context)
    {
        this.context = context;
        this.brushReader = new sprΊ(this.context);
        this.objectReader = new sprᲞ(this.context);
    }

    /// <summary>
    /// Disposes the stream taken from ᜱ only if a header was accepted, then forces a garbage
    /// collection.
    /// </summary>
    public void Dispose()
    {
        if (this.stream != null)
        {
            this.stream.Dispose();
        }
        GC.Collect();
    }

    public bool ᜰ
    {
        get
        {
            return this.getDcFound;
        }
    }

    public sprḓ ᜭ
    {
        get
        {
            return this.context.ᜂ();
        }
    }

    public sprἾ ᜱ
    {
        get
        {
            return this.context.ᜄ();
        }
    }

    protected ht ᜮ
    {
        get
        {
            return this.context.ᜋ();
        }
    }

    private sprᷲ Output
    {
        get
        {
            return this.context.ᜈ();
        }
    }

    private sprᾟ ShapeFactory
    {
        get
        {
            return this.context.ᜊ();
        }
    }

    private sprᵢ Objects
    {
        get
        {
            return this.context.ᜃ();
        }
    }

    /// <summary>
    /// Plays one comment's records. It stops early when the header is rejected, when fewer than 8
    /// bytes remain before commentEnd, or when ᜭ.ᜄ() after ᜭ.ᜆ() is under 8. It also stops when
    /// PlayRecord returns false, or when stopOnRequest is true and the context's ᜆ().ᜀ() returns
    /// true.
    /// </summary>
    public void ᜀ(sprἾ reader, bool stopOnRequest)
    {
        if (!this.ReadCommentHeader())
        {
            return;
        }
        this.getDcFound = false;
        while (this.stream.Position < this.commentEnd)
        {
            // The stop check runs before each record, so a stop request takes effect between
            // records and never in the middle of one.
            if (this.context.ᜆ().ᜀ() && stopOnRequest)
            {
                return;
            }
            // Example: with Position 150 and commentEnd 156, only 6 bytes remain, so playback ends
            // here.
            if (this.stream.Position + 8L > this.commentEnd)
            {
                return;
            }
            this.ᜭ.ᜆ();
            if (this.ᜭ.ᜄ() < 8)
            {
                return;
            }
            if (!this.PlayRecord())
            {
                return;
            }
            // Reached only after PlayRecord returns true, including for record types that
            // PlayRecord ignores.
            this.ᜭ.ᜂ();
        }
    }

    /// <summary>
    /// Reads a 32-bit size and a 32-bit signature. A size under 4, or a signature other than
    /// 726027589, rejects the comment and leaves stream and commentEnd untouched.
    /// </summary>
    private bool ReadCommentHeader()
    {
        int size = this.ᜱ.ReadInt32();
        if (size < 4)
        {
            return false;
        }
        if (this.ᜱ.ReadInt32() != 726027589)
        {
            return false;
        }
        this.commentSize = size;
        this.stream = this.ᜱ.BaseStream;
        // Subtracting 4 counts the signature just read as part of the declared size. Example:
        // Position 100 after the signature and size 60 give commentEnd 156. An end past the stream
        // length is clamped to the length, not rejected.
        this.commentEnd = (int)(this.stream.Position + this.commentSize - 4L);
        if (this.commentEnd <= this.stream.Length)
        {
            return true;
        }

        this.commentEnd = (int)this.stream.Length;
        return true;
    }

    /// <summary>
    /// Maps the type from ᜭ.ᜇ() to a Play method. It returns false only for EmfPlusEndOfFile, which
    /// ends the loop in ᜀ, and true for every other type.
    /// </summary>
    private bool PlayRecord()
    {
        GdiEmfPlusRecordType gdiEmfPlusRecordType = (GdiEmfPlusRecordType)this.ᜭ.ᜇ();
        switch (gdiEmfPlusRecordType)
        {
            case GdiEmfPlusRecordType.EmfPlusHeader:
                this.PlayHeader();
                break;
            case GdiEmfPlusRecordType.EmfPlusEndOfFile:
                return false;
            // These types are accepted with no action, so none of their fields are read by this
            // class.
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
            // Only remembered as a flag; nothing is drawn for it.
            case GdiEmfPlusRecordType.EmfPlusGetDC:
                this.getDcFound = true;
                break;
            case GdiEmfPlusRecordType.EmfPlusObject:
                this.objectReader.ᜃ();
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
                // A reset is sent as a null matrix with Identity mode rather than as an identity
                // spr៦.
                this.Output.ᜂ().ᜀ((spr៦)null, GdiTransformMode.Identity);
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
                // ResetClip goes to Output.ᜃ() without reading any payload.
                this.Output.ᜃ();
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
            // EmfPlusStrokeFillPath and every type not listed above are handed to the context with
            // the raw type value from ᜭ.ᜇ().
            case GdiEmfPlusRecordType.EmfPlusStrokeFillPath:
            default:
                this.context.ᜀ(this.ᜭ.ᜇ());
                break;
        }
        return true;
    }

    /// <summary>
    /// The first two 32-bit values are read only to advance past them. The next two unsigned values
    /// go, as doubles, to context.ᜁ().ᜀ and ᜁ.
    /// </summary>
    private void PlayHeader()
    {
        this.ᜱ.ReadInt32();
        this.ᜱ.ReadInt32();
        this.context.ᜁ().ᜀ((double)this.ᜱ.ReadUInt32());
        this.context.ᜁ().ᜁ((double)this.ᜱ.ReadUInt32());
    }

    /// <summary>
    /// Like the Save, Restore and BeginContainerNoParams handlers, this reads one 32-bit value and
    /// passes it unchanged to the matching Output method.
    /// </summary>
    private void PlayEndContainer()
    {
        int count = this.ᜱ.ReadInt32();
        this.Output.ᜁ(count);
    }

    private void PlayBeginContainerNoParams()
    {
        int count2 = this.ᜱ.ReadInt32();
        this.Output.ᜃ(count2);
    }

    /// <summary>
    /// Both rectangles are read with ᜱ.ᜌ() regardless of the compressed flag, followed by a 32-bit
    /// value.
    /// </summary>
    private void PlayBeginContainer()
    {
        RectangleF srcRect = this.ᜱ.ᜌ();
        RectangleF dstRect = this.ᜱ.ᜌ();
        int num = this.ᜱ.ReadInt32();
        this.Output.ᜀ(srcRect, dstRect, num);
    }

    private void PlayRestore()
    {
        int count3 = this.ᜱ.ReadInt32();
        this.Output.ᜄ(count3);
    }

    private void PlaySave()
    {
        int count4 = this.ᜱ.ReadInt32();
        this.Output.ᜂ(count4);
    }

    /// <summary>
    /// Two floats form the clip offset, x first, then y.
    /// </summary>
    private void PlayOffsetClip()
    {
        SizeF offset = new SizeF(this.ᜱ.ReadSingle(), this.ᜱ.ReadSingle());
        this.Output.ᜀ(offset);
    }

    /// <summary>
    /// Both values come from the flags and nothing is read from the stream: ᜀ(8, 15) gives the
    /// first argument, and ᜀ(4, 7) is cast to CombineMode.
    /// </summary>
    private void PlaySetClipRegion()
    {
        int combineMode = this.ᜭ.ᜈ().ᜀ(8, 15);
        CombineMode combineMode2 = (CombineMode)this.ᜭ.ᜈ().ᜀ(4, 7);
        this.Output.ᜁ(combineMode, combineMode2);
    }

    private void PlaySetClipPath()
    {
        int combineMode = this.ᜭ.ᜈ().ᜀ(8, 15);
        CombineMode combineMode2 = (CombineMode)this.ᜭ.ᜈ().ᜀ(4, 7);
        this.Output.ᜀ(combineMode, combineMode2);
    }

    /// <summary>
    /// Unlike the region and path variants, the rectangle comes from the stream through ᜱ.ᜌ(); only
    /// the CombineMode comes from the flags.
    /// </summary>
    private void PlaySetClipRect()
    {
        RectangleF clip = this.ᜱ.ᜌ();
        CombineMode combineMode = (CombineMode)this.ᜭ.ᜈ().ᜀ(4, 7);
        this.Output.ᜀ(clip, combineMode);
    }

    /// <summary>
    /// The image is looked up by the object id in the flags. If none is found, the record's fields
    /// are left unread and nothing is drawn.
    /// </summary>
    private void PlayDrawImage()
    {
        sprᩋ image = this.GetImage(this.ᜭ.ᜈ().ᜀ());
        if (image == null)
        {
            return;
        }
        int attributesId = this.ᜱ.ReadInt32();
        EmfPlusUnitType emfPlusUnitType = (EmfPlusUnitType)this.ᜱ.ReadInt32();
        RectangleF srcRect = this.ᜱ.ᜌ();
        // The destination rectangle honours the compressed flag, while srcRect above is always
        // read with ᜌ().
        RectangleF destRect = this.ReadRectangle();
        sprឧ shape = this.ShapeFactory.ᜀ(image, attributesId, srcRect, emfPlusUnitType, destRect);
        this.Output.ᜀ(shape);
    }

    private void PlayDrawImagePoints()
    {
        sprᩋ image = this.GetImage(this.ᜭ.ᜈ().ᜀ());
        if (image == null)
        {
            return;
        }
        int attributesId = this.ᜱ.ReadInt32();
        EmfPlusUnitType emfPlusUnitType = (EmfPlusUnitType)this.ᜱ.ReadInt32();
        RectangleF srcRect = this.ᜱ.ᜌ();
        // The point count comes from the stream, and the flag values ᜁ() and ᜂ() are passed to ᜮ
        // along with it to read the points.
        PointF[] destPoints = this.ᜮ.ᜀ(this.ᜱ.ReadInt32(), this.ᜭ.ᜈ().ᜁ(), this.ᜭ.ᜈ().ᜂ());
        sprឧ sprឧ = this.ShapeFactory.ᜀ(image, attributesId, srcRect, emfPlusUnitType, destPoints);
        this.Output.ᜀ(sprឧ);
    }

    /// <summary>
    /// ᜀ(8, 15) from the flags becomes the brush id; no region fields are read here.
    /// </summary>
    private void PlayFillRegion()
    {
        int brushId = this.ᜭ.ᜈ().ᜀ(8, 15);
        this.brushReader.ᜀ();
        this.Output.ᜀ(this.ShapeFactory.ᜀ(brushId, this.brushReader));
    }

    /// <summary>
    /// The table entry is cast explicitly, so an entry of another type throws InvalidCastException,
    /// while a null entry is returned as null.
    /// </summary>
    private sprᩋ GetImage(int objectId)
    {
        sprᩋ image = (sprᩋ)this.Objects.ᜀ(objectId);
        if (image == null)
        {
            return null;
        }

        return image;
    }

    /// <summary>
    /// Field order matters: brushId and the character count come before the layout rectangle, and
    /// the text follows it.
    /// </summary>
    private void PlayDrawString()
    {
        this.brushReader.ᜀ();
        int brushId = this.ᜱ.ReadInt32();
        int length = this.ᜱ.ReadInt32();
        RectangleF layoutRect = this.ᜱ.ᜌ();
        // A negative width is normalised so the rectangle starts at its left edge. Example: X 50
        // and Width -20 become X 30 and Width 20. Height is never adjusted.
        if (layoutRect.Width < 0f)
        {
            layoutRect = new RectangleF(layoutRect.X + layoutRect.Width, layoutRect.Y, -layoutRect.Width, layoutRect.Height);
        }
        string @string = this.ᜱ.ᜀ(length);
        int fontId = this.ᜭ.ᜈ().ᜀ();
        sprឧ sprឧ = this.ShapeFactory.ᜀ(@string, layoutRect, brushId, this.brushReader, fontId);
        // Tagged areas are matched against the normalised rectangle, not the raw one.
        this.AddTaggedAreas(sprឧ, layoutRect);
        this.Output.ᜀ(sprឧ);
    }

    /// <summary>
    /// Attaches a spr᩸ for each named area whose top-left corner equals the layout rectangle's.
    /// Nothing is added when the context's ᜆ().ᜂ() map is null or has no key at that corner.
    /// Otherwise every dictionary in ᜆ().ᜄ() is scanned.
    /// </summary>
    private void AddTaggedAreas(sprឧ shape, RectangleF layoutRect)
    {
        if (this.context.ᜆ().ᜂ() == null)
        {
            return;
        }
        if (!this.context.ᜆ().ᜂ().ContainsKey(new PointF(layoutRect.X, layoutRect.Y)))
        {
            return;
        }
        for (int i = 0; i < this.context.ᜆ().ᜄ().Count; i++)
        {
            foreach (KeyValuePair<string, RectangleF> current in this.context.ᜆ().ᜄ()[i])
            {
                RectangleF area = current.Value;
                string key = current.Key;
                // Entries with an empty key are skipped, and corners are compared with exact float
                // equality. Example: an area at (30, 10.5) matches a layout at (30, 10.5) but not
                // one at (30, 10.4999). Matches from several dictionaries are all added.
                if (key.Equals(string.Empty) || area.X != layoutRect.X || area.Y != layoutRect.Y)
                {
                    continue;
                }
                shape.ᜀ(new spr᩸(area, key));
            }
        }
    }

    /// <summary>
    /// The font is looked up first. If it is absent, the method returns before brushReader.ᜀ() and
    /// before any payload field is read.
    /// </summary>
    private void PlayDrawDriverString()
    {
        int fontId = this.ᜭ.ᜈ().ᜀ();
        ke font = (ke)this.Objects.ᜀ(fontId);
        if (font == null)
        {
            return;
        }
        this.brushReader.ᜀ();
        EmfPlusDriverStringOptions driverStringOptions = (EmfPlusDriverStringOptions)this.ᜱ.ReadInt32();
        // Any positive value means a matrix follows; zero or negative means a default spr៦ is used
        // instead.
        bool hasMatrix = this.ᜱ.ReadInt32() > 0;
        int num = this.ᜱ.ReadInt32();
        string text;
        // Without the CmapLookup option, the payload holds glyph indices, which DecodeGlyphs maps
        // back to characters through the font. With it, num characters are read directly. Either
        // way, num positions follow.
        if ((driverStringOptions & EmfPlusDriverStringOptions.CmapLookup) == 0)
        {
            int[] glyphs = this.ᜱ.ᜆ(num);
            text = this.DecodeGlyphs(font, glyphs);
        }
        else
        {
            text = this.ᜱ.ᜀ(num);
        }
        PointF[] points = this.ᜱ.ᜂ(num);
        spr៦ transform = hasMatrix ? this.ᜱ.ᜉ() : new spr៦();
        sprឧ sprឧ = this.ShapeFactory.ᜀ(text, font, points, this.brushReader, driverStringOptions, transform);
        this.Output.ᜀ(sprឧ);
    }

    /// <summary>
    /// Builds the string one glyph at a time, passing each index through font.ᜊ().ᜌ().ᜁ(index).ᜁ()
    /// and sprḽ.ᜂ. An empty glyph array gives an empty string.
    /// </summary>
    private string DecodeGlyphs(ke font, int[] glyphs)
    {
        StringBuilder stringBuilder = new StringBuilder();
        foreach (int index in glyphs)
        {
            stringBuilder.Append(sprḽ.ᜂ(font.ᜊ().ᜌ().ᜁ(index).ᜁ()));
        }
        return stringBuilder.ToString();
    }

    /// <summary>
    /// Draw handlers like this one take the id from the flags and pass a null sprΊ. Fill handlers
    /// instead pass int.MaxValue in the id position together with brushReader.
    /// </summary>
    private void PlayDrawBeziers()
    {
        int brushId = this.ᜭ.ᜈ().ᜀ();
        int num = this.ᜱ.ReadInt32();
        PointF[] pts = this.ᜮ.ᜀ(num, this.ᜭ.ᜈ().ᜁ(), this.ᜭ.ᜈ().ᜂ());
        sprḖ sprḖ = this.ShapeFactory.ᜀ(pts, brushId, (sprΊ)null);
        this.Output.ᜀ(sprḖ);
    }

    private void PlayDrawArc()
    {
        int brushId = this.ᜭ.ᜈ().ᜀ();
        float startAngle = this.ᜱ.ReadSingle();
        float sweepAngle = this.ᜱ.ReadSingle();
        RectangleF rect = this.ReadRectangle();
        sprḖ sprḖ = this.ShapeFactory.ᜁ(rect, startAngle, sweepAngle, brushId, null);
        this.Output.ᜀ(sprḖ);
    }

    private RectangleF ReadRectangle()
    {
        return this.ReadRectangle(this.ᜭ.ᜈ().ᜂ());
    }

    /// <summary>
    /// Reads tension, an offset, a segment count and a point count, and rejects the record when
    /// offset + segments + 1 exceeds the point count. Example: offset 2, 3 segments and 5 points
    /// give 6 &gt; 5, so nothing is drawn, while 6 points would pass.
    /// </summary>
    private void PlayDrawCurve()
    {
        int brushId = this.ᜭ.ᜈ().ᜀ();
        float tension = this.ᜱ.ReadSingle();
        int offset = this.ᜱ.ReadInt32();
        int num = this.ᜱ.ReadInt32();
        int num2 = this.ᜱ.ReadInt32();
        if (offset + num + 1 > num2)
        {
            return;
        }
        // Unlike the other point lists, false is passed where the others pass ᜁ() from the flags.
        PointF[] pts = this.ᜮ.ᜀ(num2, false, this.ᜭ.ᜈ().ᜂ());
        sprḖ sprḖ = this.ShapeFactory.ᜀ(pts, offset, num, tension, brushId);
        this.Output.ᜀ(sprḖ);
    }

    private void PlayDrawClosedCurve()
    {
        int brushId = this.ᜭ.ᜈ().ᜀ();
        float tension = this.ᜱ.ReadSingle();
        int num = this.ᜱ.ReadInt32();
        PointF[] pts = this.ᜮ.ᜀ(num, this.ᜭ.ᜈ().ᜁ(), this.ᜭ.ᜈ().ᜂ());
        sprḖ sprḖ = this.ShapeFactory.ᜀ(pts, tension, brushId, (sprΊ)null);
        this.Output.ᜀ(sprḖ);
    }

    private void PlayFillClosedCurve()
    {
        // Flag ᜀ(2) selects FillMode.Winding when set and Alternate otherwise. The mode is applied
        // to the shape only after it is built.
        FillMode fillMode = (FillMode)(this.ᜭ.ᜈ().ᜀ(2) ? 1 : 0);
        this.brushReader.ᜀ();
        float tension = this.ᜱ.ReadSingle();
        int num = this.ᜱ.ReadInt32();
        PointF[] pts = this.ᜮ.ᜀ(num, this.ᜭ.ᜈ().ᜁ(), this.ᜭ.ᜈ().ᜂ());
        sprḖ sprḖ = this.ShapeFactory.ᜀ(pts, tension, 2147483647, this.brushReader);
        sprḖ.ᜀ(fillMode);
        this.Output.ᜀ(sprḖ);
    }

    private void PlayFillPie()
    {
        this.brushReader.ᜀ();
        float startAngle = this.ᜱ.ReadSingle();
        float sweepAngle = this.ᜱ.ReadSingle();
        RectangleF rect = this.ReadRectangle();
        sprḖ sprḖ = this.ShapeFactory.ᜀ(rect, startAngle, sweepAngle, 2147483647, this.brushReader);
        this.Output.ᜀ(sprḖ);
    }

    private void PlayDrawPie()
    {
        int brushId = this.ᜭ.ᜈ().ᜀ();
        float startAngle = this.ᜱ.ReadSingle();
        float sweepAngle = this.ᜱ.ReadSingle();
        RectangleF rect = this.ReadRectangle();
        sprḖ sprḖ = this.ShapeFactory.ᜀ(rect, startAngle, sweepAngle, brushId, (sprΊ)null);
        this.Output.ᜀ(sprḖ);
    }

    private void PlayDrawEllipse()
    {
        int brushId = this.ᜭ.ᜈ().ᜀ();
        RectangleF rect = this.ReadRectangle();
        sprḖ sprḖ = this.ShapeFactory.ᜀ(rect, brushId, (sprΊ)null);
        this.Output.ᜀ(sprḖ);
    }

    private void PlayFillEllipse()
    {
        this.brushReader.ᜀ();
        RectangleF rect = this.ReadRectangle();
        sprḖ sprḖ = this.ShapeFactory.ᜀ(rect, 2147483647, this.brushReader);
        this.Output.ᜀ(sprḖ);
    }

    /// <summary>
    /// The 32-bit stream value and the flag id both go to the factory with a null sprΊ.
    /// PlayFillPath, by contrast, reads nothing from the stream.
    /// </summary>
    private void PlayDrawPath()
    {
        int num = this.ᜱ.ReadInt32();
        int brushId = this.ᜭ.ᜈ().ᜀ();
        sprḖ sprḖ = this.ShapeFactory.ᜀ(brushId, num, (sprΊ)null);
        this.Output.ᜀ(sprḖ);
    }

    private void PlayFillPath()
    {
        this.brushReader.ᜀ();
        int brushId = this.ᜭ.ᜈ().ᜀ();
        sprḖ sprḖ = this.ShapeFactory.ᜀ(brushId, 2147483647, this.brushReader);
        this.Output.ᜀ(sprḖ);
    }

    private void PlayDrawLines()
    {
        int brushId = this.ᜭ.ᜈ().ᜀ();
        int num = this.ᜱ.ReadInt32();
        PointF[] pts = this.ᜮ.ᜀ(num, this.ᜭ.ᜈ().ᜁ(), this.ᜭ.ᜈ().ᜂ());
        // Flag ᜀ(2) is read after the points and decides whether the line set is closed.
        bool isClosed = this.ᜭ.ᜈ().ᜀ(2);
        sprḖ sprḖ = this.ShapeFactory.ᜀ(pts, isClosed, brushId, (sprΊ)null);
        this.Output.ᜀ(sprḖ);
    }

    private void PlayFillPolygon()
    {
        this.brushReader.ᜀ();
        int num = this.ᜱ.ReadInt32();
        PointF[] pts = this.ᜮ.ᜀ(num, this.ᜭ.ᜈ().ᜁ(), this.ᜭ.ᜈ().ᜂ());
        // A filled polygon is always passed as closed.
        sprḖ sprḖ = this.ShapeFactory.ᜀ(pts, true, 2147483647, this.brushReader);
        this.Output.ᜀ(sprḖ);
    }

    private void PlayFillRects()
    {
        this.brushReader.ᜀ();
        int num = this.ᜱ.ReadInt32();
        // A negative count, or one whose rectangles would run past commentEnd, drops the record
        // before any array is allocated.
        if (!this.IsRectangleCountInRange(num))
        {
            return;
        }
        RectangleF[] rects = this.ReadRectangles(num);
        sprḖ sprḖ = this.ShapeFactory.ᜀ(rects, 2147483647, this.brushReader);
        this.Output.ᜀ(sprḖ);
    }

    private void PlayDrawRects()
    {
        int brushId = this.ᜭ.ᜈ().ᜀ();
        int num = this.ᜱ.ReadInt32();
        if (!this.IsRectangleCountInRange(num))
        {
            return;
        }
        RectangleF[] rects = this.ReadRectangles(num);
        sprḖ sprḖ = this.ShapeFactory.ᜀ(rects, brushId, (sprΊ)null);
        this.Output.ᜀ(sprḖ);
    }

    /// <summary>
    /// Sizes each rectangle at 8 bytes when compressed (four 16-bit values) and 16 otherwise,
    /// multiplying in long so a huge count cannot overflow. Example: 10 compressed rectangles need
    /// 80 bytes, so with only 64 bytes left before commentEnd the check fails.
    /// </summary>
    private bool IsRectangleCountInRange(int count)
    {
        if (count < 0)
        {
            return false;
        }
        long rectSize = this.ᜭ.ᜈ().ᜂ() ? 8L : 16L;
        return (long)count * rectSize <= this.commentEnd - this.stream.Position;
    }

    private RectangleF[] ReadRectangles(int count)
    {
        RectangleF[] array = new RectangleF[count];
        int i = 0;
        while (i < count)
        {
            array[i] = this.ReadRectangle(this.ᜭ.ᜈ().ᜂ());
            i++;
        }
        return array;
    }

    /// <summary>
    /// Compressed rectangles are four signed 16-bit values in X, Y, width, height order, widened to
    /// float; otherwise ᜌ() reads the rectangle.
    /// </summary>
    private RectangleF ReadRectangle(bool compressed)
    {
        if (compressed)
        {
            short x = this.ᜱ.ReadInt16();
            short y = this.ᜱ.ReadInt16();
            short width = this.ᜱ.ReadInt16();
            short height = this.ᜱ.ReadInt16();
            return new RectangleF((float)x, (float)y, (float)width, (float)height);
        }
        return this.ᜱ.ᜌ();
    }

    /// <summary>
    /// Reads a color through ᜱ.ᜆ() and hands it to Output.ᜁ; no shape is built.
    /// </summary>
    private void PlayClear()
    {
        sprᭅ color = this.ᜱ.ᜆ();
        this.Output.ᜁ(color);
    }

    /// <summary>
    /// The unit comes from the flags and the scale from the stream. context.ᜁ() combines them, and
    /// the result is passed to Output.ᜂ().ᜀ.
    /// </summary>
    private void PlaySetPageTransform()
    {
        EmfPlusUnitType page = (EmfPlusUnitType)this.ᜭ.ᜈ().ᜄ();
        float scale = this.ᜱ.ReadSingle();
        this.Output.ᜂ().ᜀ(this.context.ᜁ().ᜀ((double)scale, page));
    }

    /// <summary>
    /// Rotate, scale and translate each build a fresh spr៦ and apply one operation to it. They then
    /// pass it on in the mode from ReadTransformMode.
    /// </summary>
    private void PlayRotateWorldTransform()
    {
        GdiTransformMode tfMode = this.ReadTransformMode();
        float num = this.ᜱ.ReadSingle();
        spr៦ matrix = new spr៦();
        matrix.ᜀ(num);
        this.Output.ᜂ().ᜀ(matrix, tfMode);
    }

    private void PlayScaleWorldTransform()
    {
        GdiTransformMode tfMode = this.ReadTransformMode();
        float x = this.ᜱ.ReadSingle();
        float y = this.ᜱ.ReadSingle();
        spr៦ matrix = new spr៦();
        matrix.ᜁ(x, y);
        this.Output.ᜂ().ᜀ(matrix, tfMode);
    }

    /// <summary>
    /// The read matrix is always passed with Set, whatever the flags hold.
    /// </summary>
    private void PlaySetWorldTransform()
    {
        spr៦ tfSet = this.ReadMatrix();
        this.Output.ᜂ().ᜀ(tfSet, GdiTransformMode.Set);
    }

    private void PlayTranslateWorldTransform()
    {
        GdiTransformMode tfMode = this.ReadTransformMode();
        float dx = this.ᜱ.ReadSingle();
        float dy = this.ᜱ.ReadSingle();
        spr៦ matrix = new spr៦();
        matrix.ᜀ(dx, dy);
        this.Output.ᜂ().ᜀ(matrix, tfMode);
    }

    /// <summary>
    /// The matrix is read from the stream first; the mode comes from the flags and consumes no
    /// bytes.
    /// </summary>
    private void PlayMultiplyWorldTransform()
    {
        spr៦ tfMatrix = this.ReadMatrix();
        GdiTransformMode gdiTransformMode = this.ReadTransformMode();
        this.Output.ᜂ().ᜀ(tfMatrix, gdiTransformMode);
    }

    /// <summary>
    /// Flag ᜀ(2) set means RightMultiply; clear means LeftMultiply.
    /// </summary>
    private GdiTransformMode ReadTransformMode()
    {
        if (this.ᜭ.ᜈ().ᜀ(2))
        {
            return GdiTransformMode.RightMultiply;
        }
        return GdiTransformMode.LeftMultiply;
    }

    private spr៦ ReadMatrix()
    {
        return this.ᜱ.ᜉ();
    }
}
