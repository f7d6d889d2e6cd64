/*
 * Models one file name as a PDF file specification. The name is checked whenever it is set.
 * Initialize adds a name-typed dictionary entry after the base setup, and Save writes the current
 * name into the dictionary as a FileSpecification.
 */
#region Using Directives
using System;

using LanvoDex.General;
using LanvoDex.IO;
using LanvoDex.Collections;
using System.Collections.Generic;
using LanvoDex.Primitives;
#endregion

internal class TextFileSpecification : PdfFileSpecificationBase
{
    #region Constructors
    public TextFileSpecification(string filename) : base(filename)
    {
        // This runs after the base constructor, so FileName always reads empty after construction
        // until it is assigned.
        name = string.Empty;
    }
    #endregion
    #region Properties

    public override string FileName
    {
        get
        {
            return name;
        }
        set
        {
            // Null throws ArgumentNullException and an empty string throws ArgumentException, so
            // only non-empty names are stored.
            if (value != null)
            {
                if (value.Length == 0)
                {
                    throw new ArgumentException(Convert.ToString((char[])null));
                }
            }
            else
            {
                throw new ArgumentNullException(Convert.ToString((char[])null));
            }
            if (name != value)
            {
                name = value;
            }
        }
    }
    #endregion

    #region Methods
    protected override void Initialize()
    {
        base.Initialize();
        Dictionary.SetItem(PdfDictionary.BmILLjghGZpZ5yCp20(1), new PdfName(PdfDictionary.BmILLjghGZpZ5yCp20(2)));
    }

    protected override void Save()
    {
        // The name is read when Save runs, so a later rename reaches the dictionary only if Save
        // runs again.
        Dictionary.SetItem(PdfDictionary.BmILLjghGZpZ5yCp20(3), new FileSpecification(FileName));
    }

    #endregion

    #region Fields
    private string name;
    #endregion
}
