/*
 * Holds one number format entry made of a code, a label and a note, and can copy itself through
 * Clone into a new entry with the same three values. Format renders all three into one string
 * through a composite format pattern that comes from an encoded string, and FormattedLength is the
 * length of that rendered text.
 */
using System;
using Spire.DataExport.Common;

/// <summary>
/// Number format entry with a code, a label and a note.
/// </summary>
internal class FormatEntry : ICloneable
{
    private int m_code;
    private string m_label = string.Empty;
    private string m_note = string.Empty;

    public FormatEntry(int code, string label, string note)
    {
        m_code = code;
        m_label = label;
        m_note = note;
    }

    public object Clone()
    {
        return new FormatEntry(Code, Label, Note);
    }

    public int Code
    {
        get { return m_code; }
        set
        {
            if (m_code != value)
            {
                m_code = value;
            }
        }
    }

    public string Label
    {
        get { return m_label; }
        set
        {
            if (m_label != value)
            {
                m_label = value;
            }
        }
    }

    public string Note
    {
        get { return m_note; }
        set
        {
            if (m_note != value)
            {
                m_note = value;
            }
        }
    }

    public string Format
    {
        get
        {
            return string.Format(FormatsExport.b("", 8), m_code, m_label, m_note);
        }
    }

    public int FormattedLength
    {
        // The full string is built again on each read, so this always matches the current code,
        // label and note.
        get { return Format.Length; }
    }
}
