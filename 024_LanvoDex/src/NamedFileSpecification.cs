/*
 * Stores the file name for a PDF file specification. The name starts empty and is checked whenever
 * it is set. Initialize adds a name entry after the base setup, and Save writes the current name
 * into the dictionary as a string.
 */
using System;
using LanvoDex.Actions;
using LanvoDex.General;

internal partial class NamedFileSpecification : PdfFileSpecificationBase {
    public NamedFileSpecification(string A_0) : base(A_0) {
        this.fileName = string.Empty;
    }

    public override string FileName {
        get {
            return this.fileName;
        }
        // Null and empty names are rejected with different exception types. Assigning the current
        // value again does nothing.
        set {
            if (value == null) {
                throw new ArgumentNullException(PdfDocumentActions.DecodeString("", 9));
            }
            if (value.Length == 0) {
                throw new ArgumentException(PdfDocumentActions.DecodeString("", 9));
            }
            if (this.fileName == value) {
                return;
            }
            this.fileName = value;
        }
    }

    protected override void Initialize() {
        base.Initialize();
        base.Dictionary.SetValue(PdfDocumentActions.DecodeString("", 6), new PdfName(PdfDocumentActions.DecodeString("", 6)));
    }

    protected override void Save() {
        base.Dictionary.SetValue(PdfDocumentActions.DecodeString("", 14), new PdfString(this.FileName));
    }
}
