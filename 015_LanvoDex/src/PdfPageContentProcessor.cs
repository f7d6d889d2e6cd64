/*
 * Interprets a sequence of named operators for one glyph, turning operand values read from Style()
 * into path elements on a PathDrawer bound to the GlyphPage. ProcessOperator sends each operator
 * name to one handler. Most handlers first ask stackGuard whether enough values remain, read them
 * in reverse order of use, and pass them through OutlinePathBuilder helpers before adding the
 * result to pathDrawer. PathBuilder2 collects points between the begin and finish steps of
 * ProcessOperators, CurveBuilder accumulates mesh values, and PaintXObject hands Transform()
 * entries to LoadObject through subrBuffer.
 */
using System;
using System.Collections.Generic;

internal class PdfPageContentProcessor : DelegatingWrapper
{
    private PathDrawer pathDrawer;
    /// <summary>
    /// While IsOpen is true, DrawEllipse and DrawRoundedRect add their points here instead of to
    /// pathDrawer; ProcessOperators index 1 begins it and index 0 finishes it.
    /// </summary>
    private PathBuilder2 flexBuilder;
    private CurveBuilder curveBuilder;
    /// <summary>
    /// Every Write in PaintXObject is paired with a Pop in a finally block, so the buffer is left
    /// as it was found.
    /// </summary>
    private SegmentedByteBuffer subrBuffer;
    private DocumentFont font;
    /// <summary>
    /// Built over the same Style() object the handlers read from, so its counts track the values
    /// still available to them.
    /// </summary>
    private ItemCountGuard stackGuard;
    /// <summary>
    /// Static and shared by every instance; filled once by the static constructor and used by
    /// DrawTextRun to turn numeric codes into names.
    /// </summary>
    private static NamedActionTable2 actionTable;
    private GlyphPage page;

    /// <summary>
    /// font and page must be assigned before InitializeBuilders runs, because it builds the
    /// PathDrawer on page and reads the font's store.
    /// </summary>
    public PdfPageContentProcessor(IObjectModel model, DocumentFont documentFont, GlyphPage glyphPage)
        : base(model)
    {
        subrBuffer = new SegmentedByteBuffer();
        font = documentFont;
        page = glyphPage;
        stackGuard = new ItemCountGuard(this.Style());
        this.InitializeBuilders();
    }

    static PdfPageContentProcessor()
    {
        actionTable = new NamedActionTable2();
        actionTable.InitializeActions();
    }

    /// <summary>
    /// A name not listed falls through the switch, so it reads no operands and has no effect.
    /// </summary>
    public override void ProcessOperator(string operatorName)
    {
        switch (operatorName)
        {
            case "vxh": this.ClearPending(); return;
            case "vwt": this.ResetPath(); return;
            case "vxk": this.ClipRectangle(); return;
            case "vwv": this.DrawTextRun(); return;
            case "vxa": this.DrawBezier(); return;
            case "vxn": this.ProcessOperators(); return;
            case "vwu": this.DrawLine(); return;
            case "vxg": this.DrawBox(); return;
            case "vxm": this.SetCharSpacing(); return;
            case "vxd": this.DrawCubicCurve(); return;
            case "vxi": this.StrokePath(); return;
            case "vwy": this.DrawArc(); return;
            case "vww": this.DrawCurveTo(); return;
            case "vxl": this.SkipMatrix(); return;
            case "vwx": this.AddPath(); return;
            case "vxo": this.PaintXObject(); return;
            case "vwz": this.DrawEllipse(); return;
            case "vxb": this.DrawRectangle(); return;
            case "vxj": this.SkipOperands(); return;
            case "vxf": this.DrawVerticalLine(); return;
            case "vxq": this.ResetDashes(); return;
            case "vxe": this.DrawQuad(); return;
            case "vxc": this.DrawRoundedRect(); return;
            case "vxp": this.SetLineWidth(); return;
            case "vxr": this.SetTextPosition(); return;
        }
    }

