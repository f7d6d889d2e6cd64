/*
 * Holds an embedded font header's text fields, signature, version and flags, and converts them to
 * and from a byte array. Parse reads three 16-bit header words and then a chain of records. Each
 * record is a 16-bit count of two-byte units followed by count*2 bytes. Some records are decoded
 * into fields and the others are skipped. Serialize writes the same fields in the same order, with
 * a zero word wherever a record is skipped or a field is empty.
 */
using System;
using System.IO;

internal class EmbeddedFontHeader
{
    /// <summary>
    /// Third header word; Parse stores whatever it reads here and Serialize writes it back
    /// unchanged.
    /// </summary>
    private ushort flags;
    private string familyName;
    private string styleName;
    private string versionName;
    private string fullName;
    private string userName;
    private string fontDescription;
    private string copyrightText;
    private string trademarkText;
    private string extraText;
    /// <summary>
    /// Signature and version defaults, written by Serialize unless Parse has replaced them; Parse
    /// does not check the values it reads.
    /// </summary>
    private ushort signature = 0xffff;
    private ushort version = 18;
    internal string FamilyName()
    {
        return familyName;
    }
    internal void SetFamilyName(string value)
    {
        familyName = value;
    }
    internal string StyleName()
    {
        return styleName;
    }
    internal void SetStyleName(string value)
    {
        styleName = value;
    }
    internal string VersionName()
    {
        return versionName;
    }
    internal void SetVersionName(string value)
    {
        versionName = value;
    }
    internal string FullName()
    {
        return fullName;
    }
    internal void SetFullName(string value)
    {
        fullName = value;
    }
    internal string UserName()
    {
        return userName;
    }
    internal void SetUserName(string value)
    {
        userName = value;
    }
    internal string FontDescription()
    {
        return fontDescription;
    }
    internal void SetFontDescription(string value)
    {
        fontDescription = value;
    }
    internal string CopyrightText()
    {
        return copyrightText;
    }
    internal void SetCopyrightText(string value)
    {
        copyrightText = value;
    }
    internal string TrademarkText()
    {
        return trademarkText;
    }
    internal void SetTrademarkText(string value)
    {
        trademarkText = value;
    }
    internal string ExtraText()
    {
        return extraText;
    }
    internal void SetExtraText(string value)
    {
        extraText = value;
    }
    internal EmbeddedFontHeader()
    {
    }
    /// <summary>
    /// Reads records strictly in order and returns at the first one that does not fit, so fields
    /// after that point keep their earlier values.
    /// </summary>
    internal void Parse(byte[] data)
    {
        // The header is 6 bytes and the layout has 18 count words (1 skipped, 4 names, 1 skipped,
        // 4 texts, 7 skipped, 1 extra), so 42 bytes is the size when every count is zero; shorter
        // input leaves the object untouched.
        if (data.Length < 42)
        {
            return;
        }
        int offset = 0;
        ushort length;
        // Signature, version and flags are assigned before any record is checked, so they change
        // even when a later record fails.
        signature = BinaryHelper.dvz(data, offset);
        offset += 2;
        version = BinaryHelper.dvz(data, offset);
        offset += 2;
        flags = BinaryHelper.dvz(data, offset);
        offset += 2;
        // Only the first record's count is used, to step over its bytes.
        if (!TryReadLength(data, ref offset, out length))
        {
            return;
        }
        offset += length * 2;
        if (!TryReadLength(data, ref offset, out length))
        {
            return;
        }
        familyName = BinaryHelper.dvw(data, offset, (ushort)(length * 2));
        offset += length * 2;
        if (!TryReadLength(data, ref offset, out length))
        {
            return;
        }
        styleName = BinaryHelper.dvw(data, offset, (ushort)(length * 2));
        offset += length * 2;
        if (!TryReadLength(data, ref offset, out length))
        {
            return;
        }
        versionName = BinaryHelper.dvw(data, offset, (ushort)(length * 2));
        offset += length * 2;
        if (!TryReadLength(data, ref offset, out length))
        {
            return;
        }
        fullName = BinaryHelper.dvw(data, offset, (ushort)(length * 2));
        offset += length * 2;
        // The record between fullName and userName is skipped the same way.
        if (!TryReadLength(data, ref offset, out length))
        {
            return;
        }
        offset += length * 2;
        if (!TryReadLength(data, ref offset, out length))
        {
            return;
        }
        userName = BinaryHelper.dvw(data, offset, (ushort)(length * 2));
        offset += length * 2;
        if (!TryReadLength(data, ref offset, out length))
        {
            return;
        }
        fontDescription = BinaryHelper.dvw(data, offset, (ushort)(length * 2));
        offset += length * 2;
        if (!TryReadLength(data, ref offset, out length))
        {
            return;
        }
        copyrightText = BinaryHelper.dvw(data, offset, (ushort)(length * 2));
        offset += length * 2;
        if (!TryReadLength(data, ref offset, out length))
        {
            return;
        }
        trademarkText = BinaryHelper.dvw(data, offset, (ushort)(length * 2));
        offset += length * 2;
        // Seven records in a row are stepped over before the final one.
        for (int i = 0; i < 7; i++)
        {
            if (!TryReadLength(data, ref offset, out length))
            {
                return;
            }
            offset += length * 2;
        }
        if (!TryReadLength(data, ref offset, out length))
        {
            return;
        }
        // A zero count leaves extraText as it was.
        if (length > 0)
        {
            extraText = BinaryHelper.dvw(data, offset, (ushort)(length * 2));
        }
    }
    /// <summary>
    /// Fails when fewer than two bytes remain at offset; otherwise reads the count, moves offset
    /// past it and succeeds only if count*2 bytes follow. Example: 50-byte array, offset 46, count
    /// 2 gives offset 48, and 48 &lt;= 50-4 is false, so it fails.
    /// </summary>
    private static bool TryReadLength(byte[] data, ref int offset, out ushort length)
    {
        length = 0;
        if (offset < 0 || offset > data.Length - 2)
        {
            return false;
        }
        length = BinaryHelper.dvz(data, offset);
        offset += 2;
        return offset <= data.Length - length * 2;
    }
    /// <summary>
    /// Writes the three header words and then one entry per record in the order Parse reads them;
    /// null and empty fields alike become a single zero word.
    /// </summary>
    internal byte[] Serialize()
    {
        MemoryStream memoryStream = new MemoryStream();
        BinaryHelper.dvw(memoryStream, signature);
        BinaryHelper.dvw(memoryStream, version);
        BinaryHelper.dvw(memoryStream, flags);
        // Zero count for the first record, which Parse skips.
        BinaryHelper.dvw(memoryStream, (ushort)0);
        if (!string.IsNullOrEmpty(familyName))
        {
            BinaryHelper.dvw(memoryStream, familyName);
        }
        else
        {
            BinaryHelper.dvw(memoryStream, (ushort)0);
        }
        if (!string.IsNullOrEmpty(styleName))
        {
            BinaryHelper.dvw(memoryStream, styleName);
        }
        else
        {
            BinaryHelper.dvw(memoryStream, (ushort)0);
        }
        if (!string.IsNullOrEmpty(versionName))
        {
            BinaryHelper.dvw(memoryStream, versionName);
        }
        else
        {
            BinaryHelper.dvw(memoryStream, (ushort)0);
        }
        if (!string.IsNullOrEmpty(fullName))
        {
            BinaryHelper.dvw(memoryStream, fullName);
        }
        else
        {
            BinaryHelper.dvw(memoryStream, (ushort)0);
        }
        // Zero count for the record Parse skips after fullName.
        BinaryHelper.dvw(memoryStream, (ushort)0);
        if (!string.IsNullOrEmpty(userName))
        {
            BinaryHelper.dvw(memoryStream, userName);
        }
        else
        {
            BinaryHelper.dvw(memoryStream, (ushort)0);
        }
        if (!string.IsNullOrEmpty(fontDescription))
        {
            BinaryHelper.dvw(memoryStream, fontDescription);
        }
        else
        {
            BinaryHelper.dvw(memoryStream, (ushort)0);
        }
        if (!string.IsNullOrEmpty(copyrightText))
        {
            BinaryHelper.dvw(memoryStream, copyrightText);
        }
        else
        {
            BinaryHelper.dvw(memoryStream, (ushort)0);
        }
        if (!string.IsNullOrEmpty(trademarkText))
        {
            BinaryHelper.dvw(memoryStream, trademarkText);
        }
        else
        {
            BinaryHelper.dvw(memoryStream, (ushort)0);
        }
        // Zero counts for the seven records Parse steps over.
        BinaryHelper.dvw(memoryStream, (ushort)0);
        BinaryHelper.dvw(memoryStream, (ushort)0);
        BinaryHelper.dvw(memoryStream, (ushort)0);
        BinaryHelper.dvw(memoryStream, (ushort)0);
        BinaryHelper.dvw(memoryStream, (ushort)0);
        BinaryHelper.dvw(memoryStream, (ushort)0);
        BinaryHelper.dvw(memoryStream, (ushort)0);
        if (!string.IsNullOrEmpty(extraText))
        {
            // The 15-character truncation is stored back into extraText, so Serialize changes the
            // object it is called on.
            if (extraText.Length > 15)
            {
                extraText = extraText.Substring(0, 15);
            }

            BinaryHelper.dvw(memoryStream, extraText);
        }
        else
        {
            BinaryHelper.dvw(memoryStream, (ushort)0);
        }
        // GetBuffer can return an array longer than the data written, so only Length bytes are
        // copied out.
        byte[] result = new byte[memoryStream.Length];
        Buffer.BlockCopy(memoryStream.GetBuffer(), 0, result, 0, (int)memoryStream.Length);
        return result;
    }
}
