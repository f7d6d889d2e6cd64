internal partial class AppearanceWriter : System.IDisposable
{
    private void DrawXObject(PdfObjectDictionary xObject, PdfObjectDictionary parentResources, System.Windows.Rect bounds, int pageIndex, string kind)
    {
        SaveGraphicsState();
        LanvoDex.General.Render.Graphics.WPFGraphicsState gs = Graphics().ldh();
        if (kind == LanvoDex.Actions.PdfNamedAction.b("", 19) || kind == LanvoDex.Actions.PdfNamedAction.b("", 19))
        {
            System.Windows.Media.Matrix current = Graphics().lco();
            if (current.M22 < 0)
            {
                Graphics().lcp(MatrixHelper.mij(new System.Windows.Media.Matrix(1, 0, 0, -1, 0, -page.PageHeight), Graphics().lco()));
            }
        }

        System.Windows.Media.Matrix matrix = Graphics().ldn();
        if (matrix.M22 < -0.00999999977648258)
        {
            if (matrix.M11 > 0.00999999977648258)
            {
                Graphics().lcp(MatrixHelper.mij(new System.Windows.Media.Matrix(1, 0, 0, -1, bounds.X, System.Math.Abs(bounds.Y)), Graphics().lco()));
            }
            else
            {
                Graphics().lcp(MatrixHelper.mij(new System.Windows.Media.Matrix(1, 0, 0, 1, bounds.X, System.Math.Abs(bounds.Y)), Graphics().lco()));
            }
        }
        else
        {
            Graphics().lcp(MatrixHelper.mij(new System.Windows.Media.Matrix(1, 0, 0, 1, bounds.X, -bounds.Y), Graphics().lco()));
        }

        if (parentResources != null && parentResources.ContainsName(LanvoDex.Actions.PdfNamedAction.b("", 19)))
        {
            parentResources.izy(LanvoDex.Actions.PdfNamedAction.b("", 19));
        }

        if (xObject != null)
        {
            IEnabledState font = default(IEnabledState);
            if (xObject.ContainsName(LanvoDex.Actions.PdfNamedAction.b("", 19)))
            {
                font = xObject.izy(LanvoDex.Actions.PdfNamedAction.b("", 19));
                if (font is IndirectObjectEntry)
                {
                    font = ((IndirectObjectEntry)font).GetOrCreateObject();
                }

                if (font is PdfArray2)
                {
                    ((PdfArray2)font).ToRectangle();
                }
            }

            XObjectRenderer payload = new XObjectRenderer(xObject, System.Guid.NewGuid().ToString());
            PropertyBag3 paragraphInfo = XObjectRenderer.BuildResourceMap(payload.Page(), xObject);
            if (Page() != null)
            {
                payload.vmj(Page().Page);
            }

            payload.PageIndex(pageIndex);

            if (isPrinting)
            {
                System.Windows.Media.Imaging.BitmapSource[] imgSrcs = payload.RenderImages(Graphics(), paragraphInfo, this);
                if (imgSrcs != null && imgSrcs.Length > 0)
                {
                    for (int index = 0; index < imgSrcs.Length; index++)
                    {
                        images.Add(imgSrcs[index]);
                    }
                }
            }
            else
            {
                payload.DrawContent(Graphics(), paragraphInfo, this);
            }

            isDrawn = payload.IsReady();
        }
        else
        {
            System.Windows.Media.Pen testPen = new System.Windows.Media.Pen(new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.Blue), 1);
            try
            {
                Graphics().lcv(testPen, 0, 0, bounds.Width, 0);
            }
            catch
            { }
        }

        Graphics().lcv(gs);
    }

    /// <summary>
    /// Maps one content operator to a drawing action. Each character in bracketPairs is removed
    /// from the operator name and the rest is trimmed, so for example "[q]" becomes "q" if the
    /// brackets are listed. Names that are not in the lookup table are ignored without error.
    /// </summary>
    private void ApplyOperators(ContentOperator contentOperator)
    {
        string script = contentOperator.OperatorName();
        string[] resources = contentOperator.Operands();
        PdfStream pages = contentOperator.State();
        char[] chars = bracketPairs;
        string tempTxt;

        foreach (char c in chars)
        {
            tempTxt = c.ToString();
            if (script.Contains(tempTxt))
            {
                script = script.Replace(tempTxt, "");
            }
        }

        string operate = script.Trim();
        // The 22-entry name-to-code table lives on SymbolTables and is shared by every instance.
        // It is built once, on the first call that finds it null, and reused after that.
        // Dictionary.Add throws if two keys are equal, so each name string added here must be
        // distinct.
        if (SymbolTables.NameIndex48 == null)
        {
            System.Collections.Generic.Dictionary<string, int> operatorCodes = new System.Collections.Generic.Dictionary<string, int>(22);
            operatorCodes.Add(LanvoDex.Actions.PdfNamedAction.b("", 4), 0);
            operatorCodes.Add(LanvoDex.Actions.PdfNamedAction.b("", 4), 1);
            operatorCodes.Add(LanvoDex.Actions.PdfNamedAction.b("", 4), 2);
            operatorCodes.Add(LanvoDex.Actions.PdfNamedAction.b("", 4), 3);
            operatorCodes.Add(LanvoDex.Actions.PdfNamedAction.b("", 4), 4);
            operatorCodes.Add(LanvoDex.Actions.PdfNamedAction.b("", 4), 5);
            operatorCodes.Add(LanvoDex.Actions.PdfNamedAction.b("", 4), 6);
            operatorCodes.Add(LanvoDex.Actions.PdfNamedAction.b("", 4), 7);
            operatorCodes.Add(LanvoDex.Actions.PdfNamedAction.b("", 4), 8);
            operatorCodes.Add(LanvoDex.Actions.PdfNamedAction.b("", 4), 9);
            operatorCodes.Add(LanvoDex.Actions.PdfNamedAction.b("", 4), 10);
            operatorCodes.Add(LanvoDex.Actions.PdfNamedAction.b("", 4), 11);
            operatorCodes.Add(LanvoDex.Actions.PdfNamedAction.b("", 4), 12);
            operatorCodes.Add(LanvoDex.Actions.PdfNamedAction.b("", 4), 13);
            operatorCodes.Add(LanvoDex.Actions.PdfNamedAction.b("", 4), 14);
            operatorCodes.Add(LanvoDex.Actions.PdfNamedAction.b("", 4), 15);
            operatorCodes.Add(LanvoDex.Actions.PdfNamedAction.b("", 4), 16);
            operatorCodes.Add(LanvoDex.Actions.PdfNamedAction.b("", 4), 17);
            operatorCodes.Add(LanvoDex.Actions.PdfNamedAction.b("", 4), 18);
            operatorCodes.Add(LanvoDex.Actions.PdfNamedAction.b("", 4), 19);
            operatorCodes.Add(LanvoDex.Actions.PdfNamedAction.b("", 4), 20);
            operatorCodes.Add(LanvoDex.Actions.PdfNamedAction.b("", 4), 21);
            SymbolTables.NameIndex48 = operatorCodes;
        }

        int operateCode;
        // An operator name that is not in the table returns here without changing any state.
        if (!SymbolTables.NameIndex48.TryGetValue(operate, out operateCode))
        {
            return;
        }

        // Code 0 and any code without a case fall through to default and do nothing.
        switch (operateCode)
        {
            case 1:
                SaveGraphicsState();
                break;
            case 2:
                ParsePathCommand(resources);
                break;
            case 3:
                AddLineSegment(resources);
                break;
            case 4:
                AddCurveTo(resources);
                break;
            case 5:
                AddCurveToCurrentStart(resources);
                break;
            case 6:
                AddCurveSegment(resources);
                break;
            case 7:
                CloseFigure2();
                break;
            case 8:
                // The first operand is parsed with the current culture. A non-numeric operand
                // throws FormatException. An empty or null operand array leaves lineWidth as it
                // was.
                if (resources != null && resources.Length > 0)
                {
                    lineWidth = float.Parse(resources[0]);
                }

                break;
            case 9:
                // Winding fill mode is set first so that the path's interior is decided by the
                // nonzero rule when it is combined with the current clip by intersection.
                CurrentPath().FillMode = LanvoDex.General.Render.Graphics.FillMode.Winding;
                Graphics().lcv(CurrentPath(), LanvoDex.General.Render.Graphics.WPFCombineMode.Intersect);
                break;
            case 10:
                // Replaces the current path with an empty one, so later segment operators start a
                // fresh path.
                CurrentPath(new LanvoDex.General.Render.Graphics.WPFGraphicsPath());
                break;
            case 11:
                ApplyMatrixOperands(resources);
                break;
            case 12:
                SetCurrentMatrix(default(System.Windows.Media.Matrix));
                break;
            case 13:
                SetFontFromOperands(resources);
                break;
            case 14:
                SetBaseMatrix(resources);
                break;
            case 15:
                {
                    // Like DrawXObject, this keeps the value from ldh() and hands it back to lcv
                    // after drawing. Any changes made through ldg or the drawing calls therefore
                    // stay inside this case.
                    LanvoDex.General.Render.Graphics.WPFGraphicsState gs = Graphics().ldh();
                    if (IsClipped)
                    {
                        Graphics().ldg(-1, 0);
                    }
                    else
                    {
                        Graphics().ldg(0, -1);
                    }

                    // A pending isClipping flag covers exactly one occurrence of this operator:
                    // the flag is cleared and nothing is drawn. Inside a form context, a Type 3
                    // glyph is built instead, and any other time the image resource is drawn. Both
                    // drawing paths cast State() to PdfObjectDictionary, so a different stream
                    // type would throw InvalidCastException.
                    if (isClipping)
                    {
                        isClipping = false;
                    }
                    else if (inFormContext)
                    {
                        type3Graphics = XObjectRenderer.CreateType3Glyph(this, Graphics(), (PdfObjectDictionary)pages, type3Graphics);
                        if (type3Graphics != null)
                        {
                            // The glyph keeps a reference to the contentElements gathered so far.
                            // The same type3Graphics value is passed back into CreateType3Glyph on
                            // the next call.
                            type3Graphics.ContentElements = contentElements;
                        }
                    }
                    else
                    {
                        XObjectRenderer.DrawImageResource(this, Graphics(), (PdfObjectDictionary)pages);
                    }

                    Graphics().lcv(gs);
                    break;
                }
            case 16:
                RestoreGraphicsState();
                break;
            case 17:
            // Codes 17 to 19 share one action. DrawForm gets the bracket-stripped but untrimmed
            // script, so it can still tell which of the three names was used. isDrawn is set only
            // when text is present and overprint or antialiasing is on.
            case 18:
            case 19:
                if ((IsOverprint || IsAntialiased) && hasText)
                {
                    DrawForm(resources, script);
                    isDrawn = true;
                }

                break;
            case 20:
                // Clears the glyph and transform together so a later operator cannot combine a
                // stale glyph with a new transform.
                CurrentGlyph = null;
                CurrentTransform = default(System.Windows.Media.Matrix);
                break;
            case 21:
                // The path is stroked only when hasText is set. Otherwise this operator has no
                // effect.
                if (hasText)
                {
                    StrokeCurrentPath(LanvoDex.General.Render.Graphics.FillMode.Winding);
                }

                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Resolves a layer for a marked-content operator from its second operand. All leading slashes
    /// are stripped, so "/OC1" and "//OC1" both give the key "OC1". With fewer than two operands
    /// the key is empty, and a null array throws.
    /// </summary>
    private LanvoDex.PageLayerDefine FindLayer(string[] operands)
    {
        LanvoDex.PageLayerDefine p = null;
        string key = "";
        if (operands.Length > 1)
        {
            key = operands[1].TrimStart(new char[] { '/' });
        }

        // Layer definitions are searched only when the page is a PdfPageWidget, and the first
        // LayerId that matches under a case-insensitive current-culture comparison wins.
        if (page.Page is LanvoDex.PdfPageWidget)
        {
            System.Collections.Generic.List<LanvoDex.PageLayerDefine> pdfPageLayerDefines = ((LanvoDex.PdfPageWidget)page.Page).PageLayerDefines;
            foreach (LanvoDex.PageLayerDefine laydef in pdfPageLayerDefines)
            {
                if (laydef.LayerId.Equals(key, System.StringComparison.CurrentCultureIgnoreCase))
                {
                    p = laydef;
                    break;
                }
            }
        }

        // When no definition matches, a new PageLayerDefine is built with the key as both of its
        // first two arguments and true as the third. This code does not add it to
        // PageLayerDefines, so each unmatched call returns a new instance.
        if (p == null)
        {
            p = new LanvoDex.PageLayerDefine(key, key, true);
        }

        return p;
    }
}
