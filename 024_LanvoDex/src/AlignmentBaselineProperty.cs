/*
 * Wraps an AlignmentBaseline enum value as a property of type PropertyType.AlignmentBaseline,
 * built from tokens or from a ready value, with Baseline as the default.
 */
using LanvoDex.General.Paper.Css.Model;
using System.Collections.Generic;


    internal class AlignmentBaselineProperty : EnumPropertyBase<AlignmentBaseline>
    {
        internal AlignmentBaselineProperty(ComponentValue2 A_0, IList<ComponentValue2> A_1) : base(PropertyType.AlignmentBaseline, A_0, A_1) { }

        internal AlignmentBaselineProperty(AlignmentBaseline A_0) : base(PropertyType.AlignmentBaseline, A_0) { }

        private AlignmentBaselineProperty() { }

        protected override PropertyBase<EnumValue<AlignmentBaseline>> CreateEmpty()
        {
            return new AlignmentBaselineProperty(); 
        }

        /// <summary>
        /// Builds a fresh instance on each call, so no default object is shared between callers.
        /// </summary>
        public static AlignmentBaselineProperty DefaultValue()
        {
            return (new AlignmentBaselineProperty(AlignmentBaseline.Baseline));
        }
    }
