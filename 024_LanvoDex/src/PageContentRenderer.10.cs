/*
 * Draws glyphs whose shapes come from their own content streams, and draws text runs. For a glyph
 * it runs a nested PageContentRenderer on the same Graphics, then fills or strokes whatever path
 * that renderer produces. Text runs go through an ActivePath set up from the current text state.
 * PDF dictionaries are turned into string-keyed maps, resolving references one level deep.
 * RenderGlyph saves the Graphics state first and restores it before either return. BuildLayer
 * depends on ActivePathState carrying over between calls.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using LanvoDex.Actions;
using LanvoDex.General.Render.Font;

internal partial class PageContentRenderer : IDisposable, IRenderTarget
{

    #region Functions

    /// <summary>
    /// Returns null when cached path data is drawn again, otherwise the nested renderer's
    /// GetType3Font result. charWidth is always overwritten with the render scale.
    /// </summary>
    public Type3FontGraphics RenderGlyph(PdfObject glyphContent, PdfDictionary fontDictionary, Matrix CTM, Type3FontGraphics oldGraphics,
        ref float charWidth)
    {

        Type3FontGraphics ret = null;
        // The translation and matrix product below change the shared Graphics, and this saved
        // state undoes them on both return paths.
        GraphicsState state = GetContextGraphics().Save();
        charWidth = GetRenderScale();
        int rd = 3;

        // Shifts the origin by one unit, along x when clipping and along y otherwise.
        if (IsClipping)
        {
            GetContextGraphics().TranslateTransform(-1f, 0f);
        }
        else
        {
            GetContextGraphics().TranslateTransform(0f, -1f);
        }

        bool fillPath = false;
        // Only elements 0, 3 and 4 are scaled, and the y translation is forced to zero. For
        // example, elements [2,0,0,3,5,7] at scale 1.5 give the matrix (3,0,0,4.5,7.5,0), which is
        // prepended to the current transform.
        if (CTM != null && fontDictionary.GetEntry(PdfNamedAction.b("řù\x00", rd)) is PdfArray)
        {
            float[] elems = CTM.Elements;
            float num = elems[0] * GetRenderScale();
            float num1 = elems[3] * GetRenderScale();
            float num2 = elems[4] * GetRenderScale();

            GetContextGraphics().Transform = MatrixHelper.Multiply(new Matrix(num, elems[1], elems[2], num1, num2, 0.0f), GetContextGraphics().Transform);

            // fillPath becomes true only when the last hyphen-separated part of this name equals
            // the same looked-up key string.
            if (fontDictionary.GetEntry(PdfNamedAction.b("Ěś", rd)) is PdfName)
            {
                string[] dvs = (fontDictionary.GetEntry(PdfNamedAction.b("Ěś", rd)) as PdfName).GetValue().Split(new char[] { '-' });
                if (dvs[dvs.Length - 1] == PdfNamedAction.b("Ěś", rd))
                {
                    fillPath = true;
                }
            }
        }

        // An empty map is used when this renderer has no resources or an empty set. The same map
        // is passed for both resource arguments.
        ResourceMap resources = new ResourceMap();
        if (GetResources() != null && GetResources().GetItems().Count > 0)
        {
            resources = GetResources();
        }

        PageContentRenderer layouter = null;
        // There are three cases. With no earlier graphics, the glyph stream is decoded and parsed.
        // A cached GraphicsPath is drawn directly and null is returned. Otherwise the earlier
        // parsed elements are replayed.
        if (oldGraphics == null)
        {
            PdfStream pdfMemStream = glyphContent as PdfStream;
            pdfMemStream.Decode();
            ContentByteSource pdfContentParser = new ContentByteSource(pdfMemStream.GetInternalStream().ToArray());
            layouter = new PageContentRenderer(pdfContentParser.GetContentElements(), resources, GetContextGraphics(),
                GetPage(), false, resources);
        }
        else if (oldGraphics.Type3FontData is GraphicsPath)
        {
            GraphicsPath path = oldGraphics.Type3FontData as GraphicsPath;
            if (path.PointCount > 0)
            {
                // An empty path is skipped, so nothing is drawn for it.
                FillOrStrokePath(FillMode.Winding, path, fillPath);
            }
            GetContextGraphics().Restore(state);
            return ret;
        }
        else
        {
            layouter = new PageContentRenderer(oldGraphics.ContentElements, resources, GetContextGraphics(),
                GetPage(), false, resources);
            layouter.SetType3Graphics(oldGraphics);
        }

        layouter.SetParent(this);
        SetSaveContent(true);
        layouter.SetExtractImage(true);
        layouter.SetGlyphMode(true);
        // The brushes are crossed over: the nested fill comes from this non-stroke brush, and the
        // nested stroke comes from this fill brush.
        layouter.GetCurrentState().SetFillBrush(GetCurrentState().GetNonStrokeBrush());
        layouter.GetCurrentState().SetStrokeBrush(GetCurrentState().GetFillBrush());
        // High-quality bicubic interpolation holds only while the glyph is initialised; the
        // previous mode is put back afterwards.
        InterpolationMode col = GetContextGraphics().InterpolationMode;
        GetContextGraphics().InterpolationMode = InterpolationMode.HighQualityBicubic;
        layouter.InitializeType3Font();
        GetContextGraphics().InterpolationMode = col;

        ret = layouter.GetType3Font();

        // The result is drawn only when it holds a non-empty path. Other result data is returned
        // without being drawn.
        if (ret != null && ret.Type3FontData is GraphicsPath)
        {
            GraphicsPath path1 = ret.Type3FontData as GraphicsPath;
            if (path1 != null && path1.PointCount != 0)
            {
                FillOrStrokePath(FillMode.Winding, path1, fillPath);
            }
        }

        GetContextGraphics().Restore(state);

        return ret;
    }

    private void BuildLayer(string name, FontResource font, string text, bool fill)
    {
        // Before a new run replaces the previous one, TextOffset is advanced by that run's
        // advance: along Y for vertical fonts, along X otherwise.
        if (ActivePathState != null)
        {
            if (font.IsVertical())
            {
                TextOffset.Y += ActivePathState.GetAdvance();
            }
            else
            {
                TextOffset.X += ActivePathState.GetAdvance();
            }
            ActivePathState = null;
        }

        ActivePath activePath = new ActivePath(text);
        activePath.SetFont(font);
        activePath.SetRenderScale(GetRenderScale());
        activePath.SetStrokeWidth(StrokeWidth);
        activePath.SetScale(Scale);
        activePath.SetLineWidth(lineWidth);
        activePath.SetVisible(IsVisible);
        activePath.SetOutlined(IsOutlined);
        activePath.SetTextClip(HasTextClip);
        activePath.SetRenderMode(GetRenderMode());
        this.ActivePathState = activePath;

        // If no text colour is set (Color.Empty), the run falls back to black.
        if (GetTextColor() != Color.Empty)
        {
            ActivePathState.SetColor(GetTextColor());
        }
        else
        {
            ActivePathState.SetColor(Color.Black);
        }

        ActivePathState.SetTextMatrix(GetTextMatrix());
        ActivePathState.Draw(GetContextGraphics(), this, fill);

        // Any pending fill is treated as used by this draw.
        if (HasPendingFill)
        {
            HasPendingFill = false;
        }
    }

    /// <summary>
    /// Returns an empty map when the resources are null or the entry is missing or not a
    /// dictionary. The entry itself may be a reference. Dictionary.Add throws if two keys give the
    /// same string.
    /// </summary>
    private Dictionary<string, object> ExtractNamedValues(PdfDictionary pdfResources, string name)
    {
        Dictionary<string, object> dic = new Dictionary<string, object>();
        if (pdfResources != null)
        {
            PdfObject entry = pdfResources.GetEntry(name);
            if (entry != null)
            {
                PdfDictionary pdfDictionary;
                if (entry is PdfReference)
                    pdfDictionary = (entry as PdfReference).GetObject() as PdfDictionary;
                else
                    pdfDictionary = entry as PdfDictionary;

                if (pdfDictionary != null)
                {
                    foreach (KeyValuePair<PdfName, PdfObject> item in pdfDictionary.Entries())
                    {
                        if (item.Value is PdfReference)
                            dic.Add(item.Key.GetValue(), (item.Value as PdfReference).GetObject());
                        else
                            dic.Add(item.Key.GetValue(), item.Value);
                    }
                }
            }
        }
        return dic;
    }

    /// <summary>
    /// Resolves references only at the top level, so nested dictionaries are kept as PdfObjects
    /// with their own references left in place.
    /// </summary>
    private Dictionary<string, object> ExtractValues(PdfDictionary pdfDictionary)
    {
        Dictionary<string, object> dic = new Dictionary<string, object>();
        if (pdfDictionary != null)
        {
            foreach (KeyValuePair<PdfName, PdfObject> item in pdfDictionary.Entries())
            {
                if (item.Value is PdfReference)
                    dic.Add(item.Key.GetValue(), (item.Value as PdfReference).GetObject());
                else
                    dic.Add(item.Key.GetValue(), item.Value);
            }
        }
        return dic;
    }

    #endregion

}