    /// <summary>
    /// Replaces all three builders with fresh instances, dropping any pending path, flex or curve
    /// state. The SampledRange is added only when the font state holds none yet, so repeated calls
    /// do not add another.
    /// </summary>
    private void InitializeBuilders()
    {
        pathDrawer = new PathDrawer(page);
        flexBuilder = new PathBuilder2(this);
        curveBuilder = new CurveBuilder();
        if (font.Store().GetState().ContainsType(typeof(SampledRange)) == false)
        {
            SampledRange context = new SampledRange(
                font.FontData().adjh().kgd(),
                font.FontData().adjh().kge(),
                font.FontData().adjh().kgg(),
                font.FontData().adjh().kgh());
            font.Store().GetState().Add(context);
        }
    }

    public GlyphPage Host()
    {
        return page;
    }

    public void ResetPath()
    {
        pathDrawer.EndPath();
    }


    public void DrawLine()
    {
        // Reads two values: the first becomes the size y and the second the origin x. For values
        // read as 300 then 50, the policy becomes (50, 0), the drawer moves to (50, 0) and its
        // size is set to (300, 0).
        if (stackGuard.HasAtLeastTwo())
        {
            double y = this.Style().ailx();
            double x = this.Style().ailx();
            double tempMargin = x;

            // Reinitializing here discards everything drawn so far, so this operator starts the
            // glyph over.
            this.InitializeBuilders();

            DoublePair context = new DoublePair(tempMargin, 0);
            this.Bounds().Resource.SetPolicy(context);

            pathDrawer.MoveTo(x, 0);
            pathDrawer.SetSize(y, 0);
        }
        else
            this.__n6b51d431df5d7f141cbececc().__n5feceb66ffc86f38d952786c("Move");
    }


    /// <summary>
    /// Reads five values with no stackGuard check. The two codes are added to font.Items() only
    /// while their glyphs are looked up and drawn, so a nested call that meets either code again is
    /// skipped. The finally block removes them even if a lookup throws.
    /// </summary>
    public void DrawTextRun()
    {
        double accentCode = this.Style().ailx();
        double baseCode = this.Style().ailx();
        double offsetY = this.Style().ailx();
        double offsetX = this.Style().ailx();
        double sideBearing = this.Style().ailx();

        if (font.Items().Contains(accentCode) == false && font.Items().Contains(baseCode) == false)
        {
            font.Items().Add(accentCode);
            font.Items().Add(baseCode);
            try
            {
                // The code is truncated to ushort before the table lookup, so a value such as 65.9
                // looks up entry 65.
                ValueBase start = new NameValue(actionTable.GetEntry((ushort)accentCode));
                GlyphPage startLayout = null;

                startLayout = this.font.FindGlyph(start);


                ValueBase end = new NameValue(actionTable.GetEntry((ushort)baseCode));
                GlyphPage endLayout = null;

                endLayout = this.font.FindGlyph(end);

                double x = 0;
                double y = 0;

                // The offset is applied only when the base glyph exists. For example, with Left
                // 10, offsetX 200 and sideBearing 30, x is 180. Otherwise the accent is placed at
                // (0, 0).
                if (endLayout != null)
                {
                    x = this.Host().Left + offsetX - sideBearing;
                    y = this.Host().Top + offsetY;
                }

                if (startLayout != null)
                    pathDrawer.AddElementsTranslated(startLayout.GetElements(), x, y);

                // The base glyph's elements are added untranslated; only the accent glyph is
                // shifted.
                if (endLayout != null)
                    pathDrawer.AddElements(endLayout.GetElements());
            }
            finally
            {
                font.Items().Remove(accentCode);
                font.Items().Remove(baseCode);
            }
        }
    }

