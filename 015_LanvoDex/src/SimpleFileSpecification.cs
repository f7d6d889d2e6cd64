/*
 * Stores a file name as given and writes it to the UF entry. Initialize first puts a name object
 * there, and Save later replaces it with the file name as a string.
 */
using LanvoDex.General;
using System;
using System.Collections.Generic;

internal class SimpleFileSpecification : PdfFileSpecificationBase
{
    private string fileName;

    #region Constructors
    public SimpleFileSpecification(string name)
        : base(name)
    {
        // This body runs after the base constructor, so the field is empty once construction ends,
        // whatever the base did with name.
        this.fileName = string.Empty;
    }

    #endregion
    #region properties
    public override string FileName
    {
        get
        {
            return this.fileName;
        }

        set
        {
            // The setter stores only non-empty names. Null and empty values throw.
            if (value == null)
            {
                throw new System.ArgumentNullException();
            }
            else
                if (value == null || value.Length == 0)
                {
                    throw new System.ArgumentException();
                }

            this.fileName = value;

        }
    }

    #endregion

    protected override void Initialize()
    {
        base.Initialize();
        this.Dictionary.SetProperty(PdfDictionaryProperties.UF, new NameObject(PdfDictionaryProperties.UF));
    }

    protected override void Save()
    {
        this.Dictionary.SetProperty(PdfDictionaryProperties.UF, new PdfFileSpecString(this.FileName));
    }
}
