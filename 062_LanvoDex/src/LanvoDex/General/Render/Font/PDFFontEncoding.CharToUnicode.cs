// The char-to-Unicode map of a font encoding that 024 TextOperandParser.ApplyText calls (MapCharToUnicode), written as the 015 copy of this class has it: the
// code's Unicode value from the font's CMap (the hex text GetCompositeGlyph reads from it too), else the code itself.
namespace LanvoDex.General.Render.Font
{
    public partial class PDFFontEncoding
    {
        internal char MapCharToUnicode(char code)
        {
            char result = code;
            if (cmap != null)
            {
                string unicode = cmap.GetUnicode(code);
                if (unicode != string.Empty)
                {
                    result = (char)int.Parse(unicode, System.Globalization.NumberStyles.HexNumber);
                }
            }
            return result;
        }
    }
}
