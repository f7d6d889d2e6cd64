/*
 * Wraps one text direction value and exposes it as a single default action with no children; each
 * direction carries its short code in a Description attribute.
 */
using System;
using System.ComponentModel;
using LanvoDex.Actions;

internal class TextDirectionProperty : PropertyBase
{
    private WtextDirectionValue _textDirection;

    public WtextDirectionValue TextDirection
    {
      get
      {
        return _textDirection;
      }

      set
      {
        _textDirection = value;
      }
    }

    internal TextDirectionProperty(WtextDirectionValue textDirectionValue)
    {
      _textDirection = textDirectionValue;
    }

    /// <summary>
    /// Always returns exactly one node, pairing the name from PdfNamedAction.b with 3 and the
    /// current direction boxed as Enum, so later changes through the setter show up in the next
    /// call.
    /// </summary>
    public ChildNode[] GetDefaultActions()
    {
      return (new ChildNode[]
      {
          new ChildNode(PdfNamedAction.
         b("", 3), (Enum)_textDirection)
      });
    }

    public NamedActionItem[] GetChildren()
    {
      return (new NamedActionItem[0]);
    }

    /// <summary>
    /// The values run from 0 to 5 without gaps; NullValue sits at 5 after the five directions.
    /// </summary>
    internal enum WtextDirectionValue
    {
      [Description("lr-tb")]
      LeftToRightTopToBottom = 0x00000000,
      [Description("tb-rl")]
      TopToBottomRightToLeft = 0x00000001,
      [Description("bt-lr")]
      BottomToTopLeftToRight = 0x00000002,
      [Description("lr-tb-v")]
      LeftToRightTopToBottomVertical = 0x00000003,
      [Description("tb-rl-v")]
      TopToBottomRightToLeftVertical = 0x00000004,
      [Description("null value")]
      NullValue = 0x00000005
    }
}
