/*
 * Copies the buffer's StringBuilder to a StreamWriter in passes of 4096 characters, each pass
 * allocating one array of at most that size; CharCount and ToString read the same builder.
 */
using System;
using System.IO;

internal partial class DocumentDescriber : ExporterBase, IDisposable
{
    /// <summary>
    /// The four sides of a border, with fixed values 0 to 3.
    /// </summary>
    private enum BorderType
    {
        Right = 0,
        Left = 1,
        Top = 2,
        Bottom = 3
    }

    private partial class TextBuffer : IDisposable
    {
        /// <summary>
        /// Writes char array to StreamWriter
        /// </summary>
        public void WriteTo(StreamWriter sw)
        {
            if (sw == null)
            {
                throw new ArgumentNullException("");
            }
            int chunkSize = 0x1000;
            //Get count of overside.
            int nCount = CharCount % chunkSize;
            //Get count of over chunk size
            int chunkOver = CharCount / chunkSize;
            // A partial final chunk adds one pass: 9000 chars give 2 full chunks plus 808 left, so
            // 3 passes; an empty buffer gives 0 passes and writes nothing.
            if (nCount != 0)
            {
                chunkOver++;
            }

            for (int kIndex = 0; kIndex < chunkOver; kIndex++)
            {
                //ReSet the chars.
                char[] chars = null;
                int charCount = chunkSize;
                // Only the last pass shrinks to the remainder, copying 808 chars from offset 8192
                // in that example.
                if (kIndex == chunkOver - 1 && nCount > 0)
                {
                    //Set count of chars to write to Stream
                    charCount = nCount;
                }
                chars = new char[charCount];
                builder.CopyTo((int)chunkSize * kIndex, chars, 0, charCount);
                sw.Write(chars);
                chars = null;
            }
        }

        public int CharCount
        {
            get
            {
                return builder.Length;
            }
        }

        public override string ToString()
        {
            return builder.ToString();
        }
    }
}
