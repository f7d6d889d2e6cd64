/*
 * Carries the proposed and previous scroll positions to ValueChanging handlers, which can veto the
 * change through the inherited Cancel flag; both values are fixed at construction.
 */
namespace Spire.Spreadsheet.Scroll
{
    internal sealed class ValueChangingEventArgs : CancellableEventArgs
    {
        public ValueChangingEventArgs(double newValue, double oldValue)
        {
            this.newValue = newValue;
            this.oldValue = oldValue;
        }

        public double NewValue
        {
            get
            {
                return this.newValue;
            }
        }

        public double OldValue
        {
            get
            {
                return this.oldValue;
            }
        }

        private double newValue;

        private double oldValue;
    }
}
