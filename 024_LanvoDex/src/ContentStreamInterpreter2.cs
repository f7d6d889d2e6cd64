/*
 * Turns operator names into drawing calls. Execute looks each name up in a shared table, built on
 * first use, and dispatches to one of 25 handlers. Each handler takes its numeric operands from
 * the object returned by __n4a44dc15364204a80fe80e90(), using guard to check that enough are
 * there. It then sends path elements to painter, or collects them in flexBuilder or counterBuilder
 * until Flush releases them. When operands are short, a message goes to
 * __n6b51d431df5d7f141cbececc() and nothing is consumed. ProcessGlyphs re-enters the interpreter
 * on stored operator data through subroutineBuffer, up to a fixed nesting depth.
 */
using System;
using System.Collections.Generic;

internal class ContentStreamInterpreter2 : ContentOperatorBase
{
    /// <summary>
    /// Receives every path element the handlers build; Initialize replaces it, so elements sent to
    /// an earlier instance are not carried over.
    /// </summary>
    private GraphicsPainter painter;

    /// <summary>
    /// While open, it takes the points from DrawText and DrawString in place of painter; Flush
    /// selector 1 opens it and selector 0 closes it and forwards its segments.
    /// </summary>
    private PathBuilder2 flexBuilder;

    /// <summary>
    /// Collects values for Flush selectors 12 and 13; selector 13 finishes it and hands its results
    /// to painter.
    /// </summary>
    private PathBuilder counterBuilder;

    /// <summary>
    /// ProcessGlyphs appends one operator's data per nesting level and pops it again on exit, so
    /// the buffer shrinks back as each level unwinds.
    /// </summary>
    private SegmentedByteBuffer subroutineBuffer;

    /// <summary>
    /// Caps how deeply ProcessGlyphs may nest; a call at this depth is ignored instead of recursing
    /// further.
    /// </summary>
    private const int MaxSubroutineDepth = 10;

    /// <summary>
    /// Raised on entry to a nested run and lowered in a finally block, so it is restored even when
    /// the nested run throws.
    /// </summary>
    private int subroutineDepth;

    private DataProvider provider;

    /// <summary>
    /// Built over the same object the handlers read operands from, so its count checks match what
    /// the next reads will return.
    /// </summary>
    private CountGuard guard;

    /// <summary>
    /// Static and filled once by the static constructor, so every instance shares one map.
    /// </summary>
    private static EncodingMap encodingMap;

    private DocumentModel document;

    /// <summary>
    /// Initialize runs last because it reads provider and document, which must already be assigned.
    /// </summary>
    public ContentStreamInterpreter2(IContentHost host, DataProvider provider, DocumentModel document)
        : base(host)
    {
        subroutineBuffer = new SegmentedByteBuffer();
        this.provider = provider;
        this.document = document;
        guard = new CountGuard(__n4a44dc15364204a80fe80e90());
        Initialize();
    }

    static ContentStreamInterpreter2()
    {
        encodingMap = new EncodingMap();
        encodingMap.akrg();
    }

