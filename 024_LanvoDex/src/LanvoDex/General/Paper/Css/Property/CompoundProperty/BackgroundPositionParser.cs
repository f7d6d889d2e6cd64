/*
 * Turns the CSS background-position property into a PositionValue, either by building one from the
 * child terms passed through the base CssProperty constructor or by wrapping a ready value.
 * CreateValue refuses an empty term list, while CreateEmpty and CreateDefault supply a blank
 * instance and one holding inherit.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Exception;
using LanvoDex.General.Paper.Css.Value.KeyWord;
using LanvoDex.General.Paper.Css.Value;

namespace LanvoDex.General.Paper.Css.Property.CompoundProperty
{
    /// <summary>
    /// CSS background-position property
    /// </summary>
    internal class BackgroundPositionParser : CssProperty<PositionValue>
    {
        /// <summary>
        /// Parameterless constructor that CreateEmpty calls to produce a blank instance of this
        /// property.
        /// </summary>
        private BackgroundPositionParser()
        { }


        internal BackgroundPositionParser(CssTerm cssProperty, IList<CssTerm> childCssPropertyList)
            :base(PropertyType.BackgroundPosition, cssProperty, childCssPropertyList)
        {}

        internal BackgroundPositionParser(PositionValue value)
			: base(PropertyType.BackgroundPosition, value)
		{}

        internal override PositionValue CreateValue(IList<CssTerm> childCssPropertyList)
        {
            // An empty child list leaves nothing to build a position from, so parsing fails, with
            // the property's own text as the exception message.
            if (childCssPropertyList.Count == 0)
                throw new CssParseException(ToString());

            return new PositionValue(childCssPropertyList);
        }
   

		protected override CssProperty<PositionValue> CreateEmpty()
		{
			return new BackgroundPositionParser();
		}

        /// <summary>
        /// create a BackgroundPositionParser instance holding the inherit value
        /// </summary>
        /// <returns></returns>
        public static BackgroundPositionParser CreateDefault()
        {
            return new BackgroundPositionParser(PositionValue.GetInherit());
        }

    }
}
