internal partial class ByteSerializerFactory : SerializerFactory
{
    internal ByteSerializerFactory() : base(1)
    {

    }

    protected override object Create(int value)
    {
        return new ByteSerializerFactory.ByteSerializer(value);
    }

    private partial class ByteSerializer : IBinaryRecord
    {
        internal ByteSerializer(int value)
        {
            recordValue = value;
        }

        /// <summary>
        /// The cast keeps only the low 8 bits of the value; for example, 300 is written as 44.
        /// </summary>
        void IBinaryRecord.Write(System.IO.BinaryWriter writer)
        {
            writer.Write((byte)recordValue);
        }
    }
}
