/*
 * Maintains a stack of sprᰕ builders in coj while a ContainerBlock tree is visited, with coi
 * pointing at the top. Enter pushes a builder for each block, Leave finishes the top builder with
 * IsInline() and pops it, and WriteItems splits each render pass through SplitItems before handing
 * it to coi. InlineNodeWriter is the concrete form: Apply builds one and dispatches it into a
 * block, it reports inline true with nesting level 2, and it splits passes into dashes.
 */
using System.Collections;

namespace WelriTec
{
    internal abstract partial class StackedNodeWriter : ShapeVisitor
    {
        protected void Dispatch(ContainerBlock A_0)
        {
            (A_0 as IPathElement).ᜀ(this);
        }

        /// <summary>
        /// Each new builder gets the subclass's nesting level and becomes current, so items written
        /// until the matching Leave go to it.
        /// </summary>
        public override void Enter(ContainerBlock A_0)
        {
            sprᰕ mc = new sprᰕ(A_0, GetNestingLevel());
            coj.Add(mc);
            coi = mc;
        }

        public override void Leave(ContainerBlock A_0)
        {
            // The builder is finished before it is popped. Example: with two entries, count is 2,
            // index 1 is removed and coi becomes coj[0]. Popping the last entry leaves coi on the
            // finished builder.
            coi.ᜀ(IsInline());
            int count = coj.Count;
            coj.RemoveAt(count - 1);
            if (count - 1 > 0)
            {
                coi = (sprᰕ)coj[count - 2];
            }
        }

        public override void WriteItems(IRenderPass A_0)
        {
            // Subclasses decide the split; the original pass and its parts both go to the current
            // builder.
            IRenderPass[] mcAtts = SplitItems(A_0);

            coi.ᜀ(A_0, mcAtts);
        }

        protected virtual int GetNestingLevel()
        {
            return 1;
        }

        protected virtual bool IsInline()
        {
            return false;
        }

        protected StackedNodeWriter()
        {
            coj = new ArrayList();
        }
    }

    internal class InlineNodeWriter : StackedNodeWriter
    {
        internal static void Apply(ContainerBlock A_0)
        {
            InlineNodeWriter mcg = new InlineNodeWriter();
            mcg.Dispatch(A_0);
        }

        protected override IRenderPass[] SplitItems(IRenderPass A_0)
        {
            return DashPatternConverter.ConvertToDashes(A_0);
        }

        protected override bool IsInline()
        {
            return true;
        }

        protected override int GetNestingLevel()
        {
            return 2;
        }
    }
}