    /// <summary>
    /// A null or unknown name returns without side effects, and no operands are consumed.
    /// </summary>
    public override void Execute(string operatorName)
    {
        if (operatorName == null)
        {
            return;
        }
        // The table is static on KeywordTables, so it is built once and then reused by all
        // instances; each key maps to the switch index below.
        if (KeywordTables.LookupTable055 == null)
        {
            int num = 25;
            Dictionary<string, int> dictionary = new Dictionary<string, int>(num);
            dictionary.Add(LanvoDex.Actions.PdfNamedAction.b("", 2), 0);
            dictionary.Add(LanvoDex.Actions.PdfNamedAction.b("", 2), 1);
            dictionary.Add(LanvoDex.Actions.PdfNamedAction.b("", 2), 2);
            dictionary.Add(LanvoDex.Actions.PdfNamedAction.b("", 2), 3);
            dictionary.Add(LanvoDex.Actions.PdfNamedAction.b("", 2), 4);
            dictionary.Add(LanvoDex.Actions.PdfNamedAction.b("", 2), 5);
            dictionary.Add(LanvoDex.Actions.PdfNamedAction.b("", 2), 6);
            dictionary.Add(LanvoDex.Actions.PdfNamedAction.b("", 2), 7);
            dictionary.Add(LanvoDex.Actions.PdfNamedAction.b("", 2), 8);
            dictionary.Add(LanvoDex.Actions.PdfNamedAction.b("", 2), 9);
            dictionary.Add(LanvoDex.Actions.PdfNamedAction.b("", 2), 10);
            dictionary.Add(LanvoDex.Actions.PdfNamedAction.b("", 2), 11);
            dictionary.Add(LanvoDex.Actions.PdfNamedAction.b("", 2), 12);
            dictionary.Add(LanvoDex.Actions.PdfNamedAction.b("", 2), 13);
            dictionary.Add(LanvoDex.Actions.PdfNamedAction.b("", 2), 14);
            dictionary.Add(LanvoDex.Actions.PdfNamedAction.b("", 2), 15);
            dictionary.Add(LanvoDex.Actions.PdfNamedAction.b("", 2), 16);
            dictionary.Add(LanvoDex.Actions.PdfNamedAction.b("", 2), 17);
            dictionary.Add(LanvoDex.Actions.PdfNamedAction.b("", 2), 18);
            dictionary.Add(LanvoDex.Actions.PdfNamedAction.b("", 2), 19);
            dictionary.Add(LanvoDex.Actions.PdfNamedAction.b("", 2), 20);
            dictionary.Add(LanvoDex.Actions.PdfNamedAction.b("", 2), 21);
            dictionary.Add(LanvoDex.Actions.PdfNamedAction.b("", 2), 22);
            dictionary.Add(LanvoDex.Actions.PdfNamedAction.b("", 2), 23);
            dictionary.Add(LanvoDex.Actions.PdfNamedAction.b("", 2), 24);
            KeywordTables.LookupTable055 = dictionary;
        }
        if (!KeywordTables.LookupTable055.TryGetValue(operatorName, out int value))
        {
            return;
        }
        // Each index from 0 to 24 selects exactly one handler; the mapping is fixed by the order
        // of the Add calls above.
        switch (value)
        {
            case 0:
                MoveBy();
                break;
            case 1:
                Translate();
                break;
            case 2:
                DrawPath();
                break;
            case 3:
                DrawEllipse();
                break;
            case 4:
                DrawCircle();
                break;
            case 5:
                DrawArcSegment();
                break;
            case 6:
                DrawBezierCurve();
                break;
            case 7:
                AddCurrentElement();
                break;
            case 8:
                ProcessGlyphs();
                break;
            case 9:
                Close();
                break;
            case 10:
                DrawLine();
                break;
            case 11:
                ClosePath();
                break;
            case 12:
                DrawString();
                break;
            case 13:
                DrawText();
                break;
            case 14:
                DrawCurve();
                break;
            case 15:
                DrawBezier();
                break;
            case 16:
                Reset();
                break;
            case 17:
                SetCtm();
                break;
            case 18:
                SetTransform();
                break;
            case 19:
                DrawImageAt();
                break;
            case 20:
                DrawRectangle();
                break;
            case 21:
                Rotate();
                break;
            case 22:
                Flush();
                break;
            case 23:
                SetLineWidth();
                break;
            case 24:
                SetDash();
                break;
        }
    }

    /// <summary>
    /// Creates a fresh painter and both builders, and registers one SampledCurve with the provider
    /// when none of that type is present yet.
    /// </summary>
    private void Initialize()
    {
        painter = new GraphicsPainter(document);
        flexBuilder = new PathBuilder2(this);
        counterBuilder = new PathBuilder();
        // The same ypi name is called with a type to test for an entry and with an instance to add
        // one, so repeated calls add at most one SampledCurve.
        if (!provider.__n6b86b273ff34fce19d6b804e().adiq().ypi(typeof(SampledCurve)))
        {
            SampledCurve item = new SampledCurve(provider.__n349c41201b62db851192665c().ahao().lpu(), provider.__n349c41201b62db851192665c().ahao().lpv(), provider.__n349c41201b62db851192665c().ahao().lpy(), provider.__n349c41201b62db851192665c().ahao().lpz());
            provider.__n6b86b273ff34fce19d6b804e().adiq().ypi(item);
        }
    }

    /// <summary>
    /// Returns the DocumentModel given to the constructor; DrawImageAt reads its ujn and ujo values
    /// as offsets.
    /// </summary>
    public DocumentModel Matrix()
    {
        return document;
    }

