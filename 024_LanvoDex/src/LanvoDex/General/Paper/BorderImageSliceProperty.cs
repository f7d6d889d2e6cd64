/*
 * Represents the border-image-slice property: it turns a non-empty descriptor list into a
 * BorderImageSliceValue and supplies blank and default instances to the Property base class.
 */
namespace LanvoDex.General.Paper {
    using LanvoDex.General.Paper.Css;
    using System.Collections.Generic;
    internal class BorderImageSliceProperty : Property<BorderImageSliceValue> {
        internal BorderImageSliceProperty(ValueDescriptor referTo, IList<ValueDescriptor> value) : base(LanvoDex.General.Paper.Css.Model.PropertyType.BorderImageSlice, referTo, value) {
        }
        internal BorderImageSliceProperty(BorderImageSliceValue value) : base(LanvoDex.General.Paper.Css.Model.PropertyType.BorderImageSlice, value) {
        }
        private BorderImageSliceProperty() {
        }
        internal override BorderImageSliceValue ParseBorderImageSlice(IList<ValueDescriptor> value) {
            // An empty list has nothing to slice, so it is rejected with a RuleException built
            // from ikz() rather than passed on to BorderImageSliceValue.
            if (value.Count == 0) {
                throw new RuleException(ikz());
            }
            return new BorderImageSliceValue(value);
        }
        protected override Property<BorderImageSliceValue> CreateInstance() {
            return new BorderImageSliceProperty();
        }
        /// <summary>
        /// Each call wraps a fresh value obtained from BorderImageSliceValue.suv().
        /// </summary>
        public static BorderImageSliceProperty DefaultInstance() {
            return new BorderImageSliceProperty(BorderImageSliceValue.suv());
        }
    }
}
