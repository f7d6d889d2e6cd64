internal partial class MaskedValueRecord : RecordBase
    {
        internal int Value()
        {
            return value;
        }

        internal void Value(int newValue)
        {
            value = newValue;
        }

        protected override void ReadContent(System.IO.BinaryReader reader)
        {
            // Keeps only the low 22 bits, so 0x00400003 reads as 3.
            Value(reader.ReadInt32() & 0x3FFFFF);
        }

        protected override void WriteContent(System.IO.BinaryWriter writer)
        {
            // Writes the stored value unmasked as four bytes.
            writer.Write(Value());
        }

        public MaskedValueRecord()
        {
        }
    }
