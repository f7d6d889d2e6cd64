/*
 * Holds one metadata record of five integers, three strings and four byte arrays, and converts it
 * to and from the attributes of a single XML element. WriteXml emits each field as an attribute,
 * with integers as decimal text and byte arrays as Base64. ReadXml looks up the same twelve
 * attributes on the reader's current element without moving the reader.
 */
using System;
using System.Drawing;
using System.Xml;

namespace WelriTec
{
    [CLSCompliant(false)]
    internal class MetadataRecord
    {
        /// <summary>
        /// Integers start at 0 and are restored with int.Parse, so a missing or non-numeric
        /// attribute makes ReadXml throw.
        /// </summary>
        private int version = 0;
        private int revision = 0;
        private int flags = 0;
        private int mode = 0;
        private int kind = 0;
        /// <summary>
        /// A null string is written as an empty attribute value by WriteAttributeString, so ReadXml
        /// returns it as an empty string, not null.
        /// </summary>
        private string name = null;
        private string author = null;
        private string comment = null;
        /// <summary>
        /// Convert.ToBase64String throws on null, so all four arrays must be set before WriteXml.
        /// ReadXml throws on a missing attribute or on text that is not Base64.
        /// </summary>
        private byte[] hash = null;
        private byte[] key = null;
        private byte[] salt = null;
        private byte[] checksum = null;

        #region Properties

        internal int Version
        {
            get { return this.version; }

            set { this.version = value; }
        }


        internal int Revision
        {
            get { return this.revision; }

            set { this.revision = value; }
        }

        internal int Flags
        {
            get { return this.flags; }

            set { this.flags = value; }
        }

        internal int Mode
        {
            get { return this.mode; }

            set { this.mode = value; }
        }

        internal int Kind
        {
            get { return this.kind; }

            set { this.kind = value; }
        }

        internal string Name
        {
            get { return this.name; }

            set { this.name = value; }
        }

        internal string Author
        {
            get { return this.author; }

            set { this.author = value; }
        }

        internal string Comment
        {
            get { return this.comment; }

            set { this.comment = value; }
        }

        internal byte[] Hash
        {
            get { return this.hash; }

            set { this.hash = value; }
        }

        internal byte[] Key
        {
            get { return this.key; }

            set { this.key = value; }
        }

        internal byte[] Salt
        {
            get { return this.salt; }

            set { this.salt = value; }
        }

        internal byte[] Checksum
        {
            get { return this.checksum; }

            set { this.checksum = value; }
        }
        #endregion

        internal MetadataRecord()
        {
        }

        #region Read/Write Method Region

        /// <summary>
        /// Fields are assigned one by one, so an exception part-way leaves the earlier fields
        /// already overwritten.
        /// </summary>
        internal void ReadXml(XmlReader reader)
        {
            int seed = 12;
            this.version = int.Parse(reader.GetAttribute(BookmarkStart.b("", seed)));
            this.revision = int.Parse(reader.GetAttribute(BookmarkStart.b("", seed)));
            this.flags = int.Parse(reader.GetAttribute(BookmarkStart.b("", seed)));
            this.mode = int.Parse(reader.GetAttribute(BookmarkStart.b("", seed)));
            this.kind = int.Parse(reader.GetAttribute(BookmarkStart.b("", seed)));
            this.name = reader.GetAttribute(BookmarkStart.b("", seed));
            this.author = reader.GetAttribute(BookmarkStart.b("", seed));
            this.comment = reader.GetAttribute(BookmarkStart.b("", seed));
            this.hash = Convert.FromBase64String(reader.GetAttribute(BookmarkStart.b("", seed)));
            this.key = Convert.FromBase64String(reader.GetAttribute(BookmarkStart.b("", seed)));
            this.salt = Convert.FromBase64String(reader.GetAttribute(BookmarkStart.b("", seed)));
            this.checksum = Convert.FromBase64String(reader.GetAttribute(BookmarkStart.b("", seed)));
        }

        /// <summary>
        /// Opens its element with prefix, local name and namespace, writes the twelve attributes
        /// and closes only its own element, leaving the caller's elements open. ReadXml finds
        /// attributes by name, so this order is not needed for reading.
        /// </summary>
        internal void WriteXml(XmlWriter writer)
        {
            int seed = 3;
            writer.WriteStartElement(BookmarkStart.b("", seed), BookmarkStart.b("", seed), BookmarkStart.b("", seed));
            writer.WriteAttributeString(BookmarkStart.b("", seed), this.version.ToString());
            writer.WriteAttributeString(BookmarkStart.b("", seed), this.revision.ToString());
            writer.WriteAttributeString(BookmarkStart.b("", seed), this.flags.ToString());
            writer.WriteAttributeString(BookmarkStart.b("", seed), this.mode.ToString());
            writer.WriteAttributeString(BookmarkStart.b("", seed), this.kind.ToString());
            writer.WriteAttributeString(BookmarkStart.b("", seed), this.name);
            writer.WriteAttributeString(BookmarkStart.b("", seed), this.author);
            writer.WriteAttributeString(BookmarkStart.b("", seed), this.comment);
            // For example, a hash of bytes 1, 2, 3 is written as AQID, and FromBase64String in
            // ReadXml turns it back into those three bytes.
            writer.WriteAttributeString(BookmarkStart.b("", seed), Convert.ToBase64String(this.hash));
            writer.WriteAttributeString(BookmarkStart.b("", seed), Convert.ToBase64String(this.key));
            writer.WriteAttributeString(BookmarkStart.b("", seed), Convert.ToBase64String(this.salt));
            writer.WriteAttributeString(BookmarkStart.b("", seed), Convert.ToBase64String(this.checksum));
            writer.WriteEndElement();
        }
        #endregion
    }
}
