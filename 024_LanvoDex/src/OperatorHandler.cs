/*
 * Turns named content operators into drawing calls. ProcessOperator maps a name through
 * FilterIndex.atsl to an index from 0 to 24 and runs the matching method. Most handlers first ask
 * operandReader whether enough operands are present, then take doubles one at a time through amek.
 * They pass these on, mostly in reverse read order, either as OperationFactory segments sent to
 * graphicsWriter.aclk or to pathBuilder and textBuilder. When the check fails, a handler reports a
 * literal name and reads nothing. Initialize replaces the writer and both builders, so MoveTo and
 * CurveTo start from fresh instances.
 */
using System.Collections.Generic;

internal class OperatorHandler : ContentProcessor
{
    /// <summary>
    /// Receives built segments and is replaced by every Initialize call, so anything sent before
    /// MoveTo or CurveTo went to an earlier instance.
    /// </summary>
    private GraphicsWriter graphicsWriter;
    private PathBuilder pathBuilder;
    private TextBuilder2 textBuilder;
    /// <summary>
    /// Created once in the constructor and never replaced by Initialize; ApplyStateRuns loads and
    /// releases it around each use.
    /// </summary>
    private GlyphWriter glyphWriter;
    private SimpleFont font;
    private OperandReader operandReader;
    /// <summary>
    /// Shared by all instances and set up once in the static constructor; DrawGlyphs uses it to
    /// turn glyph codes into GlyphRef arguments.
    /// </summary>
    private static NumberConverter numberConverter;
    private GlyphData glyphData;
    

    /// <summary>
    /// Order matters: operandReader and glyphWriter exist before Initialize builds the writer and
    /// builders and may register the font's ColorSpaceResource.
    /// </summary>
    public OperatorHandler(ContentContext context, SimpleFont simpleFont, GlyphData data) : base(context)
    {
        glyphWriter = new GlyphWriter();
        font = simpleFont;
        glyphData = data;
        operandReader = new OperandReader(__n4a44dc15364204a80fe80e90());
        Initialize();
    }

    static OperatorHandler()
    {
        numberConverter = new NumberConverter();
        // Runs the parameterless ajyo once, before any instance uses the converter.
        numberConverter .ajyo();
    }
    
    public override void ProcessOperator(string name)
    {
        // A null name is ignored, and a name missing from FilterIndex.atsl returns before any
        // operand is read. An index with no case below does nothing.
        var key = name;
        if (null != key)
        {
            int num;
            if (!FilterIndex.atsl.TryGetValue(key, out num))
                return;

            switch (num)
            {
                case 0:
                    this.Rotate();
                    break;
                case 1:
                    this.Close();
                    break;
                case 2:
                    this.DrawLine();
                    break;
                case 3:
                    this.Move();
                    break;
                case 4:
                    this.DrawArc();
                    break;
                case 5:
                    this.SetLineWidth();
                    break;
                case 6:
                    this.AppendBezier();
                    break;
                case 7:
                    this.CloseSubpath();
                    break;
                case 8:
                    this.ApplyStateRuns();
                    break;
                case 9:
                    this.Reset();
                    break;
                case 10:
                    this.MoveTo();
                    break;
                case 11:
                    this.StrokePath();
                    break;
                case 12:
                    this.SetColor();
                    break;
                case 13:
                    this.SetTextMatrix();
                    break;
                case 14:
                    this.AppendCurveFromStart();
                    break;
                case 15:
                    this.AppendCurve();
                    break;
                case 16:
                    this.NoOp();
                    break;
                case 17:
                    this.DiscardOperands();
                    break;
                case 18:
                    this.SkipOperands();
                    break;
                case 19:
                    this.DrawGlyphs();
                    break;
                case 20:
                    this.CurveTo();
                    break;
                case 21:
                    this.ApplyTransform();
                    break;
                case 22:
                    this.RenderTextRuns();
                    break;
                case 23:
                    this.SetFlatness();
                    break;
                case 24:
                    this.SetCharacterSpacing();
                    break;
            }
        }
    }
    
