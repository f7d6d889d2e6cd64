/// <summary>
/// Combines two filters so an item matches only when both accept it; the non-short-circuit &amp;
/// means both sides are always evaluated.
/// </summary>
class ConjunctiveFilter : BinaryFilter

{

    public ConjunctiveFilter(ItemFilter leftTranslator, ItemFilter rightTranslator)

        : base(leftTranslator, rightTranslator)

    { }



    #region 重写ToString方法

    internal override string DisplayName

    {

        get { return GetLeft().ToString() + GetRight().ToString(); }

    }

    internal override bool IsMatch(ItemData itemData)

    {

        return GetLeft().Accepts(itemData) & GetRight().Accepts(itemData);

    }

    #endregion 重写结束

}
