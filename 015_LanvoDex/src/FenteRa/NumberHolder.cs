/*
 * Holds a mutable int starting at zero, so code sharing one instance sees each change.
 */
namespace FenteRa
{
    internal class NumberHolder
    {
        int number = 0;

        public int Number
        {
            get
            {
                return this.number;
            }
            set
            {
                this.number = value;
            }
        }
    }
}
