using System;
using System.Web;
using System.Resources;
using System.Drawing.Design;
using Microsoft.Win32;
using System.Drawing.Imaging;
using LanvoDex.General;
using LanvoDex.Graphics;

internal class TemplateReference
{
    private PdfTemplate template;

    private string name = string.Empty;

    public TemplateReference()
    {
    }

    /// <summary>
    /// Creates a reference to a template.
    /// </summary>
    /// <param name="template">The PdfTemplate value to use for this appearance</param>
    /// <param name="name">The display value to use for this appearance</param>
    public TemplateReference(PdfTemplate template, string name)
    {
        this.SetTemplate(template);
        this.SetName(name);
    }

    public PdfTemplate GetTemplate()
    {
        return template;
    }

    public void SetTemplate(PdfTemplate value)
    {
        if (value == null)
        {
            throw new ArgumentNullException("Template");
        }

        template = value;
    }

    public string GetName()
    {
        return name;
    }

    public void SetName(string value)
    {
        if (name == null)
        {
            throw new ArgumentNullException("value");
        }

        name = value;
    }
}