    public void ClosePath()
    {
        painter.adef();
    }

    /// <summary>
    /// Needs two operands; the second value read becomes the x of the PointD and of aded, and the
    /// first goes to adee.
    /// </summary>
    public void DrawLine()
    {
        if (guard.HasAtLeastTwo())
        {
            double num = __n4a44dc15364204a80fe80e90().amwx();
            double num2 = __n4a44dc15364204a80fe80e90().amwx();
            double val = num2;
            // Replacing painter and both builders here drops any flex or counter state built up
            // before this operator.
            Initialize();
            __n19581e27de7ced00ff1ce50b().rfl().adiu(new PointD(val, 0.0));
            painter.aded(num2, 0.0);
            painter.adee(num, 0.0);
        }
        else
        {
            // A shortage only reports a message; no operand is taken and nothing is drawn.
            __n6b51d431df5d7f141cbececc().__n5feceb66ffc86f38d952786c(LanvoDex.Actions.PdfNamedAction.b("", 5));
        }
    }

    /// <summary>
    /// Takes five operands without a count check. The first two, truncated to ushort, are looked up
    /// through encodingMap and provider, and the rest position the second lookup's element.
    /// </summary>
    public void DrawImageAt()
    {
        double num = __n4a44dc15364204a80fe80e90().amwx();
        double num2 = __n4a44dc15364204a80fe80e90().amwx();
        double num3 = __n4a44dc15364204a80fe80e90().amwx();
        double num4 = __n4a44dc15364204a80fe80e90().amwx();
        double num5 = __n4a44dc15364204a80fe80e90().amwx();
        // provider.ynp() holds the codes currently being drawn, so a code that is already in use
        // returns at once instead of recursing.
        if (provider.ynp().Contains(num))
        {
            return;
        }
        if (provider.ynp().Contains(num2))
        {
            return;
        }
        provider.ynp().Add(num);
        provider.ynp().Add(num2);
        try
        {
            // The double is truncated before the lookup, so 65.7 and 65.2 both select entry 65.
            ComparableElement spr = new CharWrapper(encodingMap.akrg((int)(ushort)num));
            DocumentModel spr2 = provider.__n6b51d431df5d7f141cbececc(spr);
            ComparableElement spr3 = new CharWrapper(encodingMap.akrg((int)(ushort)num2));
            DocumentModel spr4 = provider.__n6b51d431df5d7f141cbececc(spr3);
            double num6 = 0.0;
            double num7 = 0.0;
            // The offsets stay at zero unless the second lookup succeeds; for example, with ujn
            // 10, num4 5 and num5 2, num6 = 10 + 5 - 2 = 13.
            if (spr4 != null)
            {
                num6 = Matrix().ujn() + num4 - num5;
                num7 = Matrix().ujo() + num3;
            }
            if (spr2 != null)
            {
                painter.adeg(spr2.ujk(), num6, num7);
            }
            if (spr4 != null)
            {
                painter.adeg(spr4.ujk());
            }
        }
        finally
        {
            // Removing in finally frees both codes even if drawing throws, so later calls with the
            // same codes are not blocked.
            provider.ynp().Remove(num);
            provider.ynp().Remove(num2);
        }
    }

    /// <summary>
    /// The four operands are used in reverse order: the fourth and third become the start point,
    /// and the second and first go to adee.
    /// </summary>
    public void DrawRectangle()
    {
        if (guard.HasAtLeast(4))
        {
            double num = __n4a44dc15364204a80fe80e90().amwx();
            double num2 = __n4a44dc15364204a80fe80e90().amwx();
            double num3 = __n4a44dc15364204a80fe80e90().amwx();
            double num4 = __n4a44dc15364204a80fe80e90().amwx();
            double num5 = num4;
            double num6 = num3;
            // As in DrawLine, this resets painter and both builders before the point is added.
            Initialize();
            __n19581e27de7ced00ff1ce50b().rfl().adiu(new PointD(num5, num6));
            painter.aded(num5, num6);
            painter.adee(num2, num);
        }
        else
        {
            __n6b51d431df5d7f141cbececc().__n5feceb66ffc86f38d952786c(LanvoDex.Actions.PdfNamedAction.b("", 2));
        }
    }

