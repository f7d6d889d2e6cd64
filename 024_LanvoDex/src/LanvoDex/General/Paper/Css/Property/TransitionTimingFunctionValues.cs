/*
 * Models the transition timing function property as a PropertyBase specialised to
 * TimingFunctionValue, built either from parsed CSS terms or from a ready value. The two overrides
 * let the base class turn term lists into values and obtain blank instances of this type.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Value;
namespace LanvoDex.General.Paper.Css.Property
{
    internal class TransitionTimingFunctionValues : PropertyBase<TimingFunctionValue>
    {
        internal TransitionTimingFunctionValues(CssTerm A_0, IList<CssTerm> A_1) : base(PropertyType.TransitionTimingFunction, A_0, A_1)
        {
        }
        private TransitionTimingFunctionValues()
        {
        }
        internal TransitionTimingFunctionValues(TimingFunctionValue A_0) : base(PropertyType.TransitionTimingFunction, A_0)
        {
        }
        /// <summary>
        /// Wraps the whole term list in a new TimingFunctionValue, leaving the parsing to that
        /// type.
        /// </summary>
        internal override TimingFunctionValue CreateValue(IList<CssTerm> A_0)
        {
            return new TimingFunctionValue(A_0);
        }
        /// <summary>
        /// Returns a bare instance from the private constructor, with no property type or value
        /// set.
        /// </summary>
        protected override PropertyBase<TimingFunctionValue> CreateValue()
        {
            return new TransitionTimingFunctionValues();
        }
        public static TransitionTimingFunctionValues CreateDefault()
        {
            // Built from the value that TimingFunctionValue.lad() returns, not from parsed terms.
            return new TransitionTimingFunctionValues(TimingFunctionValue.lad());
        }
    }
}
