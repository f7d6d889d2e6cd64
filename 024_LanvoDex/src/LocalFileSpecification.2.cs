/*
 * Holds a file reference whose path type is fixed at construction; the path type governs how
 * FullPath is stored and how Save writes the name into Dictionary.
 */
using LanvoDex.Actions;
using LanvoDex.ColorSpace;
using LanvoDex.General;
using System;
using System.Collections.Generic;
using System.IO;

internal class LocalFileSpecification : PdfFileSpecificationBase
{
  private string fullPath;
  private PdfFilePathType pathType;

  public LocalFileSpecification(
    string filename,
    PdfFilePathType pathType)
    : base(filename)
  {
    this.fullPath = string.Empty;
    this.pathType = pathType;
    FileName = filename;
  }

  public override string FullPath
  {
    get
    {
      return this.fullPath;
    }
    set
    {
      // Null and empty values are rejected. Absolute paths are resolved against the current
      // directory, Relative ones are stored unchanged, and any other path type keeps the old
      // value.
      if (value == null)
        throw new ArgumentNullException(PdfICCColor.b("", 13));
      if (value.Length == 0)
        throw new ArgumentException(PdfICCColor.b("", 13));
      if (this.pathType == PdfFilePathType.Absolute)
        this.fullPath = Path.GetFullPath(value);
      else if (this.pathType == PdfFilePathType.Relative)
        this.fullPath = value;
    }
  }

  protected override void Save()
  {
    PdfFilePathType pathType;
    pathType = this.pathType;
    int num;
    // Only Relative yields true for FormatFileName's flag.
    if (pathType == PdfFilePathType.Relative)
      num = 1;
    else
      num = 0;
    bool flag = num != 0;
    string fileName = FormatFileName(FileName, flag);
    Dictionary.dsp(PdfICCColor.b("Ccb\x007FebY", 17), (IPdfObject)new PdfString(fileName));
  }
}
