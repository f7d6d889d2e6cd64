using System.IO;

internal class FourCcWriter : ByteWriter {

        /// <summary>
        /// Construct a writer on the specified stream.
        /// </summary>
        /// <param name="stream"> any Stream to which this will write
        /// </param>
        public FourCcWriter(Stream stream) : base(stream) {}

        /// <summary>
        /// Write the first four characters of a string, one byte each.
        /// </summary>
        /// <param name="s"> the string to write
        /// </param>
        public void WriteFourCc(string s) {
            ᜀ((byte)s[0]);
	        ᜀ((byte)s[1]);
	        ᜀ((byte)s[2]);
	        ᜀ((byte)s[3]);
        }
}
