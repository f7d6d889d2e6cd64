/*
 * Holds a BorderImageRepeatValue as a property of type PropertyType.BorderImageRepeat, made from
 * tokens or a ready value. Parse only guards against an empty token list and passes the whole list
 * unchanged to the BorderImageRepeatValue constructor.
 */
using LanvoDex.General.Paper.Css.Model;
using System.Collections.Generic;


    internal class BorderImageRepeatProperty : PropertyBase<BorderImageRepeatValue>
    {
        internal BorderImageRepeatProperty(ComponentValue2 conditionToken, IList<ComponentValue2> valueTokens)
            : base(PropertyType.BorderImageRepeat, conditionToken, valueTokens)
        { }

        internal BorderImageRepeatProperty(BorderImageRepeatValue value)
            : base(PropertyType.BorderImageRepeat, value)
        { }

        private BorderImageRepeatProperty()
        { }

        internal override BorderImageRepeatValue Parse(IList<ComponentValue2> A_0)
        {
            // An empty list throws TokenException built from jai() instead of producing an empty
            // value.
            if (A_0.Count == 0)
            {
                throw new TokenException(jai());
            }

            return new BorderImageRepeatValue(A_0);
        }

        protected override PropertyBase<BorderImageRepeatValue> CreateEmpty()
        {
            return new BorderImageRepeatProperty();
        }

        public static BorderImageRepeatProperty DefaultValue()
        {
            return new BorderImageRepeatProperty(BorderImageRepeatValue.addi());
        }
    }
