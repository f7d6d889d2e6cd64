/*
 * Holds six Scalar values exposed through properties and reads or writes them as one binary
 * record. Read checks a leading value of 24 and then reads the six fields in a fixed order. Write
 * emits 24 as a short and then writes the fields in that same order, so the two methods must stay
 * in step.
 */
using System;
using System.IO;
using LanvoDex.Actions;

internal class TransformMatrix : BinaryRecord
{
    #region Properties

    internal Scalar ScaleX
    {
        get { return _scaleX; }
        set { _scaleX = value; }
    }

    internal Scalar ShearY
    {
        get { return _shearY; }
        set { _shearY = value; }
    }

    internal Scalar ShearX
    {
        get { return _shearX; }
        set { _shearX = value; }
    }

    internal Scalar ScaleY
    {
        get { return _scaleY; }
        set { _scaleY = value; }
    }

    internal Scalar TranslateX
    {
        get { return _translateX; }
        set { _translateX = value; }
    }

    internal Scalar TranslateY
    {
        get { return _translateY; }
        set { _translateY = value; }
    }

    #endregion

    protected override void Read(System.IO.BinaryReader reader)
    {
        long signature = spr᳘.ᜀ(reader);
        // Any leading value other than 24 stops the read with an exception before any field is
        // read.
        if (signature != 24)
        {
            int a = 2;
            throw new Exception(PdfNamedAction.b("", a));
        }

        // This order is the record layout and must match the order used in Write.
        _scaleX.ᜉ(reader);
        _shearY.ᜉ(reader);
        _shearX.ᜉ(reader);
        _scaleY.ᜉ(reader);
        _translateX.ᜉ(reader);
        _translateY.ᜉ(reader);
    }

    protected override void Write(System.IO.BinaryWriter writer)
    {
        // Writes the same leading value that Read requires before the fields.
        spr᳘.ᜀ(writer, (short)24);
        _scaleX.ᜉ(writer);
        _shearY.ᜉ(writer);
        _shearX.ᜉ(writer);
        _scaleY.ᜉ(writer);
        _translateX.ᜉ(writer);
        _translateY.ᜉ(writer);
    }

    #region Attributes
    /// <summary>
    /// Each field starts as its own Scalar, so a getter returns null only after a setter has stored
    /// null.
    /// </summary>
    private Scalar _scaleX = new Scalar();
    private Scalar _shearY = new Scalar();
    private Scalar _shearX = new Scalar();
    private Scalar _scaleY = new Scalar();
    private Scalar _translateX = new Scalar();
    private Scalar _translateY = new Scalar();
    #endregion
}
