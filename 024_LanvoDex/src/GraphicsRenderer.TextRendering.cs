internal partial class GraphicsRenderer : System.IDisposable, DocumentContext3
{
    /// <summary>
    /// Draws one Type 3 glyph into the current Graphics and returns the glyph data built by the
    /// nested renderer, which the caller can pass back later as cachedGlyph to avoid parsing again.
    /// The glyph comes from one of three sources: parsing glyphStream when there is no cache,
    /// filling a cached path directly, or replaying cached content elements. fontSize is
    /// overwritten with this renderer's current font size.
    /// </summary>
    public LanvoDex.General.Render.Font.Type3FontGraphics DrawGlyph(IStatusHolder glyphStream, PdfDictionary fontDictionary, System.Drawing.Drawing2D.Matrix fontMatrix, LanvoDex.General.Render.Font.Type3FontGraphics cachedGlyph, ref float fontSize)
    {
        LanvoDex.General.Render.Font.Type3FontGraphics result = null;
        // The state is saved before the font matrix is applied, so that both return paths can call
        // Restore and undo the glyph transform.
        System.Drawing.Drawing2D.GraphicsState gstate = this.GetGraphics().Save();
        fontSize = this.GetFontSize();
        bool flag = false;
        if (fontMatrix != null && (object)fontDictionary.GetItem(LanvoDex.Actions.PdfNamedAction.b("", 2)) is PdfArray)
        {
            float[] elements = fontMatrix.Elements;
            // Only matrix entries 0, 3 and 4 are scaled by the font size, entries 1 and 2 are kept
            // as they are, and the Y offset is set to 0. For example, a matrix of [0.001 0 0 0.001
            // 0 0] at size 12 gives a scale of 0.012 on both axes.
            float scaleX = elements[0] * this.GetFontSize();
            float scaleY = elements[3] * this.GetFontSize();
            float offsetX = elements[4] * this.GetFontSize();
            // The scaled matrix is multiplied with the existing transform, so glyph space is
            // mapped through the page transform that is already in place.
            this.GetGraphics().Transform = PdfResolver.Multiply(new System.Drawing.Drawing2D.Matrix(scaleX, elements[1], elements[2], scaleY, offsetX, 0f), this.GetGraphics().Transform);
            if ((object)fontDictionary.GetItem(LanvoDex.Actions.PdfNamedAction.b("", 2)) is PdfName)
            {
                string[] array = ((object)fontDictionary.GetItem(LanvoDex.Actions.PdfNamedAction.b("", 2)) as PdfName).GetName().Split(new char[]
                {
                    '-'
                });
                // flag is set only when the last '-'-separated part of the name matches. It is
                // then passed to FillOrDrawPath for both cached and newly built paths.
                if (array[array.Length - 1] == LanvoDex.Actions.PdfNamedAction.b("", 2))
                {
                    flag = true;
                }
            }
        }
        ResourceDictionary2 gstate2;
        // The nested renderer shares this renderer's resources only when they hold at least one
        // entry. Otherwise a new ResourceDictionary2 is passed for both resource arguments.
        if (this.GetResources() != null && this.GetResources().GetEntries().Count > 0)
        {
            gstate2 = this.GetResources();
        }
        else
        {
            gstate2 = new ResourceDictionary2();
        }
        GraphicsRenderer glyphRenderer = null;
        if (cachedGlyph == null)
        {
            ContentStream stream = (object)glyphStream as ContentStream;
            // References are resolved before the stream bytes are read and parsed into operators
            // for a nested renderer that draws into the same Graphics.
            stream.ResolveReferences();
            ContentStreamParser parser = new ContentStreamParser(stream.DataStream.ToArray());
            glyphRenderer = new GraphicsRenderer(parser.Parse(), gstate2, this.GetGraphics(), this.GetPageContext(), false, gstate2);
        }
        else if (cachedGlyph.Type3FontData is System.Drawing.Drawing2D.GraphicsPath)
        {
            System.Drawing.Drawing2D.GraphicsPath graphicsPath2 = cachedGlyph.Type3FontData as System.Drawing.Drawing2D.GraphicsPath;
            // A cached path that has points is filled immediately, and the method returns null, so
            // no new glyph data reaches the caller.
            if (graphicsPath2 != null && graphicsPath2.PointCount > 0)
            {
                this.FillOrDrawPath(System.Drawing.Drawing2D.FillMode.Winding, graphicsPath2, flag);
                this.GetGraphics().Restore(gstate);
                return result;
            }
        }
        else
        {
            // The cached content elements are replayed, and SetType3Graphics gives the cached
            // object to the nested renderer.
            glyphRenderer = new GraphicsRenderer(cachedGlyph.ContentElements, gstate2, this.GetGraphics(), this.GetPageContext(), false, gstate2);
            glyphRenderer.SetType3Graphics(cachedGlyph);
        }
        // Parent and child are linked, and both are marked as nested glyph rendering before
        // drawing starts. The fill and stroke colours are copied so the glyph inherits this
        // renderer's current colours.
        glyphRenderer.SetParentRenderer(this);
        this.SetHasNestedRenderer(true);
        glyphRenderer.SetIsType3Glyph(true);
        glyphRenderer.SetIsNested(true);
        glyphRenderer.GetGraphicsState().SetFillColor(this.GetGraphicsState().GetFillColor());
        glyphRenderer.GetGraphicsState().SetStrokeColor(this.GetGraphicsState().GetStrokeColor());
        // Interpolation is raised to HighQualityBicubic only while BuildType3Glyph runs, and the
        // previous mode is restored afterwards.
        System.Drawing.Drawing2D.InterpolationMode interpolationMode = this.GetGraphics().InterpolationMode;
        this.GetGraphics().InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.HighQualityBicubic;
        glyphRenderer.BuildType3Glyph();
        this.GetGraphics().InterpolationMode = interpolationMode;
        result = glyphRenderer.GetType3Graphics();
        // If the nested renderer produced a path with points, it is filled here using the winding
        // rule. Otherwise the only drawing is whatever BuildType3Glyph did itself.
        if (result != null && result.Type3FontData is System.Drawing.Drawing2D.GraphicsPath)
        {
            System.Drawing.Drawing2D.GraphicsPath graphicsPath = result.Type3FontData as System.Drawing.Drawing2D.GraphicsPath;
            if (graphicsPath != null && graphicsPath.PointCount > 0)
            {
                this.FillOrDrawPath(System.Drawing.Drawing2D.FillMode.Winding, graphicsPath, flag);
            }
        }
        this.GetGraphics().Restore(gstate);
        return result;
    }

    /// <summary>
    /// Draws a string by building a new GraphicStringHelper from the current text state (font size,
    /// line width, dash phase, scale and render mode). It then draws through this renderer's
    /// Graphics.
    /// </summary>
    private void RenderText(string text, TextOperandParser parser, string fontKey, bool drawOption)
    {
        // Any helper left from an earlier call first moves the text position by that helper's
        // advance: Y for vertical text, X otherwise. This makes the next string start where the
        // previous one ended; for example, an advance of 30 at X=100 gives X=130.
        if (this.currentFont != null)
        {
            if (parser.IsVertical())
            {
                this.textPosition.Y = this.textPosition.Y + this.currentFont.GetAdvance();
            }
            else
            {
                this.textPosition.X = this.textPosition.X + this.currentFont.GetAdvance();
            }
            this.currentFont = null;
        }
        // This condition always holds, because the block above clears currentFont whenever it was
        // set.
        if (this.currentFont == null)
        {
            GraphicStringHelper gStrHelper = new GraphicStringHelper(fontKey);
            gStrHelper.SetTextParser(parser);
            gStrHelper.SetFontSize(this.GetFontSize());
            gStrHelper.SetLineWidth(this.LineWidth);
            gStrHelper.SetDashPhase(this.dashPhase);
            gStrHelper.SetHorizontalScale(this.horizontalScale);
            gStrHelper.SetRenderFlag(this.renderFlag);
            gStrHelper.SetFillAdjust(this.fillAdjust);
            gStrHelper.SetClipPending(this.clipPending);
            gStrHelper.SetTextRenderMode(this.GetTextRenderMode());
            this.currentFont = gStrHelper;
        }
        // Color.Empty is treated as no text colour set, so the text falls back to black.
        if (this.GetTextColor() == System.Drawing.Color.Empty)
        {
            this.currentFont.SetColor(System.Drawing.Color.Black);
        }
        else
        {
            this.currentFont.SetColor(this.GetTextColor());
        }
        this.currentFont.SetColorComponents(this.GetColorComponents());
        this.currentFont.Draw(this.GetGraphics(), this, drawOption);
        // Any pending-transform flag is cleared once a string has been drawn.
        if (this.hasPendingTransform)
        {
            this.hasPendingTransform = false;
        }
    }

    /// <summary>
    /// Looks up key in resources and follows a reference if the value is one. If the result is a
    /// dictionary, its entries are returned keyed by name. An empty dictionary is returned when
    /// resources is null, the key is missing, or the value is not a dictionary.
    /// </summary>
    private System.Collections.Generic.Dictionary<string, object> ResolveResourceEntries(PdfDictionary resources, string key)
    {
        System.Collections.Generic.Dictionary<string, object> dictionary = new System.Collections.Generic.Dictionary<string, object>();
        if (resources != null)
        {
            IStatusHolder item = resources.GetItem(key);
            if (item != null)
            {
                PdfDictionary value;
                if (item is PdfReference)
                {
                    value = (object)((object)item as PdfReference).GetObject() as PdfDictionary;
                }
                else
                {
                    value = (object)item as PdfDictionary;
                }
                if (value != null)
                {
                    using (System.Collections.Generic.Dictionary<PdfName, IStatusHolder>.Enumerator enumerator = value.GetItems().GetEnumerator())
                    {
                        while (enumerator.MoveNext())
                        {
                            System.Collections.Generic.KeyValuePair<PdfName, IStatusHolder> current = enumerator.Current;
                            // Only one level of reference is resolved per entry, and the GetObject
                            // result is stored unchanged. Dictionary.Add throws if two entries
                            // yield the same name.
                            if (current.Value is PdfReference)
                            {
                                dictionary.Add(current.Key.GetName(), ((object)current.Value as PdfReference).GetObject());
                            }
                            else
                            {
                                dictionary.Add(current.Key.GetName(), current.Value);
                            }
                        }
                    }
                }
            }
        }
        return dictionary;
    }

    /// <summary>
    /// Works like ResolveResourceEntries, but on the entries of resources itself, with no sub-key
    /// lookup. Null input gives an empty dictionary.
    /// </summary>
    private System.Collections.Generic.Dictionary<string, object> FlattenResources(PdfDictionary resources)
    {
        System.Collections.Generic.Dictionary<string, object> dictionary = new System.Collections.Generic.Dictionary<string, object>();
        if (resources != null)
        {
            using (System.Collections.Generic.Dictionary<PdfName, IStatusHolder>.Enumerator enumerator = resources.GetItems().GetEnumerator())
            {
                while (enumerator.MoveNext())
                {
                    System.Collections.Generic.KeyValuePair<PdfName, IStatusHolder> current = enumerator.Current;
                    if (current.Value is PdfReference)
                    {
                        dictionary.Add(current.Key.GetName(), ((object)current.Value as PdfReference).GetObject());
                    }
                    else
                    {
                        dictionary.Add(current.Key.GetName(), current.Value);
                    }
                }
            }
        }
        return dictionary;
    }
}
