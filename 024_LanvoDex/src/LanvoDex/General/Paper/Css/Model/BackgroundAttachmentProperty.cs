/*
 * Models the CSS background-attachment property over AttachmentType, built either from parsed
 * terms or straight from a value.
 */
using System.Collections.Generic;

namespace LanvoDex.General.Paper.Css.Model
{
    internal class BackgroundAttachmentProperty : CssPropertyBase<AttachmentType>
    {
        internal BackgroundAttachmentProperty(CssTerm term, IList<CssTerm> terms)
            : base(PropertyType.BackgroundAttachment, term, terms) { }

        private BackgroundAttachmentProperty() { }

        private BackgroundAttachmentProperty(AttachmentType value)
            : base(PropertyType.BackgroundAttachment, value) { }

        /// <summary>
        /// Returns a new instance made by the private parameterless constructor.
        /// </summary>
        protected override CssValue<CssTypedValue<AttachmentType>> __n5feceb66ffc86f38d952786c() { return new BackgroundAttachmentProperty(); }

        /// <summary>
        /// Gives a property already set to scroll, through the private value constructor.
        /// </summary>
        public static BackgroundAttachmentProperty CreateScroll() { return new BackgroundAttachmentProperty(AttachmentType.Scroll); }
    }
}
