/*
 * A variant of the standard security block that uses type 61467 and instances 534 and 535.
 * Instance 535 marks a block with salt, which gives a fixed size of 66 instead of 50; reading only
 * checks that the leading header matches.
 */
using System;
using System.IO;

internal class LegacySecurityBlock : StandardSecurityBlock
{
    protected override bool IsSupported()
    {
        return Payload.Index == 535;
    }

    public new static RecordHeader CreateDefaultBlock()
    {
        RecordHeader header = new RecordHeader();
        header.SetVersion(0);
        header.AddInstance(534);
        header.AddInstance(535);
        header.SetType(61467);
        return header;
    }

    protected override short GetVersion()
    {
        if (HashBytes != null)
        {
            if (SaltBytes != null)
            {
                return 535;
            }
        }
        return 534;
    }

    protected override int GetFixedSize()
    {
        // Any index other than 534 counts as the larger, salted layout.
        if (Payload.Index != 534)
        {
            return 66;
        }
        return 50;
    }

    protected override void ReadContent(BinaryReader reader)
    {
        if (!RecordHeader.Matches(CreateDefaultBlock(), reader))
        {
            throw new Exception("");
        }
    }
}
