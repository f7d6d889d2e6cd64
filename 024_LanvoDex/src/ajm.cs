/*
 * Gives indexed, counted and enumerable access to nodes reached from a source gg, filtered by an
 * optional query object. The constructors differ only in which query they build, using an sprℝ or
 * cak from names, attribute pairs and filter options. Count, the indexer and GetEnumerator each
 * ask the source's aua for a fresh iterator with the same arguments, so nothing is cached. The
 * indexer therefore walks the sequence twice, once inside Count and once to reach the index.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using LanvoDex.General.Paper.Dom.Iterator;
using LanvoDex.Actions;
using System.Reflection;

[DefaultMember("Item")]
internal class ajm : sprᾚ, IDisposable
{
    public ajm(gg A_0)
    {
        source = A_0;
        // A null query is passed straight to the iterator factory, with no filter object built.
        query = null;
    }

    public ajm(gg A_0, string A_1)
    {
        source = A_0;
        // The name is upper-cased before it is stored in the query; the two-string overload below
        // passes its strings unchanged.
        query = new sprℝ(A_1.ToUpper(), A_0.hfg().ᜏ().Add(PdfNamedAction.b("", 12)));
    }

    public ajm(gg A_0, string A_1, System.Collections.Generic.IEnumerable<System.Collections.Generic.KeyValuePair<string, string>> A_2, AttributeFilterOptions A_3)
    {
        source = A_0;
        query = new cak(A_1.ToUpper(), A_2, A_3, A_0.hfg().ᜏ().Add(PdfNamedAction.b("", 1)));
    }

    public ajm(gg A_0, System.Collections.Generic.IEnumerable<string> A_1)
    {
        source = A_0;
        query = new sprℝ(A_1, A_0.hfg().ᜏ().Add(PdfNamedAction.b("", 15)));
    }

    public ajm(gg A_0, System.Collections.Generic.IDictionary<string, System.Collections.Generic.IEnumerable<System.Collections.Generic.KeyValuePair<string, string>>> A_1, AttributeFilterOptions A_2)
    {
        source = A_0;
        query = new cak(A_1, A_2, A_0.hfg().ᜏ().Add(PdfNamedAction.b("", 8)));
    }

    public ajm(gg A_0, string A_1, string A_2)
    {
        source = A_0;
        query = new sprℝ(A_1, A_2, A_0.hfg().ᜏ().Add(PdfNamedAction.b("", 7)));
    }

    public ajm(gg A_0, string A_1, string A_2, System.Collections.Generic.IEnumerable<System.Collections.Generic.KeyValuePair<string, string>> A_3, AttributeFilterOptions A_4)
    {
        source = A_0;
        query = new cak(A_1, A_2, A_3, A_4, A_0.hfg().ᜏ().Add(PdfNamedAction.b("", 13)));
    }

    public ajm(gg A_0, System.Collections.Generic.IEnumerable<System.Collections.Generic.KeyValuePair<string, string>> A_1)
    {
        source = A_0;
        query = new sprℝ(A_1, A_0.hfg().ᜏ().Add(PdfNamedAction.b("", 6)));
    }

    public ajm(gg A_0, System.Collections.Generic.IDictionary<System.Collections.Generic.KeyValuePair<string, string>, System.Collections.Generic.IEnumerable<System.Collections.Generic.KeyValuePair<string, string>>> A_1, AttributeFilterOptions A_2)
    {
        source = A_0;
        query = new cak(A_1, A_2, A_0.hfg().ᜏ().Add(PdfNamedAction.b("", 13)));
    }

    [System.Runtime.CompilerServices.SpecialName]
    public override gg ᜀ(int A_0)
    {
        // An index equal to Count passes this check. The loop then returns the iterator's next
        // result after the last counted node: with three nodes, index 3 returns the fourth ᜋ()
        // result.
        if (A_0 < 0 || A_0 > Count())
        {
            return null;
        }
        // The using block disposes the iterator whether the loop returns early or not.
        using (aji a = ((aua)source.hfg()).ᜁ(source, 1, query, false))
        {
            while (true)
            {
                gg b = a.ᜋ();
                if (A_0 == 0)
                {
                    return b;
                }
                A_0--;
            }
        }
    }

    [System.Runtime.CompilerServices.SpecialName]
    public override int Count()
    {
        int count = 0;
        // Count is found by stepping until ᜋ() returns null, so every call costs a full pass.
        using (aji b = ((aua)source.hfg()).ᜁ(source, 1, query, false))
        {
            while (b.ᜋ() != null)
            {
                count++;
            }
        }
        return count;
    }

    public override IEnumerator<gg> GetEnumerator()
    {
        // The iterator is handed to ajn and is not disposed here, unlike in the indexer and Count.
        return new ajn(((aua)source.hfg()).ᜁ(source, 1, query, false));
    }

    public void Dispose()
    {
        // Only the references are cleared; no iterator is held between calls, so there is nothing
        // else to release.
        source = null;
        query = null;
    }
}
