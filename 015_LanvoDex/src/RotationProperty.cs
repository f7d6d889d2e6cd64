/*
 * Holds the rotation property as an OrientationValue. The parser validates the declaration and
 * builds the value from its first entry. CreateDefault uses OrientationValue's own default, and
 * CreateInstance provides an empty instance for the base class.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;

    internal class RotationProperty : CssPropertyValue<OrientationValue>
    {
        internal RotationProperty(Token item, IList<Token> tokens)
            : base(PropertyType.Rotation, item, tokens)
        {
        }

        private RotationProperty()
        {
        }
        internal RotationProperty(OrientationValue item) : base(PropertyType.Rotation, item) { }

        internal override OrientationValue ParseValue(IList<Token> tokens)
        {
            // Any values after the first are not used once the declaration passes validation.
            DeclarationValues temp = new DeclarationValues(Reader(), tokens);
            temp.Validate();
            return new OrientationValue(temp.FirstValue);
        }
        protected override CssPropertyValue<OrientationValue> CreateInstance()
        {
            return new RotationProperty();
        }
        public static RotationProperty CreateDefault()
        {
            return new RotationProperty(OrientationValue.CreateDefault());
        }
}
