/*
 * Supplies the base encoding with the Windows-1252 bytes for characters outside Latin-1. Each key
 * is a Unicode code point and each value is its byte in 128–159, e.g. 8364 (the euro sign) maps to
 * 128.
 */
using System.Collections;
using System.Security;

internal class Windows1252Encoding: CodePageEncoding
{
    /// <summary>
    /// Built once in the static constructor and shared by every instance.
    /// </summary>
    static readonly Hashtable characterMap;

    static Windows1252Encoding()
    {
characterMap = new Hashtable();
characterMap.Add(8364, 128);
characterMap.Add(8218, 130);
characterMap.Add(402, 131);
characterMap.Add(8222, 132);
characterMap.Add(8230, 133);
characterMap.Add(8224, 134);
characterMap.Add(8225, 135);
characterMap.Add(710, 136);
characterMap.Add(8240, 137);
characterMap.Add(352, 138);
characterMap.Add(8249, 139);
characterMap.Add(338, 140);
characterMap.Add(381, 142);
characterMap.Add(8216, 145);
characterMap.Add(8217, 146);
characterMap.Add(8220, 147);
characterMap.Add(8221, 148);
characterMap.Add(8226, 149);
characterMap.Add(8211, 150);
characterMap.Add(8212, 151);
characterMap.Add(732, 152);
characterMap.Add(8482, 153);
characterMap.Add(353, 154);
characterMap.Add(8250, 155);
characterMap.Add(339, 156);
characterMap.Add(382, 158);
characterMap.Add(376, 159);
    }

    public Windows1252Encoding():base(characterMap)
    {

    }
}
