/*
 * Holds a CSS color as raw text and turns it into a Color2 when the action is resolved. Empty text
 * resolves to Color2.Empty. Any other text is read as a hexadecimal integer with its top byte
 * forced to 0xFF.
 */
using System;
using LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement;

class CssColorValue : ColorAction
{
    private string text;

    public CssColorValue()
    {
    }

    public CssColorValue(string cssText)
    {
        text = cssText;
    }

    /// <summary>
    /// Gets or sets value
    /// </summary>
    public string Text
    {
        get
        {
            // Null is replaced with an empty string on first read, so readers such as ResolveValue
            // can use Length without a null check.
            if (text != null)
            {
                return text;
            }
            text = string.Empty;
            return text;
        }
        set
        {
            text = value;
        }
    }

    protected override Color2 ResolveValue(ActionContext excutor)
    {
        if (Text.Length == 0)
        {
            return Color2.Empty;
        }
        return ParseColor(Text);
    }

    public override Action Clone()
    {
        CssColorValue val = new CssColorValue();
        val.Text = Text;
        // Text is copied first, then CloneCustomTo carries the base-class state over to the new
        // instance.
        CloneCustomTo(val);
        return val;
    }

    internal static Color2 ParseColor(string s)
    {
        // ORing with -16777216 (0xFF000000) sets the top eight bits, so a parsed 0x336699 becomes
        // 0xFF336699.
        return new Color2(FormatHelper.ParseHexInt(s) | -16777216);
    }
}
