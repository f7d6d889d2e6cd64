/*
 * Loads fill brushes from named resources and draws nested resource objects while replaying a
 * parsed list of content operators onto a WPF graphics target. LoadBrush looks a name up in the
 * parent or own resource map and renders it through an XObjectRenderer onto an off-screen
 * PdfGraphicsCanvas. It wraps the resulting drawing in an ImageBrush, keeps it in FillBrush and
 * caches it by name. RenderContent and BuildGlyphs switch the thread culture to invariant while
 * they walk contentElements, so numeric operands parse the same way everywhere, then put the
 * caller's culture back. Dispose releases the font viewers, operators and caches held in the
 * shared fields.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Threading;
using System.Windows.Media;
using LanvoDex.Actions;
using LanvoDex.General.Render.Font;
using LanvoDex.General.Render.Graphics;

internal partial class AppearanceWriter : IDisposable
{
    private void LoadBrush(string name)
    {
        // FillBrush is cleared first, so a lookup that finds nothing leaves it null and the cache
        // step at the end adds nothing.
        FillBrush = null;
        PdfObjectDictionary dictionary = null;
        // When a parent resource map exists, it takes priority both for the sub-dictionary lookup
        // here and for the renderer lookup below.
        bool useParent = parentResources != null;
        if (useParent && parentResources.ContainsKey(PdfNamedAction.GetString("", 18)))
            dictionary = parentResources.GetItem(PdfNamedAction.GetString("", 18)) as PdfObjectDictionary;
        else if (resources.ContainsKey(PdfNamedAction.GetString("", 18)))
            dictionary = resources.GetItem(PdfNamedAction.GetString("", 18)) as PdfObjectDictionary;

        // The name must appear either directly in resources or in the sub-dictionary found above;
        // otherwise no brush is loaded.
        if ((resources != null && resources.ContainsKey(name)) || (dictionary != null && dictionary.ContainsName(name)))
        {
            XObjectRenderer renderer = null;
            if (useParent)
                renderer = parentResources.GetItem(name) as XObjectRenderer;
            else
                renderer = resources.GetItem(name) as XObjectRenderer;
            // An entry that is not already a renderer is resolved through the indirect reference
            // held in the sub-dictionary and wrapped in a new renderer under the same name.
            if (renderer == null && dictionary.GetObject(name) is IndirectObjectEntry)
                renderer = new XObjectRenderer((dictionary.GetObject(name) as IndirectObjectEntry).GetOrCreateObject() as PdfObjectDictionary, name);
            if (renderer == null)
                return;

            PropertyBag3 resourceMap = renderer.CreateResourceMap();
            // First path: if the renderer's resource map holds a dictionary under this key, two
            // numbers from it size the canvas and one render pass builds the brush. The return at
            // the end of this block skips the cache step, so such brushes are not cached.
            if (resourceMap.ContainsKey(PdfNamedAction.GetString("", 18)) && resourceMap.GetEntries()[PdfNamedAction.GetString("", 18)] is PdfObjectDictionary)
            {
                PdfObjectDictionary entry = resourceMap.GetEntries()[PdfNamedAction.GetString("", 18)] as PdfObjectDictionary;
                PdfGraphicsCanvas canvas = new PdfGraphicsCanvas();
                canvas.ShowBorder(false);
                canvas.Resize((entry.GetObject(PdfNamedAction.GetString("", 18)) as PdfNumber).IntValue(), (entry.GetObject(PdfNamedAction.GetString("", 18)) as PdfNumber).IntValue(), true);
                renderer.RenderPage(canvas, resources, Page());
                // The canvas is committed before its visual's Drawing is read, and that drawing
                // becomes the DrawingImage behind the brush.
                canvas.Commit();
                DrawingGroup drawing = canvas.CurrentVisual().Drawing;
                DrawingImage image = new DrawingImage(drawing);
                FillBrush = new ImageBrush(image);
                return;
            }
            // Second path: the renderer's own resources must hold the number 1 under this key
            // before the renderer gets a font key and is drawn into an image brush.
            if (renderer.GetResources().ContainsKey2(new PdfName(PdfNamedAction.GetString("", 18))))
            {
                PdfObjectDictionary rendererResources = renderer.GetResources();
                PdfNumber flag = rendererResources.GetValue(new PdfName(PdfNamedAction.GetString("", 18))) as PdfNumber;
                if (flag != null && flag.IntValue() == 1)
                {
                    renderer.FontKey(PdfNamedAction.GetString("", 18));
                    RenderImageBrush(renderer);
                }
            }
        }
        // Only the first brush loaded for a name is cached. A clone is stored, so later changes to
        // FillBrush do not reach the cached copy.
        if (FillBrush != null && !brushCache.ContainsKey(name))
            brushCache.Add(name, FillBrush.Clone());
    }

    /// <summary>
    /// Sizes the canvas from a box array in the renderer's resources, rounding to the nearest whole
    /// unit by adding 0.5 before truncating. For example, a width of 99.6 gives 100 and a width of
    /// 99.4 gives 99.
    /// </summary>
    private void RenderImageBrush(XObjectRenderer renderer)
    {
        PdfObjectDictionary rendererResources = renderer.GetResources();
        PdfArray2 box = rendererResources.GetObject(PdfNamedAction.GetString("", 11)) as PdfArray2;
        rendererResources.GetObject(PdfNamedAction.GetString("", 11));
        rendererResources.GetObject(PdfNamedAction.GetString("", 11));
        rendererResources.GetObject(PdfNamedAction.GetString("", 11));
        System.Drawing.RectangleF bounds = box.ToRectangle();
        int width = (int)(bounds.Width + 0.5);
        int height = (int)(bounds.Height + 0.5);
        PdfGraphicsCanvas canvas = new PdfGraphicsCanvas();
        canvas.ShowBorder(false);
        canvas.Resize(width, height, true);
        // The origin is shifted by the full canvas height along y before the renderer draws into
        // it.
        canvas.Translate(0d, height);
        renderer.RenderPage(canvas, resources, Page());
        canvas.Commit();
        DrawingGroup drawing = canvas.CurrentVisual().Drawing;
        DrawingImage image = new DrawingImage(drawing);
        FillBrush = new ImageBrush(image);
    }

    private void SetLineWidth(string[] operands)
    {
        // float.Parse follows the current thread culture. Under the invariant culture set by
        // RenderContent and BuildGlyphs, "0.5" parses as one half. The operands array must have at
        // least one element.
        StrokeWidth = float.Parse(operands[0]);
    }

    private void SetLineHeight(string[] operands)
    {
        // Stores the first operand in MiterLimit, under the same parsing rules as SetLineWidth.
        MiterLimit = float.Parse(operands[0]);
    }

    private Dictionary<string, object> ParseOperands(string[] operands)
    {
        // Stays null when there are no operands, when the stripped name is not in resources, or
        // when the renderer's font key matches neither branch.
        Dictionary<string, object> result = null;
        if (operands.Length > 0)
        {
            // A marker string is removed from the first operand to form the resource key.
            string name = operands[0].Replace(PdfNamedAction.GetString("", 10), "");
            if (resources.ContainsKey(name))
            {
                XObjectRenderer renderer = resources.GetItem(name) as XObjectRenderer;
                // An entry that is a plain dictionary is wrapped in a renderer so that its font
                // key can be read.
                if (renderer == null)
                    renderer = new XObjectRenderer(resources.GetItem(name) as PdfObjectDictionary, name);
                if (renderer.FontKey() == PdfNamedAction.GetString("", 10))
                {
                    result = new Dictionary<string, object>();
                    result.Add(PdfNamedAction.GetString("", 10), renderer.FontKey());
                    result.Add(PdfNamedAction.GetString("", 10), name);
                }
                else if (renderer.FontKey() == PdfNamedAction.GetString("", 10))
                {
                    result = renderer.CollectResources(resources);
                }
            }
        }
        return result;
    }

    private void ApplyTransform(string[] operands)
    {
        // Returns before touching any graphics state when there are no operands. Otherwise the
        // captured state is reapplied at the end, so the shift and anything the nested renderer
        // changes do not carry over to later operators.
        if (operands.Length <= 0)
            return;
        WPFGraphicsState state = Graphics().CaptureState();
        // IsClipped chooses which axis gets the one-unit negative shift.
        if (IsClipped)
            Graphics().Translate(-1d, 0d);
        else
            Graphics().Translate(0d, -1d);
        string name = operands[0].Replace(PdfNamedAction.GetString("", 11), "");
        if (resources.ContainsKey(name))
        {
            XObjectRenderer renderer = resources.GetItem(name) as XObjectRenderer;
            if (renderer == null)
                renderer = new XObjectRenderer(resources.GetItem(name) as PdfObjectDictionary, name);
            // The renderer's flags are copied from this writer's current mode before DrawContent,
            // which also receives this writer.
            if (!IsClipPending())
                renderer.IsRendered(IsDrawing());
            renderer.PageIndex(Page().GetIndex());
            renderer.IsCached(IsInTextObject());
            renderer.DrawContent(Graphics(), resources, this);
        }
        Graphics().ApplyState(state);
    }

    internal Dictionary<string, object> ParseOperatorMap()
    {
        // Every matching operator overwrites the result, so the last match wins. The result is
        // null when contentElements is null or no operator matches.
        Dictionary<string, object> result = null;
        if (contentElements == null)
            return result;
        foreach (ContentOperator contentOperator in contentElements)
        {
            string operatorName = contentOperator.OperatorName();
            string[] operands = contentOperator.Operands();
            contentOperator.State();
            // Each character in bracketPairs is stripped from the operator name, and Trim then
            // ignores surrounding whitespace before the comparison.
            foreach (char bracket in bracketPairs)
            {
                if (operatorName.Contains(bracket.ToString()))
                    operatorName = operatorName.Replace(bracket.ToString(), "");
            }
            if (operatorName.Trim() == PdfNamedAction.GetString("", 6))
                result = ParseOperands(operands);
        }
        return result;
    }

    internal void BuildGlyphs()
    {
        // Replays every operator through ApplyOperators under the invariant culture and restores
        // the caller's culture at the end.
        CultureInfo culture = Thread.CurrentThread.CurrentCulture;
        Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;
        if (contentElements != null)
        {
            PdfObjectDictionary state = null;
            foreach (ContentOperator contentOperator in contentElements)
            {
                // Each operator that carries a state dictionary gets colour numbers from the
                // current paint state. Only the last such dictionary is remembered and cleaned up
                // after the loop.
                if (contentOperator.State() != null)
                {
                    state = contentOperator.State();
                    state.SetItem(PdfNamedAction.GetString("", 15), new PdfNumber(MatrixHelper.ColorToInt(PaintState().StrokeColor())));
                    state.SetItem(PdfNamedAction.GetString("", 15), new PdfNumber(MatrixHelper.ColorToInt(PaintState().FillColor())));
                }
                ApplyOperators(contentOperator);
            }
            if (state != null)
            {
                state.RemoveName(PdfNamedAction.GetString("", 15));
                state.RemoveName(PdfNamedAction.GetString("", 15));
            }
        }
        // When the replay leaves a non-empty path, the figure is closed and packaged with the
        // operators into a new Type3FontGraphics. Otherwise type3Graphics keeps its previous
        // value.
        if (CurrentPath() != null && CurrentPath().Geometry.Figures.Count != 0)
        {
            CurrentPath().CloseFigure();
            type3Graphics = new Type3FontGraphics();
            type3Graphics.ContentElements = contentElements;
            type3Graphics.Type3FontData = CurrentPath();
        }
        Thread.CurrentThread.CurrentCulture = culture;
    }

    internal void Reset()
    {
        // Renders with stroking turned off.
        RenderContent(false);
    }

    internal void RenderContent(bool stroking)
    {
        CultureInfo culture = Thread.CurrentThread.CurrentCulture;
        Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;
        IsStroking = stroking;
        PropertyBag3 bag = resources;
        // The parent resource map, when present, replaces the writer's own map for the field entry
        // read before and after the operators.
        if (parentResources != null)
            bag = parentResources;
        if (bag != null && bag.ContainsKey(PdfNamedAction.GetString("", 6)))
        {
            PdfArray2 fields = bag.GetItem(PdfNamedAction.GetString("", 6)) as PdfArray2;
            if (fields != null)
                WalkFields(fields, true);
        }
        WPFGraphicsState state = Graphics().CaptureState();
        if (contentElements != null)
        {
            foreach (ContentOperator contentOperator in contentElements)
                ProcessContent(contentOperator);
        }
        // Only a writer with no parent renderer reapplies the captured state; a nested writer
        // leaves its changes in place for its parent.
        if (ParentRenderer() == null)
            Graphics().ApplyState(state);
        if (bag != null && bag.ContainsKey(PdfNamedAction.GetString("", 6)))
        {
            PdfArray2 deferredFields = bag.GetItem(PdfNamedAction.GetString("", 6)) as PdfArray2;
            // The entry is removed before the second walk, so a later call on the same map will
            // not walk these fields again. The paint state is reset before the second walk.
            bag.Remove(PdfNamedAction.GetString("", 6));
            if (deferredFields != null)
            {
                ResetPaintState();
                WalkFields(deferredFields, false);
            }
        }
        Thread.CurrentThread.CurrentCulture = culture;
    }

    public void Dispose()
    {
        // Suppressing finalization after explicit disposal follows the standard IDisposable
        // pattern.
        Dispose7(true);
        GC.SuppressFinalize(this);
    }

    protected void Dispose7(bool disposing)
    {
        // Resources are released only on the first call made with disposing true. The disposed
        // flag is set in every case, so any later call does nothing.
        if (!disposed && disposing)
        {
            if (resources != null)
            {
                foreach (object value in resources.GetEntries().Values)
                {
                    // Font viewers held by FontLoader2 entries are disposed before the resource
                    // map is emptied and dropped.
                    if (value is FontLoader2 && (value as FontLoader2).FontViewer != null)
                        (value as FontLoader2).FontViewer.Dispose();
                }
                resources.GetEntries().Clear();
                resources = null;
            }
            CurrentPaintState = null;
            if (GraphicsStates != null)
            {
                GraphicsStates.Clear();
                GraphicsStates = null;
            }
            if (contentElements != null)
            {
                foreach (ContentOperator contentOperator in contentElements)
                    contentOperator.Dispose();
                contentElements.Clear();
                contentElements = null;
            }
            // brushCache is emptied but not set to null, unlike the other collections.
            brushCache.Clear();
        }
        disposed = true;
    }
}
