/*
 * Turns the graphics paths of a render context into line segments and rectangular regions held in
 * a TreeStore, then splits the page into a tree of SplitNode objects. The RenderContext2
 * constructor classifies paths (thin regions become lines) and runs Finish; the TreeStore
 * constructor only runs Finish. Populate then builds a root for each LabelOwner in the store and
 * recursively builds subtrees from the points and segments lying before or after each root's
 * bounds. Every root found, nested or not, ends up in one flat array from GetItems, which stays
 * null until Populate finds a root.
 */
using System;
using System.Collections;
using LanvoDex.Actions;

internal class WidgetTreeBuilder
{
    //fields
    private SplitNode[] nodes;
    private readonly TreeStore store;
    private readonly RenderContext2 context;
    /// <summary>
    /// Collects every root in discovery order, top-level ones and those from BuildSubtree alike.
    /// </summary>
    private readonly ArrayList roots = new ArrayList();

    #region Constructors

    internal WidgetTreeBuilder(RenderContext2 context)
    {
        this.context = context;
        store = new TreeStore(this.context);
        roots.Clear();
        CollectSegments();
    }

    internal WidgetTreeBuilder(TreeStore store)
    {
        // Reuses an existing store, so path classification is skipped.
        this.store = store;
        Finish();
    }
    #endregion

    #region Methods

    internal void Populate()
    {
        for (int i = 0; i < store.wau(); i++)
        {
            LabelOwner owner = store.wav(i);
            TreeBuilder builder = new TreeBuilder(owner);
            if (builder.Root() == null)
            {
                continue;
            }
            roots.Add(builder.Root());
            ArrayList pointIndices;
            LabelCollection points = builder.ExtractPoints(out pointIndices);
            // vertical is true for points, which compare on Y against Top/Bottom; segments compare
            // on X against Left/Right.
            BuildBranches(true, points, pointIndices, builder);
            ArrayList segmentIndices;
            LabelCollection segments = builder.ExtractSegments(out segmentIndices);
            BuildBranches(false, segments, segmentIndices, builder);
        }
        if (roots.Count == 0)
        {
            return;
        }
        nodes = new SplitNode[roots.Count];
        for (int k = 0; k < roots.Count; k++)
        {
            nodes[k] = (SplitNode)roots[k];
        }
    }

    /// <summary>
    /// Three-state scan. State 0 gathers items starting before the root and closes the group with
    /// the root's near boundary line. State 1 skips items until one starts past the far edge. State
    /// 2 gathers every remaining item after the far boundary line. Vertical example with Top=100,
    /// Bottom=200 and starts 50, 80, 150, 250, 300: {50, 80, top line} becomes a subtree at 150,
    /// then 250 enters state 2 and {bottom line, 250, 300} becomes a subtree at the last item.
    /// </summary>
    private void BuildBranches(bool vertical, LabelCollection source, ArrayList sourceIndices, TreeBuilder builder)
    {
        int state = 0;
        LabelCollection group = new LabelCollection();
        ArrayList indices = new ArrayList();
        for (int d = 0; d < source.ItemCount(); d++)
        {
            LineSegment segment = source.agpb(d);
            switch (state)
            {
                case 0:
                    {
                        bool outside = !IsBeforeStart(segment, vertical, builder.Root());
                        if (!outside)
                        {
                            group.AddItem(segment);
                            indices.Add(d);
                            // Collecting continues until the last item, where the group is closed
                            // even though no outside item was seen.
                            if (d != source.ItemCount() - 1)
                            {
                                break;
                            }
                        }
                        group.AddItem(vertical ? builder.Root().wae() : builder.Root().wah());
                        state = 1;
                        if (group.ItemCount() <= 1)
                        {
                            //process the same segment again in the next state
                            d--;
                            break;
                        }
                        BuildSubtree(vertical, group, indices, sourceIndices, builder);
                        indices.Clear();
                        break;
                    }
                case 1:
                    if (IsPastEnd(segment, vertical, builder.Root()))
                    {
                        group = new LabelCollection();
                        state = 2;
                        // The item that ended state 1 is reprocessed as the first item of state 2.
                        d--;
                    }
                    break;
                case 2:
                    if (group.ItemCount() == 0)
                    {
                        group.AddItem(vertical ? builder.Root().waj() : builder.Root().wai());
                    }
                    group.AddItem(segment);
                    indices.Add(d);
                    if (d == source.ItemCount() - 1 && group.ItemCount() > 1)
                    {
                        BuildSubtree(vertical, group, indices, sourceIndices, builder);
                    }
                    break;
                default:
                    // Reached only if state leaves 0, 1 and 2, which the code never does.
                    throw new InvalidOperationException(PdfNamedAction.b("", 7));
            }
        }
    }

