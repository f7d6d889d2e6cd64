/*
 * Builds a new package entry for the package-level collection and for each existing entry whose
 * ᜂ().ᜁ() is positive. The public method passes each collection and its entry name to the private
 * overload, which derives a new entry name, writes one element per item through ActionWriter2, and
 * adds the result to A_0.ᜁ().
 */
using System;
using System.Collections.Generic;

internal class RelationshipsWriter
{
    private RelationshipsWriter()
    {
    }

    public static void WriteRelationships(PackageBase A_0, bool A_1)
    {
        WriteRelationships(A_0, A_0.ᜂ(), "", A_1);
        // The private overload adds entries to A_0.ᜁ(), so qualifying entries are copied out first
        // instead of being processed while that collection is enumerated.
        List<ActionEntry> list = new List<ActionEntry>();
        foreach (ActionEntry entry in A_0.ᜁ())
        {
            // Entries whose count is zero or negative are skipped.
            if (entry.ᜂ().ᜁ() <= 0)
            {
                continue;
            }
            list.Add(entry);
        }
        foreach (ActionEntry current in list)
        {
            WriteRelationships(A_0, current.ᜂ(), current.ᜁ(), A_1);
        }
    }

    private static void WriteRelationships(PackageBase A_0, bdg A_1, string A_2, bool A_3)
    {
        int num = 18;
        // The name splits at its last '/': "a/b/c.xml" gives a_ "a/b/" and str "c.xml"; an empty
        // name gives two empty parts.
        int num4 = A_2.LastIndexOf('/');
        string a_ = A_2.Substring(0, num4 + 1);
        string str = A_2.Substring(num4 + 1);
        string format = LanvoDex.Actions.PdfNamedAction.b("????????????????????????????????????????", num);
        string text;
        // The text inserted before a_ is empty when a_ starts with this prefix, and otherwise uses
        // the other value.
        if (a_.StartsWith(LanvoDex.Actions.PdfNamedAction.b("?????????≴ㅉ⅑⽍⹑㐵㜷㐹㜻㘽㤿㔹㜻㘽㤿㔹㜻㘽㤿㔹㈻㘽㤿㔹㐻㔹㤿㔹㄰★", num)))
        {
            text = "";
        }
        else
        {
            text = LanvoDex.Actions.PdfNamedAction.b("▄▅◇▅▉⛋⛍⛏", num);
        }
        string string_ = String.Format(format, text, a_, str);
        ActionEntry cex = new ActionEntry(string_, LanvoDex.Actions.PdfNamedAction.b("???????????????????????????????????????", num));
        ActionWriter2 spr2 = new ActionWriter2(cex.ᜅ(), A_3);
        spr2.ᜇ(LanvoDex.Actions.PdfNamedAction.b("????????????????⅟❱❱⌴⹦㈸㤺㐼㌾㠻⁣㐼㌾㠻㰀", num));
        spr2.ᜀ(LanvoDex.Actions.PdfNamedAction.b("????????????????∱⑳⭵⁷⭹⁻⭹㜻㘿㠻㬕受ㄸ㜺㜿㘻㤼捾㄰☎⅝●↗≕", num), LanvoDex.Actions.PdfNamedAction.b("???", num));
        // Each item gets one element with three attributes, plus a fourth when spr.ᜀ() is true.
        foreach (spr⃥ spr in A_1)
        {
            spr2.ᜉ(LanvoDex.Actions.PdfNamedAction.b("????????????????⅟❱❱⌴☸橺慼㤾㌹氻ㄼ≾ㄻ缾㜹挻㠿吻猼捽㈺恼⅗㜼㐻㜹㘻㐽愼㤹㥜★", num));
            spr2.ᜀ(LanvoDex.Actions.PdfNamedAction.b("????????????????∱⑳⭵@⩴", num), spr.ᜁ());
            spr2.ᜀ(LanvoDex.Actions.PdfNamedAction.b("????????????????∱⑳⭵A⩴", num), spr.ᜃ());
            spr2.ᜀ(LanvoDex.Actions.PdfNamedAction.b("????????????????∱⑳⭵B⩴", num), spr.ᜂ());
            if (spr.ᜀ())
            {
                spr2.ᜀ(LanvoDex.Actions.PdfNamedAction.b("", num), LanvoDex.Actions.PdfNamedAction.b("", num));
            }
            spr2.ᜄ();
        }
        // The writer is finished before the entry is added to the package.
        spr2.ᜂ();
        A_0.ᜁ().ᜀ(cex);
    }
}
