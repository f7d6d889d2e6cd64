/// <summary>
/// Produces items that each hold an int and emit it through IBinaryWritable as one byte, so in an
/// unchecked context 300 writes 44, its low eight bits.
/// </summary>
internal class ItemFactory : ItemFactoryBase
{
    internal ItemFactory() : base(1) 
    {
    }
    
    protected override object CreateItem(int value)
    {
        return new ItemFactory.ByteItem(value);
    }
    
    private class ByteItem : IBinaryWritable
    {
        private readonly int value;
        internal ByteItem(int value)
        {
            this.value = value;
        }
        
        void IBinaryWritable.ᜀ(System.IO.BinaryWriter writer)
        {
            writer.Write((byte)value);
        }
    }
}
