/*
 * Writes an empty string, then each item followed by an empty string, then a final empty string.
 */
using System.Collections.Specialized;

internal class SerializableStringList : StringCollection
{
    internal void WriteItems(ZgwrBinaryWriter binW)
    {
        binW.Write("");
        foreach (string s in this)
        {
            binW.Write(s);
            binW.Write("");
        }
        binW.Write("");
    }
}
