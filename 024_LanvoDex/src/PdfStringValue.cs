/*
 * A color node whose color comes from giving its text to PdfFontValueFactory.Create; Clone copies
 * the text and base properties.
 */
using System;

internal class PdfStringValue : ColorNode
{
    private string m_value;

    public PdfStringValue()
    {
    }
    public PdfStringValue(string value)
    {
        m_value = value;
    }
    public string Text
    {
        // A null value becomes an empty string on first read, so Render and Clone never pass null
        // on.
        get 
        {
            if (m_value == null)
                m_value = String.Empty;
            return m_value; 
        }
        set { m_value = value; }
    }

    protected override Color Render(PdfRenderContext renderContext)
    {
        return PdfFontValueFactory.Create(Text);
    }

    public override Brush Clone()
    {
        PdfStringValue result = new PdfStringValue();
        result.Text = Text;
        CloneProperties(result);
        return result;
    }
}
