using System;

/// <summary>
/// The workbook part's fileVersion element: the application that wrote the file and its versions,
/// as the xlsx reader (ReadFileVersion) keeps them and the writer (SerializeFileVersion) writes them back.
/// A null member is not written.
/// </summary>
internal class FileVersion
{
    public string ApplicationName { get; set; }
    public string LastEdited { get; set; }
    public string LowestEdited { get; set; }
    public string BuildVersion { get; set; }
    public string CodeName { get; set; }
}
