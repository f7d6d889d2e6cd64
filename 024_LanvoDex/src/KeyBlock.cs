/*
 * Builds an ASN.1 node from raw bytes, then takes two key byte arrays from what jto returns for
 * two names built with PdfNamedAction.b.
 */
using System;
using LanvoDex.Actions;

internal class KeyBlock : Asn1Node
{
    string primaryKeyName;
    string secondaryKeyName;

    byte[] primaryKeyData;
    byte[] secondaryKeyData;

    public byte[] PrimaryKeyData()
    {
        return primaryKeyData;
    }

    public byte[] SecondaryKeyData()
    {
        return secondaryKeyData;
    }

    public KeyBlock(byte[] data) : base(data)
    {
        primaryKeyName = PdfNamedAction.b("", 12);
        secondaryKeyName = PdfNamedAction.b("", 12);

        // The primary key drops its first byte, so that node must hold at least one byte.
        int length = jto(primaryKeyName).jtn().Length - 1;
        primaryKeyData = new byte[length];
        Array.Copy(jto(primaryKeyName).jtn(), 1, primaryKeyData, 0, length);
        secondaryKeyData = jto(secondaryKeyName).jtn();
    }
}
