/*
 * Reads a document's built-in and custom properties from the reader's current element into the
 * Document's property collections. ReadBuiltinProperties walks the child elements, maps each local
 * name to an index through a shared lookup table and stores the element's text or integer value in
 * the matching BuiltinDocumentProperties member. ReadCustomProperties walks the children the same
 * way, takes the property name from the element name, takes a type and a link source from the
 * attributes, and adds a typed value to CustomDocumentProperties. DecodePropertyName and
 * DecodeHexChar rebuild property names, turning escaped sequences back into single characters.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Text;

using WelriTec;
using WelriTec.Collections;

internal class DocumentPropertyReader
{
    /// <summary>
    /// Regex group indices used by DecodePropertyName: group 3 holds literal text and group 2 holds
    /// an escaped character code.
    /// </summary>
    private const int EscapedCodeGroup = 2;
    private const int LiteralTextGroup = 3;
    /// <summary>
    /// Built once in the static constructor with IgnoreCase and Compiled, and shared by every
    /// DecodePropertyName call.
    /// </summary>
    private static readonly Regex acfp;

    /// <summary>
    /// The private constructor keeps the class from being created; all work goes through static
    /// methods.
    /// </summary>
    private DocumentPropertyReader()
    {
    }

    /// <summary>
    /// Fills document properties.
    /// </summary>
    internal static void ReadBuiltinProperties(WordMlReader A_0)
    {
        // Key passed with every encoded literal in this method to ColumnCollection.DecodeString.
        int stringKey = 2;
        Document document0;
        BuiltinDocumentProperties builtin;
        ShapeAttributeReader pla;
        document0 = A_0.GetDocument();
        builtin = document0.BuiltinDocumentProperties;
        pla = A_0.Owner();
        // Each pass must consume the current child, by reading it or by SkipElement, so the next
        // MoveToNextChild call moves on to the following sibling.
        while (pla.MoveToNextChild(ColumnCollection.DecodeString("", stringKey)))
        {
            String text88 = pla.GetLocalName();
            // A child with a null local name is not looked up and goes to the SkipElement call at
            // the end of the loop.
            if (text88 != null)
            {
                // The name-to-index table is static and built on first use, so later calls and
                // later documents reuse it without rebuilding.
                if (LookupTables.BuiltinPropertyIndices == null)
                {
                    Dictionary<string, int> dictionary = new Dictionary<string, int>(26);
                    dictionary.Add(ColumnCollection.DecodeString("m\u7668pU\u7972\u6f7aj\u7075\u7077\u6c7e", stringKey), 0);
                    dictionary.Add(ColumnCollection.DecodeString("\u712ao\u692a\u7673p\u6a75p\u6f64j\u6e71q", stringKey), 1);
                    dictionary.Add(ColumnCollection.DecodeString("\u7d29j\u6976q\u7270\u640dt\u5d5fv\u4c7d", stringKey), 2);
                    dictionary.Add(ColumnCollection.DecodeString("\u7362p\u7965i\u6d6aw\u6c66\u7862h\u7966", stringKey), 3);
                    dictionary.Add(ColumnCollection.DecodeString("\u7a75p\u785fp\u6161p\u6b67p\u7163w\u7664p\u785a", stringKey), 4);
                    dictionary.Add(ColumnCollection.DecodeString("k\u587f]\u4865l\u6240_\u6c75i\u773ch\u6370", stringKey), 5);
                    dictionary.Add(ColumnCollection.DecodeString("\u7763k\u4372r\u7365h\u6f72j", stringKey), 6);
                    dictionary.Add(ColumnCollection.DecodeString("\u7e67t\u6345\u5c36t\u7163k\u486c", stringKey), 7);
                    dictionary.Add(ColumnCollection.DecodeString("\u774am\u6541s\u7830x\u712cv\u7230s\u5d33", stringKey), 8);
                    dictionary.Add(ColumnCollection.DecodeString("i\u6873\u8a10;\u613f", stringKey), 9);
                    dictionary.Add(ColumnCollection.DecodeString("\u706ak\u755ff\u60fav\u4d6cn\u7a69", stringKey), 10);
                    dictionary.Add(ColumnCollection.DecodeString("q\u7371p\u692br\u657e\u7973n\u6c6c", stringKey), 11);
                    dictionary.Add(ColumnCollection.DecodeString("f\u7e7fv\u69a6j\u787dy\u7369", stringKey), 12);
                    dictionary.Add(ColumnCollection.DecodeString("q\u7162r\u74a6t\u6268s\u4465p\u37ab_\u6dbei\u7269", stringKey), 13);
                    dictionary.Add(ColumnCollection.DecodeString("\u7a60z\u488d\u5159i\u5074m\u6b62v\u66ae", stringKey), 14);
                    dictionary.Add(ColumnCollection.DecodeString("\u7468t\u6279g\u78efj\u7062\u68cfu<\u8073%\u561a", stringKey), 15);
                    dictionary.Add(ColumnCollection.DecodeString("\u6f67i\u694fy\u693d\u73b1\u6f64l\u7768}", stringKey), 16);
                    dictionary.Add(ColumnCollection.DecodeString("z\u6b71lp\u7275q\u664a-\u6963\u6179.\u72dd_p/\u7465{\u5108", stringKey), 17);
                    dictionary.Add(ColumnCollection.DecodeString("\u76c4t\u6377o\u56aep\u703ap\u7062l\u7278h", stringKey), 18);
                    dictionary.Add(ColumnCollection.DecodeString("\u746fp\u7978]\u307d?\u7a7c9\u7756>\u6968m\u6b7et\u500cp\u4f37p\u303d4\u7279]\u407a%\u644a2\u7374\u3078\">\u706cm\u64b7\u5f04\u6f71y\u7666:\u7a71>\u7876=\u7435}\u5fbd\u5182\u6b7ev\u7035h", stringKey), 19);
                    dictionary.Add(ColumnCollection.DecodeString("\u7375q\u688ay\u626fi\u4465k\u7962s\u5330d\u6b6a", stringKey), 20);
                    dictionary.Add(ColumnCollection.DecodeString("\u6572t\u6b74p\u49fbp\u3467p\u437el\u5422p\u3d70w\u7965n\u6b78z\u5165m\u5176k\u5071}\u7524m\u6e2f]\u7964R\u3464^\u7167Y\u5862f\u5067\u7831m\u6f77W\u6f66c[\u6ea7d\u6f6e", stringKey), 21);
                    dictionary.Add(ColumnCollection.DecodeString("\u68b4d\u5cc1m\u49620\u6d6ae;\u4d6bd\u6eb6;\u7d5b/", stringKey), 22);
                    dictionary.Add(ColumnCollection.DecodeString("4 \"\u0003\r\u0001.~\u0016\u51f8\u7269", stringKey), 23);
                    dictionary.Add(ColumnCollection.DecodeString("4 \"\u0003\r\u0001.~\u0016\u51f8\u7269", stringKey), 24);
                    dictionary.Add(ColumnCollection.DecodeString("4 \"\u0003\r\u0001.~\u0016\u51f8\u7269", stringKey), 25);
                    LookupTables.BuiltinPropertyIndices = dictionary;
                }
                int int87;
                // Names missing from the table do not reach the continue, so they fall through to
                // SkipElement below the if block.
                if (LookupTables.BuiltinPropertyIndices.TryGetValue(text88, out int87))
                {
                    switch (int87)
                    {
                        case 14:
                            builtin.CharCount = pla.ReadElementInt();
                            break;
                        case 10:
                            // Date properties are read as text and converted by
                            // NumberParser.ParseDateTime.
                            builtin.CreateDate = NumberParser.ParseDateTime(pla.ReadElementString());
                            break;
                        case 13:
                            builtin.WordCount = pla.ReadElementInt();
                            break;
                        case 21:
                            builtin.BytesCount = pla.ReadElementInt();
                            break;
                        case 9:
                            builtin.LastPrinted = NumberParser.ParseDateTime(pla.ReadElementString());
                            break;
                        case 0:
                            builtin.Title = pla.ReadElementString();
                            break;
                        case 22:
                            builtin.LinesCount = pla.ReadElementInt();
                            break;
                        case 23:
                            builtin.ParagraphCount = pla.ReadElementInt();
                            break;
                        case 4:
                            builtin.Comments = pla.ReadElementString();
                            break;
                        case 1:
                            builtin.Subject = pla.ReadElementString();
                            break;
                        case 2:
                            builtin.Author = pla.ReadElementString();
                            break;
                        case 18:
                            builtin.Company = pla.ReadElementString();
                            break;
                        case 15:
                            builtin.Category = pla.ReadElementString();
                            break;
                        case 5:
                            builtin.LastAuthor = pla.ReadElementString();
                            break;
                        case 6:
                            // The revision is read as an integer, then stored as its decimal
                            // string, so "7" becomes RevisionNumber "7".
                            builtin.RevisionNumber = pla.ReadElementInt().ToString();
                            break;
                        case 12:
                            builtin.PageCount = pla.ReadElementInt();
                            break;
                        case 3:
                            builtin.Keywords = pla.ReadElementString();
                            break;
                        case 7:
                            builtin.ApplicationName = pla.ReadElementString();
                            break;
                        case 11:
                            builtin.LastSaveDate = NumberParser.ParseDateTime(pla.ReadElementString());
                            break;
                        case 17:
                            builtin.Manager = pla.ReadElementString();
                            break;
                        // These indices are matched but no value is read or skipped for them here.
                        case 8:
                        case 16:
                        case 19:
                        case 20:
                        case 24:
                        case 25:
                            break;
                        // Only an index with no case label reaches this branch.
                        default:
                            pla.SkipElement();
                            break;
                    }
                    // Skips the trailing SkipElement, because every case above has already handled
                    // the element.
                    continue;
                }
            }
            pla.SkipElement();
        }
    }

    /// <summary>
    /// Fills custom document properties.
    /// </summary>
    internal static void ReadCustomProperties(WordMlReader A_0)
    {
        // Key passed with every encoded literal in this method to ColumnCollection.DecodeString.
        int stringKey = 18;
        String name;
        String text65;
        String toLink;
        String text56;
        Document document0;
        CustomDocumentProperties custom;
        ShapeAttributeReader pla;
        double byRef;
        document0 = A_0.GetDocument();
        custom = document0.CustomDocumentProperties;
        pla = A_0.Owner();
        while (pla.MoveToNextChild(ColumnCollection.DecodeString("\u618d\u5a96\u7997f\u63a6\u65ac\u5e30\u5ba6n\u679a6", stringKey)))
        {
            // The property name is the element's local name after escaped characters are restored.
            name = DecodePropertyName(pla.GetLocalName());
            // Both values are reset for every element, so a type or link attribute read for one
            // property never carries over to the next.
            toLink = null;
            text65 = null;
            // The attributes are scanned first. Only two names are recognised and any other
            // attribute is ignored.
            while (pla.MoveToNextAttribute())
            {
                string text = pla.GetLocalName();
                if (text == null)
                {
                    continue;
                }
                if (text == ColumnCollection.DecodeString("", stringKey))
                {
                    text65 = pla.GetAttributeValue();
                }
                else if (text == ColumnCollection.DecodeString("", stringKey))
                {
                    toLink = pla.GetAttributeValue();
                }
            }
            // The element's text is read after the attributes, whatever the type turns out to be.
            text56 = pla.ReadElementString();
            // Without a type attribute the element's content has already been consumed but no
            // property is added.
            if (text65 == null)
            {
                continue;
            }
            if (text65 == ColumnCollection.DecodeString("c\u70c7\u71a7b\u6eb5b\u5f69g", stringKey))
            {
                // A string property gets a link source only when the link attribute has text.
                DocumentProperty documentProperty = custom.Add(name, text56);
                if (StringHelper.HasText(toLink))
                {
                    documentProperty.LinkSource = toLink;
                }
            }
            else if (text65 == ColumnCollection.DecodeString("a\u5e60a\u5c36b\u5b63[\u7538]\u732b_\u7333n", stringKey))
            {
                byRef = NumberParser.ParseDouble(text56);
                // A whole number is stored as an int and a fractional one as a double; for example
                // "3" gives 3.0 and is added as int 3, while "2.5" stays double 2.5.
                if ((int)byRef != byRef)
                {
                    custom.Add(name, (object)byRef);
                }
                else
                {
                    custom.Add(name, (object)(int)byRef);
                }
            }
            else if (text65 == ColumnCollection.DecodeString("*\u7235\u7421\u6fe7l\u6fa4e\u744d.\u5f86\u79e9\u7b36u\u7c97-\u59c1", stringKey))
            {
                // Boolean text is interpreted by the reader's own ParseBoolean.
                custom.Add(name, (object)pla.ParseBoolean(text56));
            }
            else if (text65 == ColumnCollection.DecodeString("b\u6c4c\u78de\u7345m\u7264f", stringKey)
                || text65 == ColumnCollection.DecodeString("b\u6775b\u6e69b\u7228g\u6f50l", stringKey))
            {
                // A type matching none of the branches above adds nothing, so the property is
                // dropped silently.
                custom.Add(name, (object)NumberParser.ParseDateTime(text56));
            }
        }
    }

    /// <summary>
    /// Filters document property name characters.
    /// </summary>
    private static String DecodePropertyName(String A_0)
    {
        Match match84;
        // Only the text of regex matches is appended, so any characters that no match covers are
        // left out of the result.
        StringBuilder stringBuilder0 = new StringBuilder();
        foreach (Match match0 in acfp.Matches(A_0))
        {
            match84 = match0;
            // A match with literal text keeps that text unchanged. A match without it is treated
            // as an escape and decoded from group 2.
            String text = match84.Groups[LiteralTextGroup].Value;
            if (!StringHelper.HasText(text))
            {
                stringBuilder0.Append(DecodeHexChar(match84.Groups[EscapedCodeGroup].Value));
                continue;
            }
            stringBuilder0.Append(text);
        }
        return stringBuilder0.ToString();
    }

    /// <summary>
    /// Removes leading and trailing '_' and 'x' characters, then parses the rest as hexadecimal;
    /// for example "_x0041_" trims to "0041", which parses to 0x41 and returns 'A'.
    /// </summary>
    private static Char DecodeHexChar(String A_0)
    {
        A_0 = A_0.Trim(new Char[] { '_', 'x' });
        // The cast to char keeps only the low 16 bits of the parsed integer.
        return (char)NumberParser.ParseHexInt(A_0);
    }

    /// <summary>
    /// Builds the shared regex once, before any reader method first uses it.
    /// </summary>
    static DocumentPropertyReader()
    {
        acfp = new Regex(ColumnCollection.DecodeString("\u505b05-46\u0603\u060b\u6043&<$6@2\u5064\u6144nu", 18),
                          RegexOptions.IgnoreCase | RegexOptions.Compiled);
    }
}
