/*
 * Turns a settings document into a drawn page: the parsed tree's root goes through a text pass, a
 * layout pass, a style pass and a geometry pass, which collects shapes into one group and may set
 * the page size. A zero width or height falls back to the shapes' bounds before the group is
 * flipped vertically and drawn. A separate helper turns a node's children into one GlyphCache
 * entry, registered in FontCache under its font name.
 */
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;

internal partial class AnnotationPainter
{
    /// <summary>
    /// Reads MediaType and imagename into FontName and Title, and collects attribute pairs from
    /// qualifying children into Lookup.
    /// </summary>
    private void BuildPageEntries(ActionDictionary A_0)
    {
        GlyphCache entry = new GlyphCache();
        string key = string.Empty;
        string value = string.Empty;
        foreach (object obj in A_0.Children)
        {
            // Each child is cast to ActionDictionary, so a child of another type throws
            // InvalidCastException.
            DictionaryEntry dictionaryEntry = (DictionaryEntry)obj;
            ActionDictionary node = (ActionDictionary)dictionaryEntry.Value;
            if (node.Name == "")
            {
                if (node.Attributes.ContainsKey("MediaType"))
                {
                    entry.FontName = node.Attributes["MediaType"].ToString();
                }
                if (node.Attributes.ContainsKey("imagename"))
                {
                    entry.Title = node.Attributes["imagename"].ToString();
                }
            }
            if (node.Name == "" || node.Name == "")
            {
                // Resetting per child keeps one child's pair from leaking into the next.
                key = string.Empty;
                value = string.Empty;
                if (node.Attributes.ContainsKey(""))
                {
                    key = node.Attributes[""].ToString();
                }
                if (node.Attributes.ContainsKey(""))
                {
                    value = node.Attributes[""].ToString();
                }
                if (node.Name == "")
                {
                    key = "";
                }
                // Empty keys are skipped and the first value seen for a key wins.
                if (!string.IsNullOrEmpty(key) && !entry.Lookup.ContainsKey(key))
                {
                    entry.Lookup.Add(key, value);
                }
            }
        }
        // An entry with no font name is dropped.
        if (!string.IsNullOrEmpty(entry.FontName))
        {
            this.FontCache.Add(entry.FontName, entry);
        }
    }

    public AnnotationPainter()
    {
    }

    public AnnotationPainter(ContentEncoder encoder)
    {
        this.context = encoder;
    }

    internal RenderContext MeasurePage(string A_0)
    {
        LayoutDefaults layoutDefaults = SettingsParser.ParseDocument(A_0);
        this.WriteNodeText(layoutDefaults.Root, false);
        ShapeGroup2 shapeGroup = new ShapeGroup2();
        SizeF sizeF = new SizeF(0f, 0f);
        // Only ApplyLayout receives sizeF by reference, so only it can set the page size.
        this.LayoutNode(layoutDefaults.Root, sizeF, false);
        this.ApplyStyles(layoutDefaults.Root);
        this.ApplyLayout(layoutDefaults.Root, shapeGroup, ref sizeF);
        // Bounds are measured from the origin: bounds at (10,20) sized 100×50 give width 110 and
        // height 70.
        if (sizeF.Width == 0f || sizeF.Height == 0f)
        {
            BoundsCalculator2 boundsCalculator = new BoundsCalculator2();
            RectangleF rectangleF = boundsCalculator.GetBounds(shapeGroup);
            if (sizeF.Width == 0f)
            {
                sizeF.Width = rectangleF.Right;
            }
            if (sizeF.Height == 0f)
            {
                sizeF.Height = rectangleF.Bottom;
            }
        }
        RenderContext renderContext = new RenderContext(sizeF.Width, sizeF.Height);
        // Multiply needs an existing transform.
        if (TransformMatrix3.AreEqual(shapeGroup.GetTransform(), null))
        {
            shapeGroup.SetTransform(new TransformMatrix3());
        }
        // Prepending y' = Height − y moves the origin to the bottom; with height 70, y=0 maps to
        // 70.
        shapeGroup.GetTransform().Multiply(new TransformMatrix3(1f, 0f, 0f, -1f, 0f, sizeF.Height), MatrixOrder.Prepend);
        renderContext.Draw(shapeGroup);
        return renderContext;
    }
}
