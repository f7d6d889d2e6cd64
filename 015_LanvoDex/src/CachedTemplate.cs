/*
 * Pairs a PdfTemplate with a text label, read and replaced through get and set methods; the
 * two-argument constructor routes both values through the setters, so their checks apply at
 * construction too.
 */
using LanvoDex.Graphics;

/// <summary> Template and it's name should be linked </summary>
internal class CachedTemplate
{
    private PdfTemplate template;
    private string label = string.Empty;


    /// <summary>
    /// Leaves the template null until SetTemplate is called.
    /// </summary>
    public CachedTemplate()
    {
    }


    public CachedTemplate(PdfTemplate template, string label)
    {
        SetTemplate(template);
        SetLabel(label);
    }

    public PdfTemplate GetTemplate()
    {
        return template;
    }

    public void SetTemplate(PdfTemplate value)
    {
        int stringId = 11;
        // A null template is rejected before the field changes, so the previous template stays in
        // place.
        if (value == null)
        {
            throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", stringId));
        }
        template = value;
    }

    public string GetLabel()
    {
        return label;
    }

    public void SetLabel(string value)
    {
        int stringId = 18;
        if (label == null)
        {
            throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", stringId));
        }
        label = value;
    }
}