    /// <summary>
    /// Reads four values: the first two become the size (y, then x) and the last two the origin.
    /// Values read as 40, 30, 20, 10 give origin (10, 20) and size (30, 40).
    /// </summary>
    public void DrawCurveTo()
    {
        if (stackGuard.HasAtLeast(4))
        {
            double y = this.Style().ailx();
            double x = this.Style().ailx();
            double sideBearingY = this.Style().ailx();
            double sideBearingX = this.Style().ailx();
            double tempMargin = sideBearingX;
            double bottomMargin = sideBearingY;

            this.InitializeBuilders();

            {
                DoublePair context = new DoublePair(tempMargin, bottomMargin);
                this.Bounds().Resource.SetPolicy(context);
            }

            pathDrawer.MoveTo(tempMargin, bottomMargin);
            pathDrawer.SetSize(x, y);
        }
        else
            this.__n6b51d431df5d7f141cbececc().__n5feceb66ffc86f38d952786c("RMove");
    }


    /// <summary>
    /// Reads no operands; the closing marker comes from OutlinePathBuilder's last point.
    /// </summary>
    public void AddPath()
    {
        ClosePath context = OutlinePathBuilder.ExtractLastPoint(this);
        pathDrawer.AddMarker(context);
    }


    /// <summary>
    /// One value becomes the x of an absolute point, with y fixed at 0.
    /// </summary>
    public void DrawArc()
    {
        if (stackGuard.HasItems())
        {
            double op = this.Style().ailx();
            Size2D StackOp = OutlinePathBuilder.MoveToAbsolute(this, op, 0);
            pathDrawer.AddPoint(StackOp);
        }
        else
            this.__n6b51d431df5d7f141cbececc().__n5feceb66ffc86f38d952786c("OpH");
    }

    /// <summary>
    /// One value becomes a horizontal relative move. While flexBuilder is open, the move is stored
    /// there and nothing reaches pathDrawer.
    /// </summary>
    public void DrawEllipse()
    {
        if (stackGuard.HasItems())
        {
            double delta = this.Style().ailx();

            if (flexBuilder.IsOpen)
            {
                flexBuilder.AddPoint(delta, 0);
                return;
            }

            PointD StackOp1 = OutlinePathBuilder.MoveRelative(this, delta, 0);
            pathDrawer.AddVector(StackOp1);
        }
        else
            this.__n6b51d431df5d7f141cbececc().__n5feceb66ffc86f38d952786c("OpV");
    }

    /// <summary>
    /// The arguments to CurveTo are the reverse of the read order, with zeros in the second and
    /// fifth positions. Values read as 1, 2, 3, 4 give CurveTo(4, 0, 3, 2, 0, 1).
    /// </summary>
    public void DrawBezier()
    {
        if (stackGuard.HasAtLeast(4))
        {
            double op = this.Style().ailx();
            double lx = this.Style().ailx();
            double ly = this.Style().ailx();
            double rx = this.Style().ailx();
            AffineValues StackOp = OutlinePathBuilder.CurveTo(this, rx, 0, ly, lx, 0, op);
            pathDrawer.AddCurve(StackOp);
        }
        else
            this.__n6b51d431df5d7f141cbececc().__n5feceb66ffc86f38d952786c("OpA");
    }


    /// <summary>
    /// The second value read is x and the first is y.
    /// </summary>
    public void DrawRectangle()
    {
        if (stackGuard.HasAtLeastTwo())
        {
            double py = this.Style().ailx();
            double px = this.Style().ailx();
            Size2D StackOp = OutlinePathBuilder.MoveToAbsolute(this, px, py);
            pathDrawer.AddPoint(StackOp);
        }
        else
            this.__n6b51d431df5d7f141cbececc().__n5feceb66ffc86f38d952786c("Height");
    }


    /// <summary>
    /// Same flex diversion as DrawEllipse, but with both coordinates taken from the operands.
    /// </summary>
    public void DrawRoundedRect()
    {
        if (stackGuard.HasAtLeastTwo())
        {
            double py = this.Style().ailx();
            double px = this.Style().ailx();

            if (flexBuilder.IsOpen)
            {
                flexBuilder.AddPoint(px, py);
                return;
            }

            PointD StackOp = OutlinePathBuilder.MoveRelative(this, px, py);
            pathDrawer.AddVector(StackOp);
        }
        else
            this.__n6b51d431df5d7f141cbececc().__n5feceb66ffc86f38d952786c("FromWidth");
    }

