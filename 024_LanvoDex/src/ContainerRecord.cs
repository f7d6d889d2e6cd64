internal partial class ContainerRecord : RecordBase
    {
        public ushort Flags()
        {
            return flags;
        }

        public void Flags(ushort value)
        {
            flags = value;
        }

        public System.Collections.ArrayList Children()
        {
            return children;
        }

        public void Children(System.Collections.ArrayList value)
        {
            children = value;
        }

        internal ushort Length()
        {
            return length;
        }

        internal void Length(ushort value)
        {
            length = value;
        }

        /// <summary>
        /// Length must be set before reading, because the end position is taken before the flags
        /// are read. Length therefore covers the flags, and entries are read until that end is
        /// reached. An odd Length is followed by one pad byte: Length 7 reads seven bytes, then
        /// skips one.
        /// </summary>
        protected override void ReadContent(System.IO.BinaryReader reader)
        {
            long end = reader.BaseStream.Position + Length();
            flags = reader.ReadUInt16();
            while (reader.BaseStream.Position < end)
            {
                PrlEntry entry = new PrlEntry();
                entry.Read(reader);
                children.Add(entry);
            }

            if (Length() % 2 != 0)
            {
                reader.ReadByte();
            }
        }

        /// <summary>
        /// Pads with a zero byte when flags plus entries come to an odd size, matching the skip in
        /// ReadContent. Length is not changed here.
        /// </summary>
        protected override void WriteContent(System.IO.BinaryWriter writer)
        {
            long start = writer.BaseStream.Position;
            writer.Write(flags);
            foreach (PrlEntry entry in children)
            {
                entry.Write(writer);
            }

            if ((writer.BaseStream.Position - start) % 2L != 0L)
            {
                writer.Write((byte)0);
            }
        }

        public ContainerRecord()
        {
            // Children start empty so ReadContent can append to them.
            children = new System.Collections.ArrayList();
        }
    }
