/*
 * Holds a single ItemData payload. The constructor creates one, so Payload() returns an object
 * until a caller replaces it through the setter.
 */
namespace LanvoDex.General.Paper.Word.Doc
{
    internal class ItemHolder
    {
        public ItemHolder()
        {
            Payload(new ItemData());
        }
        private ItemData payload;
        public ItemData Payload()
        {
            return this.payload;
        }
        public void Payload(ItemData value)
        {
            this.payload = value;
        }
    }
}
