/*
 * Holds a one-byte palette level and turns it into a ByteQuad through a fixed table. Levels 2 to 8
 * set combinations of the first three components to 255. Levels 9 to 15 repeat those combinations
 * at 128, and level 16 sets all three to 192.
 */
using System.IO;

class ColorRecord : SerializableBase
{
    private byte colorByte;

    /// <summary>
    /// Level reads and writes the stored byte directly, and BuildPalette reads it at call time.
    /// </summary>
    internal byte Level
    {
        get => colorByte;
        set => colorByte = value;
    }

    protected override void ReadContent(BinaryReader reader)
    {
        this.colorByte = reader.ReadByte();
    }

    protected override void WriteContent(BinaryWriter writer)
    {
        writer.Write(colorByte);
    }

    internal ByteQuad BuildPalette()
    {
        var colorData = new ByteQuad();
        // Components not named in a case keep whatever ByteQuad's constructor gave them. Level 1
        // and any level above 16 return the quad unchanged.
        switch (colorByte)
        {
            case 0:
                // Level 0 is the only one that touches the fourth component.
                colorData.SetFourth(255);
                break;
            case 1:
                break;
            case 2:
                colorData.SetThird(255);
                break;
            case 3:
                colorData.SetThird(255);
                colorData.SetSecond(255);
                break;
            case 4:
                colorData.SetSecond(255);
                break;
            case 5:
                colorData.SetFirst(255);
                colorData.SetThird(255);
                break;
            case 6:
                colorData.SetFirst(255);
                break;
            case 7:
                colorData.SetFirst(255);
                colorData.SetSecond(255);
                break;
            case 8:
                colorData.SetFirst(255);
                colorData.SetSecond(255);
                colorData.SetThird(255);
                break;
            case 9:
                colorData.SetThird(128);
                break;
            case 10:
                // Example: level 10 sets the same components as level 3, but at 128.
                colorData.SetSecond(128);
                colorData.SetThird(128);
                break;
            case 11:
                colorData.SetSecond(128);
                break;
            case 12:
                colorData.SetFirst(128);
                colorData.SetThird(128);
                break;
            case 13:
                colorData.SetFirst(128);
                break;
            case 14:
                colorData.SetFirst(128);
                colorData.SetSecond(128);
                break;
            case 15:
                colorData.SetFirst(128);
                colorData.SetSecond(128);
                colorData.SetThird(128);
                break;
            case 16:
                colorData.SetFirst(192);
                colorData.SetSecond(192);
                colorData.SetThird(192);
                break;
        }
        return colorData;
    }
}
