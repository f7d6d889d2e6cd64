/*
 * Stores two integers and a boolean flag in private fields, all assigned once by the constructor.
 */
namespace LanvoDex
{
    class IntPairFlag
    {
        private int first;
        private int second;
        private bool flag;

        public IntPairFlag(int first, int second, bool flag)
        {
            this.first = first;
            this.second = second;
            this.flag = flag;
        }
    }
}
