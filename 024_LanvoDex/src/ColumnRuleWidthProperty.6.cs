/// <summary>
/// Represents the column rule width CSS property, tagging every instance with
/// PropertyType.ColumnRuleWidth and building it either from a CssValue2 with a list of CssValue2 or
/// from a single CssValue.
/// </summary>
internal class ColumnRuleWidthProperty : CssProperty<CssValue>
{
      internal ColumnRuleWidthProperty(CssValue2 A_0, System.Collections.Generic.IList<CssValue2> A_1) :
        base(LanvoDex.General.Paper.Css.Model.PropertyType.ColumnRuleWidth, A_0, A_1)
    {
    }
        internal ColumnRuleWidthProperty(CssValue A_0) :
        base(LanvoDex.General.Paper.Css.Model.PropertyType.ColumnRuleWidth, A_0)
    {
    }

        private ColumnRuleWidthProperty(){
        }
        /// <summary>
        /// Returns an empty instance made by the private parameterless constructor.
        /// </summary>
        protected override CssProperty<CssValue> CreateInstance()
        {
            return new ColumnRuleWidthProperty();
        }

        /// <summary>
        /// Builds an instance around the value returned by CssValue.ogt().
        /// </summary>
        [System.Runtime.CompilerServices.SpecialName]
        public static ColumnRuleWidthProperty CreateDefault()
        {
            return new ColumnRuleWidthProperty(CssValue.ogt());
        }

}
