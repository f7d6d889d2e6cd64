/*
 * Texture names whose codes, written in mixed hex and decimal, fill 1 to 24 once each, plus
 * UserDefined at -1 outside that range.
 */
namespace MellaRio
{
    public enum GradientTextureType
    {
        Newsprint = 13,
        Recycled_Paper = 14,
        Parchment = 15,
        /// <summary>
        /// 0x10 through 0x13 are 16 to 19, continuing after Parchment at 15.
        /// </summary>
        Stationery = 0x10,
        GreenMarble = 9,
        WhiteMarble = 10,
        BrownMarble = 11,
        Granite = 12,
        BlueTissuePaper = 0x11,
        PinkTissuePaper = 0x12,
        PurpleMesh = 0x13,
        Bouquet = 20,
        Papyrus = 1,
        Canvas = 2,
        Denim = 3,
        WovenMat = 4,
        WaterDroplets = 5,
        PaperBag = 6,
        FishFossil = 7,
        Sand = 8,
        Cork = 0x15,
        Walnut = 0x16,
        Oak = 0x17,
        MediumWood = 0x18,
        UserDefined = -1
    }
}
