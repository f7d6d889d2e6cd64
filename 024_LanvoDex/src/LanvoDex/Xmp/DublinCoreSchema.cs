using System;
using System.Linq;
namespace LanvoDex.Xmp
{
    using LanvoDex.Xmp;
    using LanvoDex.Actions;
    /// <summary>
    /// Represents a collection of general descriptive entries for the resource.
    /// </summary>
    /// <remarks>
    /// This schema was built around the Dublin Core Metadata used by libraries
    /// and museums. E.g. properties like "Title", "Description", "Subject"
    /// </remarks>
    internal class DublinCoreSchema : XmpSchema
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="DublinCoreSchema"/> class.
        /// </summary>
        /// <param name="metadata">The XMP metadata that holds this schema.</param>
        protected internal DublinCoreSchema(XmpMetadata metadata) : base(metadata) { }

        /// <summary>
        /// Creates the entity.
        /// </summary>
        /// <remarks>
        /// Initializes its own XmlElements in the respective XML DOM.
        /// </remarks>
        protected override void CreateEntity()
        {
            base.CreateEntity();
            sprḾ element = this.ᜆ(PdfNamedAction.b("", 17));
            element.ᜀ(PdfNamedAction.b("", 17));
    }

        #region Properties
        public override XmpSchemaType ᜋ()
        {
            return XmpSchemaType.DublinCoreSchema;
        }

        protected override string ᜏ()
        {
            return PdfNamedAction.b("", 16);
        }

        protected override string ᜃ()
        {
            return PdfNamedAction.b("", 17);
        }
        #region General Properties

        #region Contributors
        /// <summary>
        /// Gets the "Contributor" property.
        /// </summary>
        /// <value>The "Contributor" property.</value>
        public sprᠱ GetContributors()
        {
            return this.ᜀ(PdfNamedAction.b("", 7), XmpArrayType.Bag);
        }
        #endregion

        #region Dates
        /// <summary>
        /// Gets the "DateCreated" property.
        /// </summary>
        /// <value>The "DateCreated" property.</value>
        public string GetDateCreated()
        {
            sprḾ result = this.ᜆ(PdfNamedAction.b("", 17));
            return result.ᜆ();
        }
        /// <summary>
        /// Sets the "DateCreated" property.
        /// </summary>
        /// <param name="value">The value of "DateCreated" property.</param>
        public void SetDateCreated(String value)
        {
            if (value == null)
                throw new ArgumentNullException(PdfNamedAction.b("", 14));
            sprḾ source = this.ᜆ(PdfNamedAction.b("", 14));
            source.ᜀ(value);
        }
        #endregion

        #region Format
        /// <summary>
        /// Gets the "Format" property.
        /// </summary>
        /// <value>The "Format" property.</value>
        public sprᠱ GetFormat()
        {
            if (base.XmlData.InnerXml.Contains(PdfNamedAction.b("", 12)))
            {
                return this.ᜀ(PdfNamedAction.b("", 12), XmpArrayType.Bag);
            }
            return this.ᜀ(PdfNamedAction.b("", 12), XmpArrayType.Seq);
        }
        #endregion

        #region Identifier
        /// <summary>
        /// Gets the "Identifier" property.
        /// </summary>
        /// <value>The "Identifier" property.</value>
        public sprᠱ GetIdentifier()
        {
            return this.ᜀ(PdfNamedAction.b("", 6), XmpArrayType.Seq);
        }
        #endregion

        #region Languages
        /// <summary>
        /// Gets the "Languages" property.
        /// </summary>
        /// <value>The "Languages" property.</value>
        public sprᡫ GetLanguages()
        {
            return this.ᜅ(PdfNamedAction.b("", 6));
        }
        #endregion

        #region Publishers
        /// <summary>
        /// Gets the "Publishers" property.
        /// </summary>
        /// <value>The "Publishers" property.</value>
        public string GetPublishers()
        {
            sprḾ result = this.ᜆ(PdfNamedAction.b("", 4));
            return result.ᜆ();
        }
        /// <summary>
        /// Sets the "Publishers" property.
        /// </summary>
        /// <param name="value">The value of "Publishers" property.</param>
        public void SetPublishers(String value)
        {
            if (value == null)
                throw new ArgumentNullException(PdfNamedAction.b("", 6));
            sprḾ source = this.ᜆ(PdfNamedAction.b("", 6));
            source.ᜀ(value);
        }
        #endregion

        #region Relation
        /// <summary>
        /// Gets the "Relation" property.
        /// </summary>
        /// <value>The "Relation" property.</value>
        public sprᠱ GetRelation()
        {
            return this.ᜀ(PdfNamedAction.b("", 9), XmpArrayType.Bag);
        }
        #endregion

        #region Rights
        /// <summary>
        /// Gets the "Rights" property.
        /// </summary>
        /// <value>The "Rights" property.</value>
        public sprᠱ GetRights()
        {
            return this.ᜀ(PdfNamedAction.b("", 15), XmpArrayType.Bag);
        }
        #endregion

        #region Subject
        /// <summary>
        /// Gets the "Subject" property.
        /// </summary>
        /// <value>The "Subject" property.</value>
        public sprᡫ GetSubject()
        {
            return this.ᜅ(PdfNamedAction.b("", 12));
        }
        #endregion

        #region Source
        /// <summary>
        /// Gets the "Source" property.
        /// </summary>
        /// <value>The "Source" property.</value>
        public string GetSource()
        {
            sprḾ result = this.ᜆ(PdfNamedAction.b("", 6));
            return result.ᜆ();
        }
        /// <summary>
        /// Sets the "Source" property.
        /// </summary>
        /// <param name="value">The value of "Source" property.</param>
        public void SetSource(String value)
        {
            if (value == null)
                throw new ArgumentNullException(PdfNamedAction.b("", 16));
            sprḾ source = this.ᜆ(PdfNamedAction.b("", 16));
            source.ᜀ(value);
        }
        #endregion

        #region Title
        /// <summary>
        /// Gets the "Title" property.
        /// </summary>
        /// <value>The "Title" property.</value>
        public sprᠱ GetTitle()
        {
            return this.ᜀ(PdfNamedAction.b("", 2), XmpArrayType.Bag);
        }
        #endregion

        #region Type
        /// <summary>
        /// Gets the "Type" property.
        /// </summary>
        /// <value>The "Type" property.</value>
        public sprᡫ GetResourceType()
        {
            return this.ᜅ(PdfNamedAction.b("", 2));
        }
        #endregion

        #region Description
        /// <summary>
        /// Gets the "Description" property.
        /// </summary>
        /// <value>The "Description" property.</value>
        public sprᠱ GetDescription()
        {
            return this.ᜀ(PdfNamedAction.b("", 2), XmpArrayType.Bag);
        }
        #endregion
        #endregion
        #endregion
    }
}
