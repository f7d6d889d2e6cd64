/// <summary>
/// Peeks at the next record type and creates the matching child. ReadRecord reads a header, rewinds
/// the stream and returns a key collection for the type, or a default at end of stream or for an
/// unknown type. CreateRecord builds the matching child and throws for any other type.
/// </summary>
internal class RecordReader2 : ParentRecord
    {
        public static KeyCollection2 ReadRecord(System.IO.BinaryReader reader)
        {
            if (reader.BaseStream.Position == reader.BaseStream.Length)
            {
                return KeyCollection2.CreateDefault();
            }

            ByteBuffer6 header = new ByteBuffer6();
            header.Read(reader);
            // Moves back eight bytes so the following read sees the header again.
            reader.BaseStream.Position -= 8L;
            int recordType = (int)header.RecordType();
            switch (recordType)
            {
                case 61443:
                    return HeaderRecord3.BuildHeader();
                case 61444:
                    return ContainerRecord2.CreateDefault();
            }

            return KeyCollection2.CreateDefault();
        }

        protected override void CreateRecord(int recordType)
        {
            switch (recordType)
            {
                case 61443:
                    Child = new HeaderRecord3();
                    return;
                case 61444:
                    Child = new ContainerRecord2();
                    return;
            }

            throw new System.Exception(LanvoDex.Actions.PdfNamedAction.b("", 19));
        }

        public RecordReader2()
        {
        }
    }
