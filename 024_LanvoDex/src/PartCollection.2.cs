/*
 * Ordered collection of style parts that is itself a CssPart. AddPart wraps each part with the
 * position it was added at. ToString joins the parts' text, and both enumerators walk the stored
 * entries in insertion order.
 */
#region Using
using System;
using System.Collections.Generic;
#endregion

/// <summary>
/// Collection of style parts.
/// </summary>
internal partial class PartCollection : CssPart, IEnumerable<CssPart>
{
    #region public Methods

    public void AddPart(CssPart part)
    {
        // The index is the count before adding, so the first part gets 0, the second gets 1, and
        // so on.
        parts.Add(new IndexedPart(part, parts.Count));
    }

    #endregion

    #region Property - Children

    public int PartCount()
    {
        return parts.Count;
    }
    #endregion

    #region Overrides
    public override string ToString()
    {
        System.Text.StringBuilder builder = new System.Text.StringBuilder();
        foreach (var part in parts)
        {
            // Parts are concatenated with no separator, so an empty collection yields an empty
            // string.
            builder.Append(part.ToString());
        }
        return builder.ToString();
    }

    /// <summary>
    /// Reports Custom as the origin regardless of which parts are held.
    /// </summary>
    public override SourceType Origin() { return SourceType.Custom; }

    #endregion

    #region IEnumerable<CssPart> Members

    public IEnumerator<CssPart> GetEnumerator()
    {
        return parts.GetEnumerator();
    }

    #endregion

    #region IEnumerable Members

    /// <summary>
    /// Non-generic enumeration forwards to the generic enumerator, so both yield the same sequence.
    /// </summary>
    System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
    {
        return GetEnumerator();
    }

    #endregion
}