    /// <summary>
    /// Creates a new GraphicsWriter over glyphData plus fresh builders. It then adds a
    /// ColorSpaceResource built from four FontInfo2().aghf() values, but only when xwh on the
    /// font's acpx collection returns false for that type.
    /// </summary>
    private void Initialize()
    {
        this.graphicsWriter = new GraphicsWriter(this.glyphData);
        this.pathBuilder = new PathBuilder(this);
        this.textBuilder = new TextBuilder2();
        if (!this.font.__n6b86b273ff34fce19d6b804e().acpx().xwh(typeof (ColorSpaceResource)))
        {
            ColorSpaceResource colorSpace = new ColorSpaceResource(this.font.FontInfo2().aghf().kxm(), this.font.FontInfo2().aghf().kxn(), this.font.FontInfo2().aghf().kxp(), this.font.FontInfo2().aghf().kxq());
            this.font.__n6b86b273ff34fce19d6b804e().acpx().xwh((IResource) colorSpace);
        }
    }

    /// <summary>
    /// Returns the GlyphData given to the constructor; DrawGlyphs adds its tqk and tql values to
    /// the drawing position.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    public GlyphData Page()
    {
        return this.glyphData;
    }
    
    /// <summary>
    /// Takes no operands and calls the argument-free acll on the current writer.
    /// </summary>
    public void StrokePath()
    {
        this.graphicsWriter.acll();
    }

    /// <summary>
    /// The first value read is passed on as width and the second as side bearing. The side bearing
    /// becomes both the x of the Vector given to qmm().acqc and the x for acll, with y fixed at 0.
    /// Initialize runs first so these calls reach the new writer.
    /// </summary>
    public void MoveTo()
    {
        if (!this.operandReader.vsa())
        {
            this.__n6b51d431df5d7f141cbececc().__n5feceb66ffc86f38d952786c("NextPage");
        }
        else
        {
            double width = this.__n4a44dc15364204a80fe80e90().amek();
            double sideBearing = this.__n4a44dc15364204a80fe80e90().amek();
            double start = sideBearing;
            this.Initialize();
            this.__n19581e27de7ced00ff1ce50b().qmm().acqc(new Vector(start, 0.0));
            this.graphicsWriter.acll(sideBearing, 0.0);
            this.graphicsWriter.aclm(width, 0.0);
        }
    }

    /// <summary>
    /// Reads five operands without an availability check. The first two are glyph codes, and the
    /// font's GetEntries collection holds codes already being drawn, so a nested call for the same
    /// code returns at once. The finally block removes both codes even if a lookup throws.
    /// </summary>
    public void DrawGlyphs()
    {
        double num1 = this.__n4a44dc15364204a80fe80e90().amek();
        double num2 = this.__n4a44dc15364204a80fe80e90().amek();
        double num3 = this.__n4a44dc15364204a80fe80e90().amek();
        double num4 = this.__n4a44dc15364204a80fe80e90().amek();
        double num5 = this.__n4a44dc15364204a80fe80e90().amek();
        if (this.font.GetEntries().Contains((object) num1))
            return;
        if (this.font.GetEntries().Contains((object) num2))
            return;
        this.font.GetEntries().Add((object) num1);
        this.font.GetEntries().Add((object) num2);
        try
        {
            // Each double is cast to ushort and then int, so 65.7 becomes 65 before conversion.
            FontRef firstRef = new GlyphRef(OperatorHandler.numberConverter.ajyo((int) (ushort) num1));
            GlyphData firstGlyph = this.font.__n6b51d431df5d7f141cbececc(firstRef);
            FontRef secondRef = new GlyphRef(OperatorHandler.numberConverter.ajyo((int) (ushort) num2));
            GlyphData secondGlyph = this.font.__n6b51d431df5d7f141cbececc(secondRef);
            double x = 0.0;
            double y = 0.0;
            // The position is computed only when the second glyph resolves; otherwise the first
            // glyph is drawn at (0, 0). Example: with tqk 10, tql 4, and reads 3 to 5 of 2, 5 and
            // 1, x = 10 + 5 - 1 = 14 and y = 4 + 2 = 6.
            if (secondGlyph != null)
            {
                x = this.Page().tqk() + num4 - num5;
                y = this.Page().tql() + num3;
            }
            if (firstGlyph != null)
                this.graphicsWriter.aclk(firstGlyph.tqh(), x, y);
            // The second glyph is passed without coordinates.
            if (secondGlyph != null)
                this.graphicsWriter.aclk(secondGlyph.tqh());
        }
        finally
        {
            this.font.GetEntries().Remove((object) num1);
            this.font.GetEntries().Remove((object) num2);
        }
    }

