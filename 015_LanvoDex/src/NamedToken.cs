/*
 * Holds a fixed set of key/value string pairs as five shared static instances, each built once
 * when the type is initialised and handed out by its matching static method. Callers only read the
 * pair through Key and Value, and repeated calls return the same object.
 */
using LanvoDex.Actions;
using System;

internal class NamedToken
{
    private String key;
    private String value;

    static readonly NamedToken standard = new NamedToken(PdfNamedAction.DecodeString(@"ȑv\", 10), PdfNamedAction.DecodeString(@"ȑv\", 10));

    static readonly NamedToken alternate = new NamedToken(PdfNamedAction.DecodeString(@"ȑv\", 10), PdfNamedAction.DecodeString(@"ȑv\", 10));

    static readonly NamedToken extended = new NamedToken(PdfNamedAction.DecodeString(@"ȑv\", 10), PdfNamedAction.DecodeString(@"ȑv\", 10));

    static readonly NamedToken compact = new NamedToken(PdfNamedAction.DecodeString(@"ȑv\", 10), PdfNamedAction.DecodeString(@"ȑv\", 10));

    /// <summary>
    /// Unlike the four instances above, this one has an empty value.
    /// </summary>
    static readonly NamedToken unspecified = new NamedToken(PdfNamedAction.DecodeString(@"ȑv\", 10), String.Empty);

    /// <summary>
    /// Kept private so that outside code cannot create a token with null key and value; the
    /// protected constructor remains open to subclasses.
    /// </summary>
    private NamedToken() { }

    protected NamedToken(String key, String value)
    {
        this.key = key;
        this.value = value;
    }


    internal static NamedToken Standard()
    {
        return standard;
    }
 
    internal static NamedToken Alternate()
    {
        return alternate;
    }

    
    internal static NamedToken Extended()
    {
        return extended;
    }

    
    internal static NamedToken Compact()
    {
        return compact;
    }


    internal static NamedToken Unspecified()
    {
        return unspecified;
    }

    internal String Key()
    {
        return key;
    }

    internal String Value()
    {
        return value;
    }
}
