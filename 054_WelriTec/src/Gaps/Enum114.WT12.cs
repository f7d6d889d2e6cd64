// Written from its callers (UnitConverter.ToDocBorderStyle/FromDocBorderStyle; DocumentFormatWriter writes it as a byte): the border
// codes in the order of ECMA-376 ST_Border (nil, none, single, thick, double, dotted, ... inset; 179 = twistedLines1), as the code's
// own table pairs them with BorderStyle.
internal enum Enum114
{
    const_0 = 0,     // nil
    const_1 = 1,     // none
    const_2 = 2,     // single
    const_3 = 3,     // thick
    const_4 = 4,     // double
    const_5 = 5,     // dotted
    const_6 = 6,     // dashed
    const_7 = 7,     // dotDash
    const_8 = 8,     // dotDotDash
    const_9 = 9,     // triple
    const_10 = 10,   // thinThickSmallGap
    const_11 = 11,   // thickThinSmallGap
    const_12 = 12,   // thinThickThinSmallGap
    const_13 = 13,   // thinThickMediumGap
    const_14 = 14,   // thickThinMediumGap
    const_15 = 15,   // thinThickThinMediumGap
    const_16 = 16,   // thinThickLargeGap
    const_17 = 17,   // thickThinLargeGap
    const_18 = 18,   // thinThickThinLargeGap
    const_19 = 19,   // wave
    const_20 = 20,   // doubleWave
    const_21 = 21,   // dashSmallGap
    const_22 = 22,   // dashDotStroked
    const_23 = 23,   // threeDEmboss
    const_24 = 24,   // threeDEngrave
    const_25 = 25,   // outset
    const_26 = 26,   // inset
    const_179 = 179  // twistedLines1
}
