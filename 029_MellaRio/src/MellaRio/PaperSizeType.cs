/*
 * Paper size codes in mixed hex and decimal, unsorted, covering 1 to 47 and 50 to 68 once each,
 * plus PaperUser at 256; 0, 48 and 49 have no member.
 */
namespace MellaRio
{
    public enum PaperSizeType
    {
        Paper10x14 = 0x10,
        Paper11x17 = 0x11,
        PaperA3 = 8,
        PaperA4 = 9,
        PaperA4Small = 10,
        PaperA5 = 11,
        PaperB4 = 12,
        PaperB5 = 13,
        PaperCSheet = 0x18,
        PaperDSheet = 0x19,
        PaperEnvelope10 = 20,
        PaperEnvelope11 = 21,
        PaperEnvelope12 = 0x16,
        PaperEnvelope14 = 0x17,
        PaperEnvelope9 = 0x13,
        PaperEnvelopeB4 = 0x21,
        PaperEnvelopeB5 = 0x22,
        PaperEnvelopeB6 = 0x23,
        PaperEnvelopeC3 = 0x1d,
        /// <summary>
        /// 30 is written in decimal between 0x1d (29) and 0x1c (28); the order of lines does not
        /// follow the values.
        /// </summary>
        PaperEnvelopeC4 = 30,
        PaperEnvelopeC5 = 0x1c,
        PaperEnvelopeC6 = 0x1f,
        PaperEnvelopeC65 = 0x20,
        PaperEnvelopeDL = 0x1b,
        PaperEnvelopeItaly = 0x24,
        PaperEnvelopeMonarch = 0x25,
        PaperEnvelopePersonal = 0x26,
        PaperEsheet = 0x1a,
        PaperExecutive = 7,
        PaperFanfoldLegalGerman = 0x29,
        /// <summary>
        /// 40 sits in decimal between 0x29 (41) and 0x27 (39).
        /// </summary>
        PaperFanfoldStdGerman = 40,
        PaperFanfoldUS = 0x27,
        PaperFolio = 14,
        PaperLedger = 4,
        PaperLegal = 5,
        PaperLetter = 1,
        PaperLetterSmall = 2,
        PaperNote = 0x12,
        PaperQuarto = 15,
        PaperStatement = 6,
        PaperTabloid = 3,
        /// <summary>
        /// PaperUser at 0x100 is 256, far above every other code, whose highest is 0x44 (68).
        /// </summary>
        PaperUser = 0x100,
        ISOB4 = 0x2a,
        JapaneseDoublePostcard = 0x2b,
        StandardPaper9By11 = 0x2c,
        StandardPaper10By11 = 0x2d,
        StandardPaper15By11 = 0x2e,
        InviteEnvelope = 0x2f,
        /// <summary>
        /// The codes jump from 0x2f (47) to 50, so 48 and 49 cast to unnamed values.
        /// </summary>
        LetterExtraPaper9275By12 = 50,
        LegalExtraPaper9275By15 = 0x33,
        TabloidExtraPaper = 0x34,
        A4ExtraPaper = 0x35,
        LetterTransversePaper = 0x36,
        A4TransversePaper = 0x37,
        LetterExtraTransversePaper = 0x38,
        SuperASuperAA4Paper = 0x39,
        SuperBSuperBA3Paper = 0x3a,
        LetterPlusPaper = 0x3b,
        A4PlusPaper = 60,
        A5TransversePaper = 0x3d,
        JISB5TransversePaper = 0x3e,
        A3ExtraPaper = 0x3f,
        A5ExtraPpaper = 0x40,
        ISOB5ExtraPaper = 0x41,
        A2Paper = 0x42,
        A3TransversePaper = 0x43,
        A3ExtraTransversePaper = 0x44
    }
}
