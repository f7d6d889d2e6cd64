// 015 FenteRa_2_.cs's scrambled name on the 'maxp' table (the face's Parent): aiiw() the number of glyphs the hmtx table takes the
// long-metric count from to size its bare bearings ("the number of glyphs without long metrics").
internal partial class MaxpTable
{
    public int aiiw() { return NumGlyphs; }
}
