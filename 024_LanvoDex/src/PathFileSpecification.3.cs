/*
 * Holds a PDF file specification given by a path. The path type chosen at construction decides
 * whether FullPath stores the value resolved through Path.GetFullPath or exactly as given. Save
 * formats FileName according to that type and writes it as a string under the F key.
 */
using System;
using System.IO;

using LanvoDex.Actions;
using LanvoDex.General;

/// <summary>
/// パスによるファイル指定です。
/// </summary>
internal partial class PathFileSpecification : PdfFileSpecificationBase {

    public PathFileSpecification(string filePath, PdfFilePathType modePath) : base(filePath) {
        fileName = string.Empty;
        pathType = modePath;
        FileName = filePath;
    }

    /// <summary>
    /// Gets or sets the full path.
    /// </summary>
    /// <value>The full path.</value>
    public override string FullPath {
        get {
            return fileName;
        }
        set {
            if (value == null) {
                throw new ArgumentNullException(LanguageString.Cant_be_empty_or_null);
            }

            if (value.Length == 0) {
                throw new ArgumentException(LanguageString.Canot_bit_empty);
            }

            // Absolute paths are resolved against the current working directory; any path type
            // other than these two leaves fileName unchanged.
            if (pathType == PdfFilePathType.Absolute) {
                fileName = Path.GetFullPath(value);
            } else if (pathType == PdfFilePathType.Relative) {
                fileName = value;
            }
        }
    }

    protected override void Save() {
        bool flag = false;

        // Only the Relative type asks FormatFileName for relative formatting.
        if (pathType == PdfFilePathType.Relative) {
            flag = true;
        }

        string text = FormatFileName(FileName, flag);
        Dictionary.SetProperty("F", new PdfStringObject(text));
    }
}
