/*
 * Renders a page's content stream onto a System.Drawing canvas: it resolves named resources for
 * the "Do" operator, draws resource objects inside saved canvas state, and walks every content
 * element to draw it. Parsing and drawing run under the invariant culture, and the previous thread
 * culture is put back afterwards. A parent/child renderer link decides whether the canvas state is
 * restored after drawing. Disposal releases fonts, matrices, brushes and content elements, and
 * page rotation is mapped to degrees.
 */
using LanvoDex;
using LanvoDex.General.Render.Font;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Globalization;
using System.Threading;

internal partial class ContentStreamRenderer : IDisposable, IPageStyle
{
    /// <summary>
    /// Strips backslashes from the first operand to get a resource name and looks it up in
    /// resources. For example, "Fm\1" becomes "Fm1". Returns null when Params is empty, the name is
    /// absent, or neither subtype test matches.
    /// </summary>
    private Dictionary<string, object> BuildOperandDictionary(string[] Params)
    {
        Dictionary<string, object> dic = null;

        if (Params.Length <= 0)
            return dic;

        string PlaceCommand = Params[0].Replace(@"\", "");

        if (resources.Contains(PlaceCommand))
        {
            ContentOperator xobject = resources.Get(PlaceCommand) as ContentOperator;

            if (xobject == null)
            {
                // The entry is stored as a raw PdfDictionary rather than a ContentOperator, so it
                // is wrapped here under the same name.
                xobject = new ContentOperator(resources.Get(PlaceCommand) as PdfDictionary, PlaceCommand);
            }

            if (xobject.GetSubtype() == "")
            {
                dic = new Dictionary<string, object>();

                dic.Add("xobitem", xobject.GetSubtype());
                dic.Add("", PlaceCommand);
            }
            else if (xobject.GetSubtype() == "")
            {
                dic = xobject.ToDictionary(resources);
            }
        }

        return dic;
    }

    /// <summary>
    /// Draws the named resource object onto Canvas. The drawing is bracketed by Save and Restore so
    /// that transform or clip changes made by the object do not leak into later operators. It
    /// returns before Save when there are no operands, so no Restore is left unmatched.
    /// </summary>
    private void ApplyStateOperator(string[] Params)
    {
        if (Params.Length <= 0)
            return;

        GraphicsState oldState = Canvas.Save();

        string ColorName = Params[0].Replace(@"\", "");

        if (resources.Contains(ColorName))
        {
            ContentOperator xobject = resources.Get(ColorName) as ContentOperator;

            if (xobject == null)
            {
                xobject = new ContentOperator(resources.Get(ColorName) as PdfDictionary, ColorName);
            }

            // The pending-clip flag is handed on only while drawing is not suppressed.
            if (!IsSuppressed)
            {
                xobject.SetClipPending(IsClipPending);
            }

            // Context and path-open state must be set before Draw, because Draw is the call that
            // consumes them.
            xobject.SetContext(Page.GetContext());
            xobject.SetPathOpen(IsPathOpen);
            xobject.Draw(Canvas, resources, this);
        }

        Canvas.Restore(oldState);
    }

    /// <summary>
    /// Scans every content element for the "Do" operator and returns the dictionary built for it.
    /// Each "Do" overwrites the previous result, so the last one wins, even when its lookup yields
    /// null. Returns null when there are no elements or no "Do".
    /// </summary>
    internal Dictionary<string, object> CollectOperands()
    {
        Dictionary<string, object> dic = null;

        string _oc = null;
        string[] _operators = null;

        char opt = default(char);

        char[] _ct = this.delimiters;

        int i;

        if (ContentElements == null)
            return null;

        foreach (ContentOperation element in this.ContentElements)
        {
            _oc = element.GetText();
            _operators = element.GetOperands();
            element.GetDictionary();

            // Every occurrence of each delimiter character is removed, and the text is then
            // trimmed, so only the bare operator name reaches the switch.
            for (i = 0; i < _ct.Length; i++)
            {
                opt = _ct[i];
                if (_oc.Contains(opt.ToString()))
                {
                    _oc = _oc.Replace(opt.ToString(), "");
                }
            }

            switch (_oc.Trim())
            {
                case ("Do"):
                    dic = BuildOperandDictionary(_operators);
                    break;
            }
        }

        return dic;
    }

    /// <summary>
    /// Switches to the invariant culture so number handling does not depend on the user's locale.
    /// Before each element is drawn through DrawPage, its dictionary, if it has one, receives the
    /// current stroke and fill colours as ARGB integers. The drawing therefore sees the colours in
    /// effect at that point in the stream.
    /// </summary>
    internal void ApplyColorsToResources()
    {
        CultureInfo oldCI = Thread.CurrentThread.CurrentCulture;

        Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;

        if (this.ContentElements != null)
        {
            PdfDictionary elementDic = null;

            foreach (ContentOperation element in this.ContentElements)
            {
                if (element.GetDictionary() != null)
                {
                    elementDic = element.GetDictionary();
                    elementDic.SetValue2("", new PdfNumber(DrawState.StrokeColor.ToArgb()));
                    elementDic.SetValue2("", new PdfNumber(DrawState.FillColor.ToArgb()));
                }

                this.DrawPage(element);
            }

            if (elementDic != null)
            {
                elementDic.Remove("");
                elementDic.Remove("");
            }
        }

        // A non-empty accumulated path is closed and packaged, together with the content elements,
        // as Type3 font graphics. A null path or one with zero points is skipped.
        if (this.CurrentPath2 != null && this.CurrentPath2.PointCount != 0)
        {
            this.CurrentPath2.CloseFigure();

            Type3Graphics = new Type3FontGraphics();
            Type3Graphics.ContentElements = ContentElements;
            Type3Graphics.Type3FontData = CurrentPath2;
        }

        Thread.CurrentThread.CurrentCulture = oldCI;
    }

    internal void Render()
    {
        this.RenderContent(false);
    }

    /// <summary>
    /// Elements are drawn with inherited resources in preference to the renderer's own. A pending
    /// array entry found in that dictionary is processed afterwards as a path.
    /// </summary>
    internal void RenderContent(bool hasAssignedTransformMatrix)
    {
        PropertyBag2 dic = null;

        CultureInfo oldCI = Thread.CurrentThread.CurrentCulture;
        Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;

        this.isRendering = hasAssignedTransformMatrix;
        dic = this.resources;

        if (this.inheritedResources != null)
        {
            dic = this.inheritedResources;
        }

        // The canvas transform is captured before Save, so it records the transform in effect when
        // rendering began.
        this.baseTransform = Canvas.Transform;
        GraphicsState oldState = Canvas.Save();

        if (this.ContentElements != null)
        {
            foreach (ContentOperation element in this.ContentElements)
            {
                this.Drawing(element);
            }
        }

        // Only the top-level renderer restores the canvas. A nested renderer leaves its state for
        // its parent to restore.
        if (this.ParentRenderer == null)
        {
            Canvas.Restore(oldState);
        }

        if (dic != null && dic.Contains(""))
        {
            PdfArray array = dic.Get("") as PdfArray;
            // The entry is removed before it is processed, so a later render over the same
            // dictionary does not process it again.
            dic.Remove("");

            if (array != null)
            {
                this.BeginPath();
                this.ProcessArray(array);

                // When the boolean flag is present and true, it is consumed and the shared
                // document cache is cleared.
                if (dic.Get("") is PdfBooleanObject && (dic.Get("") as PdfBooleanObject).GetValue())
                {
                    dic.Remove("");
                    PdfNewDocument.Cache.Clear();
                }
            }
        }

        Thread.CurrentThread.CurrentCulture = oldCI;
    }

    public void Dispose()
    {
        this.ReleaseResources(true);
        GC.SuppressFinalize(this);
    }

    /// <summary>
    /// When A_0 is true (the Dispose path), it disposes fonts, matrices, the fill brush, content
    /// elements and cached brushes. On the finalizer path it only marks the object disposed,
    /// because managed objects may already have been finalized. The isDisposed check turns repeat
    /// calls into no-ops.
    /// </summary>
    protected void ReleaseResources(bool A_0)
    {
        if (!this.isDisposed)
        {
            if (A_0)
            {
                if (this.resources != null)
                {
                    foreach (object obj2 in this.resources.Entries.Values)
                    {
                        // Only FontCatalog entries that hold a current font are disposed. Every
                        // entry is then cleared from the dictionary.
                        if (((obj2 is FontCatalog)) &&
                            ((obj2 as FontCatalog).CurrentFont != null))
                        {
                            (obj2 as FontCatalog).CurrentFont.Dispose();
                        }
                    }

                    this.resources.Entries.Clear();
                    this.resources = null;
                }
                if (this.CurrentMatrix != null)
                {
                    this.CurrentMatrix.Dispose();
                    this.CurrentMatrix = null;
                }
                if (this.SavedMatrix != null)
                {
                    this.SavedMatrix.Dispose();
                    this.SavedMatrix = null;
                }
                if (this.ParsedMatrix != null)
                {
                    this.ParsedMatrix.Dispose();
                    this.ParsedMatrix = null;
                }

                if (fillBrush != null)
                {
                    fillBrush.Dispose();
                    fillBrush = null;
                }

                if (this.CurrentPath != null)
                {
                    this.CurrentPath = null;
                }

                if (GraphicsStateStack != null)
                {
                    GraphicsStateStack.Clear();
                    GraphicsStateStack = null;
                }

                if (this.ContentElements != null)
                {
                    foreach (ContentOperation element in this.ContentElements)
                    {
                        element.Dispose();
                    }

                    this.ContentElements.Release();
                    this.ContentElements = null;
                }

                // Cached System.Drawing brushes hold native GDI+ handles, so each one is disposed
                // before the cache is cleared.
                foreach (KeyValuePair<string, Brush> kvp in brushCache)
                {
                    kvp.Value.Dispose();
                }

                brushCache.Clear();
            }
        }

        this.isDisposed = true;
    }

    ~ContentStreamRenderer()
    {
        // Passes false so that no managed objects are touched from the finalizer thread.
        this.ReleaseResources(false);
    }

    /// <summary>
    /// Drops the resources and releases the content element list without disposing individual
    /// elements or fonts. The renderer itself stays undisposed.
    /// </summary>
    internal void ClearContent()
    {
        if (this.resources != null)
        {
            this.resources = null;
        }
        if (this.ContentElements != null)
        {
            this.ContentElements.Release();
            this.ContentElements = null;
        }
    }

    /// <summary>
    /// Maps the page's rotation to degrees: RotateAngle90 gives 90, RotateAngle180 gives 180 and
    /// RotateAngle270 gives 270. A null page or any other angle gives 0.
    /// </summary>
    private int GetPageRotation()
    {
        int pageRotate = 0;
        if (!(this.page == null))
        {
            if (this.page.GetRotationAngle() == PdfPageRotateAngle.RotateAngle270)
            {
                pageRotate = 270;
            }
            else if (this.page.GetRotationAngle() == PdfPageRotateAngle.RotateAngle90)
            {
                pageRotate = 90;
            }
            else if (this.page.GetRotationAngle() == PdfPageRotateAngle.RotateAngle180)
            {
                pageRotate = 180;
            }
        }
        return pageRotate;
    }
}
