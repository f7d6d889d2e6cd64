internal partial class CompositeRecord : RecordBase, IShortSink
    {
        public LeadRecord First()
        {
            return first;
        }

        public void First(LeadRecord value)
        {
            first = value;
        }

        public RecordBody Second()
        {
            return second;
        }

        public void Second(RecordBody value)
        {
            second = value;
        }

        public IdentifiedRecord Third()
        {
            return third;
        }

        public void Third(IdentifiedRecord value)
        {
            third = value;
        }

        /// <summary>
        /// Parts are read cumulatively by version: version 1 reads only first, 2 adds second, and 3
        /// or more reads all three. Version 0 or below reads nothing, and the first, second, third
        /// order must match WriteContent.
        /// </summary>
        protected override void ReadContent(System.IO.BinaryReader reader)
        {
            if (version > 0)
            {
                first.Read(reader);
            }

            if (version > 1)
            {
                second.Read(reader);
            }

            if (version > 2)
            {
                third.Read(reader);
            }
        }

        /// <summary>
        /// Uses the same version thresholds and order as ReadContent, so a record written at a
        /// given version reads back with the same parts.
        /// </summary>
        protected override void WriteContent(System.IO.BinaryWriter writer)
        {
            if (version > 0)
            {
                first.Write(writer);
            }

            if (version > 1)
            {
                second.Write(writer);
            }

            if (version > 2)
            {
                third.Write(writer);
            }
        }

        public void SetVersion(short value)
        {
            version = value;
        }

        /// <summary>
        /// Starts at version 3 with all three parts created, so a new record reads and writes every
        /// part until SetVersion lowers the version.
        /// </summary>
        public CompositeRecord()
        {
            version = 3;
            first = new LeadRecord();
            second = new RecordBody();
            third = new IdentifiedRecord();
        }
    }
