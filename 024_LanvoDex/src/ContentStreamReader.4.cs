/*
 * Reads form-field values from PDF objects in two passes over the same paired lists of names and
 * objects. The first pass resolves each referenced object to a dictionary, collects the items of
 * selected arrays as strings, and stores them in the static NamesByKey map rather than returning
 * them. The second pass checks the same objects again and chooses which text routine handles the
 * raw data, and its result is the return value. The resolver comes from the page's document cross
 * table when a page is given.
 */
using System.Collections.Generic;
using LanvoDex;
using LanvoDex.Actions;

internal partial class ContentStreamReader
{
    /// <summary>
    /// Static, so it holds only the map built by the most recent call to ReadFieldValues.
    /// </summary>
    private static Dictionary<string, List<string>> NamesByKey;

    public static string ReadFieldValues(byte[] data, PdfPageBase page, List<PdfName> names, List<PdfObject> objects)
    {
        if (names == null)
            return null;

        // A default resolver is used when page is null; PdfPageWidget is tested first so that its
        // own Document property supplies the cross table.
        ObjectResolver resolver = new ObjectResolver();
        if (page is PdfPageWidget)
            resolver = (page as PdfPageWidget).Document.CrossTable;
        else if (page != null)
            resolver = page.Document.CrossTable;

        NamesByKey = new Dictionary<string, List<string>>();
        // names and objects are walked by the same index, so objects needs at least names.Count
        // items; only indexes whose object is a CosReference take part.
        for (int c = 0; c < names.Count; c++)
        {
            if (!(objects[c] is CosReference))
                continue;

            CosReference reference = objects[c] as CosReference;
            PdfDictionary dictionary = resolver.ahqn(reference) as PdfDictionary;
            List<string> values = new List<string>();

            if (dictionary.jwd(PdfNamedAction.b("", 3)).ToString() == PdfNamedAction.b("", 3))
                continue;
            if (!dictionary.jwo(PdfNamedAction.b("", 3)))
                continue;

            CosReference entriesReference = dictionary.jwd(PdfNamedAction.b("", 3)) as CosReference;
            PdfDictionary entries = resolver.ahqn(entriesReference) as PdfDictionary;
            if (entries == null)
                continue;
            if (!entries.jwo(PdfNamedAction.b("", 3)))
                continue;

            entries.jwn();
            foreach (KeyValuePair<PdfName, PdfObject> entry in entries.jwn())
            {
                if (!entry.Key.adsz().Equals(PdfNamedAction.b("", 3)))
                    continue;

                PdfArray array = resolver.ahqn(entry.Value) as PdfArray;
                int count = array.apdm();
                for (int o = 0; o < count; o++)
                {
                    string value;
                    // Numbers keep only their integer form, so a value read as 3 is stored as "3";
                    // any other item is turned into text, stripped of leading and trailing
                    // slashes, and unescaped.
                    if (array.apdl(o) is PdfNumber)
                    {
                        PdfNumber number = array.apdl(o) as PdfNumber;
                        int number_value = number.adsn();
                        value = number_value.ToString();
                    }
                    else
                    {
                        value = DecodeEscapedText(array.apdl(o).ToString().Trim(new char[] { '/' }));
                    }
                    values.Add(value);
                }
            }

            // The key is the name without its slashes, so /Field1 gives Field1; Dictionary.Add
            // throws if two names trim to the same key.
            NamesByKey.Add(names[c].ToString().Trim(new char[] { '/' }), values);
        }

        // This pass stops at the first referenced object that reaches a return below; if no object
        // does, the method returns null.
        for (int r = 0; r < names.Count; r++)
        {
            if (!(objects[r] is CosReference))
                continue;

            CosReference reference = objects[r] as CosReference;
            PdfDictionary dictionary = resolver.ahqn(reference) as PdfDictionary;
            string type = string.Empty;
            if (dictionary.jwo(PdfNamedAction.b("", 3)))
                type = dictionary.jwd(PdfNamedAction.b("", 3)).ToString();
            else if (dictionary.jwo(PdfNamedAction.b("", 3)))
                type = dictionary.jwd(PdfNamedAction.b("", 3)).ToString();

            // Within this branch, the resolver-based ExtractText overload is used when a key is
            // absent or holds a given value, and the page-based overload is used otherwise.
            if (dictionary.jwd(PdfNamedAction.b("", 3)).ToString() == PdfNamedAction.b("", 3))
            {
                if (!dictionary.jwo(PdfNamedAction.b("", 3)))
                    return ExtractText(data, objects, names, resolver);
                if (dictionary.jwd(PdfNamedAction.b("", 3)).ToString() == PdfNamedAction.b("", 3))
                    return ExtractText(data, objects, names, resolver);
                return ExtractText(data, page, names, objects);
            }

            if (!dictionary.jwo(PdfNamedAction.b("", 3)))
                return DecodeEscapedText(data);

            // type is compared with fourteen values, and any match sends the raw data straight to
            // DecodeEscapedText without checking for actions.
            if (type.Equals(PdfNamedAction.b("", 3))
                || type.Equals(PdfNamedAction.b("", 3))
                || type.Equals(PdfNamedAction.b("", 3))
                || type.Equals(PdfNamedAction.b("", 3))
                || type.Equals(PdfNamedAction.b("", 3))
                || type.Equals(PdfNamedAction.b("", 3))
                || type.Equals(PdfNamedAction.b("", 3))
                || type.Equals(PdfNamedAction.b("", 3))
                || type.Equals(PdfNamedAction.b("", 3))
                || type.Equals(PdfNamedAction.b("", 3))
                || type.Equals(PdfNamedAction.b("", 3))
                || type.Equals(PdfNamedAction.b("", 3))
                || type.Equals(PdfNamedAction.b("", 3))
                || type.Equals(PdfNamedAction.b("", 3)))
                return DecodeEscapedText(data);

            // When this key is present, the method always returns inside this block, through
            // ExtractText, ExtractScriptText or DecodeEscapedText, depending on the reference test
            // and the action value.
            if (dictionary.jwo(PdfNamedAction.b("", 3)))
            {
                CosReference actionReference = dictionary.jwd(PdfNamedAction.b("", 3)) as CosReference;
                if (!CosReference.alpc(actionReference, null))
                    return ExtractText(data, page, names, objects);

                string action = dictionary.jwd(PdfNamedAction.b("", 3)).ToString();
                if (action != PdfNamedAction.b("", 3))
                    return ExtractScriptText(data, objects, names, resolver);
                return DecodeEscapedText(data);
            }

            // An object that fails this final check is passed over, and the loop moves on to the
            // next index.
            if (dictionary.jwo(PdfNamedAction.b("", 3)))
                return ExtractText(data, page, names, objects);
        }

        return null;
    }
}
