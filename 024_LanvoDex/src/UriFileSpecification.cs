using System;
using System.Collections.Generic;
using LanvoDex.General;
using LanvoDex.IO;

/// <summary>
/// File specification that refers to a file by uri.
/// </summary>
internal class UriFileSpecification : PdfFileSpecificationBase
{
    #region fields

    private string uri;

    #endregion

    #region constructors
    /// <summary>
    /// Initializes a new instance of the <see cref="UriFileSpecification"/> class.
    /// </summary>
    public UriFileSpecification(string strFileName)
        : base(strFileName)
    {
        uri = string.Empty;
    }
    #endregion

    #region properties

    /// <summary>
    /// Get uri of the file
    /// </summary>
    public override string GetUri()
    {
        return uri;
    }

    /// <summary>
    /// Set uri of the file
    /// </summary>
    public override void SetUri(string value)
    {
        if (null == value)
        {
            throw new System.ArgumentNullException("value");
        }

        if (value.Length == 0)
        {
            throw new System.ArgumentException("value");
        }

        if (uri != value)
        {
            uri = value;
        }
    }

    /// <summary>
    /// Initialize file dictionary
    /// </summary>
    protected override void Initialize()
    {
        base.Initialize();

        Dictionary[PdfDictionary.FileString] = new ObjectEntry(PdfDictionary.FileString);
    }

    /// <summary>
    /// Save data
    /// </summary>
    protected override void Save()
    {
        Dictionary[PdfDictionary.FileString] = new PdfStringValue(FileName);
    }
    #endregion
}
