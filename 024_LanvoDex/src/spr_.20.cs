/*
 * Exposes Dublin Core properties of an XMP metadata block by passing a fixed property name to
 * base-class helpers: ᜀ with an array kind for Bag or Seq arrays, ᜄ for another property type, and
 * ᜅ for a single property read through ᜆ and written through ᜀ. The setters reject null before any
 * lookup. When a new entity is created, its format property is set to application/pdf.
 */
using System;
using spr⃜;
using sprᜫ;
using spr​;

namespace spr᪱
{
    internal class spr᪱ :LanvoDex.Xmp.XmpSchema
    {
        public override LanvoDex.Xmp.XmpSchemaType ᜋ()
        {
            return LanvoDex.Xmp.XmpSchemaType.DublinCoreSchema;
        }

        protected override string ᜏ()
        {
            return "format";
        }

        protected override string ᜃ()
        {
            return "contributor";
        }

        public spr⃜.spr⃜ ᜉ()
        {
            return this.ᜀ("creator", LanvoDex.Xmp.XmpArrayType.Bag);
        }

        public string ᜁ()
        {
            lg property = this.ᜅ("creator");
            return property.ᜆ();
        }

        public void ᜀ(string value)
        {
            // Null is rejected before ᜅ is called, so a null value never reaches the property; the
            // exception names the property, not the parameter.
            if (value == null)
                throw new ArgumentNullException("creator");

            lg property = this.ᜅ("creator");
            property.ᜀ(value);
        }

        public spr⃜.spr⃜ ᜍ()
        {
            spr⃜.spr⃜ array = null;
            // The array kind comes from a plain substring test over the whole inner XML. Any
            // occurrence of the text creator, even inside another element's value, selects Bag;
            // only XML without that text gets Seq.
            if (XmlData.InnerXml.Contains("creator"))
            {
                array = this.ᜀ("creator", LanvoDex.Xmp.XmpArrayType.Bag);
            }
            else
            {
                array = this.ᜀ("creator", LanvoDex.Xmp.XmpArrayType.Seq);
            }
            return array;
        }

        public spr⃜.spr⃜ ᜊ()
        {
            return this.ᜀ("date", LanvoDex.Xmp.XmpArrayType.Seq);
        }

        public sprᜫ.sprᜫ ᜎ()
        {
            return this.ᜄ("description");
        }

        public string ᜌ()
        {
            lg property = this.ᜅ("description");
            return property.ᜆ();
        }

        public void ᜁ(string value)
        {
            if (value == null)
                throw new ArgumentNullException("description");

            lg property = this.ᜅ("description");
            property.ᜀ(value);
        }

        public spr⃜.spr⃜ ᜇ()
        {
            return this.ᜀ("format", LanvoDex.Xmp.XmpArrayType.Bag);
        }

        public spr⃜.spr⃜ ᜐ()
        {
            return this.ᜀ("format", LanvoDex.Xmp.XmpArrayType.Bag);
        }

        public sprᜫ.sprᜫ ᜆ()
        {
            return this.ᜄ("identifier");
        }

        public string ᜈ()
        {
            lg property = this.ᜅ("title");
            return property.ᜆ();
        }

        public void ᜂ(string value)
        {
            if (value == null)
                throw new ArgumentNullException("title");

            lg property = this.ᜅ("title");
            property.ᜀ(value);
        }

        public spr⃜.spr⃜ ᜀ()
        {
            return this.ᜀ("language", LanvoDex.Xmp.XmpArrayType.Bag);
        }

        public sprᜫ.sprᜫ ᜂ()
        {
            return this.ᜄ("publisher");
        }

        public spr⃜.spr⃜ ᜄ()
        {
            return this.ᜀ("relation", LanvoDex.Xmp.XmpArrayType.Bag);
        }

        /// <summary>
        /// The metadata is passed to the base constructor; callers are limited to this assembly or
        /// derived classes.
        /// </summary>
        protected internal spr᪱(LanvoDex.Xmp.XmpMetadata metadata)
            : base(metadata)
        {
        }
        protected override void CreateEntity()
        {
            // Base setup runs first, and format is set only afterwards, so the application/pdf
            // value is written after whatever base.CreateEntity does.
            base.CreateEntity();
            lg property = this.ᜅ("format");
            property.ᜀ("application/pdf");
        }
    }
}
