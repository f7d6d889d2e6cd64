/*
 * Exposes the Dublin Core properties of an XMP metadata block as typed members: plain text values,
 * arrays and language-alternative values. Each property goes through the base schema's GetValue,
 * GetArray or GetLangAlt, keyed by a name from XmpNames, so reads and writes act on the schema's
 * XML data rather than on fields of this class. The string setters reject null before anything is
 * written. CreateEntity adds one property after the base has built the entity.
 */
using System;
using System.Linq;

namespace LanvoDex
{
    internal class DublinCoreSchema : Xmp.XmpSchema
    {
        public override Xmp.XmpSchemaType SchemaType
        {
            get { return Xmp.XmpSchemaType.DublinCoreSchema; }
        }

        protected override string DefaultPrefixCore
        {
            get { return "dc"; }
        }

        protected override string DefaultNamespaceUriCore
        {
            get { return "http://purl.org/dc/elements/1.1/"; }
        }

        /// <summary>
        /// Reads the same creator property as Creator below, but asks for it as an unordered Bag
        /// rather than a Seq.
        /// </summary>
        public XmpArrayValue Authors
        {
            get { return GetArray(XmpNames.CreatorPropertyName, Xmp.XmpArrayType.Bag); }
        }

        public string Rights
        {
            get { return GetValue(XmpNames.RightsPropertyName).GetValue(); }
            set
            {
                // Null is rejected before the container value is fetched, so nothing is written,
                // and the exception carries the property name as its parameter name.
                if (value == null)
                    throw new ArgumentNullException(XmpNames.RightsPropertyName);
                ContainerXmpValue containerXmp = GetValue(XmpNames.RightsPropertyName);
                containerXmp.SetValue(value);
            }
        }

        public XmpArrayValue Keywords
        {
            get
            {
                XmpArrayValue array;
                // This is a plain substring test on the whole inner XML, so any occurrence of the
                // subject name, even inside another value, selects Bag; with no match the array is
                // requested as a Seq.
                if (XmlData.InnerXml.Contains(XmpNames.SubjectPropertyName))
                    array = GetArray(XmpNames.SubjectPropertyName, Xmp.XmpArrayType.Bag);
                else
                    array = GetArray(XmpNames.SubjectPropertyName, Xmp.XmpArrayType.Seq);
                return array;
            }
        }

        public XmpArrayValue Type
        {
            get { return GetArray(XmpNames.TypePropertyName, Xmp.XmpArrayType.Bag); }
        }

        public XmpArrayValue Creator
        {
            get { return GetArray(XmpNames.CreatorPropertyName, Xmp.XmpArrayType.Seq); }
        }

        public string Title
        {
            get { return GetValue(XmpNames.TitlePropertyName).GetValue(); }
            set
            {
                if (value == null)
                    throw new ArgumentNullException(XmpNames.TitlePropertyName);
                ContainerXmpValue containerXmp = GetValue(XmpNames.TitlePropertyName);
                containerXmp.SetValue(value);
            }
        }

        public string Subject
        {
            // Shares the description property with Description below, but reads and writes it here
            // as one plain value rather than as a language alternative.
            get { return GetValue(XmpNames.DescriptionPropertyName).GetValue(); }
            set
            {
                if (value == null)
                    throw new ArgumentNullException(XmpNames.DescriptionPropertyName);
                ContainerXmpValue containerXmp = GetValue(XmpNames.DescriptionPropertyName);
                containerXmp.SetValue(value);
            }
        }

        public XmpArrayValue Contributor
        {
            get { return GetArray(XmpNames.ContributorPropertyName, Xmp.XmpArrayType.Bag); }
        }

        public XmpArrayValue Publisher
        {
            get { return GetArray(XmpNames.PublisherPropertyName, Xmp.XmpArrayType.Bag); }
        }
		
		public LangAltValue Description
        {
            get { return GetLangAlt(XmpNames.DescriptionPropertyName); }
        }

        public LangAltValue Source
        {
            get { return GetLangAlt(XmpNames.SourcePropertyName); }
        }

        public LangAltValue Coverage
        {
            get { return GetLangAlt(XmpNames.CoveragePropertyName); }
        }

        public XmpArrayValue Language
        {
            get { return GetArray(XmpNames.LanguagePropertyName, Xmp.XmpArrayType.Bag); }
        }

        protected internal DublinCoreSchema(Xmp.XmpMetadata metaData)
            : base(metaData)
        { }

        protected override void CreateEntity()
        {
            base.CreateEntity();
            // Runs only after base.CreateEntity returns, and stores the schema property with its
            // own name as its value.
            ContainerXmpValue containerXmp = GetValue(XmpNames.SchemaPropertyName);
            containerXmp.SetValue(XmpNames.SchemaPropertyName);
        }
    }
}