    /// <summary>
    /// Takes no operands; it passes a copy of the last point to painter.
    /// </summary>
    public void AddCurrentElement()
    {
        Size2D element = PathBuilder3.CloneLastPoint(this);
        painter.adeg(element);
    }

    /// <summary>
    /// One operand becomes a purely horizontal relative point (x = value, y = 0).
    /// </summary>
    public void DrawCircle()
    {
        if (guard.HasItems())
        {
            double num = __n4a44dc15364204a80fe80e90().amwx();
            Extent2D element = PathBuilder3.AddRelativePoint(this, num, 0.0);
            painter.adeg(element);
        }
        else
        {
            __n6b51d431df5d7f141cbececc().__n5feceb66ffc86f38d952786c(LanvoDex.Actions.PdfNamedAction.b("", 2));
        }
    }

    /// <summary>
    /// A horizontal offset goes into flexBuilder while it is open, so it is collected there instead
    /// of being drawn.
    /// </summary>
    public void DrawText()
    {
        if (guard.HasItems())
        {
            double num = __n4a44dc15364204a80fe80e90().amwx();
            if (flexBuilder.IsOpen())
            {
                flexBuilder.AddPoint(num, 0.0);
                return;
            }
            OffsetPoint element = PathBuilder3.AddOffsetPoint(this, num, 0.0);
            painter.adeg(element);
        }
        else
        {
            __n6b51d431df5d7f141cbececc().__n5feceb66ffc86f38d952786c(LanvoDex.Actions.PdfNamedAction.b("", 5));
        }
    }

    /// <summary>
    /// Four operands fill a curve whose first control offset has y = 0 and whose end offset has x =
    /// 0, with the values passed in reverse of the order read.
    /// </summary>
    public void DrawBezier()
    {
        if (guard.HasAtLeast(4))
        {
            double num = __n4a44dc15364204a80fe80e90().amwx();
            double num2 = __n4a44dc15364204a80fe80e90().amwx();
            double num3 = __n4a44dc15364204a80fe80e90().amwx();
            double num4 = __n4a44dc15364204a80fe80e90().amwx();
            CurveSegment element = PathBuilder3.AddRelativeCurve(this, num4, 0.0, num3, num2, 0.0, num);
            painter.adeg(element);
        }
        else
        {
            __n6b51d431df5d7f141cbececc().__n5feceb66ffc86f38d952786c(LanvoDex.Actions.PdfNamedAction.b("", 15));
        }
    }

    /// <summary>
    /// Two operands give a relative point; the second value read is x and the first is y.
    /// </summary>
    public void DrawEllipse()
    {
        if (guard.HasAtLeastTwo())
        {
            double num = __n4a44dc15364204a80fe80e90().amwx();
            double num2 = __n4a44dc15364204a80fe80e90().amwx();
            Extent2D element = PathBuilder3.AddRelativePoint(this, num2, num);
            painter.adeg(element);
        }
        else
        {
            __n6b51d431df5d7f141cbececc().__n5feceb66ffc86f38d952786c(LanvoDex.Actions.PdfNamedAction.b("", 17));
        }
    }

    /// <summary>
    /// Same as DrawText, but with both x and y offsets taken from two operands.
    /// </summary>
    public void DrawString()
    {
        if (guard.HasAtLeastTwo())
        {
            double num = __n4a44dc15364204a80fe80e90().amwx();
            double num2 = __n4a44dc15364204a80fe80e90().amwx();
            if (flexBuilder.IsOpen())
            {
                flexBuilder.AddPoint(num2, num);
                return;
            }
            OffsetPoint element = PathBuilder3.AddOffsetPoint(this, num2, num);
            painter.adeg(element);
        }
        else
        {
            __n6b51d431df5d7f141cbececc().__n5feceb66ffc86f38d952786c(LanvoDex.Actions.PdfNamedAction.b("", 10));
        }
    }

    /// <summary>
    /// The six operands are passed to AddRelativeCurve in reverse of the order they were read, so
    /// the last value read becomes the first coordinate.
    /// </summary>
    public void DrawBezierCurve()
    {
        if (guard.HasAtLeast(6))
        {
            double num = __n4a44dc15364204a80fe80e90().amwx();
            double num2 = __n4a44dc15364204a80fe80e90().amwx();
            double num3 = __n4a44dc15364204a80fe80e90().amwx();
            double num4 = __n4a44dc15364204a80fe80e90().amwx();
            double num5 = __n4a44dc15364204a80fe80e90().amwx();
            double num6 = __n4a44dc15364204a80fe80e90().amwx();
            CurveSegment element = PathBuilder3.AddRelativeCurve(this, num6, num5, num4, num3, num2, num);
            painter.adeg(element);
        }
        else
        {
            __n6b51d431df5d7f141cbececc().__n5feceb66ffc86f38d952786c(LanvoDex.Actions.PdfNamedAction.b("", 12));
        }
    }

