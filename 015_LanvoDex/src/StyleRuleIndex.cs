/*
 * Caches ElementStyle results per element: one shared table serves match contexts with no session,
 * and a separate table serves each session. Every method picks the table by the same Session()
 * test and keys it by afst().
 */
using System.Collections.Generic;

internal partial class StyleRuleIndex
{
    private readonly System.Collections.Generic.Dictionary<DomElement, ElementStyle> szi;

    private readonly System.Collections.Generic.Dictionary<ReportDocument, System.Collections.Generic.Dictionary<DomElement, ElementStyle>> szj;

    public StyleRuleIndex()
    {
        this.szi = new System.Collections.Generic.Dictionary<DomElement, ElementStyle>();
        this.szj = new System.Collections.Generic.Dictionary<ReportDocument, System.Collections.Generic.Dictionary<DomElement, ElementStyle>>();
    }

    public bool ContainsRule(MatchContext A_0)
    {
        if ((A_0.Session() != null))
        {
            if (!(this.szj.ContainsKey(A_0.Session())))
            {
                return false;
            }
            return this.szj[A_0.Session()].ContainsKey(A_0.afst());
        }
        return this.szi.ContainsKey(A_0.afst());
    }

    public void AddRule(MatchContext A_0, ElementStyle A_1)
    {
        if ((A_0.Session() != null))
        {
            if (!(this.szj.ContainsKey(A_0.Session())))
            {
                this.szj.Add(A_0.Session(), new System.Collections.Generic.Dictionary<DomElement, ElementStyle>());
            }
            // Dictionary.Add throws on a duplicate key, so ContainsRule must be false for this
            // context before adding.
            this.szj[A_0.Session()].Add(A_0.afst(), A_1);
            return;
        }
        this.szi.Add(A_0.afst(), A_1);
    }

    public ElementStyle GetRule(MatchContext A_0)
    {
        if ((A_0.Session() != null))
        {
            if (!(this.szj.ContainsKey(A_0.Session())))
            {
                // A missing session yields null, but a missing element in a known session, or in
                // the shared table, throws KeyNotFoundException, so check ContainsRule first.
                return null;
            }
            return this.szj[A_0.Session()][A_0.afst()];
        }
        return this.szi[A_0.afst()];
    }
}
