/*
 * Holds a byte array together with the text encoding it is meant to be read with, plus settable
 * slots for two exceptions, a fallback encoding and a label. Nothing here decodes the bytes; the
 * class only carries these values, and each is read or written through a SpecialName-marked method
 * pair.
 */
using System;
using System.Text;

internal class EncodedPayload
{
    private byte[] data;
    private Encoding textEncoding;
    /// <summary>
    /// The two exception slots and the fallback encoding stay null until their setters are called.
    /// </summary>
    private Exception primaryException;
    private Exception secondaryException;
    private Encoding fallbackEncoding;
    private string label;

    /// <summary>
    /// Chains to the two-argument constructor with Encoding.Default, so textEncoding is
    /// Encoding.Default whenever no encoding is given.
    /// </summary>
    public EncodedPayload(byte[] data)
        : this(data, Encoding.Default)
    {
        this.data = data;
    }

    public EncodedPayload(byte[] data, Encoding encoding)
    {
        this.data = data;
        textEncoding = encoding;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public byte[] Data()
    {
        return data;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public Encoding TextEncoding()
    {
        return textEncoding;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public Exception PrimaryException()
    {
        return primaryException;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void PrimaryException(Exception value)
    {
        primaryException = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public Exception SecondaryException()
    {
        return secondaryException;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void SecondaryException(Exception value)
    {
        secondaryException = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public Encoding FallbackEncoding()
    {
        return fallbackEncoding;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void FallbackEncoding(Encoding value)
    {
        fallbackEncoding = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public string Label()
    {
        return label;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void Label(string value)
    {
        label = value;
    }
}