    /// <summary>
    /// Works like MoveTo but with four operands. Reads a, b, c, d give Vector(d, c), acll(d, c) and
    /// aclm(b, a).
    /// </summary>
    public void CurveTo()
    {
        if (!this.operandReader.vsa(4))
        {
            this.__n6b51d431df5d7f141cbececc().__n5feceb66ffc86f38d952786c("MovieNamed");
        }
        else
        {
            double value1 = this.__n4a44dc15364204a80fe80e90().amek();
            double value2 = this.__n4a44dc15364204a80fe80e90().amek();
            double value3 = this.__n4a44dc15364204a80fe80e90().amek();
            double value4 = this.__n4a44dc15364204a80fe80e90().amek();
            double num1 = value4;
            double num2 = value3;
            this.Initialize();
            this.__n19581e27de7ced00ff1ce50b().qmm().acqc(new Vector(num1, num2));
            this.graphicsWriter.acll(num1, num2);
            this.graphicsWriter.aclm(value2, value1);
        }
    }

    /// <summary>
    /// Builds a shape from the context alone and consumes no operands.
    /// </summary>
    public void CloseSubpath()
    {
        PathShape shape = OperationFactory.nkb((ContentContext) this);
        this.graphicsWriter.aclk(shape);
    }

    /// <summary>
    /// One operand v is sent as the CurveSegment nkb(v, 0), the x counterpart of SetLineWidth,
    /// which sends nkb(0, v).
    /// </summary>
    public void DrawArc()
    {
        if (!this.operandReader.vrz())
        {
            this.__n6b51d431df5d7f141cbececc().__n5feceb66ffc86f38d952786c("Launch");
        }
        else
        {
            double value1 = this.__n4a44dc15364204a80fe80e90().amek();
            CurveSegment segment = OperationFactory.nkb((ContentContext) this, value1, 0.0);
            this.graphicsWriter.aclk(segment);
        }
    }

    /// <summary>
    /// When pathBuilder.ahvv() is true, the point (v, 0) goes to the builder instead of the writer;
    /// otherwise it becomes a LineSegment. SetColor makes the same split with two operands.
    /// </summary>
    public void SetTextMatrix()
    {
        if (this.operandReader.vrz())
        {
            double num2 = this.__n4a44dc15364204a80fe80e90().amek();
            if (this.pathBuilder.ahvv())
            {
                this.pathBuilder.ahvv(num2, 0.0);
            }
            else
            {
                LineSegment segment = OperationFactory.njz(this, num2, 0.0);
                this.graphicsWriter.aclk(segment);
            }
        }
        else
            this.__n6b51d431df5d7f141cbececc().__n5feceb66ffc86f38d952786c("Sound");
    }
    
    public void AppendCurve()
    {
        if (!this.operandReader.vsa(4))
        {
            this.__n6b51d431df5d7f141cbececc().__n5feceb66ffc86f38d952786c("URI");
        }
        else
        {
            double value1 = this.__n4a44dc15364204a80fe80e90().amek();
            double value2 = this.__n4a44dc15364204a80fe80e90().amek();
            double value3 = this.__n4a44dc15364204a80fe80e90().amek();
            double value4 = this.__n4a44dc15364204a80fe80e90().amek();
            // Zeros fill the second and fifth slots: reads a, b, c, d give (d, 0, c, b, 0, a).
            BezierSegment segment = OperationFactory.nkb((ContentContext) this, value4, 0.0, value3, value2, 0.0, value1);
            this.graphicsWriter.aclk(segment);
        }
    }
    
    public void Move()
    {
        if (!this.operandReader.vsa())
        {
            this.__n6b51d431df5d7f141cbececc().__n5feceb66ffc86f38d952786c("GoToE");
        }
        else
        {
            double value1 = this.__n4a44dc15364204a80fe80e90().amek();
            double value2 = this.__n4a44dc15364204a80fe80e90().amek();
            // Reads a then b become nkb(b, a).
            CurveSegment segment = OperationFactory.nkb((ContentContext) this, value2, value1);
            this.graphicsWriter.aclk(segment);
        }
    }

    public void SetColor()
    {
        if (this.operandReader.vsa())
        {
            double num3 = this.__n4a44dc15364204a80fe80e90().amek();
            double num4 = this.__n4a44dc15364204a80fe80e90().amek();
            if (this.pathBuilder.ahvv())
                this.pathBuilder.ahvv(num4, num3);
            else
                this.graphicsWriter.aclk(OperationFactory.njz(this, num4, num3));
        }
        else
            this.__n6b51d431df5d7f141cbececc().__n5feceb66ffc86f38d952786c("GoToR");
    }

