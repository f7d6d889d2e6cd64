/*
 * Resolves the drop-initial settings of one element style, each through the resolver base with a
 * property type and a value from that property's own factory. DropInitialAfterAlign is the only
 * one that reduces its value to a keyword. The other five return the resolved value object whole,
 * so callers unwrap sizes, baselines and adjustments themselves.
 */
using LanvoDex.General.Paper.Css.Model;

internal class DropInitialProperties : PropertyResolverBase
{
    internal DropInitialProperties(ElementStyle style) : base(style) { }

    public IntegerOrAutoValue DropInitialValue()
    {
        DropInitialValueProperty resolved = Resolve<DropInitialValueProperty>(PropertyType.DropInitialValue, DropInitialValueProperty.CreateDefault);
        return resolved.Value();
    }

    public LengthProperty DropInitialSize()
    {
        DropInitialSizeProperty resolved = Resolve<DropInitialSizeProperty>(PropertyType.DropInitialSize, DropInitialSizeProperty.CreateDefault());
        return resolved.Value();
    }

    public AlignmentBaseline DropInitialAfterAlign()
    {
        // AlignmentBaseline here is the keyword inside the resolved value, not the property
        // object.
        DropInitialAfterAlignProperty resolved = Resolve<DropInitialAfterAlignProperty>(PropertyType.DropInitialAfterAlign, DropInitialAfterAlignProperty.CreateBaseline());
        return resolved.Value().Keyword();
    }

    public BaselineProperty DropInitialBeforeAlign()
    {
        // This returns the BaselineProperty value itself, so before-align and after-align hand
        // back different shapes to the caller.
        DropInitialBeforeAlignProperty resolved = Resolve<DropInitialBeforeAlignProperty>(PropertyType.DropInitialBeforeAlign, DropInitialBeforeAlignProperty.CreateDefault());
        return resolved.Value();
    }

    public InitialLetterAlignment DropInitialAfterAdjust()
    {
        DropInitialAfterAdjustProperty resolved = Resolve<DropInitialAfterAdjustProperty>(PropertyType.DropInitialAfterAdjust, DropInitialAfterAdjustProperty.Create());
        return resolved.Value();
    }

    public DropInitialBeforeAdjustValue DropInitialBeforeAdjust()
    {
        DropInitialBeforeAdjustProperty resolved = Resolve<DropInitialBeforeAdjustProperty>(PropertyType.DropInitialBeforeAdjust, DropInitialBeforeAdjustProperty.GetInitial());
        return resolved.Value();
    }
}
