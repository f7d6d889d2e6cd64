/*
 * Replays a list of content operators under the invariant culture, either to build a Type3 glyph
 * outline or to draw onto a graphics surface, and manages the renderer's teardown. BuildType3Glyph
 * writes two colour values into the operator dictionaries before drawing each item, then wraps any
 * collected path in a Type3FontGraphics object. RenderContent runs every operator between a saved
 * graphics state and a conditional restore, then consumes an array entry from the active resource
 * set. Dispose2 releases owned drawing objects and cached brushes, while ClearResources only drops
 * references. BuildResources flattens a dictionary reached from the document catalog into a
 * ResourceSet.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Globalization;
using System.Threading;
using LanvoDex;
using LanvoDex.Actions;
using LanvoDex.General.Render.Font;

internal partial class Type3GlyphRenderer : IDisposable, IDrawState
{
    internal void BuildType3Glyph()
    {
        // The culture is switched to invariant so numbers are formatted and parsed the same way
        // whatever the user's locale, for example with a decimal point rather than a comma; the
        // saved culture is put back at the end of the method.
        CultureInfo cultureInfo = Thread.CurrentThread.CurrentCulture;
        Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;
        if (contentElements != null)
        {
            // Holds the last operator dictionary seen, so the temporary colour entries can be
            // removed from it after the loop.
            PdfDictionary dictionary = null;
            foreach (ContentOperator item in contentElements)
            {
                if (item.yam() != null)
                {
                    dictionary = item.yam();
                    // Colors are stored as their signed 32-bit ARGB value, so opaque red becomes
                    // -65536.
                    string b = PdfNamedAction.b(""/*MD0wJg2BX5J08A==*/, 19);
                    Color color = xvt().qfs();
                    dictionary.kjb(b, new PdfNumber(color.ToArgb()));
                    string b2 = PdfNamedAction.b(""/*MD0wJg2BX5J08A==*/, 19);
                    color = xvt().qfr();
                    dictionary.kjb(b2, new PdfNumber(color.ToArgb()));
                }
                // DrawPage runs for every item, whether or not it carried a dictionary.
                DrawPage(item);
            }
            if (dictionary != null)
            {
                // Removing the temporary entries keeps later readers of the dictionary from seeing
                // the colours written during the loop.
                dictionary.RemoveKey(PdfNamedAction.b(""/*MD0wJg2BX5J08A==*/, 19));
                dictionary.RemoveKey(PdfNamedAction.b(""/*MD0wJg2BX5J08A==*/, 19));
            }
        }
        // Only a path with at least one point is closed and wrapped; otherwise type3Graphics keeps
        // whatever value it already had.
        if (xvv() != null && xvv().PointCount != 0)
        {
            xvv().CloseFigure();
            type3Graphics = new Type3FontGraphics();
            type3Graphics.ContentElements = contentElements;
            type3Graphics.Type3FontData = xvv();
        }
        Thread.CurrentThread.CurrentCulture = cultureInfo;
    }

    internal void EndRender()
    {
        // Plain rendering with the italic flag off.
        RenderContent(false);
    }

    internal void RenderContent(bool italic)
    {
        CultureInfo cultureInfo = Thread.CurrentThread.CurrentCulture;
        Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;
        isItalic = italic;
        // When FormResources is set, it replaces the page resources for the lookup made after the
        // operators run.
        ResourceSet dic = resources;
        if (FormResources != null)
        {
            dic = FormResources;
        }
        // The transform is captured before Save, so savedTransform reflects the state before any
        // operator changed it.
        savedTransform = xvu().Transform;
        GraphicsState graphicsState = xvu().Save();
        if (contentElements != null)
        {
            foreach (ContentOperator item in contentElements)
            {
                ExecuteOperation(item);
            }
        }
        // The state is restored only when xwh() is null; otherwise changes made by the operators
        // stay on the Graphics object.
        if (xwh() == null)
        {
            xvu().Restore(graphicsState);
        }
        if (dic != null && dic.anxx(PdfNamedAction.b(""/*MD0wJg2BX5J08A==*/, 7)))
        {
            PdfArray fields = dic.anxy(PdfNamedAction.b(""/*MD0wJg2BX5J08A==*/, 7)) as PdfArray;
            // The entry is removed before the walk, so a second render with the same resource set
            // does not process the array again.
            dic.anxw(PdfNamedAction.b(""/*MD0wJg2BX5J08A==*/, 7));
            if (fields != null)
            {
                // xvx() is called before WalkFieldTree starts.
                xvx();
                WalkFieldTree(fields);
                // A true boolean under this key is also removed and triggers agnj on the shared
                // document cache.
                if (dic.anxy(PdfNamedAction.b(""/*MD0wJg2BX5J08A==*/, 7)) is PdfBoolean
                    && (dic.anxy(PdfNamedAction.b(""/*MD0wJg2BX5J08A==*/, 7)) as PdfBoolean).abxd())
                {
                    dic.anxw(PdfNamedAction.b(""/*MD0wJg2BX5J08A==*/, 7));
                    LanvoDex.PdfNewDocument.Cache.agnj();
                }
            }
        }
        Thread.CurrentThread.CurrentCulture = cultureInfo;
    }

    public void Dispose()
    {
        // Managed cleanup happens here, so the finalizer is suppressed.
        Dispose2(disposing: true);
        GC.SuppressFinalize(this);
    }

    protected void Dispose2(bool disposing)
    {
        // Owned objects are touched only on the first explicit dispose; isDisposed is set on both
        // paths, so a later call does nothing.
        if (!isDisposed && disposing)
        {
            if (resources != null)
            {
                // PathData values own a tph object, which is disposed before the set is cleared.
                foreach (object value in resources.anxw().Values)
                {
                    if (value is PathData && (value as PathData).tph != null)
                    {
                        (value as PathData).tph.Dispose();
                    }
                }
                resources.anxw().Clear();
                resources = null;
            }
            if (currentMatrix != null)
            {
                currentMatrix.Dispose();
                currentMatrix = null;
            }
            if (cachedMatrix != null)
            {
                cachedMatrix.Dispose();
                cachedMatrix = null;
            }
            if (BaseTransform != null)
            {
                BaseTransform.Dispose();
                BaseTransform = null;
            }
            if (fillBrush != null)
            {
                fillBrush.Dispose();
                fillBrush = null;
            }
            // The glyph cache is only released as a reference, not disposed.
            if (glyphCache != null)
            {
                glyphCache = null;
            }
            if (graphicsStateStack != null)
            {
                graphicsStateStack.Clear();
                graphicsStateStack = null;
            }
            if (contentElements != null)
            {
                // Each operator is disposed before the list is emptied with yae.
                foreach (ContentOperator item in contentElements)
                {
                    item.Dispose();
                }
                contentElements.yae();
                contentElements = null;
            }
            // Every cached brush is disposed before the dictionary is cleared.
            Dictionary<string, Brush>.Enumerator enumerator2 = brushCache.GetEnumerator();
            while (enumerator2.MoveNext())
            {
                KeyValuePair<string, Brush> current2 = enumerator2.Current;
                current2.Value.Dispose();
            }
            brushCache.Clear();
        }
        isDisposed = true;
    }

    ~Type3GlyphRenderer()
    {
        // Passing false means the finalizer thread never touches other managed objects and only
        // marks the instance disposed.
        Dispose2(disposing: false);
    }

    /// <summary>
    /// Unlike Dispose2, this drops references without disposing the operators or PathData values.
    /// </summary>
    internal void ClearResources()
    {
        if (contentElements != null)
        {
            contentElements.yae();
            contentElements = null;
        }
        if (resources != null)
        {
            resources = null;
        }
    }

    /// <summary>
    /// Converts the page rotation to degrees; a null Page or any other enum value gives 0.
    /// </summary>
    private int GetPageRotation()
    {
        int num = 0;
        if (Page != null)
        {
            switch (Page.zvo())
            {
                case PdfPageRotateAngle.RotateAngle90:
                    num = 90;
                    break;
                case PdfPageRotateAngle.RotateAngle270:
                    num = 270;
                    break;
                case PdfPageRotateAngle.RotateAngle180:
                    num = 180;
                    break;
            }
        }
        return num;
    }

    /// <summary>
    /// Returns an empty set when the catalog lacks the key; otherwise it resolves the catalog
    /// entry, inline or by reference, and goes one level deeper when that dictionary holds the same
    /// key.
    /// </summary>
    private ResourceSet BuildResources()
    {
        ResourceSet resourceSet = new ResourceSet();
        if (!Page.zvm().Document.Catalog.HasKey(PdfNamedAction.b(""/*MD0wJg2BX5J08A==*/, 8)))
        {
            return resourceSet;
        }
        PdfDictionary dictionary = null;
        if (Page.zvm().Document.Catalog.kjc(PdfNamedAction.b(""/*MD0wJg2BX5J08A==*/, 8)) is PdfDictionary)
        {
            dictionary = Page.zvm().Document.Catalog.kjc(PdfNamedAction.b(""/*MD0wJg2BX5J08A==*/, 8)) as PdfDictionary;
        }
        else if (Page.zvm().Document.Catalog.kjc(PdfNamedAction.b(""/*MD0wJg2BX5J08A==*/, 8)) is PdfReference)
        {
            dictionary = (Page.zvm().Document.Catalog.kjc(PdfNamedAction.b(""/*MD0wJg2BX5J08A==*/, 8)) as PdfReference).amal() as PdfDictionary;
        }
        if (dictionary != null && dictionary.HasKey(PdfNamedAction.b(""/*MD0wJg2BX5J08A==*/, 8)))
        {
            dictionary = dictionary.kjc(PdfNamedAction.b(""/*MD0wJg2BX5J08A==*/, 8)) as PdfDictionary;
        }
        // Any exception during the walk ends it, and the entries added so far are returned.
        try
        {
            foreach (KeyValuePair<PdfName2, PdfObject2> current in dictionary.Entries())
            {
                // For these keys, the value is a group whose entries are added one by one; other
                // keys are added as a single resolved value.
                if (current.Key.aeem() == PdfNamedAction.b(""/*MD0wJg2BX5J08A==*/, 8)
                    || current.Key.aeem() == PdfNamedAction.b(""/*MD0wJg2BX5J08A==*/, 8))
                {
                    PdfObject2 value = current.Value;
                    PdfDictionary group;
                    if (value is PdfReference)
                    {
                        group = (value as PdfReference).amal() as PdfDictionary;
                    }
                    else
                    {
                        group = value as PdfDictionary;
                    }
                    foreach (KeyValuePair<PdfName2, PdfObject2> entry in group.Entries())
                    {
                        PdfObject2 item = entry.Value;
                        if (item is PdfReference)
                        {
                            item = (item as PdfReference).amal();
                        }
                        // When Page is set, entries of the first group are wrapped in PathData
                        // tied to the page's document; otherwise the resolved object is stored as
                        // is.
                        if (current.Key.aeem() == PdfNamedAction.b(""/*MD0wJg2BX5J08A==*/, 8) && Page != null)
                        {
                            resourceSet.anxw(entry.Key.aeem(), new PathData(Page.zvm(), item));
                        }
                        else
                        {
                            resourceSet.anxw(entry.Key.aeem(), item);
                        }
                    }
                }
                else
                {
                    // References are resolved with amal so the set holds the target objects, not
                    // the references.
                    PdfObject2 value = current.Value;
                    if (value is PdfReference)
                    {
                        value = (value as PdfReference).amal();
                    }
                    resourceSet.anxw(current.Key.aeem(), value);
                }
            }
        }
        catch (Exception)
        {
        }
        return resourceSet;
    }
}
