/*
 * Expands a border-style declaration of one to four tokens into four per-side values, appended to
 * the list the base class passes in. ParseTokens picks which token feeds each side from the token
 * count, and rejects zero or more than four tokens with CssParseException. CreateDefaultValues
 * gives each side its initial value, and CreateParser returns a fresh instance from the private
 * constructor.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

    internal class BorderStyleParser : CssPropertyBase
    {

        internal BorderStyleParser(CssToken from, IList<CssToken> parameterLists) :
            base(PropertyType.BorderStyle, from, parameterLists)
        {
        }

        private BorderStyleParser()
        {
        }

        /// <summary>
        /// Each side gets its own one-element token array and the from() token as origin, and every
        /// branch adds top, right, bottom, left in that order.
        /// </summary>
        protected override AnimationValueList ParseTokens(IList<CssToken> list, AnimationValueList retValue)
        {
            if (list.Count == 0)
            {
                throw new CssParseException(from());
            }
            if (list.Count == 1)
            {
                // One token sets all four sides, e.g. solid gives solid on every side.
                retValue.Add(new BorderTopValue(from(), new CssToken[] { list[0] }));
                retValue.Add(new BorderRightValue(from(), new CssToken[] { list[0] }));
                retValue.Add(new BorderBottomValue(from(), new CssToken[] { list[0] }));
                retValue.Add(new BorderLeftValue(from(), new CssToken[] { list[0] }));
            }
            else if (list.Count == 2)
            {
                // With two tokens, for example dotted dashed, top and right become dotted and
                // bottom and left become dashed.
                retValue.Add(new BorderTopValue(from(), new CssToken[] { list[0] }));
                retValue.Add(new BorderRightValue(from(), new CssToken[] { list[0] }));
                retValue.Add(new BorderBottomValue(from(), new CssToken[] { list[1] }));
                retValue.Add(new BorderLeftValue(from(), new CssToken[] { list[1] }));
            }
            else if (list.Count == 3)
            {
                // With three tokens a b c, top takes a, right takes c, and bottom and left both
                // take b.
                retValue.Add(new BorderTopValue(from(), new CssToken[] { list[0] }));
                retValue.Add(new BorderRightValue(from(), new CssToken[] { list[2] }));
                retValue.Add(new BorderBottomValue(from(), new CssToken[] { list[1] }));
                retValue.Add(new BorderLeftValue(from(), new CssToken[] { list[1] }));
            }
            else if (list.Count == 4)
            {
                // With four tokens a b c d, top takes a, right takes c, bottom takes d and left
                // takes b.
                retValue.Add(new BorderTopValue(from(), new CssToken[] { list[0] }));
                retValue.Add(new BorderRightValue(from(), new CssToken[] { list[2] }));
                retValue.Add(new BorderBottomValue(from(), new CssToken[] { list[3] }));
                retValue.Add(new BorderLeftValue(from(), new CssToken[] { list[1] }));
            }
            else
            {
                // Five or more tokens are reported at from() rather than at the extra token.
                throw new CssParseException(from());
            }
            return retValue;
        }

        protected override AnimationValueList CreateDefaultValues()
        {
            AnimationValueList retValue = new AnimationValueList();
            retValue.Add(BorderTopValue.InitialValue());
            retValue.Add(BorderRightValue.InitialValue());
            retValue.Add(BorderBottomValue.InitialValue());
            retValue.Add(BorderLeftValue.InitialValue());
            return retValue;
        }

        protected override PropertyBase<CssValue> CreateParser()
        {
            return new BorderStyleParser();
        }
    }
