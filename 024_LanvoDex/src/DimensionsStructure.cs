/*
 * Reads and writes typed simple values (float or text) on an XMP structure, each under a key
 * produced by PdfActionAnnotation.DecryptString. The schema prefix and name come from the same
 * call. Construction is passed straight to the XmpStructure base, and no entities are registered
 * when it initializes.
 */
using System;
using System.Xml;
using LanvoDex.Annotations;
using LanvoDex.Xmp;

internal class DimensionsStructure : XmpStructure
{
    public float GetExtent()
    {
        return this.GetSimpleValue(PdfActionAnnotation.DecryptString("", 15)).GetFloat();
    }


    public void SetMeasure(float value)
    {
        this.GetSimpleValue(PdfActionAnnotation.DecryptString("", 9)).SetValue(value);
    }


    public float GetMeasure()
    {
        return this.GetSimpleValue(PdfActionAnnotation.DecryptString("", 0)).GetFloat();
    }


    public void SetExtent(float value)
    {
        this.GetSimpleValue(PdfActionAnnotation.DecryptString("", 14)).SetValue(value);
    }


    public string GetLabel()
    {
        return this.GetSimpleValue(PdfActionAnnotation.DecryptString("", 8)).GetText();
    }


    /// <summary>
    /// A null label is rejected with ArgumentNullException before anything is written, so a stored
    /// label value is never null through this setter.
    /// </summary>
    public void SetLabel(string value)
    {
        if ((value == null))
        {
            throw new ArgumentNullException(PdfActionAnnotation.DecryptString("", 0));
        }
        this.GetSimpleValue(PdfActionAnnotation.DecryptString("", 0)).SetValue(value);
    }


    protected override string GetSchemaPrefix() { return PdfActionAnnotation.DecryptString("", 9); }

    protected override string GetSchemaName() { return PdfActionAnnotation.DecryptString("", 15); }

    internal DimensionsStructure(XmpMetadata xmp, XmlNode parent, string prefix, string localName, string namespaceUri, bool isNew)
        : base(xmp, parent, prefix, localName, namespaceUri, isNew)
    {
    }


    /// <summary>
    /// Left empty, so this structure has no predefined child entities; values exist only once a
    /// setter writes them.
    /// </summary>
    protected override void InitializeEntities()
    {
    }
}
