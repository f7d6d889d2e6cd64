using System;

internal class TagEntry {

            /// <summary>
            /// The four-character tag.
            /// </summary>
            public string Signature;

            /// <summary>
            /// The offset of the data.
            /// </summary>
            public uint Offset;

            /// <summary>
            /// The flags value.
            /// </summary>
            public int Flags;

            /// <summary>
            /// The size of the data in bytes.
            /// </summary>
            public int Size;

            /// <summary>
            /// The table data.
            /// </summary>
            public FontTable Data;

            /// <summary>
            /// Construct this class.
            /// </summary>
            public TagEntry() {}

            /// <summary>
            /// Construct this class with the stated signature.
            /// </summary>
            /// <param name="inp_signature"> the four-character tag.
            /// </param>
            public TagEntry(string inp_signature) {
                Signature = inp_signature;
            }

            /// <summary>
            /// Returns the size rounded up to a multiple of four.
            /// </summary>
            [System.Runtime.CompilerServices.SpecialName]
            public int PaddedSize() {
                return (Size + 3) & ~3;
            }

        /// <summary>
        /// Read an entry from the current position of the reader.
        /// </summary>
        /// <param name="raf"> is the reader to use.
        /// </param>
        /// <returns>
        /// an entry read from the current position of the reader.
        /// </returns>
        public static TagEntry Read(ByteReader raf) {
            TagEntry entry = new TagEntry();
		    entry.Signature = raf.ᜊ();
		    entry.Offset = raf.ᜃ();
		    entry.Flags = raf.ᜅ();
		    entry.Size = (int)raf.ᜃ();
		    return entry;
        }

        /// <summary>
        /// Read this entry from the current position of the reader.
        /// </summary>
        /// <param name="raf"> is the reader to use.
        /// </param>
        public void ReadFrom(ByteReader raf) {
            this.Signature = raf.ᜊ();
    		this.Offset = raf.ᜃ();
    		this.Flags = raf.ᜅ();
    		this.Size = (int)raf.ᜃ();
        }

        /// <summary>
        /// Write this entry.
        /// </summary>
        /// <param name="biw"> is the writer to use.
        /// </param>
        public void Write(FourCcWriter biw) {
            biw.WriteFourCc(Signature);
    		biw.ᜀ(Offset);
    		biw.ᜂ(this.Flags);
    		biw.ᜀ((uint)this.Size);
        }
}
