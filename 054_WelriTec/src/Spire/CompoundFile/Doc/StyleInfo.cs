/*
 * Holds one style record (an id, two names and three integer values) and moves it to and from a
 * stream through a per-record CryptoHelper. The stream constructor reads the fields in the order
 * WriteTo writes them: a leading int, the id, the two strings, then the three ints. WriteTo
 * back-fills that leading int after the first name is written, so its stream must support seeking.
 */
using System;
using System.IO;

namespace Spire.CompoundFile.Doc
{
    [CLSCompliant(false)]
    internal class StyleInfo
    {
        #region Fields
        /// <summary>
        /// Every integer field starts at 1, which the parameterless constructor leaves in place.
        /// </summary>
        private int fStyle = 1;
        private string name;
        private string altName;
        private int baseOn = 1;
        private int tckWord = 1;
        private int ftcAscii = 1;
        private CryptoHelper stringManager = new CryptoHelper();
        #endregion

        #region Constructor
        internal StyleInfo()
        {
        }

        internal StyleInfo(Stream stream)
        {
            if (stream == null)
            {
                throw new ArgumentNullException("stream");
            }

            // One 4-byte scratch buffer is reused for every integer read.
            byte[] rgbInt = new byte[4];
            // The leading int is read and discarded; it is the slot WriteTo back-fills.
            stringManager.mca(stream, rgbInt);
            fStyle = stringManager.mca(stream, rgbInt);
            name = stringManager.mca(stream);
            altName = stringManager.mca(stream);
            baseOn = stringManager.mca(stream, rgbInt);
            tckWord = stringManager.mca(stream, rgbInt);
            ftcAscii = stringManager.mca(stream, rgbInt);
        }
        #endregion

        #region Accessors

        [CLSCompliant(false)]
        internal int GetId()
        {
            return fStyle;
        }

        [CLSCompliant(false)]
        internal void SetId(int value)
        {
            fStyle = value;
        }

        [CLSCompliant(false)]
        internal string GetBaseName()
        {
            return name;
        }

        [CLSCompliant(false)]
        internal void SetBaseName(string value)
        {
            name = value;
        }

        [CLSCompliant(false)]
        internal string GetLinkedName()
        {
            return altName;
        }

        [CLSCompliant(false)]
        internal void SetLinkedName(string value)
        {
            altName = value;
        }

        [CLSCompliant(false)]
        internal int GetLevel()
        {
            return baseOn;
        }

        [CLSCompliant(false)]
        internal void SetLevel(int value)
        {
            baseOn = value;
        }

        [CLSCompliant(false)]
        internal int GetFlags()
        {
            return tckWord;
        }

        [CLSCompliant(false)]
        internal void SetFlags(int value)
        {
            tckWord = value;
        }

        [CLSCompliant(false)]
        internal int GetWidth()
        {
            return ftcAscii;
        }

        [CLSCompliant(false)]
        internal void SetWidth(int value)
        {
            ftcAscii = value;
        }
        #endregion

        /// <summary>
        /// Сopies data to the stream
        /// </summary>
        internal void WriteTo(Stream stream)
        {
            if (stream == null)
            {
                throw new ArgumentNullException("stream");
            }
            // Remember where the record starts and skip 4 bytes so that the count can be written
            // there later.
            long streamPos = stream.Position;
            stream.Position += 4;

            stringManager.mca(stream, fStyle);
            stringManager.mcb(stream, name);
            long endPos = stream.Position;
            // The count runs from the record start, so it includes its own 4 bytes; for example, a
            // start of 100 and an end of 130 after the name store 30.
            int length = (int)(endPos - streamPos);
            stream.Position = streamPos;
            stringManager.mca(stream, length);
            // Seek back to the end so that the remaining fields follow the name instead of
            // overwriting the id.
            stream.Position = endPos;
            stringManager.mcb(stream, altName);
            stringManager.mca(stream, baseOn);
            stringManager.mca(stream, tckWord);
            stringManager.mca(stream, ftcAscii);
        }
    }
}
