/*
 * Pairs a PdfTemplate with a name; the two-argument constructor goes through the setters, so a
 * null template throws ArgumentNullException there.
 */
using System;

class NamedTemplate
{
    public NamedTemplate() : 
            base()
    {
    }
    
    public NamedTemplate(
            LanvoDex.Graphics.PdfTemplate template, string name) : 
            this()
    {
        Template(template);
        Name(name);
    }
    
    public LanvoDex.Graphics.PdfTemplate Template()
    {
        return template;
    }
    
    public void Template(LanvoDex.Graphics.PdfTemplate value)
    {
        // Because null is rejected here, Template() returns null only on an instance made with the
        // parameterless constructor.
        if (value == null) {
            throw new ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b(
                        string.Empty, 11));
        }
        
        template = value;
    }
    
    public string Name()
    {
        return name;
    }
    
    public void Name(string value)
    {
        if (name == null) {
            throw new ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b(
                        string.Empty, 11));
        }
        
        name = value;
    }
    
    private LanvoDex.Graphics.PdfTemplate template;
    /// <summary>
    /// Starts empty rather than null.
    /// </summary>
    private string name = string.Empty;
}
