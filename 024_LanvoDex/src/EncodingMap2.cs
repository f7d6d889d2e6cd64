/*
 * Builds two lookup tables, from int code to name and from name to code, once when the type is
 * first used, by reading an embedded resource one EncodingEntry per line. The Lookup overloads
 * then answer from these tables in either direction.
 */
using System.Collections;
using System.IO;
using System.Reflection;
using LanvoDex.Actions;

internal class EncodingMap2 : ActionHost
{
    static EncodingMap2()
    {
        namesByCode = new Hashtable();
        codesByName = new Hashtable();
        string resourceName = PdfNamedAction.DecryptString("ꙕ", 11);
        using (Stream stream = Assembly.GetExecutingAssembly().GetManifestResourceStream(resourceName))
        {
            StreamReader streamReader = new StreamReader(stream);
            // The first line is skipped as a header.
            if (!streamReader.EndOfStream)
            {
                streamReader.ReadLine();
            }
            while (!streamReader.EndOfStream)
            {
                string info = streamReader.ReadLine();
                EncodingEntry entry = new EncodingEntry(info);
                int number = entry.Code();
                int code = ActionHost.ParseCode(number.ToString());
                string name = entry.Name();
                // Hashtable.Add throws on a duplicate key, so a repeated code or name in the
                // resource makes the type initializer fail.
                namesByCode.Add(code, name);
                codesByName.Add(name, code);
            }
        }
    }

    public override string Lookup(int code)
    {
        if (EncodingMap2.namesByCode.ContainsKey(code))
        {
            return (string)EncodingMap2.namesByCode[code];
        }
        // An unknown code gives an empty string; the name overload below returns 0 for an unknown
        // name.
        return string.Empty;
    }

    public override int Lookup(string name)
    {
        if (EncodingMap2.codesByName.ContainsKey(name))
        {
            return (int)EncodingMap2.codesByName[name];
        }
        return 0;
    }

    private static readonly Hashtable namesByCode;

    private static readonly Hashtable codesByName;
}
