/*
 * Derives a name string from a PDF field dictionary, either from a string entry read directly or
 * by walking referenced parent dictionaries and combining each ancestor's text with the name built
 * so far through string.Format.
 */
using System;

internal partial class Type3GlyphRenderer : IDisposable, IDrawState
{
    private string BuildFieldName(PdfDictionary field)
    {
        // Stays null when the looked-up entry is not a PdfString, so the method can return null.
        string name = null;
        PdfString text = null;

        if (field.HasKey(""))
        {
            // The as-cast yields null for a non-string entry instead of throwing.
            text = field.Get("") as PdfString;
            if (text != null)
                name = text.GetText();
            return name;
        }

        if (!field.HasKey(""))
        {
            text = field.Get("") as PdfString;
            if (text != null)
                name = text.GetText();
            return name;
        }

        // Each step resolves an indirect reference to the next dictionary.
        PdfDictionary parent = (field.Get("") as PdfReference).Resolve() as PdfDictionary;
        while (parent.HasKey(""))
        {
            if (parent.HasKey(""))
            {
                // The first ancestor text starts the name; each higher ancestor is formatted ahead
                // of it.
                if (name == null)
                    name = (parent.Get("") as PdfString).GetText();
                else
                    name = string.Format("", (parent.Get("") as PdfString).GetText(), name);
            }
            parent = (parent.Get("") as PdfReference).Resolve() as PdfDictionary;
        }

        if (!parent.HasKey(""))
            return name;

        if (name == null)
            name = (parent.Get("") as PdfString).GetText();
        else
            name = string.Format("", (parent.Get("") as PdfString).GetText(), name);
        // The field's own entry is appended after all ancestor text.
        name += string.Format("", (field.Get("") as PdfString).GetText());
        return name;
    }
}
