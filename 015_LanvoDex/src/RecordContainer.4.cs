/*
 * Reads and writes a record that holds a counted list of child records. The subclass creates each
 * child through CreateChild, and the children are loaded or saved in turn. A 6-byte header comes
 * first: the count, a second 16-bit word, and a format or tag word.
 */
using System; 
using System.Collections; 
using System.IO; 


    abstract class RecordContainer : RecordBase2 
    { 
        
        protected override void Read(System.IO.BinaryReader reader) 
        { 
            ushort count = reader.ReadUInt16(); 
            // The second header word is read only to skip it.
            reader.ReadUInt16(); 
            ushort format = reader.ReadUInt16(); 
            // With format 65520, each entry's two 16-bit words are widened to 32 bits in a memory
            // buffer, and the children load from that buffer. A child therefore sees 8 bytes per
            // entry instead of 4.
            if (format == 65520) 
            { 
                MemoryStream memoryStream = new MemoryStream(); 
                try 
                { 
                    BinaryWriter binaryWriter = null; 
                    try 
                    { 
                        binaryWriter = new BinaryWriter(memoryStream); 
                        for (int j = 0; j < (int)count; j++) 
                        { 
                            binaryWriter.Write((uint)reader.ReadUInt16()); 
                            binaryWriter.Write((uint)reader.ReadUInt16()); 
                        } 
                        // Writing left the stream at its end, so it must be rewound before the
                        // children read from it.
                        memoryStream.Seek(0L, SeekOrigin.Begin); 
                        BinaryReader binaryReader = new BinaryReader(memoryStream); 
                        try 
                        { 
                            for (int k = 0; k < (int)count; k++) 
                            { 
                                RecordBase2 child = CreateChild(); 
                                child.Load(binaryReader); 
                                // Loaded children are appended, so records already in the list are
                                // kept.
                                this.Children().Add(child); 
                            } 
                        } 
                        finally 
                        { 
                            if (binaryReader != null) 
                            { 
                                binaryReader.Dispose(); 
                            } 
                        } 
                    } 
                    finally 
                    { 
                        if (binaryWriter != null) 
                        { 
                            binaryWriter.Dispose(); 
                        } 
                    } 
                } 
                finally 
                { 
                    if (memoryStream != null) 
                    { 
                        memoryStream.Dispose(); 
                    } 
                } 
                return; 
            } 
            for (int l = 0; l < (int)count; l++) 
            { 
                RecordBase2 child = CreateChild(); 
                child.Load(reader); 
                this.Children().Add(child); 
            } 
        } 

        
        protected override void Write(System.IO.BinaryWriter writer) 
        { 
            // The count fills both the first and second header words, and the subclass tag fills
            // the third.
            writer.Write((ushort)this.Children().Count); 
            writer.Write((ushort)this.Children().Count); 
            writer.Write(this.GetHeaderTag()); 
            foreach (object obj in this.Children()) 
            { 
                // Every item must be a RecordBase2, or the cast throws InvalidCastException.
                RecordBase2 child = (RecordBase2)obj; 
                child.Save(writer); 
            } 
        } 

        
        protected abstract RecordBase2 CreateChild(); 

        
        protected abstract ushort GetHeaderTag(); 

        
        public ArrayList Children() 
        { 
            return this.children; 
        } 

        
        public void SetChildren(ArrayList value) 
        { 
            this.children = value; 
        } 

        
        private ArrayList children = new ArrayList(); 
    } 
