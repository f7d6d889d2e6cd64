/*
 * Wraps one MetadataRecord for XML input and output. ReadXml scans forward and hands the matching
 * element to the record, and WriteXml wraps the record's element in two nested elements. The
 * record is created with the container and is reached only through Metadata.
 */
using System;
using System.Drawing;
using System.Xml;

namespace WelriTec
{
    [CLSCompliant(false)]
    internal class MetadataContainer
    {
        internal MetadataRecord Metadata
        {
            get { return this.metadata; }
        }

        private MetadataRecord metadata = new MetadataRecord();

        internal MetadataContainer()
        {
        }

        #region Read/Write Method Region

        /// <summary>
        /// Loops until the reader's local name matches the stopping name. MetadataRecord.ReadXml
        /// reads only attributes of the current element and does not move the reader, so Read is
        /// still called after it, just as for any other element.
        /// </summary>
        internal void ReadXml(XmlReader reader)
        {
            int seed = 14;
            reader.Read();
            while (reader.LocalName != BookmarkStart.b("", seed))
            {
                if (reader.NodeType == XmlNodeType.Element)
                {
                    String name = reader.LocalName;
                    if (name != null && name == BookmarkStart.b("", seed))
                        this.metadata.ReadXml(reader);
                    reader.Read();
                }
                else
                {
                    reader.Read();
                }
            }
        }

        internal void WriteXml(XmlWriter writer)
        {
            int seed = 13;
            writer.WriteStartElement(BookmarkStart.b("", seed));
            writer.WriteStartElement(BookmarkStart.b("", seed));
            writer.WriteAttributeString(BookmarkStart.b("", seed), BookmarkStart.b("", seed));
            this.metadata.WriteXml(writer);
            writer.WriteEndElement();
            writer.WriteEndElement();
        }
        #endregion
    }
}
