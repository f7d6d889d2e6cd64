/*
 * A NamedEntry that also stores an int size, which Size returns widened to long.
 */
namespace LanvoDex
{


    internal class SizedEntry : NamedEntry
    {
        private int size;

        public SizedEntry(int size, string name, EntryContext context, long offset)
            : base(name, context, offset)
        {
            this.size = size;
        }

        public long Size()
        {
            return size;
        }
    }
}
