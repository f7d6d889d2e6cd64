/*
 * Holds one GraphicsState reference in a field that internal code reads and assigns directly.
 */
#region NameSpaces


#endregion

namespace Spire.DorveLioer.Wpf.Graphics
{
    sealed class StateHolder
    {
        internal GraphicsState State;

        internal StateHolder()
        {
        }
    }
}
