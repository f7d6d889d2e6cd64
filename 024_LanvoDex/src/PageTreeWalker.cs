/*
 * Intercepts sequences whose first child's acsy() is 2 and treats that child as a pair of entries.
 * Entry 0 is a group whose leading children become NodePath objects, split into runs. Entry 1
 * holds the items to test against those runs. Matched items go to ProcessGroup, and unmatched ones
 * are sent back through the base visitor after FlushPending empties the queued SectionList objects
 * into the builder. If the pattern does not apply or produces no runs, the element takes the base
 * route, so callers see either the special handling or the default one.
 */
using LanvoDex.Annotations;

using System;
using System.Collections;

using System.Drawing;

internal class PageTreeWalker : TreeVisitorBase {
    /// <summary>
    /// Any path limit above this value makes CreatePath return null. For example, limits [5, 40000]
    /// reject the path, and SplitGroup moves that child's entry 0 into the extracted sequence.
    /// </summary>
    private const int MaxPathValue = 32767;
    private readonly LayoutState2 layoutState;
    private readonly ArrayList pendingSections = new ArrayList();
    /// <summary>
    /// Passed to NodePath when the limit-free pwe check succeeds in CreatePath.
    /// </summary>
    private int pathLevel;
    internal PageTreeWalker(TreeVisitorBase parent, FlowBuilder builder)
        : base(parent, builder) {
        layoutState = new LayoutState2(builder);
    }
    internal PageTreeWalker(FlowBuilder builder)
        : this(new LayoutState2(builder), builder) {
    }
    /// <summary>
    /// The special route needs a sequence with zix() true, a first child whose acsy() is 2, and a
    /// true result from ProcessSequence. Only then are pending sections flushed and the static cvg
    /// called with the builder; any false result falls through to base.cvg.
    /// </summary>
    internal override bool __n5feceb66ffc86f38d952786c(ElementBase2 element) {
        bool result = false;
        IElementSequence sequence = element as IElementSequence;
        if (sequence != null && sequence.zix() && sequence.ctg(0).acsy() == 2) {
            result = ProcessSequence(sequence);
        }
        if (result) {
            FlushPending();
            TreeVisitorBase.cvg(sequence, cvf);
            return result;
        }
        return base.cvg(element);
    }
    /// <summary>
    /// Adds queued sections to cvf.cvv() in queue order, then clears the queue so a later flush
    /// cannot add them twice.
    /// </summary>
    private void FlushPending() {
        if (pendingSections.Count == 0) {
            return;
        }
        foreach (SectionList section in pendingSections) {
            cvf.cvv().Add(section);
        }
        pendingSections.Clear();
    }
    /// <summary>
    /// Entry 0 must be an ElementGroup that SplitGroup turns into at least one run, or the result
    /// is false. Children that could not become paths are collected in extracted and passed to
    /// base.cvg only when extracted is non-empty.
    /// </summary>
    private bool ProcessSequence(IElementSequence sequence) {
        bool result = false;
        ElementGroup group;
        if ((group = (sequence.ctg(0).__n5feceb66ffc86f38d952786c(0) as ElementGroup)) == null) {
            return result;
        }
        IElementSequence extracted = new IElementSequence(true);
        ArrayList paths;
        if (!SplitGroup(group, out paths, extracted)) {
            return result;
        }
        ElementContainer container;
        if ((container = (sequence.ctg(0).__n5feceb66ffc86f38d952786c(1) as ElementContainer)) != null) {
            result = ProcessContainer(container, paths);
        }
        if (extracted.cub() != 0) {
            base.cvg(extracted);
        }
        return result;
    }
    /// <summary>
    /// A group container is walked through the items built from NodeConverter.actf. A sequence
    /// container goes to ProcessSequenceItems. The returned result reflects only the last item
    /// handled.
    /// </summary>
    private bool ProcessContainer(ElementContainer container, ArrayList paths) {
        bool result = false;
        ElementGroup group;
        IElementSequence sequence;
        if ((group = (container as ElementGroup)) != null) {
            ElementContainer items = new ElementContainer(NodeConverter.actf(group));
            foreach (ContentItem item in items) {
                ArrayList matches = FindMatchingPaths(item.cuq(), paths);
                if (matches != null) {
                    ArrayList arrayList = new ArrayList();
                    arrayList.Add(matches);
                    item.cuq().csv(group.csu());
                    result = ProcessGroup((ElementGroup)item.cuq(), arrayList);
                } else {
                    FlushPending();
                    item.cuq().csv(container.csu().csu());
                    result = base.cvg(item.cuq());
                }
            }
        } else if ((sequence = (container as IElementSequence)) != null) {
            result = ProcessSequenceItems(sequence, paths);
        }
        return result;
    }
    private bool ProcessGroup(ElementGroup group, ArrayList paths) {
        return true;
    }
    /// <summary>
    /// Items are sorted before matching, and each item is reparented to its grandparent via csv.
    /// </summary>
    private bool ProcessSequenceItems(IElementSequence sequence, ArrayList paths) {
        bool result = false;
        TreeSorter.sqs(sequence);
        foreach (ContentItem item in sequence) {
            ArrayList matches = FindMatchingPaths(item.cuq(), paths);
            item.cuq().csv(item.cuq().csu().csu());
            if (matches == null) {
                FlushPending();
                // An unmatched item is visited under the sequence's grandparent, then restored to
                // the sequence on the next-but-two line.
                item.cuq().csv(sequence.csu().csu());
                TreeVisitorBase.cvg(item.cuq(), cvf);
                result = cvg(item.cuq());
                item.cuq().csv(sequence);
            } else if (item.cuq() is ElementGroup) {
                ArrayList arrayList2 = new ArrayList();
                arrayList2.Add(matches);
                result = ProcessGroup((ElementGroup)item.cuq(), arrayList2);
            } else if (item.cuq() is IElementSequence) {
                ArrayList arrayList = new ArrayList();
                arrayList.Add(matches);
                ElementGroup group = new ElementGroup();
                group.csv(item.cuq().csu());
                ProcessGroup(group, arrayList);
                result = cvg(item.cuq());
                FlowBuilder builder = cvf;
                // The builder's cvx receives the item's rectangle bottom minus its parent's
                // rectangle Y. For example, a bottom of 120 with a parent Y of 100 gives 20.
                RectangleF val = item.cuq().__ne7f6c011776e8db7cd330b54();
                float bottom = val.Bottom;
                val = item.cuq().csu().__ne7f6c011776e8db7cd330b54();
                builder.cvx(bottom - val.Y);
            }
        }
        return result;
    }
    /// <summary>
    /// Concatenates matches from every run in run order. It returns null rather than an empty list
    /// when nothing matches, and callers test for null to mean unmatched.
    /// </summary>
    private ArrayList FindMatchingPaths(ElementBase2 element, ArrayList paths) {
        ArrayList arrayList = null;
        for (int i = 0; i < paths.Count; i++) {
            ArrayList arrayList2 = FindMatchingPathsInList((ArrayList)paths[i], element);
            if (arrayList2 != null) {
                if (arrayList == null) {
                    arrayList = new ArrayList();
                }
                arrayList.AddRange(arrayList2);
            }
        }
        return arrayList;
    }
    /// <summary>
    /// An empty run, or an entry that is not a NodePath, throws InvalidOperationException. Matching
    /// uses FloatComparer.zju on path.pwc() and the element.
    /// </summary>
    private static ArrayList FindMatchingPathsInList(ArrayList paths, ElementBase2 element) {
        ArrayList arrayList = null;
        if (paths.Count == 0) {
            throw new InvalidOperationException(Pdf3DActivation.b("", 13));
        }
        for (int i = 0; i < paths.Count; i++) {
            NodePath path = (paths[i] as NodePath);
            if (path == null) {
                throw new InvalidOperationException(Pdf3DActivation.b("", 13));
            }
            if (FloatComparer.zju(path.pwc(), element)) {
                if (arrayList == null) {
                    arrayList = new ArrayList();
                }
                arrayList.Add(path);
            }
        }
        return arrayList;
    }
    /// <summary>
    /// Scanning stops at the first child whose acsy() is not 1. A path joins the current run while
    /// path.pwc(previous) holds. For example, with B.pwc(A) true and C.pwc(B) false, paths A, B, C
    /// give the runs [A, B] and [C].
    /// </summary>
    private bool SplitGroup(ElementGroup group, out ArrayList runs, IElementSequence extracted) {
        runs = new ArrayList();
        ArrayList arrayList = new ArrayList();
        for (int i = 0; i < group.ctz(); i++) {
            if (group.ctg(i).acsy() != 1) {
                break;
            }
            ArrayList limits;
            NodePath path = CreatePath(group, i, out limits);
            if (path == null) {
                extracted.Add(group.ctg(i).__n5feceb66ffc86f38d952786c(0));
                continue;
            }
            if (arrayList.Count != 0 && !path.pwc((NodePath)arrayList[arrayList.Count - 1])) {
                runs.Add(arrayList);
                arrayList = new ArrayList();
            }
            arrayList.Add(path);
        }
        if (arrayList.Count != 0) {
            runs.Add(arrayList);
        }
        return runs.Count != 0;
    }
    /// <summary>
    /// The limit-free pwe check is tried first, then the overload that outputs limits. If neither
    /// succeeds, the result is null.
    /// </summary>
    private NodePath CreatePath(ElementGroup group, int index, out ArrayList limits) {
        NodePath result = null;
        limits = null;
        if (NodePath.pwe(group.ctg(index).__n5feceb66ffc86f38d952786c(0).__n4fc82b26aecb47d2868c4efb())) {
            result = new NodePath(group.ctg(index).__n5feceb66ffc86f38d952786c(0), pathLevel);
        } else if (NodePath.pwe(group.ctg(index).__n5feceb66ffc86f38d952786c(0).__n4fc82b26aecb47d2868c4efb(), out limits)) {
            result = new NodePath(group.ctg(index).__n5feceb66ffc86f38d952786c(0), limits);
        }
        if (limits != null && !AllWithinLimit(limits)) {
            result = null;
        }
        return result;
    }
    /// <summary>
    /// An empty list yields true; the loop stops at the first value over MaxPathValue.
    /// </summary>
    private bool AllWithinLimit(ArrayList values) {
        bool result = true;
        foreach (int num in values) {
            if (num <= MaxPathValue) {
                continue;
            }
            result = false;
            break;
        }
        return result;
    }
}
