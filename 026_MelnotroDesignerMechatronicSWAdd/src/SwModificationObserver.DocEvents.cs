// Missing part of the modification observer: the subscriptions to the observed assembly's events.
using SolidWorks.Interop.sldworks;

namespace Melnotro.Designer.Mechatronic.SWAddIn
{
    internal partial class SwModificationObserver
    {
        private void SubscribeOnDocEvents(AssemblyDoc assembly)
        {
            assembly.UserSelectionPostNotify += AssemblyDocUserSelectionPostNotify;
            assembly.ComponentMoveNotify += ComponentMoveNotify;
        }

        private void UnsuscribeFromDocEvents(AssemblyDoc assembly)
        {
            assembly.UserSelectionPostNotify -= AssemblyDocUserSelectionPostNotify;
            assembly.ComponentMoveNotify -= ComponentMoveNotify;
        }
    }
}