    private void BuildSubtree(bool vertical, LabelCollection group, ArrayList groupIndices, ArrayList sourceIndices, TreeBuilder parent)
    {
        LabelOwner owner = new LabelOwner();
        owner.__n5feceb66ffc86f38d952786c(group);
        // The subtree owner gets the grouped items plus the parent's lines of the other
        // orientation.
        owner.__n5feceb66ffc86f38d952786c(vertical ? parent.Source().nxs() : parent.Source().__n5feceb66ffc86f38d952786c());
        TreeBuilder builder = new TreeBuilder(owner);
        if (builder.Root() == null)
        {
            return;
        }
        roots.Add(builder.Root());
        ArrayList segmentIndices;
        LabelCollection segments = builder.ExtractSegments(out segmentIndices);
        BuildBranches(false, segments, segmentIndices, builder);
        ArrayList pointIndices;
        LabelCollection points = builder.ExtractPoints(out pointIndices);
        BuildBranches(true, points, pointIndices, builder);
        // Marks used items in the parent: a set flag at position g in the subtree marks the
        // parent's index sourceIndices[groupIndices[g]]; e.g. groupIndices[0]=3 and
        // sourceIndices[3]=7 set parent flag 7.
        for (int g = 0; g < groupIndices.Count; g++)
        {
            if (vertical)
            {
                if (builder.UsedPoints()[g])
                {
                    parent.UsedPoints()[(int)sourceIndices[(int)groupIndices[g]]] = true;
                }
            }
            else if (builder.UsedSegments()[g])
            {
                parent.UsedSegments()[(int)sourceIndices[(int)groupIndices[g]]] = true;
            }
        }
    }

    private static bool IsPastEnd(LineSegment segment, bool vertical, SplitNode node)
    {
        if (vertical)
        {
            // Strict comparison, so an item starting exactly on Bottom or Right is not past the
            // end.
            return segment.StartPoint().Y > node.wak().Bottom;
        }
        return segment.StartPoint().X > node.wak().Right;
    }

    private static bool IsBeforeStart(LineSegment segment, bool vertical, SplitNode node)
    {
        if (vertical)
        {
            // Strict comparison, so an item starting exactly on Top or Left is not before the
            // start.
            return segment.StartPoint().Y < node.wak().Top;
        }
        return segment.StartPoint().X < node.wak().Left;
    }

    //collect line segments and thin field regions from the paths
    private void CollectSegments()
    {
        for (int i = 0; i < store.waw().Count; i++)
        {
            GraphicsPath3 path = store.waw()[i] as GraphicsPath3;
            if (path == null)
            {
                continue;
            }
            if (LineSegment.__n5feceb66ffc86f38d952786c(path))
            {
                LineSegment segment = new LineSegment(path);
                // Each produced item keeps the index of its source path in waw().
                segment.ikw(i);
                store.wax(segment);
            }
            else if (FieldRegion.ilm(path))
            {
                FieldRegion region = new FieldRegion(path);
                region.ikw(i);
                // Regions under 3 units wide or high are treated as lines, either as the single
                // line ilu() when ilt() holds or as their four edges; larger regions stay regions.
                if (region.iln().Width < 3f || region.iln().Height < 3f)
                {
                    if (region.ilt())
                    {
                        store.wax(region.ilu());
                    }
                    else
                    {
                        for (int e = 0; e < 4; e++)
                        {
                            store.wax(region.ilw()[e]);
                        }
                    }
                }
                else
                {
                    store.was().tya(region);
                }
            }
        }
        Finish();
    }

    private void Finish()
    {
        // Calls the store's steps in a fixed order, passing in the stored regions and the edge
        // list from CollectItems.
        store.wav(store.was().tyb());
        store.wav(CollectItems());
        store.way();
        store.wax();
        store.wav();
    }

    /// <summary>
    /// Returns the four edges of each entry in wat(), so two entries give eight items and no
    /// entries give an empty collection.
    /// </summary>
    internal LabelCollection CollectItems()
    {
        LabelCollection items = new LabelCollection();
        for (int i = 0; i < store.wat().__n5feceb66ffc86f38d952786c(); i++)
        {
            for (int j = 0; j < 4; j++)
            {
                items.AddItem(store.wat().apvf(i).ilw()[j]);
            }
        }
        return items;
    }

    internal TreeStore GetStore()
    {
        return store;
    }

    /// <summary>
    /// Null until Populate has found at least one root.
    /// </summary>
    internal SplitNode[] GetItems()
    {
        return nodes;
    }
    #endregion
}
