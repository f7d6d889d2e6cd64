internal partial class PairRecord2 : RecordBase, IShortSink
    {
        public IdentifiedRecord Item()
        {
            return item;
        }

        public void Item(IdentifiedRecord value)
        {
            item = value;
        }

        /// <summary>
        /// Version 1 reads only the item, and version 2 or more also reads the body. Version 0 or
        /// below reads nothing, and WriteContent uses the same thresholds and order.
        /// </summary>
        protected override void ReadContent(System.IO.BinaryReader reader)
        {
            if (version > 0)
            {
                item.Read(reader);
            }

            if (version > 1)
            {
                body.Read(reader);
            }
        }

        protected override void WriteContent(System.IO.BinaryWriter writer)
        {
            if (version > 0)
            {
                item.Write(writer);
            }

            if (version > 1)
            {
                body.Write(writer);
            }
        }

        public void SetVersion(short value)
        {
            version = value;
        }

        /// <summary>
        /// Defaults to version 2 with both parts created, so both are read and written until
        /// SetVersion lowers the version.
        /// </summary>
        public PairRecord2()
        {
            version = 2;
            item = new IdentifiedRecord();
            body = new BodyRecord();
        }
    }
