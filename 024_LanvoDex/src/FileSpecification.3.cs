/*
 * Holds a file path for a PDF file specification and adds entries to the inherited Dictionary: one
 * in Initialize, after base initialization, and one in Save.
 */
using System;
using System.Collections.Generic;
using LanvoDex.General;
using LanvoDex.Exporting.XPS.Schema;
using LanvoDex.Security;
using LanvoDex.Actions;
using LanvoDex.Graphics;
using LanvoDex.Texts;
using LanvoDex.Interactive.Annotations;

internal class FileSpecification : PdfFileSpecificationBase
{
    private string filePath;

    public FileSpecification(string A_0)
        : base(A_0)
    {
        // The field starts empty, which the FilePath setter would reject, so the getter returns an
        // empty string until a path is assigned.
        filePath = string.Empty;
    }

    public override string FilePath
    {
        get
        {
            return filePath;
        }
        set
        {
            // Null and empty values both throw, so once a path is set, it stays non-empty.
            if (value == null)
                throw new ArgumentNullException(PdfNamedAction.b("", 1));
            if (value.Length == 0)
                throw new ArgumentException(PdfNamedAction.b("", 1));
            if (filePath != value)
            {
                filePath = value;
            }
        }
    }

    protected override void Initialize()
    {
        base.Initialize();
        Dictionary.ᜁ(PdfNamedAction.b("", 3), new sprẳ(PdfNamedAction.b("", 3)));
    }

    protected override void Save()
    {
        // The saved entry is built from FileName, not from the filePath field.
        Dictionary.ᜁ(PdfNamedAction.b("", 14), new PdfFileSpecItem(FileName));
    }
}
