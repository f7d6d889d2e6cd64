/*
 * Returns true when an element's NumPages lies outside its StartPage to EndPage range. If any of
 * the four earlier checks fails, it returns false; among them, element.ᜁ().ᜄ() must equal
 * FirstPage and NumPages must parse as an int.
 */
using System;

internal class PageRangeCondition : sprᮚ
{
    public PageRangeCondition(alc owner) : base(owner) { }

    internal override bool ᜀ(bho element)
    {
        int key;
        int num;
        int start;
        int end;
        string str;
        key = 16;
        if (!element.ᜁ().ᜄ().Equals("FirstPage"))
        {
            return false;
        }
        if (!sprᡋ.ᜃ(element.ᜁ(), LanvoDex.Actions.PdfNamedAction.b("", key)))
        {
            return false;
        }
        if (!sprᡋ.ᜀ(element.ᜁ(), LanvoDex.Actions.PdfNamedAction.b("", key), LanvoDex.Actions.PdfNamedAction.b("", key), true))
        {
            return false;
        }
        if (!sprᡋ.ᜃ(element.ᜁ(), "NumPages"))
        {
            return false;
        }
        str = sprᡋ.ᜀ(element.ᜁ(), "NumPages");
        if (!int.TryParse(str, out num))
        {
            return false;
        }
        // A missing or unparseable StartPage becomes int.MinValue and EndPage becomes
        // int.MaxValue, so an absent bound never rejects NumPages.
        if (sprᡋ.ᜃ(element.ᜁ(), "StartPage"))
        {
            str = sprᡋ.ᜀ(element.ᜁ(), "StartPage");
            if (!int.TryParse(str, out start))
            {
                start = int.MinValue;
            }
        }
        else
        {
            start = int.MinValue;
        }
        if (sprᡋ.ᜃ(element.ᜁ(), "EndPage"))
        {
            str = sprᡋ.ᜀ(element.ᜁ(), "EndPage");
            if (!int.TryParse(str, out end))
            {
                end = int.MaxValue;
            }
        }
        else
        {
            end = int.MaxValue;
        }
        // For NumPages 5, StartPage 2 and EndPage 4, 5 < 2 is false but 4 < 5 is true, so the
        // result is true; NumPages 3 gives false.
        if (num < start)
        {
            return true;
        }
        return end < num;
    }
}
