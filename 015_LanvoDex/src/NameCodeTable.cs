/*
 * Builds two static lookup tables, code to name and name to code, once from an embedded text
 * resource, and answers lookups by either key.
 */
using System.Collections;
using System.IO;
using System.Reflection;
using LanvoDex.Actions;

internal class NameCodeTable : EncodingTable
{
    private static readonly Hashtable codeToName;

    private static readonly Hashtable nameToCode;

    static NameCodeTable()
    {
        int symbol = 17;
        codeToName = new Hashtable();
        nameToCode = new Hashtable();
        string text = PdfNamedAction.b("", symbol);
        using Stream stream = Assembly.GetExecutingAssembly().GetManifestResourceStream(text);
        using StreamReader streamReader = new StreamReader(stream);
        // The first line is skipped as a header; every later line must parse as a NameIndexPair.
        if (!streamReader.EndOfStream)
        {
            streamReader.ReadLine();
        }
        while (!streamReader.EndOfStream)
        {
            string text2 = streamReader.ReadLine();
            NameIndexPair text3 = new NameIndexPair(text2);
            int num = text3.GetIndex();
            // ParseOctal gets the index as decimal digits, so leading zeros from the file are
            // gone, e.g. 0101 arrives as 101.
            int num2 = EncodingTable.ParseOctal(num.ToString());
            string text4 = text3.GetName();
            // A duplicate code or name makes Hashtable.Add throw inside the static constructor, so
            // the type fails to initialise.
            codeToName.Add(num2, text4);
            nameToCode.Add(text4, num2);
        }
    }

    public override string __n5feceb66ffc86f38d952786c(int A_0)
    {
        if (codeToName.ContainsKey(A_0))
        {
            return (string)codeToName[A_0];
        }
        return string.Empty;
    }

    public override int __n5feceb66ffc86f38d952786c(string A_0)
    {
        if (nameToCode.ContainsKey(A_0))
        {
            return (int)nameToCode[A_0];
        }
        return 0;
    }
}
