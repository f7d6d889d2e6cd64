/*
 * Typed getters and setters over an XMP structure. Each one reads or writes a simple value, or
 * fetches an array, through the base XmpStructure using a key string from
 * PdfNamedAction.GetString. String setters reject null with ArgumentNullException, and the
 * exception's parameter name uses the same key as the property being written. The default prefix
 * and URI are also taken from that string table.
 */
using System;
using System.Xml;
using LanvoDex.Actions;
using LanvoDex.Xmp;

internal class XmpTextStructure : XmpStructure
{
    /// <summary>
    /// The default prefix and URI both come from PdfNamedAction.GetString string-table entries.
    /// </summary>
    protected override string DefaultPrefix()
    {
        return PdfNamedAction.GetString("", 11);
    }
    protected override string DefaultUri()
    {
        return PdfNamedAction.GetString("", 18);
    }
    public string Creator() {
        XmpSimpleValue a;

        a = GetProperty(PdfNamedAction.GetString("", 14)
            );

        // Returns the stored value as text using GetText.
        return a.GetText();
    }
    public void Subject(
        string A_0
    )
    {
        XmpSimpleValue a;

        // The null check runs before GetProperty, so a rejected call leaves the stored value
        // untouched.
        if(A_0 == null)
        {
            throw new ArgumentNullException(
                PdfNamedAction.GetString("", 10)
            );
        }

        a = GetProperty(PdfNamedAction.GetString("", 10)
            );
        a.SetValue(A_0);
    }
    public string Description() {
        XmpSimpleValue a;

        a = GetProperty(PdfNamedAction.GetString("", 19)
            );

        return a.GetText();
    }
    public void Rights(
        string A_0
    )
    {
        XmpSimpleValue a;

        // Uses the same key for the exception's parameter name as for the property lookup below.
        if(A_0 == null)
        {
            throw new ArgumentNullException(
                PdfNamedAction.GetString("", 4)
            );
        }

        a = GetProperty(PdfNamedAction.GetString("", 4)
            );
        a.SetValue(A_0);
    }
    public string Language() {
        XmpSimpleValue a;

        a = GetProperty(PdfNamedAction.GetString("", 5
            ));

        return a.GetText();
    }
    public void Creator(
        string A_0
    )
    {
        XmpSimpleValue a;

        if(A_0 == null)
        {
            throw new ArgumentNullException(
                PdfNamedAction.GetString("", 14
                )
            );
        }

        a = GetProperty(PdfNamedAction.GetString("", 14
            ));
        a.SetValue(A_0);
    }
    public string Producer() {
        XmpSimpleValue a;

        a = GetProperty(PdfNamedAction.GetString("", 14
            ));

        return a.GetText();
    }
    public void Producer(
        string A_0
    )
    {
        XmpSimpleValue a;

        // Uses the same key for the exception's parameter name as for the property written below.
        if(A_0 == null)
        {
            throw new ArgumentNullException(
                PdfNamedAction.GetString("", 11)
            );
        }

        a = GetProperty(PdfNamedAction.GetString("", 11)
            );
        a.SetValue(A_0);
    }
    public string Modified() {
        XmpSimpleValue a;

        a = GetProperty(PdfNamedAction.GetString("", 15)
            );

        return a.GetText();
    }
    public void Publisher(
        string A_0
    )
    {
        XmpSimpleValue a;

        if(A_0 == null)
        {
            throw new ArgumentNullException(
                PdfNamedAction.GetString("", 17)
            );
        }

        a = GetProperty(PdfNamedAction.GetString("", 17)
            );
        a.SetValue(A_0);
    }
    /// <summary>
    /// Converts the stored simple value with GetBoolean.
    /// </summary>
    public bool IsEnabled() {
        XmpSimpleValue a;

        a = GetProperty(PdfNamedAction.GetString("", 14)
            );

        return a.GetBoolean();
    }
    /// <summary>
    /// Takes a bool, which cannot be null, so this setter has no argument check.
    /// </summary>
    public void IsEnabled(
        bool A_0
    )
    {
        XmpSimpleValue a;

        a = GetProperty(PdfNamedAction.GetString("", 2)
            );
        a.SetValue(A_0);
    }
    public string Copyright() {
        XmpSimpleValue a;

        a = GetProperty(PdfNamedAction.GetString("", 15)
            );

        return a.GetText();
    }
    public void Identifier(
        string A_0
    )
    {
        XmpSimpleValue a;

        if(A_0 == null)
        {
            throw new ArgumentNullException(
                PdfNamedAction.GetString("", 11)
            );
        }

        a = GetProperty(PdfNamedAction.GetString("", 11)
            );
        a.SetValue(A_0);
    }
    /// <summary>
    /// Requested as a Seq, so contributor entries keep their order.
    /// </summary>
    public XmpArrayEntry Contributors() {
        XmpArrayEntry a;

        a = GetArray(PdfNamedAction.GetString("", 5
            ) , XmpArrayType.Seq);

        return a;
    }
    /// <summary>
    /// Passes all six arguments unchanged to the XmpStructure constructor.
    /// </summary>
    internal XmpTextStructure(XmpMetadata A_0, XmlNode A_1, string A_2, string A_3, string A_4, bool A_5) : base(A_0, A_1, A_2, A_3, A_4, A_5)
    {
    }
    /// <summary>
    /// Overridden to do nothing, so this type sets up no entities of its own.
    /// </summary>
    protected override void InitializeEntities() {
    }
}
