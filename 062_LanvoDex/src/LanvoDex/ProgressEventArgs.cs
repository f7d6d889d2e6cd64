/*
 * Holds a read-only snapshot of an operation's position, a current count and a total fixed at
 * construction, and reports their ratio.
 */
namespace LanvoDex
{
    public class ProgressEventArgs
    {
        private int total;

        private int current;

        internal ProgressEventArgs(int A_0, int A_1)
        {
            int num = 10;
            // Total must be positive and current non-negative, but current is not checked against
            // total, so it may exceed it.
            if (A_1 <= 0 || A_0 < 0)
            {
                throw new System.ArgumentOutOfRangeException(LanvoDex.Actions.PdfNamedAction.DecryptString("".ToString(), num), LanvoDex.Actions.PdfNamedAction.DecryptString("".ToString(), num));
            }
            this.current = A_0;
            this.total = A_1;
        }

        private ProgressEventArgs()
        {
        }

        public int Total
        {
            get
            {
                return this.total;
            }
        }

        public int Current
        {
            get
            {
                return this.current;
            }
        }

        public float Progress
        {
            get
            {
                // Float division of the two counts, so 3 of 4 gives 0.75.
                return (float)this.Current / (float)this.Total;
            }
        }
    }
}