    /// <summary>
    /// The six values go to CurveTo in exactly the reverse of the order they were read, so values
    /// read as 1 to 6 become arguments 6 to 1.
    /// </summary>
    public void DrawCubicCurve()
    {
        if (stackGuard.HasAtLeast(6))
        {
            double rx = this.Style().ailx();
            double ly = this.Style().ailx();
            double lx = this.Style().ailx();
            double cx2 = this.Style().ailx();
            double cy2 = this.Style().ailx();
            double cx1 = this.Style().ailx();
            AffineValues StackOp = OutlinePathBuilder.CurveTo(this, cx1, cy2, cx2, lx, ly, rx);
            pathDrawer.AddCurve(StackOp);
        }
        else
            this.__n6b51d431df5d7f141cbececc().__n5feceb66ffc86f38d952786c("To");
    }

    /// <summary>
    /// Same reversed reading as DrawBezier, but the zeros sit in the first and last argument
    /// positions: values read as 1, 2, 3, 4 give CurveTo(0, 4, 3, 2, 1, 0).
    /// </summary>
    public void DrawQuad()
    {
        if (stackGuard.HasAtLeast(4))
        {
            double op = this.Style().ailx();
            double lx = this.Style().ailx();
            double ly = this.Style().ailx();
            double rx = this.Style().ailx();
            AffineValues StackOp = OutlinePathBuilder.CurveTo(this, 0, rx, ly, lx, op, 0);
            pathDrawer.AddCurve(StackOp);
        }
        else
            this.__n6b51d431df5d7f141cbececc().__n5feceb66ffc86f38d952786c("Vector");
    }

    /// <summary>
    /// Absolute point with x fixed at 0 and the one value as y.
    /// </summary>
    public void DrawVerticalLine()
    {
        if (stackGuard.HasItems())
        {
            double delta = this.Style().ailx();
            Size2D StackOp = OutlinePathBuilder.MoveToAbsolute(this, 0, delta);
            pathDrawer.AddPoint(StackOp);
        }
        else
            this.__n6b51d431df5d7f141cbececc().__n5feceb66ffc86f38d952786c("VertAt");
    }

    /// <summary>
    /// Relative move with x fixed at 0. Unlike DrawEllipse, it is never diverted into flexBuilder.
    /// </summary>
    public void DrawBox()
    {
        if (stackGuard.HasItems())
        {
            double delta = this.Style().ailx();
            PointD StackOp = OutlinePathBuilder.MoveRelative(this, 0, delta);
            pathDrawer.AddVector(StackOp);
        }
        else
            this.__n6b51d431df5d7f141cbececc().__n5feceb66ffc86f38d952786c("HorizAt");
    }

    /// <summary>
    /// Consumes no operands and changes no state.
    /// </summary>
    public void ClearPending()
    {
    }


    /// <summary>
    /// The second value read is x and the first is y.
    /// </summary>
    public void StrokePath()
    {
        if (stackGuard.HasAtLeastTwo())
        {
            double y = this.Style().ailx();
            double x = this.Style().ailx();
            pathDrawer.AddJitteredPoint(x, y);
        }
        else
            this.__n6b51d431df5d7f141cbececc().__n5feceb66ffc86f38d952786c("MoveTo");
    }

    /// <summary>
    /// Reads six values with no stackGuard check and discards them.
    /// </summary>
    public void SkipOperands()
    {
        this.Style().ailx();
        this.Style().ailx();
        this.Style().ailx();
        this.Style().ailx();
        this.Style().ailx();
        this.Style().ailx();
    }


    /// <summary>
    /// The first value read goes to the second parameter of AddJitteredLine, matching StrokePath's
    /// order of second read first.
    /// </summary>
    public void ClipRectangle()
    {
        if (stackGuard.HasAtLeastTwo())
        {
            double x = this.Style().ailx();
            double y = this.Style().ailx();
            pathDrawer.AddJitteredLine(y, x);
        }
        else
            this.__n6b51d431df5d7f141cbececc().__n5feceb66ffc86f38d952786c("Stroke");
    }

