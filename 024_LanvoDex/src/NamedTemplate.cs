/*
 * Pairs a PdfTemplate with a name so the two can be stored and looked up together. The Template
 * setter rejects null, and the constructor assigns through the properties, so its checks apply on
 * construction too.
 */
using System;
using LanvoDex.Actions;
using LanvoDex.Graphics;

internal class NamedTemplate
{
    private PdfTemplate template;

    private string name = string.Empty;

    public NamedTemplate()
    {
    }

    public NamedTemplate(PdfTemplate template, string name)
    {
        // Assigning through the property rather than the field means a null template throws
        // ArgumentNullException here.
        Template = template;
        Name = name;
    }

    public PdfTemplate Template
    {
        get
        {
            return template;
        }
        set
        {
            int num = 5;
            if (value == null)
            {
                // The exception's parameter name is produced by PdfNamedAction.b from the num set
                // above.
                throw new ArgumentNullException(PdfNamedAction.b("", num));
            }
            template = value;
        }
    }

    public string Name
    {
        get
        {
            return name;
        }
        set
        {
            int num = 2;
            if (name == null)
            {
                throw new ArgumentNullException(PdfNamedAction.b("", num));
            }
            name = value;
        }
    }
}
