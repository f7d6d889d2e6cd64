/*
 * Holds a BackgroundImageValue as a property of type PropertyType.BackgroundImage, made from
 * tokens or from a ready value; CreateEmpty hands the base class a blank instance through the
 * private constructor.
 */
using LanvoDex.General.Paper.Css.Model;
using System.Collections.Generic;


    internal class BackgroundImageProperty : PropertyBase<BackgroundImageValue>
    {
        private BackgroundImageProperty() { }

        internal BackgroundImageProperty(ComponentValue2 A_0, IList<ComponentValue2> A_1) : base(PropertyType.BackgroundImage, A_0, A_1) { }

        internal BackgroundImageProperty(BackgroundImageValue A_0) : base(PropertyType.BackgroundImage, A_0) { }

        protected override PropertyBase<BackgroundImageValue> CreateEmpty()
        {
            return new BackgroundImageProperty();
        }

        /// <summary>
        /// Each call returns a new property around BackgroundImageValue.uoq().
        /// </summary>
        public static BackgroundImageProperty DefaultValue()
        {
            return (new BackgroundImageProperty(BackgroundImageValue.uoq()));
        }
    }
