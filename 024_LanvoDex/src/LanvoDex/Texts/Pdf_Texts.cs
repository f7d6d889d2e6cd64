/*
 * Two mappers each build a new ColorItem from an input ColorItem and the value of the base class's
 * argument. CreateCopy returns a new instance of the same mapper type.
 */
namespace LanvoDex.Texts
{
    internal class ColorPairMapper : ColorMapperBase
    {
        #region Methods
        #region public
        public override ColorItem Apply(ColorItem A_0)
        {
            ColorAdjuster location = new ColorAdjuster(A_0);
            // The argument value replaces the level. Only the first component and that level go
            // into the result.
            location.SetLevel(GetArgument().GetValue());
            return new ColorItem(A_0.GetFirst(), location.GetLevel());
        }
        protected override ColorMapperBase CreateCopy()
        {
            return new ColorPairMapper();
        }
        #endregion
        #endregion
    }

    internal class ComponentScaleMapper : ColorMapperBase
    {
        #region Methods
        #region public
        public override ColorItem Apply(ColorItem A_0)
        {
            // The fourth component scales the argument onto the byte range: 1 gives 255 and 0
            // gives 0.
            return new ColorItem(A_0.GetFirst(), A_0.GetSecond(), A_0.GetThird(), ByteConverter.ToByte(255d * GetArgument().GetValue()));
        }
        protected override ColorMapperBase CreateCopy()
        {
            return new ComponentScaleMapper();
        }
        #endregion
        #endregion
    }
}
