/*
 * Holds a report's name, label, identifier and paragraph-settings cache. Name and Label return an
 * empty string instead of null and store it. The cache is created on its first read, and
 * Identifier starts as Guid.Empty.
 */
using System;

internal class ReportContext : ReportController
{
    private ParagraphSettings cache;
    private string name;
    private string label;
    private Guid identifier = Guid.Empty;

    /// <summary>
    /// There is no setter, so every caller shares the one instance created here.
    /// </summary>
    public ParagraphSettings Cache
    {
        get
        {
            if (cache == null)
            {
                cache = new ParagraphSettings();
            }
            return cache;
        }
    }

    public Guid Identifier
    {
        get
        {
            return identifier;
        }
        set
        {
            identifier = value;
        }
    }

    public string Label
    {
        get
        {
            if (label == null)
            {
                label = string.Empty;
            }
            return label;
        }
        set
        {
            label = value;
        }
    }

    public string Name
    {
        get
        {
            if (name == null)
            {
                name = string.Empty;
            }
            return name;
        }
        set
        {
            name = value;
        }
    }
}
