internal partial class PageContentRenderer : System.IDisposable, IContentRenderer
{
    /// <summary>
    /// Reads the operator name, operand strings and target object from the operation. It strips
    /// delimiter characters from the name, maps the trimmed name to an integer code through a
    /// lazily built lookup table, and switches on that code. The branches change the graphics
    /// state, matrix, text, color, path or clip, or they draw. A name that is not in the table
    /// returns with no effect, so unrecognised operators are ignored.
    /// </summary>
    private void ExecuteOperation(Operation operation)
    {
        string text = operation.OperatorName();
        string[] array = operation.Operands();
        ContentStream obj = operation.Target();
        // Removes every occurrence of each delimiter character from the operator name, one
        // character at a time. If '[' were among the delimiters, "[x[" would become "x".
        char[] array2 = delimiters;
        for (int num = 0; num < array2.Length; num++)
        {
            char c = array2[num];
            // Replace is skipped when the character is absent, so the name is only rebuilt for
            // delimiters it actually contains.
            if (!text.Contains(c.ToString()))
            {
                continue;
            }

            text = text.Replace(c.ToString(), "");
        }

        // The table is built on the first call and kept in the static
        // LookupTables.StringCodeTable37, so later calls on any renderer reuse it. Its capacity of
        // 62 matches the entries, whose codes run from 0 to 61.
        if (LookupTables.StringCodeTable37 == null)
        {
            LookupTables.StringCodeTable37 = new global::System.Collections.Generic.Dictionary<string, int>(62)
            {
                { LanvoDex.Actions.PdfNamedAction.DecryptString("", 7), 0 },
                { LanvoDex.Actions.PdfNamedAction.DecryptString("", 7), 1 },
                { LanvoDex.Actions.PdfNamedAction.DecryptString("", 7), 2 },
                { LanvoDex.Actions.PdfNamedAction.DecryptString("", 7), 3 },
                { LanvoDex.Actions.PdfNamedAction.DecryptString("", 7), 4 },
                { LanvoDex.Actions.PdfNamedAction.DecryptString("", 7), 5 },
                { LanvoDex.Actions.PdfNamedAction.DecryptString("", 7), 6 },
                { LanvoDex.Actions.PdfNamedAction.DecryptString("", 7), 7 },
                { LanvoDex.Actions.PdfNamedAction.DecryptString("", 7), 8 },
                { LanvoDex.Actions.PdfNamedAction.DecryptString("", 7), 9 },
                { LanvoDex.Actions.PdfNamedAction.DecryptString("", 7), 10 },
                { LanvoDex.Actions.PdfNamedAction.DecryptString("", 7), 11 },
                { LanvoDex.Actions.PdfNamedAction.DecryptString("", 7), 12 },
                { LanvoDex.Actions.PdfNamedAction.DecryptString("", 7), 13 },
                { LanvoDex.Actions.PdfNamedAction.DecryptString("", 7), 14 },
                { LanvoDex.Actions.PdfNamedAction.DecryptString("", 7), 15 },
                { LanvoDex.Actions.PdfNamedAction.DecryptString("", 7), 16 },
                { LanvoDex.Actions.PdfNamedAction.DecryptString("", 7), 17 },
                { LanvoDex.Actions.PdfNamedAction.DecryptString("", 7), 18 },
                { LanvoDex.Actions.PdfNamedAction.DecryptString("", 7), 19 },
                { LanvoDex.Actions.PdfNamedAction.DecryptString("", 7), 20 },
                { LanvoDex.Actions.PdfNamedAction.DecryptString("", 7), 21 },
                { LanvoDex.Actions.PdfNamedAction.DecryptString("", 7), 22 },
                { LanvoDex.Actions.PdfNamedAction.DecryptString("", 7), 23 },
                { LanvoDex.Actions.PdfNamedAction.DecryptString("", 7), 24 },
                { LanvoDex.Actions.PdfNamedAction.DecryptString("", 7), 25 },
                { LanvoDex.Actions.PdfNamedAction.DecryptString("", 7), 26 },
                { LanvoDex.Actions.PdfNamedAction.DecryptString("", 7), 27 },
                { LanvoDex.Actions.PdfNamedAction.DecryptString("", 7), 28 },
                { LanvoDex.Actions.PdfNamedAction.DecryptString("", 7), 29 },
                { LanvoDex.Actions.PdfNamedAction.DecryptString("", 7), 30 },
                { LanvoDex.Actions.PdfNamedAction.DecryptString("", 7), 31 },
                { LanvoDex.Actions.PdfNamedAction.DecryptString("", 7), 32 },
                { LanvoDex.Actions.PdfNamedAction.DecryptString("", 7), 33 },
                { LanvoDex.Actions.PdfNamedAction.DecryptString("", 7), 34 },
                { LanvoDex.Actions.PdfNamedAction.DecryptString("", 7), 35 },
                { LanvoDex.Actions.PdfNamedAction.DecryptString("", 7), 36 },
                { LanvoDex.Actions.PdfNamedAction.DecryptString("", 7), 37 },
                { LanvoDex.Actions.PdfNamedAction.DecryptString("", 7), 38 },
                { LanvoDex.Actions.PdfNamedAction.DecryptString("", 7), 39 },
                { LanvoDex.Actions.PdfNamedAction.DecryptString("", 7), 40 },
                { LanvoDex.Actions.PdfNamedAction.DecryptString("", 7), 41 },
                { LanvoDex.Actions.PdfNamedAction.DecryptString("", 7), 42 },
                { LanvoDex.Actions.PdfNamedAction.DecryptString("", 7), 43 },
                { LanvoDex.Actions.PdfNamedAction.DecryptString("", 7), 44 },
                { LanvoDex.Actions.PdfNamedAction.DecryptString("", 7), 45 },
                { LanvoDex.Actions.PdfNamedAction.DecryptString("", 7), 46 },
                { LanvoDex.Actions.PdfNamedAction.DecryptString("", 7), 47 },
                { LanvoDex.Actions.PdfNamedAction.DecryptString("", 7), 48 },
                { LanvoDex.Actions.PdfNamedAction.DecryptString("", 7), 49 },
                { LanvoDex.Actions.PdfNamedAction.DecryptString("", 7), 50 },
                { LanvoDex.Actions.PdfNamedAction.DecryptString("", 7), 51 },
                { LanvoDex.Actions.PdfNamedAction.DecryptString("", 7), 52 },
                { LanvoDex.Actions.PdfNamedAction.DecryptString("", 7), 53 },
                { LanvoDex.Actions.PdfNamedAction.DecryptString("", 7), 54 },
                { LanvoDex.Actions.PdfNamedAction.DecryptString("", 7), 55 },
                { LanvoDex.Actions.PdfNamedAction.DecryptString("", 7), 56 },
                { LanvoDex.Actions.PdfNamedAction.DecryptString("", 7), 57 },
                { LanvoDex.Actions.PdfNamedAction.DecryptString("", 7), 58 },
                { LanvoDex.Actions.PdfNamedAction.DecryptString("", 7), 59 },
                { LanvoDex.Actions.PdfNamedAction.DecryptString("", 7), 60 },
                { LanvoDex.Actions.PdfNamedAction.DecryptString("", 7), 61 }
            };
        }

        int code;
        // Trim drops surrounding whitespace left after delimiter removal, so a padded name still
        // matches its table key.
        if (!LookupTables.StringCodeTable37.TryGetValue(text.Trim(), out code))
        {
            return;
        }

        switch (code)
        {
            case 0:
                SaveState();
                break;
            case 1:
                RestoreState();
                break;
            case 2:
                ConcatenateMatrixOperands(array);
                break;
            // The matrix operands are applied only while IsClipApplied reports false; otherwise
            // the operator is ignored.
            case 3:
                if (!IsClipApplied())
                {
                    ApplyMatrixOperands(array);
                }

                break;
            // Resets the matrix to a new identity Matrix and clears hasLineWidth, the flag that
            // case 41 sets.
            case 4:
                SetMatrix(new global::System.Drawing.Drawing2D.Matrix());
                hasLineWidth = false;
                break;
            // Drops the clip path and resets transformMatrix, a field separate from the matrix
            // that SetMatrix sets in case 4.
            case 5:
                clipPath = null;
                transformMatrix = new global::System.Drawing.Drawing2D.Matrix();
                break;
            case 6:
                WriteTextOffset();
                break;
            // Codes 7, 8 and 9 share ShowTextString, which receives the cleaned operator name so
            // it can tell them apart. Nothing is shown while clipSuppressed is set by case 17 with
            // mode 3.
            case 7:
            case 8:
            case 9:
                if (!clipSuppressed)
                {
                    ShowTextString(array, text);
                }

                break;
            case 10:
                ApplyLineWidthOperands(array);
                break;
            case 11:
                ApplyTranslation(array, true);
                break;
            case 12:
                ApplyTranslation(array, false);
                break;
            // float.Parse uses the current culture and throws if the operand array is empty or the
            // first operand is not a number.
            case 13:
                characterSpacing = float.Parse(array[0]);
                break;
            case 14:
                SetLeading(array);
                break;
            case 15:
                SetStrokeWidth(array);
                break;
            case 16:
                SetHorizontalScale(array);
                break;
            case 17:
                {
                    // Both flags are recomputed from the mode on every call. Mode 7 sets
                    // isPageStarted and clears clipSuppressed, mode 3 does the reverse, and any
                    // other value such as 0 clears both.
                    int mode = int.Parse(array[0]);
                    isPageStarted = mode == 7;
                    clipSuppressed = mode == 3;
                    break;
                }
            case 18:
                CurrentState().SetFillColorSpace(ParseColorSpace(array));
                break;
            case 19:
                CurrentState().SetStrokeColorSpace(ParseColorSpace(array));
                break;
            // Installs a new RGB fill space first, so SetColor reads that space back through
            // CurrentState and interprets the operands in it. Cases 21, 26, 27, 28 and 29 follow
            // the same order for stroke, Gray or a space looked up by name.
            case 20:
                CurrentState().SetFillColorSpace(new global::LanvoDex.General.Render.ColorSpace.PDFColorSpace(global::LanvoDex.General.Render.ColorSpace.ColorSpaceType.RGB));
                SetColor(array, LanvoDex.Actions.PdfNamedAction.DecryptString("", 7), CurrentState().GetFillColorSpace());
                break;
            case 21:
                CurrentState().SetStrokeColorSpace(new global::LanvoDex.General.Render.ColorSpace.PDFColorSpace(global::LanvoDex.General.Render.ColorSpace.ColorSpaceType.RGB));
                SetColor(array, LanvoDex.Actions.PdfNamedAction.DecryptString("", 7), CurrentState().GetStrokeColorSpace());
                break;
            // Codes 22 and 23 keep whatever fill color space is current instead of replacing it.
            case 22:
            case 23:
                SetColor(array, LanvoDex.Actions.PdfNamedAction.DecryptString("", 7), CurrentState().GetFillColorSpace());
                break;
            case 24:
            case 25:
                SetColor(array, LanvoDex.Actions.PdfNamedAction.DecryptString("", 7), CurrentState().GetStrokeColorSpace());
                break;
            case 26:
                CurrentState().SetFillColorSpace(new global::LanvoDex.General.Render.ColorSpace.PDFColorSpace(global::LanvoDex.General.Render.ColorSpace.ColorSpaceType.Gray));
                SetColor(array, LanvoDex.Actions.PdfNamedAction.DecryptString("", 7), CurrentState().GetFillColorSpace());
                break;
            case 27:
                CurrentState().SetStrokeColorSpace(new global::LanvoDex.General.Render.ColorSpace.PDFColorSpace(global::LanvoDex.General.Render.ColorSpace.ColorSpaceType.Gray));
                SetColor(array, LanvoDex.Actions.PdfNamedAction.DecryptString("", 7), CurrentState().GetStrokeColorSpace());
                break;
            case 28:
                CurrentState().SetFillColorSpace(global::LanvoDex.General.Render.ColorSpace.PDFColorSpace.GetColorSpace(LanvoDex.Actions.PdfNamedAction.DecryptString("", 7)));
                SetColor(array, LanvoDex.Actions.PdfNamedAction.DecryptString("", 7), CurrentState().GetFillColorSpace());
                break;
            case 29:
                CurrentState().SetStrokeColorSpace(global::LanvoDex.General.Render.ColorSpace.PDFColorSpace.GetColorSpace(LanvoDex.Actions.PdfNamedAction.DecryptString("", 7)));
                SetColor(array, LanvoDex.Actions.PdfNamedAction.DecryptString("", 7), CurrentState().GetStrokeColorSpace());
                break;
            case 30:
                {
                    // The canvas state is saved so that the one-unit translation is undone by the
                    // Restore at the end of every branch. The shift is -1 on x when flipHorizontal
                    // is set, otherwise -1 on y.
                    global::System.Drawing.Drawing2D.GraphicsState graphicsState = Canvas().Save();
                    if (flipHorizontal)
                    {
                        Canvas().TranslateTransform(-1f, 0f);
                    }
                    else
                    {
                        Canvas().TranslateTransform(0f, -1f);
                    }

                    // isPageStarted works as a one-shot flag. The first case 30 or 31 after mode 7
                    // clears it and draws nothing.
                    if (isPageStarted)
                    {
                        isPageStarted = false;
                    }
                    else if (!hasPendingText)
                    {
                        // The operation's target must be a PdfDictionary here; any other object
                        // makes the cast throw InvalidCastException.
                        ImageXObject.DrawScaledImage(this, Canvas(), (PdfDictionary)obj);
                    }
                    else
                    {
                        // The current type3Graphics is passed in and replaced by the returned
                        // value. contentElements is attached only when that value is not null.
                        type3Graphics = ImageXObject.PrepareType3Graphics(this, Canvas(), (PdfDictionary)obj, type3Graphics);
                        if (type3Graphics != null)
                        {
                            type3Graphics.ContentElements = contentElements;
                        }
                    }

                    Canvas().Restore(graphicsState);
                    break;
                }
            // Case 31 consumes the same one-shot isPageStarted flag as case 30 before any graphics
            // state is processed.
            case 31:
                if (isPageStarted)
                {
                    isPageStarted = false;
                }
                else
                {
                    ProcessGraphicsState(array);
                }

                break;
            case 32:
                AddRectangle(array);
                break;
            case 33:
                SetDashArray(array);
                break;
            case 34:
                ApplyResources(array);
                break;
            // Codes 35 and 36 close the open figure before stroking and filling; codes 37 and 38
            // stroke and fill the path as it stands. Winding is the nonzero fill rule and
            // Alternate is even-odd.
            case 35:
                CloseCurrentFigure();
                StrokeAndFillPath(global::System.Drawing.Drawing2D.FillMode.Winding);
                break;
            case 36:
                CloseCurrentFigure();
                StrokeAndFillPath(global::System.Drawing.Drawing2D.FillMode.Alternate);
                break;
            case 37:
                StrokeAndFillPath(global::System.Drawing.Drawing2D.FillMode.Winding);
                break;
            case 38:
                StrokeAndFillPath(global::System.Drawing.Drawing2D.FillMode.Alternate);
                break;
            case 39:
                // Replaces the current path with an empty GraphicsPath, discarding every segment
                // built so far.
                CurrentPath(new global::System.Drawing.Drawing2D.GraphicsPath());
                break;
            case 41:
                // Needs at least one operand. Without one, fontSize and hasLineWidth keep their
                // previous values.
                if (array != null && array.Length > 0)
                {
                    fontSize = float.Parse(array[0]);
                    hasLineWidth = true;
                }

                break;
            case 42:
                // Code 42 clips only when the path has points, while code 43 clips
                // unconditionally. Intersect narrows the existing clip rather than replacing it.
                CurrentPath().FillMode = global::System.Drawing.Drawing2D.FillMode.Winding;
                if (CurrentPath().PointCount > 0)
                {
                    Canvas().SetClip(CurrentPath(), global::System.Drawing.Drawing2D.CombineMode.Intersect);
                }

                break;
            case 43:
                CurrentPath().FillMode = global::System.Drawing.Drawing2D.FillMode.Alternate;
                Canvas().SetClip(CurrentPath(), global::System.Drawing.Drawing2D.CombineMode.Intersect);
                break;
            case 44:
                StrokePath(global::System.Drawing.Drawing2D.FillMode.Winding);
                break;
            case 45:
                CloseCurrentFigure();
                StrokePath(global::System.Drawing.Drawing2D.FillMode.Winding);
                break;
            case 46:
                // After the fill, the current point is reset to PointF.Empty, which is (0,0).
                FillPathWithBrush(global::System.Drawing.Drawing2D.FillMode.Alternate);
                CurrentPoint(global::System.Drawing.PointF.Empty);
                break;
            case 47:
            case 48:
                FillPathWithBrush(global::System.Drawing.Drawing2D.FillMode.Winding);
                CurrentPoint(global::System.Drawing.PointF.Empty);
                break;
            case 49:
                AppendSmoothBezier(array);
                break;
            case 50:
                AppendBezierToPoint(array);
                break;
            case 51:
                CloseCurrentFigure();
                break;
            case 52:
                ParsePathCommands(array);
                break;
            case 53:
                AppendBezier(array);
                break;
            case 54:
                AppendLine(array);
                break;
            case 55:
                RenderXObjects(array);
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Looks up the first operand, with a prefix string removed, in a named sub-dictionary of
    /// resources. It resolves the matching entry to a dictionary, requires one key in it, and
    /// parses a color space from that key's value. It then draws the entry with ColorPatternBinding
    /// between SaveState and RestoreState, so state changes made while drawing do not persist.
    /// </summary>
    private void RenderXObjects(string[] operands)
    {
        // With no operands there is no name to look up, so nothing is drawn.
        if (operands.Length <= 0)
        {
            return;
        }

        string resourceName = operands[0].Replace(LanvoDex.Actions.PdfNamedAction.DecryptString("", 18), string.Empty);
        global::System.Collections.Generic.Dictionary<string, object> dictionary = null;
        // In inline-image mode with a background page, a temporary dictionary holds one entry
        // copied from that page, so the lookup uses the background page's sub-dictionary instead
        // of the current page's.
        if (isInlineImage && backgroundPage != null)
        {
            PdfDictionary obj = new PdfDictionary();
            obj.GetItems().Add(new PdfName(LanvoDex.Actions.PdfNamedAction.DecryptString("", 18)), backgroundPage.GetItem(LanvoDex.Actions.PdfNamedAction.DecryptString("", 18)) as PdfObject);
            dictionary = ToNamedDictionary(obj, LanvoDex.Actions.PdfNamedAction.DecryptString("", 18));
        }
        else
        {
            // Without a current page there are no resources to search.
            if (currentPage.Page() == null)
            {
                return;
            }

            dictionary = ToNamedDictionary((PdfDictionary)currentPage.Page().GetResources(), LanvoDex.Actions.PdfNamedAction.DecryptString("", 18));
        }

        // ToNamedDictionary can return null when the sub-dictionary is absent, and the method then
        // draws nothing.
        if (dictionary == null)
        {
            return;
        }

        // Dictionary keys are unique, so at most one key matches. The method returns right after
        // handling it, whether or not it drew.
        foreach (string item in dictionary.Keys)
        {
            if (!item.Equals(resourceName))
            {
                continue;
            }

            // The entry may be an indirect reference, which is resolved first. Anything that does
            // not end up as a PdfDictionary gives null, and the method returns.
            PdfDictionary xObject = (dictionary[resourceName] is PdfObjectReference) ? ((dictionary[resourceName] as PdfObjectReference).Resolve() as PdfDictionary) : (dictionary[resourceName] as PdfDictionary);
            if (xObject == null || !xObject.ContainsKey(LanvoDex.Actions.PdfNamedAction.DecryptString("", 18)))
            {
                return;
            }

            SaveState();
            PdfObject colorSpaceObject = xObject.GetItem(LanvoDex.Actions.PdfNamedAction.DecryptString("", 18));
            // Only a reference that resolves to a name is replaced by that name; other values are
            // passed to Parse unchanged.
            if (colorSpaceObject is PdfObjectReference && (colorSpaceObject as PdfObjectReference).Resolve() is PdfName)
            {
                colorSpaceObject = (colorSpaceObject as PdfObjectReference).Resolve() as PdfName;
            }

            // Parse receives the page resources, this renderer's resources and the background
            // page, so named color spaces can be resolved from any of them.
            global::LanvoDex.General.Render.ColorSpace.PDFColorSpace pDFColorSpace = global::LanvoDex.General.Render.ColorSpace.PDFColorSpace.Parse(colorSpaceObject, (PdfDictionary)currentPage.Page().GetResources(), resources, backgroundPage);
            new ColorPatternBinding(Canvas(), xObject, pDFColorSpace).Draw();
            RestoreState();
            return;
        }
    }

    /// <summary>
    /// Returns the dictionary stored under a name in a named sub-dictionary of the current page's
    /// resources, following an indirect reference if needed. It returns null when the
    /// sub-dictionary is missing or the entry is neither a dictionary nor a reference to one.
    /// </summary>
    private PdfDictionary ResolveResource(string name)
    {
        global::System.Collections.Generic.Dictionary<string, object> dictionary = ToNamedDictionary((PdfDictionary)currentPage.Page().GetResources(), LanvoDex.Actions.PdfNamedAction.DecryptString("", 7));
        PdfDictionary result = null;
        if (dictionary == null)
        {
            return result;
        }

        // Removes every leading slash, so "/Im1" and "//Im1" both become "Im1" before the lookup.
        name = name.TrimStart('/');
        // The indexer throws KeyNotFoundException when the trimmed name is not in the dictionary,
        // because no TryGetValue guard is used.
        if (dictionary[name] is PdfDictionary)
        {
            result = dictionary[name] as PdfDictionary;
        }

        if (dictionary[name] is PdfObjectReference)
        {
            result = (dictionary[name] as PdfObjectReference).Resolve() as PdfDictionary;
        }

        return result;
    }

    /// <summary>
    /// Passes the fixed arguments false and true to ExtractImages and returns its list unchanged.
    /// </summary>
    internal global::System.Collections.Generic.List<global::System.Drawing.Image> GetRenderedImages()
    {
        return ExtractImages(false, true);
    }
}
