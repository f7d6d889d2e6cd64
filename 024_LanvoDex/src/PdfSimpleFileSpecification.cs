/*
 * Simple file specification that records a single file name as a string in its Dictionary.
 * Initialize runs the base setup before adding its own name-valued entry, and Save writes the
 * current FileName into the same Dictionary, so FileName should be set before Save runs. The
 * constructor hands its argument to the base class and then sets the local name to the empty
 * string.
 */
using System;
using System.Resources;
using LanvoDex.Actions;
using LanvoDex.General;

internal class PdfSimpleFileSpecification : PdfFileSpecificationBase {
    private string fileName;

    public override string FileName {
        get {
            return fileName;
        }
        set {
            // Null and empty names are rejected with different exception types but the same
            // message text.
            if (value == null) {
                throw new ArgumentNullException(PdfNamedAction.b(new byte[] {
                    189,
                    244,
                    115,
                    159,
                    255,
                    111,
                    184,
                    237,
                    153,
                    232,
                    84
                }, 9));
            }
            if (value.Length == 0) {
                throw new ArgumentException(PdfNamedAction.b(new byte[] {
                    189,
                    244,
                    115,
                    159,
                    255,
                    111,
                    184,
                    237,
                    153,
                    232,
                    84
                }, 9));
            }
            if (fileName != value) {
                fileName = value;
            }
        }
    }

    protected override void Initialize() {
        // Calling base.Initialize first keeps the base class's setup ahead of the entry added
        // below.
        base.Initialize();
        Dictionary.jqt(PdfNamedAction.b(new byte[] {
            90,
            174,
            155,
            47,
            251,
            126,
            133
        }, 0), (PdfObject)new PdfName(PdfNamedAction.b(new byte[] {
            25,
            233,
            175,
            92,
            184,
            109,
            188,
        }, 0)));
    }

    protected override void Save() {
        // Until the setter runs, FileName is the empty string from the constructor, and that is
        // what gets written.
        Dictionary.jqt(PdfNamedAction.b(new byte[] {
            57,
            143,
            192,
            94,
            248,
            69,
            161,
        }, 18), (PdfObject)new PdfString(FileName));
    }

    public PdfSimpleFileSpecification(string file) : base(file) {
        fileName = string.Empty;
    }
}
