/*
 * Holds one text-direction value from a set of five directions plus a null marker, lets callers
 * read or replace it, and exposes it as a single child node with no actions.
 */
using System;
using System.ComponentModel;

internal class TextDirectionContainer : ElementBase
{
    internal enum WtextDirectionValue
    {
        [Description("lr-tb")]LeftRightTopBottom = 0,
        [Description("tb-rl")]TopBottomRightLeft = 1,
        [Description("bt-lr")]BottomTopLeftRight = 2,
        [Description("lr-tb-v")]LeftRightTopBottomVertical = 3,
        [Description("tb-rl-v")]TopBottomRightLeftVertical = 4,
        [Description("null value")]NullValue = 5
    }
    private WtextDirectionValue m_TextDirectionValue;

    public WtextDirectionValue GetDirection()
    {
        return this.m_TextDirectionValue;
    }

    public void SetDirection(WtextDirectionValue value)
    {
        this.m_TextDirectionValue = value;
    }

    internal TextDirectionContainer(WtextDirectionValue initial)
    {
        this.m_TextDirectionValue = initial;
    }

    /// <summary>
    /// Builds a new one-element array on each call, boxing the current value as Enum, so later
    /// SetDirection calls leave earlier results unchanged.
    /// </summary>
    public ChildNode[] GetChildNodes()
    {
        return new ChildNode[] {
            new ChildNode("", (Enum)this.m_TextDirectionValue)
        };
    }

    /// <summary>
    /// Always returns an empty array, never null.
    /// </summary>
    public ActionItem[] GetEmptyActions()
    {
        return new ActionItem[0];
    }
}
