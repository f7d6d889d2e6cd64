/*
 * Exposes text, boolean and array fields of an XMP structure, each reached through fnf or fng with
 * a key string built by PdfNamedAction.b from an empty string and an index. Getters return the
 * looked-up entry's text or bool, and string setters reject null before writing. The constructor
 * hands every argument to XmpStructure unchanged.
 */
using System;
using LanvoDex.Actions;
using LanvoDex.Xmp;

internal class NamedActionMetadata:XmpStructure
{
#region Constructors 

    /// <summary>
    /// All six arguments go straight to the base constructor, and this class adds no fields of its
    /// own.
    /// </summary>
    internal NamedActionMetadata(XmpMetadata A_0, System.Xml.XmlNode A_1, string A_2, string A_3, string A_4, bool A_5) : base(A_0, A_1, A_2, A_3, A_4, A_5)
    {
    }

#endregion


#region Members 

    /// <summary>
    /// Left empty, so initialization registers no entities beyond what the base class does.
    /// </summary>
    protected override void InitializeEntities()
    {
    }

#endregion


#region Properties 

    protected override string ResolvedName()
    {
        return PdfNamedAction.b(@"", 7);
    }
    
    protected override string ResolvedAltName()
    {
        return PdfNamedAction.b(@"", 2);
    }
    
    public string Creator()
    {
        return this.fnf(PdfNamedAction.b(@"", 16)).GetText();
    }

    public void Title(string A_0)
    {
        // The null check runs before the write, so a null argument leaves the stored value
        // untouched, and the exception's parameter name is the same key string that the write
        // would use.
        if (A_0 == null) {
            throw new System.ArgumentNullException(PdfNamedAction.b(@"", 6));
        }
        this.fnf(PdfNamedAction.b(@"", 6)).SetText(A_0);
    }
    
    public string Subject()
    {
        return this.fnf(PdfNamedAction.b(@"", 19)).GetText();
    }
    
    public void Description(string A_0)
    {
        if (A_0 == null) {
            throw new System.ArgumentNullException(PdfNamedAction.b(@"", 3));
        }
        this.fnf(PdfNamedAction.b(@"", 3)).SetText(A_0);
    }
    
    public string Keywords()
    {
        return this.fnf(PdfNamedAction.b(@"", 17)).GetText();
    }
    
    public void Creator(string A_0)
    {
        if (A_0 == null) {
            throw new System.ArgumentNullException(PdfNamedAction.b(@"", 13));
        }
        this.fnf(PdfNamedAction.b(@"", 13)).SetText(A_0);
    }
    
    public string Language()
    {
        return this.fnf(PdfNamedAction.b(@"", 2)).GetText();
    }
    
    public void Subject(string A_0)
    {
        if (A_0 == null) {
            throw new System.ArgumentNullException(PdfNamedAction.b(@"", 14));
        }
        this.fnf(PdfNamedAction.b(@"", 14)).SetText(A_0);
    }
    
    public string Rights()
    {
        return this.fnf(PdfNamedAction.b(@"", 2)).GetText();
    }
    
    public void Language(string A_0)
    {
        if (A_0 == null) {
            throw new System.ArgumentNullException(PdfNamedAction.b(@"", 1));
        }
        this.fnf(PdfNamedAction.b(@"", 1)).SetText(A_0);
    }
    
    public bool IsEnabled()
    {
        return this.fnf(PdfNamedAction.b(@"", 1)).GetBool();
    }
    
    /// <summary>
    /// There is no null check here because a bool argument cannot be null.
    /// </summary>
    public void IsEnabled(bool A_0)
    {
        this.fnf(PdfNamedAction.b(@"", 14)).SetBool(A_0);
    }
    
    public string Description()
    {
        return this.fnf(PdfNamedAction.b(@"", 17)).GetText();
    }
    
    public void ResolvedName(string A_0)
    {
        if (A_0 == null) {
            throw new System.ArgumentNullException(PdfNamedAction.b(@"", 8));
        }
        this.fnf(PdfNamedAction.b(@"", 8)).SetText(A_0);
    }
    
    /// <summary>
    /// XmpArrayType.Seq asks for an ordered XMP array, so the returned items keep their sequence.
    /// </summary>
    public XmpArrayProperty2 Items()
    {
        return this.fng(PdfNamedAction.b(@"", 12), XmpArrayType.Seq);
    }
    
#endregion

}