    /// <summary>
    /// The mirror of DrawBezier: the first control offset has x = 0 and the end offset has y = 0.
    /// </summary>
    public void DrawCurve()
    {
        if (guard.HasAtLeast(4))
        {
            double num = __n4a44dc15364204a80fe80e90().amwx();
            double num2 = __n4a44dc15364204a80fe80e90().amwx();
            double num3 = __n4a44dc15364204a80fe80e90().amwx();
            double num4 = __n4a44dc15364204a80fe80e90().amwx();
            CurveSegment element = PathBuilder3.AddRelativeCurve(this, 0.0, num4, num3, num2, num, 0.0);
            painter.adeg(element);
        }
        else
        {
            __n6b51d431df5d7f141cbececc().__n5feceb66ffc86f38d952786c(LanvoDex.Actions.PdfNamedAction.b("", 19));
        }
    }

    /// <summary>
    /// One operand becomes a purely vertical relative point (x = 0, y = value).
    /// </summary>
    public void DrawArcSegment()
    {
        if (guard.HasItems())
        {
            double num = __n4a44dc15364204a80fe80e90().amwx();
            Extent2D element = PathBuilder3.AddRelativePoint(this, 0.0, num);
            painter.adeg(element);
        }
        else
        {
            __n6b51d431df5d7f141cbececc().__n5feceb66ffc86f38d952786c(LanvoDex.Actions.PdfNamedAction.b("", 4));
        }
    }

    /// <summary>
    /// Vertical counterpart of DrawText, but without the flexBuilder check, so it always goes to
    /// painter.
    /// </summary>
    public void DrawPath()
    {
        if (guard.HasItems())
        {
            double num = __n4a44dc15364204a80fe80e90().amwx();
            OffsetPoint element = PathBuilder3.AddOffsetPoint(this, 0.0, num);
            painter.adeg(element);
        }
        else
        {
            __n6b51d431df5d7f141cbececc().__n5feceb66ffc86f38d952786c(LanvoDex.Actions.PdfNamedAction.b("", 0));
        }
    }

    /// <summary>
    /// Takes no operands and has no effect.
    /// </summary>
    public void Reset()
    {
        return;
    }

    public void MoveBy()
    {
        if (guard.HasAtLeastTwo())
        {
            double num = __n4a44dc15364204a80fe80e90().amwx();
            double num2 = __n4a44dc15364204a80fe80e90().amwx();
            painter.adeg(num2, num);
        }
        else
        {
            __n6b51d431df5d7f141cbececc().__n5feceb66ffc86f38d952786c(LanvoDex.Actions.PdfNamedAction.b("", 3));
        }
    }

    /// <summary>
    /// Consumes six operands and discards them, so operands pushed for it do not reach later
    /// operators.
    /// </summary>
    public void SetTransform()
    {
        __n4a44dc15364204a80fe80e90().amwx();
        __n4a44dc15364204a80fe80e90().amwx();
        __n4a44dc15364204a80fe80e90().amwx();
        __n4a44dc15364204a80fe80e90().amwx();
        __n4a44dc15364204a80fe80e90().amwx();
        __n4a44dc15364204a80fe80e90().amwx();
    }

    /// <summary>
    /// Passes two operands, second-read first, to the two-argument adef; ClosePath calls the
    /// overload that takes none.
    /// </summary>
    public void Translate()
    {
        if (guard.HasAtLeastTwo())
        {
            double num = __n4a44dc15364204a80fe80e90().amwx();
            double num2 = __n4a44dc15364204a80fe80e90().amwx();
            painter.adef(num2, num);
        }
        else
        {
            __n6b51d431df5d7f141cbececc().__n5feceb66ffc86f38d952786c(LanvoDex.Actions.PdfNamedAction.b("", 16));
        }
    }