    /// <summary>
    /// Same as SkipOperands: six values are read and dropped.
    /// </summary>
    public void SkipMatrix()
    {
        this.Style().ailx();
        this.Style().ailx();
        this.Style().ailx();
        this.Style().ailx();
        this.Style().ailx();
        this.Style().ailx();
    }


    /// <summary>
    /// Divides the second value read by the first and passes the quotient to ailv. Values read as 2
    /// then 10 give 10 / 2 = 5.
    /// </summary>
    public void SetCharSpacing()
    {
        if (stackGuard.HasAtLeastTwo())
        {
            double rp = this.Style().ailx();
            double sp = this.Style().ailx();
            double num = Arithmetic.Divide(sp, rp);
            this.Style().ailv(num);
        }
        else
            this.__n6b51d431df5d7f141cbececc().__n5feceb66ffc86f38d952786c("RlineTo");
    }


    /// <summary>
    /// The first value read, truncated to int, picks the action and the second is a parameter. Any
    /// other index consumes both values and does nothing. With fewer than two values available
    /// nothing happens, and unlike the other guarded handlers nothing is reported.
    /// </summary>
    public void ProcessOperators()
    {
        if (stackGuard.HasAtLeastTwo())
        {
            int index;
            double lastParam;

            index = (int)this.Style().ailx();
            lastParam = this.Style().ailx();

            switch (index)
            {
                case 0:
                    // Finishing the flex turns its collected points into segments, and each
                    // segment is added to the path as a curve.
                    flexBuilder.Finish();
                    AffineValues[] tempArray = flexBuilder.Segments;

                    for (int i = 0; i < tempArray.Length; i++)
                    {
                        AffineValues points = tempArray[i];
                        pathDrawer.AddCurve(points);
                    }

                    break;
                case 1:
                    flexBuilder.Begin();
                    break;
                case 2:
                    break;
                case 3:
                    pathDrawer.CommitPath();
                    break;
                case 12:
                case 13:
                    // lastParam sets how many more values are read, with no stackGuard check; zero
                    // or a negative count reads none. curveBuilder is reset only by
                    // InitializeBuilders, so values appended under index 12 accumulate until an
                    // index 13 emits them all as one mesh.
                    int count = (int)lastParam;

                    for (int i = 0; i < count; i++)
                        curveBuilder.Append(this.Style().ailx());

                    if (index == 13)
                    {
                        curveBuilder.Open();
                        pathDrawer.AddJitteredMesh(curveBuilder.GetXValues(), curveBuilder.GetYValues());
                    }

                    break;
            }
        }
    }

    /// <summary>
    /// The value is truncated to an int index. A negative or out-of-range index is ignored after
    /// the value has been consumed.
    /// </summary>
    public void PaintXObject()
    {
        double len = this.Style().ailx();
        int i = (int)len;

        if (i >= 0 && i < this.Transform().Entries.Length)
        {
            try
            {
                this.subrBuffer.Write(this.Transform().Entries[i].GetData());
                this.LoadObject(this.subrBuffer);
            }
            finally
            {
                // Runs even when LoadObject throws, so every Write is matched by a Pop.
                this.subrBuffer.Pop();
            }
        }
    }

    /// <summary>
    /// Reads one value and passes it straight to ailv.
    /// </summary>
    public void SetLineWidth()
    {
        double value = this.Style().ailx();
        this.Style().ailv(value);
    }

    /// <summary>
    /// Consumes no operands and changes no state.
    /// </summary>
    public void ResetDashes()
    {
    }

    /// <summary>
    /// Reads two values and discards them.
    /// </summary>
    public void SetTextPosition()
    {
        this.Style().ailx();
        this.Style().ailx();
    }
}

/// <summary>
/// Entries starts as an empty array rather than null, so PaintXObject's Length check works before
/// any entries are assigned.
/// </summary>
internal class ResourceList2
{
    public ResourceList2()
    {
        Entries = new Subroutine[0];
    }
    public Subroutine[] Entries;
}
