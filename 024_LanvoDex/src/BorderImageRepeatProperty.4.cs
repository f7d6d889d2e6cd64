using System;

using System.Collections.Generic;

using LanvoDex.General.Paper.Css.Model;


using System.Linq;



      /// <summary>

    /// http://www.w3.org/TR/css3-background/#the-border-image-repeat

    /// The 'border-image-repeat' property specifies whether the image is repeated,

    /// rounded or stretched. The image is made to tile by repeating the middle parts

    /// of the border-image. The repeated parts are scaled such that they are contiguous.

    /// </summary>

    internal class BorderImageRepeatProperty : CssPropertyGeneric<BorderImageRepeatValue>

    {

        #region Constructors

        internal BorderImageRepeatProperty(CssTerm declaration, IList<CssTerm> exprs): base(PropertyType.BorderImageRepeat, declaration, exprs){
        }

        internal BorderImageRepeatProperty(BorderImageRepeatValue keyword): base(PropertyType.BorderImageRepeat, keyword){
        }

        /// <summary>
        /// Only CreateEmpty uses this private constructor, to produce a blank instance for copying.
        /// </summary>
        private BorderImageRepeatProperty(){
        }

        #endregion

        #region TermList Implementation

        internal override BorderImageRepeatValue CreateValue(IList<CssTerm> exprs)
        {
            // An empty term list is rejected with CssParseException, so a declaration needs at
            // least one term.
            switch(exprs.Count)
            {
                case 0:
                
                    throw new CssParseException(EmptyTermListMessage);
                
                // One term and several terms are built the same way, with the whole list passed to
                // the value.
                case 1:
                    return new BorderImageRepeatValue(exprs);
                
                default:
                    return new BorderImageRepeatValue(exprs);
            }
        }

        protected override CssPropertyGeneric<BorderImageRepeatValue> CreateEmpty()
        {
            return new BorderImageRepeatProperty();
        }

        #endregion

        #region Factories

        /// <summary>
        /// The initial value comes from BorderImageRepeatValue.Initial, not from parsed terms.
        /// </summary>
        public static BorderImageRepeatProperty CreateInitial()
        {
            return new BorderImageRepeatProperty(BorderImageRepeatValue.Initial);
        }

        #endregion
    }
