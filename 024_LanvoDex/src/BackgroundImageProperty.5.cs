/*
 * Wraps a BackgroundImageValue as the background-image CSS property, built through the base class
 * from a declaration and its expression terms or from a ready value.
 */
using System.Collections.Generic;

using System.Diagnostics.Contracts;

using LanvoDex.General.Paper.Css.Model;

    class BackgroundImageProperty: CssPropertyGeneric<BackgroundImageValue>

    {

        private BackgroundImageProperty()

        {

            

        }

        internal BackgroundImageProperty(CssTerm declaration, IList<CssTerm> exprs): base(PropertyType.BackgroundImage, declaration, exprs){

        }

        internal BackgroundImageProperty(BackgroundImageValue keyword): base(PropertyType.BackgroundImage, keyword){

        

        }

        protected override CssPropertyGeneric<BackgroundImageValue> CreateEmpty()

        {

            // Returns a blank instance of this exact type through the private constructor.
            return new BackgroundImageProperty();

        }

        #region Factories



        public static BackgroundImageProperty CreateInitial()
        {
            // The initial value holds BackgroundImageValue.None.
            return new BackgroundImageProperty(BackgroundImageValue.None);
        }

        #endregion

    }
