/*
 * Holds a DocumentWriter's output format, limited to Odt or Ott, plus an Enabled flag; both
 * constructors and the Format setter go through SetFormat, so no other format is ever stored.
 */
using System;
using WelriTec;
using WelriTec.Collections;
using WelriTec.Documents.Converters.BinaryDoc;

internal class OpenDocumentOptions : DocumentWriter
{
    private FileFormat format;

    private bool enabled;

    public OpenDocumentOptions()
        : this(FileFormat.Odt)
    {
    }

    public OpenDocumentOptions(FileFormat format)
    {
        SetFormat(format);
    }

    public override FileFormat Format
    {
        get
        {
            return format;
        }
        set
        {
            SetFormat(value);
        }
    }

    private void SetFormat(FileFormat value)
    {
        switch (value)
        {
        case FileFormat.Ott:
        case FileFormat.Odt:
            format = value;
            return;
        }
        // Any other value throws before the field changes, so a rejected assignment keeps the
        // previous format.
        throw new ArgumentException("");
    }

    public bool Enabled
    {
        get
        {
            return enabled;
        }
        set
        {
            enabled = value;
        }
    }
}
