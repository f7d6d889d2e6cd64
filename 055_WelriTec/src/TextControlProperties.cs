/*
 * Control properties for a text control. A multiline flag fixed at construction picks the type it
 * reports.
 */
using WelriTec.Documents;

internal partial class TextControlProperties : SdtControlProperties
{
    internal TextControlProperties(bool isMultiline)
    {
        m_isMultiline = isMultiline;
    }

    internal bool GetIsPlaceholderShown()
    {
        // The placeholder flag is only stored here; nothing in this class reads it.
        return m_isPlaceholderShown;
    }

    internal void SetIsPlaceholderShown(bool value)
    {
        m_isPlaceholderShown = value;
    }

    internal override SdtType GetSdtType()
    {
        // Multiline maps to RichText, and single-line maps to Text.
        if (m_isMultiline)
        {
            return SdtType.RichText;
        }
        else
        {
            return SdtType.Text;
        }
    }     
}
