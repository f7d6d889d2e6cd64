/*
 * Describes a file by its plain name. Initialize places a name entry under Named_D, and Save
 * replaces it with a file entry built from FileName. The FileName setter rejects null or empty
 * values and assigns only when the value differs.
 */
using System;
using System.Collections.Generic;
using LanvoDex.General;
using LanvoDex.Exceptions;
using System.Windows;
using System.Windows.Markup;
using LanvoDex.IO;
using LanvoDex.Graphics;
using WPFDrawing = System.Windows.Media.Imaging;


internal class PlainFileSpecification : PdfFileSpecificationBase
{
    #region Fields

    private string fileName;

    #endregion

    public PlainFileSpecification(string filename)
        : base(filename)
    {
        // This runs after the base constructor, so the name field is empty when construction ends.
        fileName = string.Empty;
    }

    #region Method

    protected override void Initialize()
    {
        base.Initialize();
        Dictionary[Keys.Named_D] = new NameEntry(Keys.Named_D);
    }

    protected override void Save()
    {
        Dictionary[Keys.Named_D] = new FileEntry(FileName);
    }
    #endregion

    #region Properties

    public override string FileName
    {
        get
        {
            return fileName;
        }
        set
        {
            if (value == null)
            {
                throw new ArgumentNullException("㵀㝂㵄群㝆");
            }
            if (value.Length == 0)
            {
                throw new ArgumentException("爀父灂璄瑆");
            }
            if (fileName != value)
            {
                fileName = value;
            }
        }
    }
    #endregion
}
