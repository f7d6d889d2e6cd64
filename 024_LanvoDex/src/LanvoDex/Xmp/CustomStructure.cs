/*
 * Exposes an XMP structure bound to the "stInts" prefix and its namespace URI, with three typed
 * properties that read and write child entries by key through the base indexer. Rotation and Scale
 * use float access, while Label uses string access.
 */
using System;
using System.Xml;

namespace LanvoDex.Xmp
{
    internal class CustomStructure : XmpStructure
    {
        public float Rotation
        {
            get
            {
                // Reads the entry keyed "MaxMarkerOctets", so Rotation and that key must stay
                // paired in both getter and setter.
                return this["MaxMarkerOctets"].FloatValue;
            }
            set
            {
                this["MaxMarkerOctets"].SetValue(value);
            }
        }

        public float Scale
        {
            get
            {
                return this["PitchCounts"].FloatValue;
            }
            set
            {
                this["PitchCounts"].SetValue(value);
            }
        }

        public string Label
        {
            get
            {
                return this["MediaType"].Value;
            }
            set
            {
                // Null is rejected before any write, and the exception names the entry key rather
                // than the property.
                if (value == null) throw new ArgumentNullException("MediaType");
                this["MediaType"].SetValue(value);
            }
        }

        protected override string Prefix
        {
            get
            {
                return "stInts";
            }
        }

        protected override string NamespaceUri
        {
            get
            {
                return "http://ns.adobe.com/xap/1.0/sType/Ints#";
            }
        }

        /// <summary>
        /// Forwards every argument unchanged to the base constructor.
        /// </summary>
        internal CustomStructure(
            XmpMetadata meta,
            XmlNode parent,
            string path,
            string arrayName,
            string propName,
            bool arrayItem
        ) : base(meta, parent, path, arrayName, propName, arrayItem) { }

        protected override void InitializeEntities()
        {
        }
    }
}
