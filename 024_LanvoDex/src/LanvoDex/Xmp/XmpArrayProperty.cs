/*
 * Models an XMP property whose value is an RDF container of several items, held in XmlData.
 * CreateEntity adds a child element named after the property, and FindArrayElement and
 * GetItemNodes later look up that container and its items by XPath through Xmp.NamespaceManager.
 * The container kind is inferred from the current XML text, not from ArrayType.
 */
using System;
using System.Xml;

namespace LanvoDex.Xmp
{
    //Represent complex value(which has more than one sub-value, such as array of images)
    internal abstract class XmpArrayProperty : XmpType
    {
        protected const string ItemElementName = "li";
        internal XmpArrayProperty(XmpMetadata xmpData, XmlNode node, string prefix, string localName, string namespaceUri)
            : base(xmpData, node, prefix, localName, namespaceUri)
        {
        }
        //Create and Add XmlElement to RdfDescription
        protected override void CreateEntity()
        {
            // With an Unknown type nothing is created, not even the base entity.
            if (ArrayType == XmpArrayType.Unknown)
            {
                return;
            }
            base.CreateEntity();
            // Read after base.CreateEntity, so the detection sees XmlData as the base left it.
            string type = GetArrayType();
            XmlElement child = Xmp.CreateElement(this.Name, type, Xmp.DcNameSpace);
            XmlData.AppendChild(child);
        }
        protected XmlNodeList GetItemNodes()
        {
            // Relative to the container, for example desc:Subject/desc:Seq/desc:li when Name is
            // Subject.
            var expression = @"desc:" + ItemElementName;
            var result = FindArrayElement().SelectNodes(expression, Xmp.NamespaceManager);
            return result;
        }
        //Array node from Description
        protected XmlElement FindArrayElement()
        {
            var expression = @"desc:" + this.Name + "/" + @"desc:" + GetArrayType();
            var result = XmlData.SelectSingleNode(expression, Xmp.NamespaceManager);
            // A missing container is reported as ArgumentNullException, not as an empty result.
            if (result == null)
            {
                throw new ArgumentNullException("desc:" + GetArrayType());
            }
            return result as XmlElement;
        }
        private string GetArrayType()
        {
            // Falls back to Bag; Seq is tested first, so XML containing both Seq and Alt yields
            // Seq.
            var result = XmpArrayType.Bag.ToString();
            if (XmlData.InnerXml.Contains("<rdf:Seq>"))
            {
                result = XmpArrayType.Seq.ToString();
            }
            else if (XmlData.InnerXml.Contains("<rdf:Alt>"))
            {
                result = XmpArrayType.Alt.ToString();
            }

            return result;
        }

        public int ItemCount
        {
            get
            {
                return Count;
            }
        }

        //Count of array items
        private Int32 Count
        {
            get
            {
                // Re-queried on every read, so the count reflects the live XML.
                var items = GetItemNodes();
                return items.Count;
            }
        }
        protected abstract XmpArrayType ArrayType
        {
            get;
        }
    }
}
