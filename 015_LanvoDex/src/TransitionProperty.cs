/*
 * Declares the transition-property CSS property, whose value is stored as an AnimationNameList;
 * its default comes from AnimationNameList.CreateDefault.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;

internal class TransitionProperty : PropertyBase<AnimationNameList> {
    internal TransitionProperty(CssToken token, IList<CssToken> values) : base(PropertyType.TransitionProperty, token, values) {
    }

    private TransitionProperty() {
    }

    internal TransitionProperty(AnimationNameList value) : base(PropertyType.TransitionProperty, value) {
    }

    /// <summary>
    /// Only the first token builds the list; any further tokens in values are not read here.
    /// </summary>
    internal override AnimationNameList CreateValue(IList<CssToken> values) {
        return new AnimationNameList(values[0]);
    }

    protected override PropertyBase<AnimationNameList> CreateEmpty() {
        return new TransitionProperty();
    }

    public static TransitionProperty CreateDefault() {
        return new TransitionProperty(AnimationNameList.CreateDefault());
    }
}