    public void AppendBezier()
    {
        if (!this.operandReader.vsa(6))
        {
            this.__n6b51d431df5d7f141cbececc().__n5feceb66ffc86f38d952786c("Named");
        }
        else
        {
            double value1 = this.__n4a44dc15364204a80fe80e90().amek();
            double value2 = this.__n4a44dc15364204a80fe80e90().amek();
            double value3 = this.__n4a44dc15364204a80fe80e90().amek();
            double value4 = this.__n4a44dc15364204a80fe80e90().amek();
            double value5 = this.__n4a44dc15364204a80fe80e90().amek();
            double value6 = this.__n4a44dc15364204a80fe80e90().amek();
            // All six reads are passed in full reverse order.
            BezierSegment segment = OperationFactory.nkb((ContentContext) this, value6, value5, value4, value3, value2, value1);
            this.graphicsWriter.aclk(segment);
        }
    }

    public void AppendCurveFromStart()
    {
        if (!this.operandReader.vsa(4))
        {
            this.__n6b51d431df5d7f141cbececc().__n5feceb66ffc86f38d952786c("GoToNextPage");
        }
        else
        {
            double value1 = this.__n4a44dc15364204a80fe80e90().amek();
            double value2 = this.__n4a44dc15364204a80fe80e90().amek();
            double value3 = this.__n4a44dc15364204a80fe80e90().amek();
            double value4 = this.__n4a44dc15364204a80fe80e90().amek();
            // Zeros fill the first and last slots: reads a, b, c, d give (0, d, c, b, a, 0).
            BezierSegment segment = OperationFactory.nkb((ContentContext) this, 0.0, value4, value3, value2, value1, 0.0);
            this.graphicsWriter.aclk(segment);
        }
    }

    public void SetLineWidth()
    {
        if (!this.operandReader.vrz())
        {
            this.__n6b51d431df5d7f141cbececc().__n5feceb66ffc86f38d952786c("SetOCGState");
        }
        else
        {
            double value1 = this.__n4a44dc15364204a80fe80e90().amek();
            CurveSegment segment = OperationFactory.nkb((ContentContext) this, 0.0, value1);
            this.graphicsWriter.aclk(segment);
        }
    }

    /// <summary>
    /// One operand v becomes the LineSegment njz(0, v).
    /// </summary>
    public void DrawLine()
    {
        if (!this.operandReader.vrz())
        {
            this.__n6b51d431df5d7f141cbececc().__n5feceb66ffc86f38d952786c("ImportData");
        }
        else
        {
            double value1 = this.__n4a44dc15364204a80fe80e90().amek();
            LineSegment segment = OperationFactory.njz(this, 0.0, value1);
            this.graphicsWriter.aclk(segment);
        }
    }

    /// <summary>
    /// Leaves every operand untouched; Reset does the same.
    /// </summary>
    public void NoOp()
    {
    }

    /// <summary>
    /// Reads a, b go to aclk(b, a) as raw numbers rather than as a segment.
    /// </summary>
    public void Rotate()
    {
        if (!this.operandReader.vsa())
        {
            this.__n6b51d431df5d7f141cbececc().__n5feceb66ffc86f38d952786c("Hide");
        }
        else
        {
            double value1 = this.__n4a44dc15364204a80fe80e90().amek();
            double value2 = this.__n4a44dc15364204a80fe80e90().amek();
            this.graphicsWriter.aclk(value2, value1);
        }
    }

    /// <summary>
    /// Consumes six operands without a check and discards them; DiscardOperands is identical.
    /// </summary>
    public void SkipOperands()
    {
        this.__n4a44dc15364204a80fe80e90().amek();
        this.__n4a44dc15364204a80fe80e90().amek();
        this.__n4a44dc15364204a80fe80e90().amek();
        this.__n4a44dc15364204a80fe80e90().amek();
        this.__n4a44dc15364204a80fe80e90().amek();
        this.__n4a44dc15364204a80fe80e90().amek();
    }

    /// <summary>
    /// Reads a, b go to acln(b, a); the argument-free acln is used by case 3 of RenderTextRuns.
    /// </summary>
    public void Close()
    {
        if (!this.operandReader.vsa())
        {
            this.__n6b51d431df5d7f141cbececc().__n5feceb66ffc86f38d952786c("ResetForm");
        }
        else
        {
            double value1 = this.__n4a44dc15364204a80fe80e90().amek();
            double value2 = this.__n4a44dc15364204a80fe80e90().amek();
            this.graphicsWriter.acln(value2, value1);
        }
    }

