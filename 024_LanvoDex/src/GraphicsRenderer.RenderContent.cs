/*
 * Turns the renderer's list of content operations into drawing work and manages the lifetime of
 * the state that drawing uses. The content-operation list, the resource dictionary and the current
 * Graphics are shared by every method here. Operations can be scanned for shading parameters,
 * replayed into a Type3 glyph path, or rendered in full; the Type3 and full-render walks run under
 * the invariant culture and put the caller's culture back afterwards. A shading operation is
 * painted through a ContentHelper between a save and a restore of the graphics state. Disposal
 * releases fonts, matrices, brushes and operations, and a lighter reset only drops references.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Globalization;
using System.Threading;

using LanvoDex;
using LanvoDex.General.Render.Font;

internal partial class GraphicsRenderer : IDisposable, DocumentContext3
{
    /// <summary>
    /// Returns null when there is no operation list or no operation reduces to the name "sh". If
    /// several operations match, only the parameters of the last one are returned.
    /// </summary>
    internal Dictionary<string, object> CollectElementParameters()
    {
        Dictionary<string, object> exts = null;
        if (this.contentElements != null)
        {
            foreach (ContentOperation stream in this.contentElements)
            {
                string name = stream.GetName();
                string[] content = stream.GetOperands();
                stream.GetDictionary();

                // Every character that appears in contentBytes is removed from the operator name
                // before the comparison, so the name can match even when it carries those
                // characters.
                foreach (char letter in this.contentBytes)
                {
                    if (name.Contains(letter.ToString()))
                    {
                        name = name.Replace(letter.ToString(), "");
                    }
                }

                name = name.Trim();
                if (name == "sh")
                {
                    exts = this.ParseActionArguments(content);
                }
            }
        }
        return exts;
    }

    /// <summary>
    /// Returns null for an empty operand array or when the resource key is not found.
    /// </summary>
    private Dictionary<string, object> ParseActionArguments(string[] array)
    {
        Dictionary<string, object> ext = null;
        if (array.Length > 0)
        {
            // The resource key is the first operand with every "sh" substring removed; Replace is
            // case-sensitive, so other casings stay in the key.
            string test = array[0].Replace("sh", "");
            if (this.resources.ContainsKey(test))
            {
                ContentHelper sh = this.resources.GetValue(test) as ContentHelper;
                // The resource may already be a ContentHelper; otherwise it is treated as a
                // PdfDictionary and wrapped in a new helper named by the key.
                if (sh == null)
                {
                    sh = new ContentHelper(this.resources.GetValue(test) as PdfDictionary, test);
                }

                if (sh.ActionName == "")
                {
                    ext = new Dictionary<string, object>();
                    ext.Add("", sh.ActionName);
                    ext.Add("", test);
                }
                else if (sh.ActionName == "")
                {
                    ext = sh.CollectNamedObjects(this.resources);
                }
            }
        }

        return ext;
    }

    /// <summary>
    /// Replays the operations to build the outline of a Type3 glyph and keeps that outline only
    /// when the resulting path is non-empty.
    /// </summary>
    internal void BuildType3Glyph()
    {
        // The invariant culture keeps number formatting and parsing independent of the thread's
        // locale while operations run.
        CultureInfo previousCulture = Thread.CurrentThread.CurrentCulture;
        Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;

        if (this.contentElements != null)
        {
            PdfDictionary dictionary = null;
            foreach (ContentOperation stream in this.contentElements)
            {
                if (stream.GetDictionary() != null)
                {
                    dictionary = stream.GetDictionary();
                    dictionary.SetItem("", new NumericPrimitive(GetColorState().GetFillColor().ToArgb()));
                    dictionary.SetItem("", new NumericPrimitive(GetColorState().GetStrokeColor().ToArgb()));
                }
                else
                {
                    this.DrawPage(stream);
                }
            }

            // Only the last dictionary seen has its entries removed after the loop; earlier ones
            // keep theirs.
            if (dictionary != null)
            {
                dictionary.Remove("");
                dictionary.Remove("");
            }
        }

        // The figure is closed before the path is stored, and the same operation list is handed to
        // the new Type3FontGraphics.
        if (GetCurrentPath() != null && GetCurrentPath().PointCount != 0)
        {
            GetCurrentPath().CloseFigure();
            this.type3Graphics = new Type3FontGraphics();
            this.type3Graphics.ContentElements = contentElements;
            this.type3Graphics.Type3FontData = GetCurrentPath();
        }

        Thread.CurrentThread.CurrentCulture = previousCulture;
    }

    internal void RenderContent()
    {
        RenderElements(false);
    }

    /// <summary>
    /// isImage is kept in renderFlag for the whole walk, and nav takes precedence over resources as
    /// the dictionary checked for ExtGState afterwards.
    /// </summary>
    internal void RenderElements(bool isImage)
    {
        CultureInfo previousCulture = Thread.CurrentThread.CurrentCulture;
        Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;

        this.renderFlag = isImage;
        ResourceDictionary2 tempResource = null == nav ? resources : nav;

        // The transform in effect before any operation runs is recorded as the base, and the full
        // graphics state is saved.
        this.baseTransform = GetGraphics().Transform;
        System.Drawing.Drawing2D.GraphicsState graphicsState = GetGraphics().Save();

        if (contentElements != null)
        {
            foreach (ContentOperation stream in contentElements)
            {
                this.ShowText(stream);
            }
        }

        // The saved state is restored only when no clip state exists; when a clip is active, the
        // Graphics keeps whatever state the operations left.
        if (GetClipState() == null)
        {
            GetGraphics().Restore(graphicsState);
        }

        if (tempResource != null && tempResource.ContainsKey("ExtGState"))
        {
            PdfArray fields = tempResource.GetValue("ExtGState") as PdfArray;
            // The ExtGState entry is removed before its fields are processed, so a later render of
            // the same dictionary does not process them again.
            tempResource.Remove("ExtGState");
            if (fields != null)
            {
                this.ResetClipState();
                this.ProcessFields(fields);
                // A true Type3 flag is consumed here: the flag is removed and the shared image
                // cache is flushed.
                if (tempResource.GetValue("Type3") is PdfBoolean && (tempResource.GetValue("Type3") as PdfBoolean).Value)
                {
                    tempResource.Remove("Type3");
                    PdfNewDocument.Cache.FlushImageCache();//clear the image cache
                }
            }
        }

        Thread.CurrentThread.CurrentCulture = previousCulture;
    }

    /// <summary>
    /// Standard dispose pattern: a second call returns at once, and a finalizer call (disposing
    /// false) only marks the object disposed without touching managed objects.
    /// </summary>
    protected void ReleaseResources(bool disposing)
    {
        if (isDisposed)
        {
            return;
        }
        else
        {
            if (disposing == true)
            {
                if (resources != null)
                {
                    foreach (var ext in resources.GetItems().Values)
                    {
                        // Font viewers held by text parsers in the resources are disposed before
                        // the resource items are cleared.
                        if (ext is TextOperandParser)
                        {
                            if ((ext as TextOperandParser).FontViewer != null)
                            {
                                (ext as TextOperandParser).FontViewer.Dispose();
                            }
                        }
                    }
                    resources.GetItems().Clear();
                    resources = null;
                }

                if (this.currentMatrix != null)
                {
                    this.currentMatrix.Dispose();
                    this.currentMatrix = null;
                }

                if (this.baseMatrix != null)
                {
                    this.baseMatrix.Dispose();
                    this.baseMatrix = null;
                }

                if (this.textMatrix != null)
                {
                    this.textMatrix.Dispose();
                    this.textMatrix = null;
                }

                if (this.fillBrush != null)
                {
                    this.fillBrush.Dispose();
                    this.fillBrush = null;
                }

                // The cache store reference is only dropped, not disposed.
                if (this.cacheStore != null)
                {
                    this.cacheStore = null;
                }

                if (this.graphicsStateStack != null)
                {
                    this.graphicsStateStack.Clear();
                    this.graphicsStateStack = null;
                }

                if (contentElements != null)
                {
                    foreach (ContentOperation item in this.contentElements)
                    {
                        item.Dispose();
                    }
                    this.contentElements.Clear();
                    this.contentElements = null;
                }

                foreach (KeyValuePair<string, Brush> item in this.BrushCache)
                {
                    item.Value.Dispose();
                }
                this.BrushCache.Clear();
            }
            this.isDisposed = true;
        }
    }

    public void Dispose()
    {
        ReleaseResources(true);
        GC.SuppressFinalize(this);
    }

    ~GraphicsRenderer()
    {
        ReleaseResources(false);
    }

    /// <summary>
    /// Drops the resources and operation list without disposing them, unlike ReleaseResources, and
    /// does not mark the renderer disposed.
    /// </summary>
    internal void ReleaseContentState()
    {
        if (this.resources != null)
        {
            this.resources = null;
        }

        if (this.contentElements != null)
        {
            this.contentElements.Clear();
            this.contentElements = null;
        }
    }

    /// <summary>
    /// Does nothing for an empty operand array; unknown keys still save and restore the graphics
    /// state.
    /// </summary>
    private void RunGraphicsOperation(string[] arry)
    {
        if (arry.Length <= 0)
        {
            return;
        }

        System.Drawing.Drawing2D.GraphicsState graphicsState = GetGraphics().Save();
        string tmp = arry[0].Replace("sh", "");
        // The resource key is derived the same way as in ParseActionArguments, from the first
        // operand with "sh" removed.
        if (resources.ContainsKey(tmp))
        {
            ContentHelper shPatter = resources.GetValue(tmp) as ContentHelper;
            if (shPatter == null)
            {
                shPatter = new ContentHelper(resources.GetValue(tmp) as PdfDictionary, tmp);
            }

            // Transparency is copied onto the helper only when it is not fixed; otherwise the
            // helper keeps its own setting.
            if (!IsTransparencyFixed())
            {
                shPatter.HasTransparency = GetTransparency();
            }
            shPatter.Page = GetRenderContext().GetPage();
            shPatter.IsInverted = GetInverted();
            shPatter.PaintContent(GetGraphics(), resources, this);
        }
        // Restoring the saved state keeps transforms and clips applied during painting from
        // leaking into later operations.
        GetGraphics().Restore(graphicsState);
    }

    /// <summary>
    /// Maps the document's rotation to degrees, for example RotateAngle270 to 270; it returns 0
    /// when there is no document or the value matches no case.
    /// </summary>
    int GetPageRotation()
    {
        int rotationAngle = 0;

        if (null != this.Document)
        {
            switch (this.Document.GetRotation())
            {
                case PdfPageRotateAngle.RotateAngle0:
                    rotationAngle = 0;
                    break;
                case PdfPageRotateAngle.RotateAngle90:
                    rotationAngle = 90;
                    break;
                case PdfPageRotateAngle.RotateAngle180:
                    rotationAngle = 180;
                    break;
                case PdfPageRotateAngle.RotateAngle270:
                    rotationAngle = 270;
                    break;
                default:
                    break;
            }
        }

        return rotationAngle;
    }
}
