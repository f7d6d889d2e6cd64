// The base of every XMP entity (schema description, property, array, structure): the packet it belongs to (Xmp),
// its XML node (XmlData) and the find-or-create step (Initialize / CreateEntity). Held by no folder; written from the
// callers: 062 XmpArrayProperty (Initialize() after its array type is set, XmlData, Xmp.CreateElement, AttachEntity ->
// SetXmlData), 062 XmpNodeBase (CreateEntity override calling base.CreateEntity, Xmp.NamespaceManager), the schemas.
using System.Xml;

namespace LanvoDex.Xmp
{
    internal abstract class XmpEntityBase
    {
        private readonly XmpMetadata xmp;
        private readonly XmlNode parent;
        private XmlNode xmlData;

        protected XmpEntityBase(XmpMetadata xmp, XmlNode parent)
        {
            this.xmp = xmp;
            this.parent = parent;
        }

        internal XmpMetadata Xmp
        {
            get { return this.xmp; }
        }

        /// <summary>The node this entity stands in (null until it is found or created).</summary>
        internal XmlNode XmlData
        {
            get { return this.xmlData; }
        }

        protected XmlNode Parent
        {
            get { return this.parent; }
        }

        internal void SetXmlData(XmlNode node)
        {
            this.xmlData = node;
        }

        /// <summary>Finds the entity's node in the packet; creates it when the packet has none.</summary>
        protected void Initialize()
        {
            XmlNode node = this.FindEntity();
            if (node != null)
            {
                this.xmlData = node;
            }
            else
            {
                this.CreateEntity();
            }
        }

        protected abstract XmlNode FindEntity();

        protected abstract void CreateEntity();
    }
}