    public void DiscardOperands()
    {
        this.__n4a44dc15364204a80fe80e90().amek();
        this.__n4a44dc15364204a80fe80e90().amek();
        this.__n4a44dc15364204a80fe80e90().amek();
        this.__n4a44dc15364204a80fe80e90().amek();
        this.__n4a44dc15364204a80fe80e90().amek();
        this.__n4a44dc15364204a80fe80e90().amek();
    }

    /// <summary>
    /// Passes two reads to MathHelper.asft in reverse and hands the single result to amei.
    /// </summary>
    public void ApplyTransform()
    {
        if (!this.operandReader.vsa())
        {
            this.__n6b51d431df5d7f141cbececc().__n5feceb66ffc86f38d952786c("Rendition");
        }
        else
        {
            double value1 = this.__n4a44dc15364204a80fe80e90().amek();
            double value2 = this.__n4a44dc15364204a80fe80e90().amek();
            double result = MathHelper.asft(value2, value1);
            this.__n4a44dc15364204a80fe80e90().amei(result);
        }
    }
    
    /// <summary>
    /// Unlike most handlers, it reports nothing when vsa() fails. The first read, truncated to int,
    /// selects the action, and the second is a count used only by cases 12 and 13. Any other
    /// selector consumes the two operands and does nothing more.
    /// </summary>
    public void RenderTextRuns()
    {
        if (this.operandReader.vsa())
        {
            int num = (int) this.__n4a44dc15364204a80fe80e90().amek();
            double count = this.__n4a44dc15364204a80fe80e90().amek();
            switch (num)
            {
                // Calls ahvy, then forwards every BezierSegment from ahvw to the writer in array
                // order.
                case 0:
                    this.pathBuilder.ahvy();
                    BezierSegment[] segments = this.pathBuilder.ahvw();
                    int index1 = 0;
                    while (index1 < segments.Length)
                    {
                        BezierSegment segment = segments[index1];
                        this.graphicsWriter.aclk(segment);
                        ++index1;
                    }
                    break;
                case 1:
                    this.pathBuilder.ahvx();
                    break;
                case 3:
                    this.graphicsWriter.acln();
                    break;
                // Reads (int)count further operands into textBuilder, so 2.9 reads two and a count
                // of zero or less reads none. Only case 13 then calls alzt and sends alzr() and
                // alzq() to the writer.
                case 12:
                case 13:
                    int index2 = 0;
                    int length2 = (int) count;
                    while (index2 < length2)
                    {
                        this.textBuilder.alzp(this.__n4a44dc15364204a80fe80e90().amek());
                        ++index2;
                    }
                    if (num == 13)
                    {
                        this.textBuilder.alzt();
                        this.graphicsWriter.aclk(this.textBuilder.alzr(), this.textBuilder.alzq());
                    }
                    break;
            }
        }
    }

    /// <summary>
    /// Reads one operand as an index into xvy; an index at or past its length is consumed and
    /// ignored. Otherwise glyphWriter is loaded with that entry's vqs() and passed on, and finally
    /// ensures ahwn follows even if that call throws.
    /// </summary>
    public void ApplyStateRuns()
    {
        double num1 = this.__n4a44dc15364204a80fe80e90().amek();
        int index = (int) num1;
        if (index < this.__n3fdba35f04dc8c462986c992().xvy.Length)
        {
            try
            {
                this.glyphWriter.ahwm(this.__n3fdba35f04dc8c462986c992().xvy[index].vqs());
                this.__n7902699be42c8a8e46fbbb45(this.glyphWriter);
            }
            finally
            {
                this.glyphWriter.ahwn();
            }
        }
    }

    /// <summary>
    /// Reads one operand and passes that same value straight to amei.
    /// </summary>
    public void SetFlatness()
    {
        double num = this.__n4a44dc15364204a80fe80e90().amek();
        this.__n4a44dc15364204a80fe80e90().amei(num);
    }
    
    public void Reset()
    {
    }
    
    /// <summary>
    /// Consumes two operands without a check and discards them.
    /// </summary>
    public void SetCharacterSpacing()
    {
        this.__n4a44dc15364204a80fe80e90().amek();
        this.__n4a44dc15364204a80fe80e90().amek();
    }
}
