/*
 * Exposes document information fields as string and boolean properties over an XmpStructure. Each
 * accessor looks up a named entry through ᜇ, using a key from PdfNamedAction.b. It reads the entry
 * with ᜆ() or ᜀ() and writes it with ᜀ(value). String setters reject null before writing.
 * Contributors is fetched as an ordered XMP array, and construction forwards everything to the
 * base.
 */
using System;
using System.Xml;

using LanvoDex.Xmp;

internal class DocumentInfoStructure :XmpStructure  {

    /// <summary>
    /// The prefix and namespace overrides replace the base defaults; their keys come from
    /// PdfNamedAction.b, like every entry name here.
    /// </summary>
    protected override string DefaultPrefix => LanvoDex.Actions.PdfNamedAction.b("", 7);

    protected override string DefaultNamespace => LanvoDex.Actions.PdfNamedAction.b("", 16);

    public string Description {
        get => ᜇ(LanvoDex.Actions.PdfNamedAction.b("", 16)).ᜆ();
        set {
            // The null check runs before ᜇ is called, so a rejected set leaves the stored entry
            // untouched.
            if (value == null) throw new ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 6)); 

            ᜇ (LanvoDex.Actions.PdfNamedAction.b("", 6)).ᜀ(value);
        }
    }

    /// <summary>
    /// Write-only: this class exposes no getter for this field.
    /// </summary>
    public string Copyright {
        set {
            if (value == null) throw new ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 6));

            ᜇ(LanvoDex.Actions.PdfNamedAction.b("", 6)).ᜀ(value);
        }
    }

    public string Author {
        get => ᜇ(LanvoDex.Actions.PdfNamedAction.b("", 5)).ᜆ();
        set {
            if (value == null) throw new ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 10));

            ᜇ(LanvoDex.Actions.PdfNamedAction.b("", 10)).ᜀ(value);
        }
    }

    public string Subject {
        get => ᜇ(LanvoDex.Actions.PdfNamedAction.b("", 2)).ᜆ();
        set {
            if (value == null) throw new ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 19));

            ᜇ(LanvoDex.Actions.PdfNamedAction.b("", 19)).ᜀ(value);
        }
    }

    /// <summary>
    /// Read-only here; Creator and Producer have no setters in this class.
    /// </summary>
    public string Creator => ᜇ(LanvoDex.Actions.PdfNamedAction.b("", 4)).ᜆ();

    public string Keywords {
        get => ᜇ(LanvoDex.Actions.PdfNamedAction.b("", 13)).ᜆ();
        set {
            if (value == null) throw new ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 7));

            ᜇ(LanvoDex.Actions.PdfNamedAction.b("", 7)).ᜀ(value);
        }
    }

    public string Producer => ᜇ(LanvoDex.Actions.PdfNamedAction.b("", 18)).ᜆ();

    /// <summary>
    /// This boolean field is read with ᜀ() and written with ᜀ(bool) on the entry, rather than
    /// through the string accessors.
    /// </summary>
    public bool Trapped {
        get => ᜇ(LanvoDex.Actions.PdfNamedAction.b("", 3)).ᜀ();
        set => ᜇ(LanvoDex.Actions.PdfNamedAction.b("", 12)).ᜀ(value);
    }

    public string Language {
        set {
            if (value == null) throw new ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 3));

            ᜇ (LanvoDex.Actions.PdfNamedAction.b("", 3)).ᜀ(value);
        }
    }

    /// <summary>
    /// Seq requests an ordered XMP array from the base ᜀ(name, type) call.
    /// </summary>
    public sprύ Contributors {
        get {
            sprύ a = ᜀ(LanvoDex.Actions.PdfNamedAction.b("", 2), XmpArrayType.Seq);
            return a;
        }
    }

    /// <summary>
    /// Passes all six arguments unchanged to the XmpStructure constructor.
    /// </summary>
    internal DocumentInfoStructure(XmpMetadata A_0, XmlNode A_1, string A_2, string A_3, string A_4, bool A_5) : base(A_0, A_1, A_2, A_3, A_4, A_5) {
    }

    /// <summary>
    /// Empty, so initialization adds no entities beyond what the base does.
    /// </summary>
    protected override void InitializeEntities() {

    }

}
