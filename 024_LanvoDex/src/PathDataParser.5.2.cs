internal partial class PathDataParser {
    /// <summary>
    /// Builds count points, one per step value t, by passing the first eight entries of
    /// controlPoints (read as four x,y pairs) and t to ArcGeometry.hrx. A count of 0 returns an
    /// empty array, and a negative count makes the array allocation throw.
    /// </summary>
    internal static System.Drawing.PointF[] SampleBezierPoints(float[] controlPoints, int count){
        System.Drawing.PointF[] points = new System.Drawing.PointF[count];
        for (int index = 0; index < count; index++)
        {
            // The step runs evenly from 0 to 1 inclusive, so count = 5 gives t = 0, 0.25, 0.5,
            // 0.75, 1. With count = 1 the float division is 0/0, which gives NaN.
            float t = (float)index / (float)(count - 1);
            points[index] = ArcGeometry.hrx(new System.Drawing.PointF(controlPoints[0], controlPoints[1]), new System.Drawing.PointF(controlPoints[2], controlPoints[3]), new System.Drawing.PointF(controlPoints[4], controlPoints[5]), new System.Drawing.PointF(controlPoints[6], controlPoints[7]), t);
        }
        return points;
    }
    /// <summary>
    /// Grows bounds just enough to contain point and returns the result. RectangleF is a struct, so
    /// the caller's rectangle is not changed. Example: bounds (10,10,5,5) and point (20,8) widen to
    /// Width 10, then shift Y to 8 with Height 7, giving (10,8,10,7).
    /// </summary>
    private System.Drawing.RectangleF ClampRectangleToBounds(System.Drawing.PointF point, System.Drawing.RectangleF bounds){
        if (point.X > bounds.X)
        {
            // The right and bottom edges are extended first, using the original X and Y, so the
            // needed width is measured from the left edge that has not moved yet.
            float width = point.X - bounds.X;
            if (width > bounds.Width)
            {
                bounds.Width = width;
            }
        }
        if (point.Y > bounds.Y)
        {
            float height = point.Y - bounds.Y;
            if (height > bounds.Height)
            {
                bounds.Height = height;
            }
        }
        // Extending left moves X back by the gap and adds the same gap to Width, which keeps the
        // right edge fixed. A point already inside the rectangle changes nothing.
        if (point.X < bounds.X)
        {
            float deltaX = bounds.X - point.X;
            bounds.X -= deltaX;
            bounds.Width += deltaX;
        }
        if (point.Y < bounds.Y)
        {
            float deltaY = bounds.Y - point.Y;
            bounds.Y -= deltaY;
            bounds.Height += deltaY;
        }
        return bounds;
    }
    /// <summary>
    /// A new BoundsCalculator is created on every call, so no measuring state carries over between
    /// elements.
    /// </summary>
    private static System.Drawing.RectangleF ComputeElementBounds(ContentElement element){
        BoundsCalculator calculator = new BoundsCalculator();
        return calculator.__nf5ca38f748a1d6eaf726b8a4(element);
    }
    /// <summary>
    /// Builds a geometry for the node with the builder chosen by its name, measures it, and returns
    /// only that size. The location always stays at (0,0).
    /// </summary>
    private System.Drawing.RectangleF MeasureFieldBounds(ContentNode node, System.Drawing.SizeF size){
        int key = 3;
        // A null name, or a name that matches none of the branches, returns this empty rectangle.
        System.Drawing.RectangleF bounds = default(System.Drawing.RectangleF);
        string name = node.Name;
        if (name == null)
        {
            return bounds;
        }
        // The branches are tested in order and the first name that matches decides which builder
        // runs.
        if (name == LanvoDex.Actions.PdfNamedAction.b("",key))
        {
            // The curve and path builders produce content that hxz adds to a fresh GraphicsPath2.
            // The other branches measure the object their builder returns directly.
            GraphicsPath2 curvePath = new GraphicsPath2();
            curvePath.hxz(BuildCurvePath(node, true, size));
            bounds.Size = ComputeElementBounds(curvePath).Size;
        }
        else if (name == LanvoDex.Actions.PdfNamedAction.b("",key))
        {
            GraphicsPath2 path = new GraphicsPath2();
            path.hxz(BuildPath(node, size));
            bounds.Size = ComputeElementBounds(path).Size;
        }
        else if (name == LanvoDex.Actions.PdfNamedAction.b("",key))
        {
            // ParsePath is called with false here, while BuildCurvePath, BuildShapePath and
            // BuildBorderPath are called with true.
            GraphicsPath2 parsedPath = ParsePath(node, size, false);
            bounds.Size = ComputeElementBounds(parsedPath).Size;
        }
        else if (name == LanvoDex.Actions.PdfNamedAction.b("",key))
        {
            GraphicsPath2 shapePath = BuildShapePath(node, size, true);
            bounds.Size = ComputeElementBounds(shapePath).Size;
        }
        else if (name == LanvoDex.Actions.PdfNamedAction.b("",key))
        {
            GraphicsPath2 shapePath = BuildShapePath(node, size, true);
            bounds.Size = ComputeElementBounds(shapePath).Size;
        }
        else if (name == LanvoDex.Actions.PdfNamedAction.b("",key))
        {
            CurvePath borderPath = BuildBorderPath(node, size, true);
            bounds.Size = ComputeElementBounds(borderPath).Size;
        }
        return bounds;
    }
    /// <summary>
    /// Decides from one node property whether the node should be processed. The result is true when
    /// the property is missing, or when no declaration in it trips the rule checked below.
    /// </summary>
    private bool HasMatchingValue(ContentNode node){
        int key = 7;
        if (!node.Properties.ContainsKey(LanvoDex.Actions.PdfNamedAction.b("",key)))
        {
            return true;
        }
        string text = node.Properties[LanvoDex.Actions.PdfNamedAction.b("",key)].ToString();
        // Empty pieces are dropped, so repeated or trailing separators do not create empty
        // declarations.
        string[] declarations = text.Split(new string[] { LanvoDex.Actions.PdfNamedAction.b("",key) }, System.StringSplitOptions.RemoveEmptyEntries);
        for (int index = 0; index < declarations.Length; index++)
        {
            string declaration = declarations[index];
            // Each declaration is split into a name part and an optional value part, and both
            // parts are trimmed.
            string[] pair = declaration.Split(new string[] { LanvoDex.Actions.PdfNamedAction.b("",key) }, System.StringSplitOptions.RemoveEmptyEntries);
            string propertyName = pair[0].Trim();
            // A declaration without a value part gets an empty value, so the Contains checks below
            // find nothing and the name test alone decides.
            string propertyValue = "";
            if (pair.Length > 1)
            {
                propertyValue = pair[1].Trim();
            }
            // The result is false only when the name matches and the value contains none of the
            // three listed substrings. The first such declaration ends the scan.
            if (propertyName == LanvoDex.Actions.PdfNamedAction.b("",key)
                && !propertyValue.Contains(LanvoDex.Actions.PdfNamedAction.b("",key))
                && !propertyValue.Contains(LanvoDex.Actions.PdfNamedAction.b("",key))
                && !propertyValue.Contains(LanvoDex.Actions.PdfNamedAction.b("",key)))
            {
                return false;
            }
        }
        return true;
    }
    /// <summary>
    /// Handles one content node and passes it to a handler picked by its name. Kind 14 recurses
    /// into the children with the same stream, size and flags. Each call has its own catch that
    /// swallows every exception, so a failing child only ends its own call and the loop over its
    /// siblings goes on.
    /// </summary>
    private void WalkFieldEntries(ContentNode node, ContentStream2 stream, System.Drawing.SizeF size,
                                       bool useBorder, bool useAppearance){
        int key = 4;
        try
        {
            // The action name is recorded before the HasMatchingValue filter, so nodes that are
            // filtered out still get registered. When several nodes share a name, only the first
            // one is kept.
            if (node.Properties.ContainsKey(LanvoDex.Actions.PdfNamedAction.b("",key)))
            {
                string actionName = node.Properties[LanvoDex.Actions.PdfNamedAction.b("",key)].ToString().Replace(LanvoDex.Actions.PdfNamedAction.b("",key), "");
                if (!NamedActionTable.ContainsKey(actionName))
                {
                    NamedActionTable.Add(actionName, node);
                }
            }
            if (!HasMatchingValue(node))
            {
                return;
            }
            string name = node.Name;
            // Nodes without a name are skipped after their action name has been recorded.
            if (name == null)
            {
                return;
            }
            // The name-to-kind table is built lazily on first use and then reused on every later
            // call.
            if (ActionNameTable.aprh == null)
            {
                System.Collections.Generic.Dictionary<string,int> kinds = new System.Collections.Generic.Dictionary<string,int>(15);
                kinds.Add(LanvoDex.Actions.PdfNamedAction.b("",key), 0);
                kinds.Add(LanvoDex.Actions.PdfNamedAction.b("",key), 1);
                kinds.Add(LanvoDex.Actions.PdfNamedAction.b("",key), 2);
                kinds.Add(LanvoDex.Actions.PdfNamedAction.b("",key), 3);
                kinds.Add(LanvoDex.Actions.PdfNamedAction.b("",key), 4);
                kinds.Add(LanvoDex.Actions.PdfNamedAction.b("",key), 5);
                kinds.Add(LanvoDex.Actions.PdfNamedAction.b("",key), 6);
                kinds.Add(LanvoDex.Actions.PdfNamedAction.b("",key), 7);
                kinds.Add(LanvoDex.Actions.PdfNamedAction.b("",key), 8);
                kinds.Add(LanvoDex.Actions.PdfNamedAction.b("",key), 9);
                kinds.Add(LanvoDex.Actions.PdfNamedAction.b("",key), 10);
                kinds.Add(LanvoDex.Actions.PdfNamedAction.b("",key), 11);
                kinds.Add(LanvoDex.Actions.PdfNamedAction.b("",key), 12);
                kinds.Add(LanvoDex.Actions.PdfNamedAction.b("",key), 13);
                kinds.Add(LanvoDex.Actions.PdfNamedAction.b("",key), 14);
                // The table is published only after all 15 additions succeed. If an Add throws,
                // the field stays null, the catch hides the error, and the next call tries the
                // build again.
                ActionNameTable.aprh = kinds;
            }
            int kind;
            // Names that are not in the table are ignored without any side effect.
            if (!ActionNameTable.aprh.TryGetValue(name, out kind))
            {
                return;
            }
            switch (kind)
            {
                case 0:
                    PrepareAnnotation(node);
                    break;
                case 1:
                    RenderBorder(node, stream, size, useBorder);
                    break;
                case 2:
                    DrawInkAnnotation(node, stream, size);
                    break;
                case 3:
                    DrawImageAnnotation(node, stream, size);
                    break;
                case 4:
                    CollectArcSegments(node, stream, size);
                    break;
                case 5:
                    ReadActionValue(node);
                    break;
                case 6:
                    ResolveEntries(node, stream, size, true);
                    break;
                case 7:
                    DrawAnnotationWithFlag(node, stream, size, true);
                    break;
                case 8:
                    DrawAnnotationWithFlag(node, stream, size, false);
                    break;
                case 9:
                    // A link entry with one specific value is replaced by another value. It is
                    // removed first because Hashtable.Add throws when the key already exists.
                    System.Collections.Hashtable links = node.Links;
                    if (links.ContainsKey(LanvoDex.Actions.PdfNamedAction.b("",key))
                        && object.Equals(links[LanvoDex.Actions.PdfNamedAction.b("",key)], LanvoDex.Actions.PdfNamedAction.b("",key)))
                    {
                        links.Remove(LanvoDex.Actions.PdfNamedAction.b("",key));
                        links.Add(LanvoDex.Actions.PdfNamedAction.b("",key), LanvoDex.Actions.PdfNamedAction.b("",key));
                    }
                    RenderAppearance(node, stream, size, useAppearance);
                    break;
                case 10:
                    // The two parent checks are independent, so one parent name can trigger both
                    // RenderGroupEntry and RenderChildEntry. A node without a parent throws here,
                    // and the catch absorbs it.
                    if (node.Parent.Name == LanvoDex.Actions.PdfNamedAction.b("",key)
                        || node.Parent.Name == LanvoDex.Actions.PdfNamedAction.b("", key))
                    {
                        RenderGroupEntry(node, stream, size);
                    }
                    if (node.Parent.Name == LanvoDex.Actions.PdfNamedAction.b("", key))
                    {
                        RenderChildEntry(node, stream, size);
                    }
                    break;
                case 11:
                    // The indent is reset to zero before ComputeMetrics, so metrics from an
                    // earlier node cannot shift this one.
                    indentOffset = 0f;
                    ComputeMetrics(node, size);
                    break;
                case 12:
                    LayoutLine(node, stream, size);
                    break;
                case 13:
                    RenderAnnotation(node, stream, size, true);
                    break;
                case 14:
                    foreach (System.Collections.DictionaryEntry entry in node.Children)
                    {
                        WalkFieldEntries((ContentNode)entry.Value, stream, size, useBorder, useAppearance);
                    }
                    break;
            }
        }
        catch(System.Exception)
        {
        }
    }
    /// <summary>
    /// Copies the listed keys from source to target only when source has the key and target lacks
    /// it, so values the target already holds always win.
    /// </summary>
    private void CopyMissingEntries(ContentNode source, ContentNode target, string[] keys){
        for (int index = 0; index < keys.Length; index++)
        {
            string entryKey = keys[index];
            if (source.Properties.ContainsKey(entryKey) && !target.Properties.ContainsKey(entryKey))
            {
                target.Properties.Add(entryKey, source.Properties[entryKey]);
            }
        }
    }
    /// <summary>
    /// Two passes over the children. The first registers every child that has the lookup property
    /// in StyleTable, under that property's value. The second resolves references through
    /// RegisterFieldNames.
    /// </summary>
    private void CollectChildFields(ContentNode node, ContentStream2 stream, System.Drawing.SizeF size){
        int key = 19;
        for (int index = 0; index < node.Children.Count; index++)
        {
            ContentNode child = (ContentNode)node.Children[index];
            if (!child.Properties.ContainsKey(LanvoDex.Actions.PdfNamedAction.b("",key)))
            {
                continue;
            }
            // Before a matching child is registered, it inherits the four listed entries from the
            // parent node wherever it does not already define them.
            if (child.Name == LanvoDex.Actions.PdfNamedAction.b("",key))
            {
                CopyMissingEntries(node, child,
                                                              new string[] { LanvoDex.Actions.PdfNamedAction.b("",key),
                                                                              LanvoDex.Actions.PdfNamedAction.b("",key),
                                                                              LanvoDex.Actions.PdfNamedAction.b("",key),
                                                                              LanvoDex.Actions.PdfNamedAction.b("",key)});
            }
            StyleTable.Add(child.Properties[LanvoDex.Actions.PdfNamedAction.b("",key)], child);
        }
        // The second pass runs only after the first is complete, so a child can refer to a sibling
        // that comes later in the list.
        for (int index = 0; index < node.Children.Count; index++)
        {
            ContentNode child = (ContentNode)node.Children[index];
            string childName = child.Name;
            if (childName != null && childName == LanvoDex.Actions.PdfNamedAction.b("",key))
            {
                RegisterFieldNames(child, stream, size);
            }
        }
    }
    /// <summary>
    /// Follows up to two references stored in node properties to entries in StyleTable. Each entry
    /// found receives a value from node and is then drawn with DrawImageAnnotation.
    /// </summary>
    private void RegisterFieldNames(ContentNode node, ContentStream2 stream, System.Drawing.SizeF size){
        int key = 3;
        // The first reference is used only when the property exists and its value is a StyleTable
        // key. Otherwise this block is skipped and the second lookup still runs.
        if (node.Properties.ContainsKey(LanvoDex.Actions.PdfNamedAction.b("",key))
            && StyleTable.ContainsKey(node.Properties[LanvoDex.Actions.PdfNamedAction.b("",key)]))
        {
            ContentNode first = (ContentNode)StyleTable[node.Properties[LanvoDex.Actions.PdfNamedAction.b("",key)].ToString()];
            if (node.Properties.ContainsKey(LanvoDex.Actions.PdfNamedAction.b("",key)))
            {
                first.Properties.Add(LanvoDex.Actions.PdfNamedAction.b("",key), node.Properties[LanvoDex.Actions.PdfNamedAction.b("",key)].ToString());
            }
            // The first lookup advances nextIndex without setting Index on the entry. The second
            // lookup stores the current nextIndex on its entry before advancing it.
            nextIndex++;
            DrawImageAnnotation(first, stream, size);
        }
        // Both of these guards return quietly when the second reference is missing or unknown, so
        // nothing changes in that case.
        if (!node.Properties.ContainsKey(LanvoDex.Actions.PdfNamedAction.b("",key)))
        {
            return;
        }
        if (!StyleTable.ContainsKey(node.Properties[LanvoDex.Actions.PdfNamedAction.b("",key)]))
        {
            return;
        }
        ContentNode second = (ContentNode)StyleTable[node.Properties[LanvoDex.Actions.PdfNamedAction.b("",key)].ToString()];
        if (node.Properties.ContainsKey(LanvoDex.Actions.PdfNamedAction.b("",key)))
        {
            second.Properties.Add(LanvoDex.Actions.PdfNamedAction.b("",key), node.Properties[LanvoDex.Actions.PdfNamedAction.b("",key)].ToString());
        }
        second.Index = nextIndex;
        nextIndex++;
        DrawImageAnnotation(second, stream, size);
    }
}
