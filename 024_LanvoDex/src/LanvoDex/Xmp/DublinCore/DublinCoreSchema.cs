using System;


namespace LanvoDex.Xmp.DublinCore
{
    /// <summary>
    /// The Dublin Core schema is for general metadata properties. It is named for the workshop in Dublin, Ohio,
    /// where the basis for this schema was defined.
    /// </summary>
    internal class DublinCoreSchema : XmpSchema
    {
        /// <summary>
        /// Identifies the XMP local schema by type.
        /// </summary>
        public override XmpSchemaType SchemaType
        {
            get { return XmpSchemaType.DublinCoreSchema; }
        }

        /// <summary>
        /// Prefix that identifies the XMP local schema.
        /// </summary>
        protected override string SchemaPrefix
        {
            get { return "dc:"; }
        }

        /// <summary>
        /// URI that identifies the XMP local schema.
        /// </summary>
        protected override string SchemaUri
        {
            get { return "http://purl.org/dc/elements/1.1/"; }
        }

        #region Dublin Core Schema properties

        /// <summary>
        /// An unordered list of persons or organizations that made recent contributions to the
        /// resource, but whose contributions are secondary to those listed in the the "<b>Publishers</b>"
        /// list.
        /// </summary>
        public XmpArray Contributors
        {
            get
            {
                XmpArray returnValue = GetArrayPropertyUsingXPath("contributor", XmpArrayType.Bag);

                return returnValue;
            }
        }

        /// <summary>
        /// The extent or scope of the resource specified as a bounding box.
        /// </summary>
        public string Coverage
        {
            get
            {
                XmpSimpleProperty coverageProperty = GetSimpleProperty("coverage");

                return coverageProperty.Value;
            }
            set
            {
                if (value == null)
                {
                    throw new ArgumentNullException("value");
                }

                XmpSimpleProperty coverageProperty = GetSimpleProperty("coverage");
                coverageProperty.SetValue(value);
            }
        }

        /// <summary>
        /// A list of authors of the resource.
        /// <para type="note">
        /// The "<b>Author</b>" property might seem a more appropriate choice to some people, but the
        /// Dublin Core test requires a term that is broader than just human authorship. For example,
        /// with photographs, the "<b>Author</b>" is good. With a satellite photograph, however, the
        /// "<b>Author</b>" is the satellite or the camera used within it. It would be strange to say
        /// that the satellite is the <i>author</i> of the photograph.
        /// </para>
        /// </summary>
        public XmpArray Creators
        {
            get
            {
                XmpArray returnValue;
                const string propertyName = "creator";

                if (XmlData.InnerXml.Contains(propertyName))
                {
                    returnValue = GetArrayPropertyUsingXPath(propertyName, XmpArrayType.Bag);
                }
                else
                {
                    returnValue = GetArrayPropertyUsingXPath(propertyName, XmpArrayType.Seq);
                }

                return returnValue;
            }
        }

        /// <summary>
        /// An ordered list of dates associated with an event in the life cycle of the resource.
        /// <para type="note">
        /// The values follow the ISO 8601 standard. Requirements for the level of precision
        /// expressed in a value will vary with the kind of resource (video vs. book), as well as
        /// the needs of the resource owner.
        /// </para>
        /// </summary>
        public XmpArray Dates
        {
            get
            {
                return GetArrayPropertyUsingXPath("date", XmpArrayType.Seq);
            }
        }

        /// <summary>
        /// Textual descriptions of the content of the resource, given in alternative languages.
        /// </summary>
        public XmpPropertyAlt Description
        {
            get
            {
                return GetAltPropertyUsingXPath("description");
            }
        }

        /// <summary>
        /// The format of the resource. Users are strongly encouraged to describe their resources
        /// as clearly as possible by selecting a media-type value.
        /// </summary>
        public string Format
        {
            get
            {
                XmpSimpleProperty formatProperty = GetSimpleProperty("format");

                return formatProperty.Value;
            }
            set
            {
                if (value == null)
                {
                    throw new ArgumentNullException("value");
                }

                XmpSimpleProperty formatProperty = GetSimpleProperty("format");
                formatProperty.SetValue(value);
            }
        }

        /// <summary>
        /// An unordered list of languages of the intellectual content of the resource.
        /// </summary>
        public XmpArray Languages
        {
            get
            {
                return GetArrayPropertyUsingXPath("language", XmpArrayType.Bag);
            }
        }

        /// <summary>
        /// An unordered list of publishers of the resource.
        /// </summary>
        public XmpArray Publishers
        {
            get
            {
                return GetArrayPropertyUsingXPath("publisher", XmpArrayType.Bag);
            }
        }

        /// <summary>
        /// Statements about the rights held in the resource, given in alternative languages.
        /// </summary>
        public XmpPropertyAlt Rights
        {
            get
            {
                return GetAltPropertyUsingXPath("rights");
            }
        }

        /// <summary>
        /// The name of the resource from which this resource is derived.
        /// </summary>
        public string Source
        {
            get
            {
                XmpSimpleProperty sourceProperty = GetSimpleProperty("source");

                return sourceProperty.Value;
            }
            set
            {
                if (value == null)
                {
                    throw new ArgumentNullException("value");
                }

                XmpSimpleProperty sourceProperty = GetSimpleProperty("source");
                sourceProperty.SetValue(value);
            }
        }

        /// <summary>
        /// An unordered list of descriptive phrases or keywords that specify the topic of the resource.
        /// <para type="note">
        /// The format of this list is not defined.
        /// </para>
        /// </summary>
        public XmpArray Subject
        {
            get
            {
                return GetArrayPropertyUsingXPath("subject", XmpArrayType.Bag);
            }
        }

        /// <summary>
        /// The title of the resource, given in alternative languages.
        /// </summary>
        public XmpPropertyAlt Title
        {
            get
            {
                return GetAltPropertyUsingXPath("title");
            }
        }

        /// <summary>
        /// An unordered list describing the nature or genre of the resource.
        /// </summary>
        public XmpArray Type
        {
            get
            {
                return GetArrayPropertyUsingXPath("type", XmpArrayType.Bag);
            }
        }

        #endregion


        protected internal DublinCoreSchema(XmpMetadata xml)
            : base(xml)
        {
        }

        protected override void CreateEntity()
        {
            base.CreateEntity();

            XmpSimpleProperty nameSpace = GetSimpleProperty("xmlns:dc");
            nameSpace.SetValue(SchemaUri);
        }
    }
}
