/*
 * Holds two unsigned integers fixed at construction; First and Second return them in constructor
 * argument order.
 */
namespace RenvoNex
{
    internal class UIntPair
    {
        private readonly uint first;

        private readonly uint second;

        public UIntPair(uint A_0, uint A_1)
        {
            this.first = A_0;
            this.second = A_1;
        }

        public uint Second()
        {
            return this.second;
        }

        public uint First()
        {
            return this.first;
        }
    }
}
