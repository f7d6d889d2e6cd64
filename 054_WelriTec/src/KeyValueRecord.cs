/*
 * Holds an integer identifier and a string label, both read from a stream by one constructor and
 * written back by Save in the same order, integer first. The string is read with cryptoHelper.mca
 * and written with cryptoHelper.mcb.
 */
using System;
using System.IO;
using System.Windows.Forms;
using Spire.CompoundFile.Doc;

[CLSCompliant(false)]
internal class KeyValueRecord
{
    private int identifier;
    private string label;

    internal int Identifier
    {
        get
        {
            return identifier;
        }
    }

    internal string Label
    {
        get
        {
            return label;
        }
    }

    private CryptoHelper cryptoHelper = new CryptoHelper();

    internal KeyValueRecord(int type, string label)
    {
        this.identifier = type;
        this.label = label;
    }

    internal KeyValueRecord(Stream s)
    {
        byte[] b = new byte[4];
        identifier = cryptoHelper.mca(s, b);
        label = cryptoHelper.mca(s);
    }

    internal void Save(Stream s)
    {
        // Only Save checks for a null stream; the stream constructor passes its argument straight
        // to cryptoHelper.
        if (s == null)
        {
            throw new ArgumentNullException(ClipboardData.b("", 9));
        }

        cryptoHelper.mca(s, identifier);
        cryptoHelper.mcb(s, label);
    }
}