    /// <summary>
    /// Like SetTransform, this consumes and discards six operands.
    /// </summary>
    public void SetCtm()
    {
        __n4a44dc15364204a80fe80e90().amwx();
        __n4a44dc15364204a80fe80e90().amwx();
        __n4a44dc15364204a80fe80e90().amwx();
        __n4a44dc15364204a80fe80e90().amwx();
        __n4a44dc15364204a80fe80e90().amwx();
        __n4a44dc15364204a80fe80e90().amwx();
    }

    /// <summary>
    /// Combines two operands with CurveMath.asyj and hands the single result back through amwu.
    /// </summary>
    public void Rotate()
    {
        if (guard.HasAtLeastTwo())
        {
            double num = __n4a44dc15364204a80fe80e90().amwx();
            double num2 = __n4a44dc15364204a80fe80e90().amwx();
            double num3 = CurveMath.asyj(num2, num);
            __n4a44dc15364204a80fe80e90().amwu(num3);
        }
        else
        {
            __n6b51d431df5d7f141cbececc().__n5feceb66ffc86f38d952786c(LanvoDex.Actions.PdfNamedAction.b("", 16));
        }
    }

    /// <summary>
    /// The first operand, truncated to int, chooses the action and the second is a count used by
    /// selectors 12 and 13. Other selectors consume both and do nothing.
    /// </summary>
    public void Flush()
    {
        // Unlike most handlers, a shortage here returns quietly without sending a message.
        if (!guard.HasAtLeastTwo())
        {
            return;
        }
        double num = __n4a44dc15364204a80fe80e90().amwx();
        int num2 = (int)num;
        double num3 = __n4a44dc15364204a80fe80e90().amwx();
        switch (num2)
        {
            // Closing the flex path forwards every segment it collected to painter, in order.
            case 0:
                {
                    flexBuilder.EndPath();
                    CurveSegment[] array = flexBuilder.Segments();
                    for (int j = 0; j < array.Length; j++)
                    {
                        CurveSegment element = array[j];
                        painter.adeg(element);
                    }
                    break;
                }
            case 1:
                flexBuilder.BeginPath();
                break;
            case 3:
                painter.adeg();
                break;
            case 12:
            case 13:
                {
                    int num4 = (int)num3;
                    // Stops early if operands run out, so a count of 5 with 3 operands left moves
                    // only 3 values.
                    for (int i = 0; i < num4 && guard.HasItems(); i++)
                    {
                        counterBuilder.amsd(__n4a44dc15364204a80fe80e90().amwx());
                    }
                    // Selector 12 only collects values; selector 13 also finishes counterBuilder
                    // and sends its two results to painter.
                    if (num2 == 13)
                    {
                        counterBuilder.amsf();
                        painter.adeg(counterBuilder.amsd(), counterBuilder.amsc());
                    }
                    break;
                }
        }
    }

    /// <summary>
    /// The operand is truncated to an index into Operators; if it is out of range or the depth cap
    /// is reached, the operand is consumed and nothing else happens.
    /// </summary>
    public void ProcessGlyphs()
    {
        double num = __n4a44dc15364204a80fe80e90().amwx();
        int num2 = (int)num;
        // Truncation lets a value such as -0.5 become index 0 and pass the lower-bound check.
        if (num2 >= 0 && num2 < __n3fdba35f04dc8c462986c992().Operators.Length && subroutineDepth < MaxSubroutineDepth)
        {
            subroutineDepth++;
            try
            {
                subroutineBuffer.Append(__n3fdba35f04dc8c462986c992().Operators[num2].Data());
                __n7902699be42c8a8e46fbbb45(subroutineBuffer);
            }
            finally
            {
                subroutineBuffer.Pop();
                subroutineDepth--;
            }
        }
    }

    /// <summary>
    /// Takes one operand and hands it straight back through amwu unchanged.
    /// </summary>
    public void SetLineWidth()
    {
        double num = __n4a44dc15364204a80fe80e90().amwx();
        __n4a44dc15364204a80fe80e90().amwu(num);
    }

    /// <summary>
    /// Takes no operands and has no effect.
    /// </summary>
    public void Close()
    {
    }

    /// <summary>
    /// Consumes and discards two operands.
    /// </summary>
    public void SetDash()
    {
        __n4a44dc15364204a80fe80e90().amwx();
        __n4a44dc15364204a80fe80e90().amwx();
    }
}
