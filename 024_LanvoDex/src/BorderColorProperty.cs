/*
 * Splits a border-color list of one to four tokens into four per-side color properties, always
 * added in top, right, bottom, left order. ParseInto does the split and throws TokenException for
 * an empty list or more than four tokens. CreateDefaultParts builds the same four sides from each
 * side class's own static factory. Every side property gets the result of jai() plus a one-element
 * array holding its token.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;


    internal class BorderColorProperty : CssListProperty
    {
        internal BorderColorProperty(ComponentValue2 A_0, IList<ComponentValue2> A_1) : base(PropertyType.BorderColor, A_0, A_1) { }

        private BorderColorProperty() { }

        /// <summary>
        /// Appends to the caller's result list and returns that same list rather than a new one;
        /// which token feeds which side depends only on the token count.
        /// </summary>
        protected override ComponentList ParseInto(IList<ComponentValue2> tokens, ComponentList result)
        {
            if (tokens.Count == 0)
            {
                throw new TokenException(jai());
            }
            else if (tokens.Count == 1)
            {
                // With one token, all four sides receive tokens[0], so a single color token yields
                // four properties that each wrap that one token.
                result.Add(new BorderTopColorProperty(jai(), new[] { tokens[0] }));
                result.Add(new BorderRightColorProperty(jai(), new[] { tokens[0] }));
                result.Add(new BorderBottomColorProperty(jai(), new[] { tokens[0] }));
                result.Add(new BorderLeftColorProperty(jai(), new[] { tokens[0] }));
            }
            else if (tokens.Count == 2)
            {
                result.Add(new BorderTopColorProperty(jai(), new[] { tokens[0] }));
                result.Add(new BorderRightColorProperty(jai(), new[] { tokens[0] }));
                result.Add(new BorderBottomColorProperty(jai(), new[] { tokens[1] }));
                result.Add(new BorderLeftColorProperty(jai(), new[] { tokens[1] }));
            }
            else if (tokens.Count == 3)
            {
                result.Add(new BorderTopColorProperty(jai(), new[] { tokens[0] }));
                result.Add(new BorderRightColorProperty(jai(), new[] { tokens[2] }));
                result.Add(new BorderBottomColorProperty(jai(), new[] { tokens[1] }));
                result.Add(new BorderLeftColorProperty(jai(), new[] { tokens[1] }));
            }
            else if (tokens.Count == 4)
            {
                result.Add(new BorderTopColorProperty(jai(), new[] { tokens[0] }));
                result.Add(new BorderRightColorProperty(jai(), new[] { tokens[2] }));
                result.Add(new BorderBottomColorProperty(jai(), new[] { tokens[3] }));
                result.Add(new BorderLeftColorProperty(jai(), new[] { tokens[1] }));
            }
            else
            {
                // Five or more tokens land here and are rejected the same way as an empty list.
                throw new TokenException(jai());
            }

            return result;
        }

        protected override ComponentList CreateDefaultParts()
        {
            // A new list is built on each call, so changes to it do not reach other callers'
            // defaults.
            ComponentList result = new ComponentList();
            result.Add(BorderTopColorProperty.lqj());
            result.Add(BorderRightColorProperty.aeqo());
            result.Add(BorderBottomColorProperty.ahbz());
            result.Add(BorderLeftColorProperty.assq());
            return result;
        }

        protected override PropertyBase<BackgroundValue2> CreateEmpty()
        {
            return new BorderColorProperty();
        }
    }
