/*
 * Exposes bookmark values of a PseudoElementStyle as typed properties. Each getter looks up its
 * PropertyType through the base ᜀ, with a second argument from the spec type's ᜁ, and reads Value.
 */
using LanvoDex.General.Paper.Css.Model;

internal class BookmarkProperties : CssPropertyContainer
{
    internal BookmarkProperties(PseudoElementStyle style) : base(style) { }
    public LevelValue Level
    {
        get
        {
            // Level converts its value through ᜅ, whereas State uses ᜁ.
            return base.ᜀ<LevelSpec>(PropertyType.BookmarkLevel, LevelSpec.ᜁ()).Value.ᜅ();
        }
    }
    public BookmarkState State
    {
        get
        {
            return base.ᜀ<StateValue>(PropertyType.BookmarkState, StateValue.ᜁ()).Value.ᜁ();
        }
    }
    public CueValue Target
    {
        get
        {
            return base.ᜀ<TargetSpec>(PropertyType.BookmarkTarget, TargetSpec.ᜁ()).Value;
        }
    }
    public LabelValue Label
    {
        get
        {
            return base.ᜀ<sprṿ>(PropertyType.BookmarkLabel, sprṿ.ᜁ()).Value;
        }
    }
}
