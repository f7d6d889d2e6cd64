/*
 * Keeps a stack of frames while walking export contexts. PushFrame adds a frame seeded with
 * GetStartValue and makes it current, ProcessItems gives an element's children to the current
 * frame, and PopFrame closes that frame using IsTerminal and restores the frame below it. Every
 * PopFrame or ProcessItems call needs an earlier PushFrame.
 */
using System.Collections;

    internal abstract class StackedNodeWalker : PathVisitor
    {
        private ArrayList frames;
        private FrameEntry currentFrame;

        #region Methods

        protected void AcceptInto(ExportContext A_0)
        {
            ((ContextNode)A_0).Accept(this);
        }

        public override void PushFrame(ExportContext A_0)
        {
            FrameEntry a = new FrameEntry(A_0, GetStartValue());
            frames.Add(a);
            currentFrame = a;
        }

        public override void PopFrame(ExportContext A_0)
        {
            currentFrame.Close(IsTerminal());

            int count = frames.Count;
            frames.RemoveAt(count - 1);

            // With two frames, count is 2, so frames[0] becomes current; popping the only frame
            // leaves currentFrame unchanged.
            if (count - 1 > 0)
            {
                currentFrame = (FrameEntry)frames[count - 2];
            }
        }

        public override void ProcessItems(IElement A_0)
        {
            IElement[] items = GetChildren(A_0);
            currentFrame.AddItems(A_0, items);
        }

        protected virtual int GetStartValue()
        {
            return 1;
        }

        protected virtual bool IsTerminal()
        {
            return false;
        }

        #endregion

        protected StackedNodeWalker()
        {
            frames = new ArrayList();
        }
    }
