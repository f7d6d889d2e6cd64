/*
 * Counter source giving a root node, an updating switch and a change notification.
 */
namespace Spire.Windows.Collections
{
    interface ITreeTableCounterSource
    {
        IMatrixAccessor GetRootNode();

        void SetUpdating(bool supportsTrees);

        void NotifyChanged();
    }
}
