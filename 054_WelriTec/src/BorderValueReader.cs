/*
 * Reads border values from a stream through the spr᳠ base class, turns the value from ᜪ into a
 * BorderStyle via ws.ᜁ, and checks values against s_valueMap, which the static constructor fills
 * once before any instance is used.
 */
#region Using
using System.Collections;
using System.IO;
using WelriTec.Documents;
#endregion Using
internal class BorderValueReader : spr᳠
{
    private static readonly Hashtable s_valueMap;
    static BorderValueReader()
    {
        #region - s_valueMap
        s_valueMap = new Hashtable();
        s_valueMap.Add(string.Empty, string.Empty);
        s_valueMap.Add(string.Empty, string.Empty);
        s_valueMap.Add(string.Empty, string.Empty);
        s_valueMap.Add(string.Empty, string.Empty);
        s_valueMap.Add(string.Empty, string.Empty);
        s_valueMap.Add(string.Empty, string.Empty);
        s_valueMap.Add(string.Empty, string.Empty);
        s_valueMap.Add(string.Empty, string.Empty);
        s_valueMap.Add(string.Empty, string.Empty);
        #endregion s_valueMap
    }
    internal BorderValueReader(Stream A_0)
        : base(A_0)
    {
    }
    protected override BorderStyle ᜀ()
    {
        return ws.ᜁ(ᜪ());
    }
    internal override bool ᜁ()
    {
        // A key missing from the Hashtable yields null, so this comparison is then true only when
        // ᜡ() also returns null.
        return (string)s_valueMap[ᜣ()] == ᜡ();
    }
}
