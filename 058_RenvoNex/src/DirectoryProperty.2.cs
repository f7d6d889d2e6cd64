/*
 * Holds a DIR parameter whose value is a Uri, built either from a string or from an existing Uri,
 * and written back out as the Uri's string form.
 */
using System;
using System.Resources;
using System.Security.Cryptography;
using System.Runtime.CompilerServices;
using System.Web;
using System.Drawing.Printing;
using System.Security.Cryptography.X509Certificates;

internal class DirectoryProperty : ParameterBase
{
    private Uri uri;

    public virtual Uri GetUri() { return this.uri; }

    /// <summary>
    /// The string is passed through Unquote before parsing, and RelativeOrAbsolute accepts relative
    /// references as well as absolute ones, while a malformed string makes the Uri constructor
    /// throw.
    /// </summary>
    public DirectoryProperty(string value)
        : this(new Uri(ValueEscaper.Unquote(value), UriKind.RelativeOrAbsolute))
    {
    }

    public DirectoryProperty(Uri uri)
        : base("DIR")
    {
        this.uri = uri;
    }

    protected internal override string GetValue() { return this.uri.ToString(); }
}
