// Class held by no folder: the base of the wrappers over a shared record (cell styles, interiors, gradients,
// data validations). Written from its subclasses: BeginUpdate/EndUpdate nest, BeginCallsCount tells the
// overrides whether the outermost update is starting (take a private copy) or ending (apply the change),
// and Clone(parent) gives the memberwise copy the overrides complete.
using MellaRio.Core.Interfaces;

namespace MellaRio.Core.Spreadsheet
{
    public class CommonWrapper : IOptimizedUpdate
    {
        private int beginCallsCount;

        public int BeginCallsCount
        {
            get { return beginCallsCount; }
        }

        public virtual void BeginUpdate()
        {
            beginCallsCount++;
        }

        public virtual void EndUpdate()
        {
            if (beginCallsCount > 0)
            {
                beginCallsCount--;
            }
        }

        public virtual object Clone(object parent)
        {
            return MemberwiseClone();
        }
    }
}
