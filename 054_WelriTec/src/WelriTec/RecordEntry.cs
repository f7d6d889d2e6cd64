/*
 * Holds one entry of four integers, three strings and a byte payload, and reads or writes it as
 * the attributes of a single XML element. WriteXml opens an element, emits the eight fields as
 * integers in decimal text and the payload in Base64, and closes it. ReadXml reads the same
 * attributes from the reader's current element without advancing the reader.
 */
using System;
using System.Drawing;
using System.Xml;

namespace WelriTec
{
    [CLSCompliant(false)]
    internal class RecordEntry
    {
        /// <summary>
        /// Integers are restored with int.Parse, so a missing or non-numeric attribute throws and
        /// stops the read.
        /// </summary>
        private int ordinal = 0;
        private int depth = 0;
        private int position = 0;
        private int weight = 0;
        /// <summary>
        /// A null string is written as an empty attribute value and comes back from ReadXml as an
        /// empty string.
        /// </summary>
        private string label = null;
        private string tag = null;
        private string title = null;
        /// <summary>
        /// Payload must be non-null before WriteXml, because Convert.ToBase64String throws on null.
        /// An empty array writes an empty attribute and reads back as an empty array.
        /// </summary>
        private byte[] payload = null;

        #region Properties

        internal int Ordinal
        {
            get { return this.ordinal; }

            set { this.ordinal = value; }
        }

        internal int Depth
        {
            get { return this.depth; }

            set { this.depth = value; }
        }

        internal int Position
        {
            get { return this.position; }

            set { this.position = value; }
        }

        internal int Weight
        {
            get { return this.weight; }

            set { this.weight = value; }
        }

        internal string Label
        {
            get { return this.label; }

            set { this.label = value; }
        }

        internal string Tag
        {
            get { return this.tag; }

            set { this.tag = value; }
        }

        internal string Title
        {
            get { return this.title; }

            set { this.title = value; }
        }

        internal byte[] Payload
        {
            get { return this.payload; }

            set { this.payload = value; }
        }
        #endregion

        internal RecordEntry()
        {
        }

        #region Read/Write Method Region
        /// <summary>
        /// Fields are assigned in order, so a failure part-way leaves the earlier fields already
        /// updated.
        /// </summary>
        internal void ReadXml(XmlReader reader)
        {
            int seed = 13;
            this.ordinal = int.Parse(reader.GetAttribute(BookmarkStart.b("", seed)));
            this.depth = int.Parse(reader.GetAttribute(BookmarkStart.b("", seed)));
            this.position = int.Parse(reader.GetAttribute(BookmarkStart.b("", seed)));
            this.weight = int.Parse(reader.GetAttribute(BookmarkStart.b("", seed)));
            this.label = reader.GetAttribute(BookmarkStart.b("", seed));
            this.tag = reader.GetAttribute(BookmarkStart.b("", seed));
            this.title = reader.GetAttribute(BookmarkStart.b("", seed));
            this.payload = Convert.FromBase64String(reader.GetAttribute(BookmarkStart.b("", seed)));
        }

        /// <summary>
        /// Attributes are written in the same order ReadXml reads them, though GetAttribute looks
        /// each one up by name.
        /// </summary>
        internal void WriteXml(XmlWriter writer)
        {
            int seed = 13;
            writer.WriteStartElement(BookmarkStart.b("", seed));
            writer.WriteAttributeString(BookmarkStart.b("", seed), this.ordinal.ToString());
            writer.WriteAttributeString(BookmarkStart.b("", seed), this.depth.ToString());
            writer.WriteAttributeString(BookmarkStart.b("", seed), this.position.ToString());
            writer.WriteAttributeString(BookmarkStart.b("", seed), this.weight.ToString());
            writer.WriteAttributeString(BookmarkStart.b("", seed), this.label);
            writer.WriteAttributeString(BookmarkStart.b("", seed), this.tag);
            writer.WriteAttributeString(BookmarkStart.b("", seed), this.title);
            writer.WriteAttributeString(BookmarkStart.b("", seed), Convert.ToBase64String(this.payload));
            writer.WriteEndElement();
        }
        #endregion
    }
}
