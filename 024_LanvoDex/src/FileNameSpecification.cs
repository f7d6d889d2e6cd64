/*
 * Holds the file name for a PDF file specification dictionary. The FileName setter rejects null or
 * empty input and stores the path. Initialize puts a placeholder "F" entry in the dictionary, and
 * Save later overwrites that entry with the current name.
 */
using System;
using System.Collections.Generic;
using LanvoDex.General;

internal partial class FileNameSpecification : PdfFileSpecificationBase
{
    public FileNameSpecification(string filename)
        : base(filename)
    {
        // FileName reads this field, so it returns an empty string until the setter assigns a
        // name.
        currentPath=string.Empty;
    }

    public override string FileName
    {
        get
        {
            return currentPath;
        }
        set
        {
            if (value == null)
            {
                throw new ArgumentNullException("value");
            }

            if (value.Length==0)
            {
                throw new ArgumentException("value");
            }

            if (currentPath != value)
            {
                currentPath = value;
            }
        }
    }
     /// <summary>
    /// Handles the initialization of the object.
    /// </summary>
    protected override void Initialize()
    {
        base.Initialize();

        Dictionary.SetItem("F",new PdfNameValue("F"));
    }

    /// <summary>
    /// Save file spec.
    /// </summary>
    protected override void Save()
    {
        // Replaces the "F" item set in Initialize with whatever FileName holds at save time.
        Dictionary.SetItem("F", new FileSpecEntry(FileName));
    }
 }
