using System;
using System.Text.RegularExpressions;
using System.IO;
using System.Collections.Generic;
using System.Xml;

//<summary>
//Provide several support method to the class who make the parse process.
//</summary>
internal sealed class TextUtil
{
    private TextUtil()
    {
    }

    public static string ExtractGroup(string input, string name)
    {
        Regex regex = new Regex(LanvoDex.Actions.PdfNamedAction.b("",16) + name + LanvoDex.Actions.PdfNamedAction.b("",16) + name + LanvoDex.Actions.PdfNamedAction.b("",16));
        Match match = regex.Match(input);
        return match.Groups[LanvoDex.Actions.PdfNamedAction.b("",16)].Value;
    }

    /// <summary>
    /// Get all elements with the attribute into the selection.
    /// </summary>
    /// <param name="selection">The selection where find the attribute.</param>
    /// <param name="attribute">The attribute (Value xml) to find if exist.</param>
    /// <param name="owner">The new xml document in which build the new xml attributes.</param>
    /// <returns>An <see cref="XmlAttribute"/> array.</returns>
    public static List<XmlAttribute> ExtractAttributes(string selection, string attribute, XmlDocument owner)
    {
        List<XmlAttribute> attributes = new List<XmlAttribute>();

        if (string.IsNullOrEmpty(attribute))
        {
            return attributes;
        }

        selection = selection + LanvoDex.Actions.PdfNamedAction.b("",1) + attribute + LanvoDex.Actions.PdfNamedAction.b("",1);
        XmlTextReader reader = new XmlTextReader(new StringReader(selection));
        reader.XmlResolver = null;

        try
        {
            while (reader.Read())
            {
                if (reader.HasAttributes)
                {
                    for (int i = 0; i < reader.AttributeCount; i++)
                    {
                        reader.MoveToAttribute(i);

                        XmlAttribute a = owner.CreateAttribute(reader.Name.ToLowerInvariant());
                        a.Value = reader.Value;

                        attributes.Add(a);
                    }
                    return attributes;
                }
            }
        }
        catch
        {
            return attributes;
        }

        return attributes;
    }
}
