/*
 * Lays out a tree of SvgNode elements and measures path geometry. ArrangeNode is the recursive
 * entry point: it registers named nodes in lookupTable, skips nodes that HasValidAttributes
 * rejects, and dispatches on the node id to a rendering method. ArrangeChildren and ArrangeContent
 * resolve references between sibling nodes through classMap and track nestingDepth as referenced
 * nodes are rendered. MeasureNode builds a path for a node and returns only the size of its
 * bounds, while InterpolateCurve and ExpandToInclude are geometry helpers for sampling a curve and
 * growing a rectangle.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using LanvoDex.Actions;
using System.Drawing;

internal partial class PathDataParser
{
    /// <summary>
    /// Reads controlPoints as four x,y pairs at indices 0 to 7 and samples count points with the
    /// parameter spread evenly from 0 to 1 inclusive; for count 5 the parameters are 0, 0.25, 0.5,
    /// 0.75 and 1.
    /// </summary>
    internal static PointF[] InterpolateCurve(float[] controlPoints, int count)
    {
        PointF[] result = new PointF[count];
        for (int i = 0; i < count; ++i)
        {
            float num = (float)i / (float)(count - 1);
            result[i] = BezierGeometry.EvaluateCubicBezier(new PointF(controlPoints[0], controlPoints[1]), new PointF(controlPoints[2], controlPoints[3]), new PointF(controlPoints[4], controlPoints[5]), new PointF(controlPoints[6], controlPoints[7]), num);
        }
        return result;
    }

    /// <summary>
    /// RectangleF is a struct, so rect arrives as a copy and the grown copy is returned. The right
    /// and bottom edges are stretched first, then the left and top edges move out while width and
    /// height grow by the same amount. For example, rect (0,0,10,10) with point (15,-5) gets Width
    /// 15, then Y -5 and Height 15, giving (0,-5,15,15).
    /// </summary>
    private RectangleF ExpandToInclude(PointF point, RectangleF rect)
    {
        if (point.X > rect.X)
        {
            var num = point.X - rect.X;
            if (num > rect.Width)
            {
                rect.Width = num;
            }
        }
        if (point.Y > rect.Y)
        {
            var num = point.Y - rect.Y;
            if (num > rect.Height)
            {
                rect.Height = num;
            }
        }
        if (point.X < rect.X)
        {
            var num = rect.X - point.X;
            rect.X -= num;
            rect.Width += num;
        }
        if (point.Y < rect.Y)
        {
            var num = rect.Y - point.Y;
            rect.Y -= num;
            rect.Height += num;
        }
        return rect;
    }

    /// <summary>
    /// Creates a fresh BoundsCalculator3 for each call, so no measuring state carries over between
    /// elements.
    /// </summary>
    private static RectangleF GetBoundsOf(PathElement2 element)
    {
        BoundsCalculator3 calculator = new BoundsCalculator3();
        return calculator.Measure(element);
    }

    /// <summary>
    /// Chooses a path builder by the node id and measures the built path. Only Size is copied, so
    /// the returned Location stays at (0,0); a null or unmatched id returns an all-zero rectangle.
    /// </summary>
    private RectangleF MeasureNode(SvgNode node, SizeF size)
    {
        RectangleF result = default(RectangleF);
        string id = node.Id;
        if (id == null)
        {
            return result;
        }
        if (id == PdfNamedAction.b("Extract", 18))
        {
            // Wraps the built segment path in a PathGeometry2 before measuring, as the rect branch
            // below also does.
            PathGeometry2 segmentPath = new PathGeometry2();
            segmentPath.AddPath((PathElement2)this.BuildSegmentPath(node, true, size));
            result.Size = GetBoundsOf((PathElement2)segmentPath).Size;
        }
        else if (id == PdfNamedAction.b("SaveAs", 18))
        {
            PathGeometry2 rectPath = new PathGeometry2();
            rectPath.AddPath((PathElement2)this.BuildRectPath(node, size));
            result.Size = GetBoundsOf((PathElement2)rectPath).Size;
        }
        else if (id == PdfNamedAction.b("PrintPages", 18))
        {
            PathGeometry2 path = this.ParsePathData(node, size, false);
            result.Size = GetBoundsOf((PathElement2)path).Size;
        }
        else if (id == PdfNamedAction.b("ZoomInXY", 18))
        {
            // This branch and the next call BuildCoordinateBlock with the same arguments, so both
            // ids measure the same way.
            PathGeometry2 coordinatePath = this.BuildCoordinateBlock(node, size, true);
            result.Size = GetBoundsOf((PathElement2)coordinatePath).Size;
        }
        else if (id == PdfNamedAction.b("ZoomOut", 18))
        {
            PathGeometry2 coordinatePath2 = this.BuildCoordinateBlock(node, size, true);
            result.Size = GetBoundsOf((PathElement2)coordinatePath2).Size;
        }
        else if (id == PdfNamedAction.b("ZoomIn", 18))
        {
            PathBuilder4 borderPath = this.BuildBorderPath(node, size, true);
            result.Size = GetBoundsOf((PathElement2)borderPath).Size;
        }
        return result;
    }

    /// <summary>
    /// Returns false only when the attribute is present and one of its entries names the rejected
    /// key while its value contains none of the three marker strings. If the attribute is missing,
    /// or no entry matches, the node passes.
    /// </summary>
    private bool HasValidAttributes(SvgNode node)
    {
        if (node.Attributes.ContainsKey(PdfNamedAction.b("Execute", 4)))
        {
            string text = node.Attributes[PdfNamedAction.b("Execute", 4)].ToString();
            // Splits the attribute text into entries, then splits each entry into a name and a
            // value; empty pieces are dropped by RemoveEmptyEntries.
            string[] array = text.Split(new string[]
            {
                    PdfNamedAction.b("P", 4)
            }, StringSplitOptions.RemoveEmptyEntries);
            for (int i = 0; i < array.Length; i++)
            {
                string text2 = array[i];
                string[] array4 = text2.Split(new string[]
                {
                        PdfNamedAction.b("EmText", 4)
                }, StringSplitOptions.RemoveEmptyEntries);
                string text3 = array4[0].Trim();
                string text4 = "";
                // An entry with no separator gets an empty value, which contains none of the
                // markers, so a matching name alone is enough to reject.
                if (array4.Length > 1)
                {
                    text4 = array4[1].Trim();
                }
                if (text3 == PdfNamedAction.b("SaveAs", 4)
                    && !text4.Contains(PdfNamedAction.b("Format", 4))
                    && !text4.Contains(PdfNamedAction.b("", 4))
                    && !text4.Contains(PdfNamedAction.b("", 4)))
                {
                    return false;
                }
            }
        }
        return true;
    }

    /// <summary>
    /// Any exception thrown here or inside a dispatched method is caught and discarded, so a
    /// failing node is silently skipped and the caller goes on with its siblings.
    /// </summary>
    private void ArrangeNode(SvgNode node, ChartSeriesElement series, SizeF size, bool annotationFlag, bool targetFlag)
    {
        try
        {
            if (node.Attributes.ContainsKey(PdfNamedAction.b("Name", 17)))
            {
                // The first node registered under a cleaned name is kept, and later nodes with the
                // same name do not replace it.
                string text = node.Attributes[PdfNamedAction.b("Name", 17)].ToString().Replace(PdfNamedAction.b("Next", 17), "");
                if (!this.lookupTable.ContainsKey(text))
                {
                    this.lookupTable.Add(text, node);
                }
            }
            // Registration happens before this check, so even rejected nodes can be found in
            // lookupTable.
            if (!this.HasValidAttributes(node))
            {
                return;
            }
            string id = node.Id;
            if (id == null)
            {
                return;
            }
            // The id-to-index table is built once, on the first call, and stored in the static
            // SymbolTables.NameIndex76 for reuse by later calls. Ids missing from it end
            // processing of the node.
            if (SymbolTables.NameIndex76 == null)
            {
                Dictionary<string, int> dictionary = new Dictionary<string, int>(15);
                dictionary.Add(PdfNamedAction.b("FitPage", 17), 0);
                dictionary.Add(PdfNamedAction.b("FitVisible", 17), 1);
                dictionary.Add(PdfNamedAction.b("FitWidth", 17), 2);
                dictionary.Add(PdfNamedAction.b("FitHeight", 17), 3);
                dictionary.Add(PdfNamedAction.b("Actual", 17), 4);
                dictionary.Add(PdfNamedAction.b("SaveAs", 17), 5);
                dictionary.Add(PdfNamedAction.b("Extract", 17), 6);
                dictionary.Add(PdfNamedAction.b("Name", 17), 7);
                dictionary.Add(PdfNamedAction.b("Execute", 17), 8);
                dictionary.Add(PdfNamedAction.b("Next", 17), 9);
                dictionary.Add(PdfNamedAction.b("PrintPages", 17), 10);
                dictionary.Add(PdfNamedAction.b("ZoomIn", 17), 11);
                dictionary.Add(PdfNamedAction.b("ZoomInXY", 17), 12);
                dictionary.Add(PdfNamedAction.b("ZoomOut", 17), 13);
                dictionary.Add(PdfNamedAction.b("Run", 17), 14);
                SymbolTables.NameIndex76 = dictionary;
            }
            int index;
            if (!SymbolTables.NameIndex76.TryGetValue(id, out index))
            {
                return;
            }
            switch (index)
            {
                case 0:
                    this.ClearState(node);
                    break;
                case 1:
                    this.RenderAnnotation(node, series, size, annotationFlag);
                    break;
                case 2:
                    this.AppendTextRun(node, series, size);
                    break;
                case 3:
                    this.RenderImages(node, series, size);
                    break;
                case 4:
                    this.ExportEntries(node, series, size);
                    break;
                case 5:
                    this.TryReadEntry(node);
                    break;
                case 6:
                    this.ProcessContentEntry(node, series, size, true);
                    break;
                case 7:
                    this.AppendTextRunClipped(node, series, size, true);
                    break;
                case 8:
                    this.AppendTextRunClipped(node, series, size, false);
                    break;
                case 9:
                    {
                        // Removes the matching property entry and adds it back before RenderTarget
                        // runs.
                        Hashtable properties = node.Properties;
                        if (properties.ContainsKey(PdfNamedAction.b("", 17))
                            && object.ReferenceEquals(properties[PdfNamedAction.b("", 17)], PdfNamedAction.b("", 17)))
                        {
                            properties.Remove(PdfNamedAction.b("", 17));
                            properties.Add(PdfNamedAction.b("", 17), PdfNamedAction.b("", 17));
                        }
                        this.RenderTarget(node, series, size, targetFlag);
                        break;
                    }
                case 10:
                    // Which field renderers run depends on the parent's id. When the parent id
                    // equals the key shared by both conditions, RenderTextField and
                    // RenderFormField both run.
                    if (node.ParentNode.Id == PdfNamedAction.b("Next", 17) || node.ParentNode.Id == PdfNamedAction.b("", 17))
                    {
                        this.RenderTextField(node, series, size);
                    }
                    if (node.ParentNode.Id == PdfNamedAction.b("", 17))
                    {
                        this.RenderFormField(node, series, size);
                    }
                    break;
                case 11:
                    // lineAdvance is reset before columns are measured so that each such node
                    // starts its line spacing from zero.
                    this.lineAdvance = 0f;
                    this.MeasureColumns(node, size);
                    break;
                case 12:
                    this.ComposeLines(node, series, size);
                    break;
                case 13:
                    this.RenderAction(node, series, size, true);
                    break;
                case 14:
                    // Recurses into every child with the same series, size and flags; each child
                    // goes through the same registration and validity checks.
                    foreach (DictionaryEntry dictionaryEntry in node.Children)
                    {
                        this.ArrangeNode((SvgNode)dictionaryEntry.Value, series, size, annotationFlag, targetFlag);
                    }
                    break;
            }
        }
        catch (Exception)
        {
        }
    }

    /// <summary>
    /// Copies only keys that the source has and the target lacks, so values already on the target
    /// are never overwritten.
    /// </summary>
    private void CopyAttributes(SvgNode source, SvgNode target, string[] keys)
    {
        string[] array = keys;
        for (int i = 0; i < array.Length; i++)
        {
            string text = array[i];
            if (source.Attributes.ContainsKey(text))
            {
                if (!target.Attributes.ContainsKey(text))
                {
                    target.Attributes.Add(text, source.Attributes[text]);
                }
            }
        }
    }

    /// <summary>
    /// Runs two passes over the children. The first fills classMap with every named child, and the
    /// second sends matching children to ArrangeContent, so a reference to a later sibling can
    /// already be resolved.
    /// </summary>
    private void ArrangeChildren(SvgNode node, ChartSeriesElement series, SizeF size)
    {
        for (int i = 0; i < node.Children.Count; i++)
        {
            SvgNode child = (SvgNode)node.Children[i];
            if (child.Attributes.ContainsKey(PdfNamedAction.b("Name", 4)))
            {
                // Children with this id inherit four attributes from the parent before they are
                // registered.
                if (child.Id == PdfNamedAction.b("Next", 4))
                {
                    this.CopyAttributes(node, child, new string[]
                    {
                            PdfNamedAction.b("JavaScript", 4),
                            PdfNamedAction.b("Rect", 4),
                            PdfNamedAction.b("Annots", 4),
                            PdfNamedAction.b("Contents", 4)
                    });
                }
                this.classMap.Add(child.Attributes[PdfNamedAction.b("Name", 4)], child);
            }
        }
        for (int j = 0; j < node.Children.Count; j++)
        {
            SvgNode child2 = (SvgNode)node.Children[j];
            string id = child2.Id;
            if (id != null && id == PdfNamedAction.b("", 4))
            {
                this.ArrangeContent(child2, series, size);
            }
        }
    }

    /// <summary>
    /// Each block below resolves the node's reference attribute through classMap, copies one
    /// attribute onto the referenced node if the source has it, and renders that node with
    /// RenderImages. Each render raises nestingDepth by one.
    /// </summary>
    private void ArrangeContent(SvgNode node, ChartSeriesElement series, SizeF size)
    {
        if (node.Attributes.ContainsKey(PdfNamedAction.b("Next", 1))
            && this.classMap.ContainsKey(node.Attributes[PdfNamedAction.b("Next", 1)]))
        {
            SvgNode target = (SvgNode)this.classMap[node.Attributes[PdfNamedAction.b("Next", 1)].ToString()];
            if (node.Attributes.ContainsKey(PdfNamedAction.b("Annots", 1)))
            {
                target.Attributes.Add(PdfNamedAction.b("Annots", 1), node.Attributes[PdfNamedAction.b("Annots", 1)].ToString());
            }
            this.nestingDepth++;
            this.RenderImages(target, series, size);
        }
        if (node.Attributes.ContainsKey(PdfNamedAction.b("Next", 1))
            && this.classMap.ContainsKey(node.Attributes[PdfNamedAction.b("Next", 1)]))
        {
            SvgNode target2 = (SvgNode)this.classMap[node.Attributes[PdfNamedAction.b("Next", 1)].ToString()];
            if (node.Attributes.ContainsKey(PdfNamedAction.b("Annots", 1)))
            {
                target2.Attributes.Add(PdfNamedAction.b("Annots", 1), node.Attributes[PdfNamedAction.b("Annots", 1)].ToString());
            }
            // CurrentIndex receives the depth before it is incremented, so after the first block
            // has run it reads one more than the depth at entry.
            target2.CurrentIndex = this.nestingDepth;
            this.nestingDepth++;
            this.RenderImages(target2, series, size);
        }
    }
}
