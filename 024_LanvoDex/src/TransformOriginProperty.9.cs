/// <summary>
/// Models transform-origin with a TransformOriginValue. BuildValue passes the whole term list to
/// that value's constructor, and CreateDefault starts from TransformOriginValue.iwo.
/// </summary>
internal class TransformOriginProperty : CssPropertyBase<TransformOriginValue> { internal TransformOriginProperty(
            CssTerm name,
            System.Collections.Generic.IList<CssTerm> value)
            : base(
                  LanvoDex.General.Paper.Css.Model.PropertyType.TransformOrigin,
                  name,
                  value)
        { }
        internal TransformOriginProperty(
            TransformOriginValue value)
            : base(
                  LanvoDex.General.Paper.Css.Model.PropertyType.TransformOrigin,
                  value)
        { }
        private TransformOriginProperty()
        { }
        /// <summary>
        /// No term count or type is checked here; the list is passed on as it was received.
        /// </summary>
        internal override TransformOriginValue BuildValue(
            System.Collections.Generic.IList<CssTerm> expression)
            => new TransformOriginValue(
                expression);

        protected override CssPropertyBase<TransformOriginValue> CreateInstance()
            => new TransformOriginProperty();
public static TransformOriginProperty CreateDefault()
{

return new TransformOriginProperty(
        TransformOriginValue.iwo()) ;
}
}
