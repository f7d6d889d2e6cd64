/// <summary>
/// Holds the text-combine-horizontal property as a TextCombineValue. ParseTextCombine accepts any
/// non-empty token list and passes it whole to TextCombineValue without looking at its tokens. An
/// empty list raises TokenException built from jai(). CreateDefault wraps TextCombineValue.olw(),
/// and CreateParser returns a blank instance.
/// </summary>
internal class TextCombineHorizontalValue : PropertyBase<TextCombineValue>
{
    internal TextCombineHorizontalValue(ComponentValue2 A_0, System.Collections.Generic.IList<ComponentValue2> A_1) : 
            base(LanvoDex.General.Paper.Css.Model.PropertyType.TextCombineHorizontal, A_0, 
                    A_1) {
    }

    internal TextCombineHorizontalValue(TextCombineValue A_0) : 
            base(LanvoDex.General.Paper.Css.Model.PropertyType.TextCombineHorizontal, A_0) {
    }

    private TextCombineHorizontalValue() {
    }

    internal override TextCombineValue ParseTextCombine(System.Collections.Generic.IList<ComponentValue2> A_0) {
        if (A_0.Count != 0) {
            return new TextCombineValue(A_0);
        }
        throw new TokenException(jai());
    }

    protected override PropertyBase<TextCombineValue> CreateParser() {
        return new TextCombineHorizontalValue();
    }

    public static TextCombineHorizontalValue CreateDefault() {
        return new TextCombineHorizontalValue(TextCombineValue.olw());
    }
}
