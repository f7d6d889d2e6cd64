/*
 * Satisfies PdfCryptographer without transforming data. Each Encrypt and matching Decript overload
 * checks its argument for null and throws ArgumentNullException if it is. After that, strings
 * become Latin-1 bytes through PdfString.ToLatin1Bytes, and byte arrays and streams come back as
 * received. Both directions do the same thing, so decrypting what was encrypted here gives the
 * input again, and CompressionType reports None.
 */
using LanvoDex;
using LanvoDex.Actions;
using System;
using System.IO;

internal class PdfSecurityHandler : PdfCryptographer
{
    public PdfSecurityHandler()
    {
    }

    public byte[] Encrypt(string source)
    {
        if (source == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b(string.Empty, 12));
        }
        return PdfString.ToLatin1Bytes(source);
    }

    public byte[] Encrypt(byte[] source)
    {
        if (source == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b(string.Empty, 7));
        }
        // The caller gets its own array instance back, so a later change to either reference shows
        // through the other.
        return source;
    }

    public byte[] Decript(string source)
    {
        if (source == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b(string.Empty, 9));
        }
        return PdfString.ToLatin1Bytes(source);
    }

    public byte[] Decript(byte[] source)
    {
        if (source == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b(string.Empty, 14));
        }
        return source;
    }

    public Stream Encrypt(Stream source)
    {
        if (source == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b(string.Empty, 5));
        }
        return source;
    }

    public Stream Decript(Stream source)
    {
        if (source == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b(string.Empty, 7));
        }
        return source;
    }

    public CompressionType CompressionType
    {
        get
        {
            return CompressionType.None;
        }
    }

    public string Name
    {
        get
        {
            return string.Empty;
        }
    }
}
