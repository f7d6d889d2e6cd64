/*
 * Holds a URL for a PDF file specification. The FileName setter rejects null and empty strings and
 * otherwise stores the value. Initialize writes the URL under F as a PdfNameObject, and Save
 * overwrites that key with a PdfString.
 */
using System;
using LanvoDex;
using LanvoDex.General;

internal partial class UrlFileSpecification : PdfFileSpecificationBase
{
    public UrlFileSpecification(string fileName)
        : base(fileName)
    {
        // The constructor argument goes only to the base class, so FileName reads as empty until
        // it is set.
        m_url = String.Empty;
    }

    public override string FileName
    {
        get
        {
            return m_url;
        }
        set
        {
            if (value == null)
            {
                throw new ArgumentNullException("The value is null.");
            }
            else if (value.Length == 0)
            {
                throw new ArgumentException("This property is not supported.");
            }
            else if (m_url != value)
            {
                m_url = value;
            }
        }
    }

    protected override void Initialize()
    {
        base.Initialize();
        Dictionary.SetName(PdfDictionary.DictionaryProperties.F, new PdfNameObject(FileName));
    }

    protected override void Save()
    {
        PdfString pdfName = new PdfString(FileName);
        Dictionary.SetName(PdfDictionary.DictionaryProperties.F, pdfName);
    }
}
