/*
 * Reads and writes a record made of a format byte, a length read and written through spr᳗, and an
 * sprᬙ content object that serializes itself. Read rejects any format byte other than
 * FormatVersion, then builds a new content object from the length before letting it read, so the
 * length must come first in the stream. Write emits the stored length as is, without deriving it
 * from content.
 */
using System;
using System.IO;
using LanvoDex.Actions;

internal class LengthPrefixedRecord : RecordBase2
{
    private const byte FormatVersion = 2;
    private long length;
    private sprᬙ content;

    [System.Runtime.CompilerServices.SpecialName]
    internal long GetLength()
    {
        return length;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal void SetLength(long value)
    {
        length = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal sprᬙ GetContent()
    {
        return content;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal void SetContent(sprᬙ value)
    {
        content = value;
    }

    public LengthPrefixedRecord()
    {
        // Gives a non-null content by default, so Write throws only after SetContent(null).
        content = new sprᬙ();
    }

    protected override void Read(BinaryReader reader)
    {
        int key = 1;
        // ReadByte throws EndOfStreamException on an empty stream before the version is compared.
        if (FormatVersion != reader.ReadByte())
        {
            throw new Exception(PdfNamedAction.b("#????!#???ਥൣ൤൥ୡଲෳမᩡᩲᆖᜤᝣᜣᜨᜨᆘᜪᜫᜬᆐᜫᜫᝤᜰᄫᝨᝠᄭᝡᝡᝡ᜵‷‶ជޅ൬ᄱᅳᜬᝡ᝟ᝡᜬᜪᜪឡᜢ᜵ଵሻ‫ᴵ⁚⁳⍁㉁≵㉉㘣ॷਦ၃࿣ଷ⁚⁴㍂⥁㥁≵㥉⤣ु᧒ๅ᩠ᜠᝢᜳ↲Ⰳ☵⍘⁔⁹ᄴᄶᄪᜠ᜔ᜪᆔᆆᜳឬጆክጱ⎙≷⁦ᩊᄸᅳᜬᝡ᝟ᝡᜬᜪᜪឡᜢ᜵ଵሻ⁫ᵴ⁳⍁㉁≵㉉㘣ᩩ᧷ᬬᩈᵽ⅃Ⅱⲯↄ‽♏ᤎⁱᜠᜠᜢ៣ᝃ찹᜘ᝡᄴ키ᝤᝡᄦᜰᝡᝡ᜶᝟ឡ᝟ឡᜒስ⁃ᥔ៥ễᜣᝡ᝟ᝡᜬᜪᜪឡᜢ᜵ଵሻ‪ᵴ⅃⅃☁㉙⁇Ⰳⴵₘ≒⡍᜘ᄜᄜᄱᩩ⁯⁹‫⁚⍔ₙₜᩩ⁯⁹ѷⁱପਭణ൯ᬶᴯ⁃⁚ᜠᜤᜬᝤᄼᆓ឵ᜬᜪᜪ콬ᅬᝡᝡᜰᜱᅴᨥ᜘᝜឵ᝤឡ᜵᜘឵ᜤឨ឵ᜤឡឨ឵ᜤ᜘ᦱ⁛⁚ᄩ가᜘឵╨᜘⑯ᰟᜲ៰ᜲឥਓᵐὴ≶₦ᄜᄜᄱᩩ⁯⁹‫⁚⍔ₙₜᩩ⁯⁹Ҩ⁲ᰥ✥₄ᄜᄜᄱᩩ⁯⁹‫⁚⍔ₙₜᩩ⁯⁹Ҩ⁲ᰥ≄⁚⁚♀ᨳᩚ←☀䉙ᩒ❎❔⍙хṩ⅁Ⲣ⁕⥉◑⬍Ⴡབྷཤྲྀྀཤྱྂྃྃྒྷ▱†䭆ᴥᨧᩙᅚᅪᆘଐᴐ↉‮ℇྼᙥᨉᴥ᨝ᩚ❤ᜁᝤᝡᜰᆐᜤᝣᜣᜨᜨᜤᜨᆎᝡᜨᆐᝡᜪᜪ⠡ᝡᝤᜰᝡᝡ᜹ᜫᜨᆘᆖᆘᜨᝤᜯᝡᜨᝤᜯᜣᜢᜢᜬᝡᜨᝤᝡᜨᝤᜣ᜵᜾ᜲᠵ̀ᰥ‱ᄻᄿᄹᜯᜢᜳ᜕ᝣᆔᜱᜱୣ‹ᄽᄻ೯ᅀᄽᐥᜯᜢᜳ᜕ᝣᆔᜱᜱୣける‹ᄽᄻᐥᜯᜢᜳ᜕ᝣᆔᜱᜱୣゆ‹ᄽᄻᐥᜯᜢᜳ᜕ᝣᆔᜱᜱୣぶ‹ᄽᄻᐥᜯᜢᜳ᜕ᝣᆔᜱᜱୣぼ‹ᄽᄻᐥᜯᜢᜳ᜕ᝣᆔᜱᜱୣぶ‹ᄽᄻᐥᜯᜢᜳ᜕ᝣᆔᜱᜱୣぽ‹ᄽᄻᐥᜯᜢᜳ᜕ᝣᆔᜱᜱୣれ‹‧ஶ❁ᄻᄿᄹᜯᜢᜳ᜕ᝣᆔᜱᜱୣど‹ᄽᄻᐥᜯᜢᜳ᜕ᝣᆔᜱᜱୣ☻ᑺᔉ᫭㑕。₩ᅗ►‹ません‹ᄽᄻᐥᜯᜢᜳ᜕ᝣᆔᜱᜱୣ−ᅖ　᜖ᝠᜡᜢᜮᝣᜣ ᆐᝤᆐᜨᝣᝣ ᆐᜧᜭᆖᜩᝬᝡᜣᝠ ᜣᜱᜱᜣᜬᜡ ᆖᜲᆐᆐᜣᝡᜯᜤᜬ ᆐᜳᝤᜯᜨᝤᜡᜲ ᆔᝠᜡᜢᜮᝣᜣ ᝬᜫᜣᜮᝠᜨᝤᝡᜨᝤᜬ ᜤᆐᜡᝤᜪᝤᜮ᝴ᜠᝣᜲ᝴ᜠᝠ ᜤᝣᜨᝤᝬᜣ ᜬᜤᝤᝬᝠᜣᝡᝣ ᆐᝠᜡᜢᜮᝣᜣ ᜬᜮᝣᜬᜣ ᜣᜩᜳᜢᜤᝣ ᜣᆎ‖♒ᴚᯡ＄攀ᔢ⥤౟㕤昋戟䇦ि‧→ᘹ䵠瀼ऄㅖ扰◆ഇ掚ଣᰥ‱ᄻᄿᄹᜯᜢᜳ᜕ᝣᆔᜱᜱୣ‹ᄽᄻᜣ‧ᄜᄜᄱᩩ⁯⁹‫⁚⍔ₙₜᩩ⁯⁹Ҩ⁲ᰥ′‹ᄽᄻᐥᜯᜢᜳ᜕ᝣᆔᜱᜱୣ✻◙‹ᄽᄻᐥᜯᜢᜳ᜕ᝣᆔᜱᜱୣぼ‹ᄽᄻᐥᜯᜢᜳ᜕ᝣᆔᜱᜱୣぼ‹ᄽᄻᐥᜯᜢᜳ᜕ᝣᆔᜱᜱୣぷ‹ᄽᄻᐥᜯᜢᜳ᜕ᝣᆔᜱᜱୣゆ‹ᄽᄻᐥᜯᜢᜳ᜕ᝣᆔᜱᜱୣぶ‹ᄽᄻᐥᜯᜢᜳ᜕ᝣᆔᜱᜱୣ㕩섻řƟᝅѿ‹ᄽᄻᐥᜯᜢᜳ᜕ᝣᆔᜱᜱୣ⍨ਿ‹んᄽᄻᐥᜯᜢᜳ᜕ᝣᆔᜱᜱୣ─᪁ᔃ᫭㑕。＞Ῑへ᱙ᬯṚﺲᘙᜌ᙮ฮሩⰷ⍅੡฿ᩩ⁯⁹ᰫჵԖĞ֎↼ᱷ⡃ᬮ", key));
        }

        SetLength(spr᳗.ᜂ(reader));
        // Replaces any earlier content object, so the one set before Read is dropped.
        SetContent(new sprᬙ(GetLength()));
        GetContent().ᜉ(reader);
    }

    protected override void Write(BinaryWriter writer)
    {
        int key = 1;
        if (GetContent() == null)
        {
            throw new Exception(PdfNamedAction.b("‱ඎ෱෮෭෪෩෮෥෤෡ଲଷ୳୶୵୲୷ୱ୳อฯษฬีณืํัฯอี࿔ༀ༟࿞࿝࿜༾༜༹࿘࿗༹༄࿘࿚࿗༴࿝࿄༡࿅࿞࿑࿞࿝࿜༾༜༹࿘࿗༹༱ไษฮเฟืีๅ༽࿚ཀ࿚༜༶࿞࿚࿜࿔࿔ཐ࿔ྠྖྕྞ࿃࿕ຠຬຢ຋࿞࿚࿜༾༜༹࿘࿗༹ཏ྇ཙ࿘ྀ࿌྄බ࿚༧࿜࿟࿚ཧྟྪྱླྱྼྀྞྀྡྲྀྕ࿘࿂࿄ྀྞྀྡྲྀྕྎྲྀྕ࿑࿅࿞࿑࿚࿜༾༜༹࿘࿗༹ྲྂྕྡྞྀྪྭྎྪ࿀࿁࿙࿘࿗ในรฺไำ๭ฦࢼ࿃ྺྺ࿘࿗༹ཏัััๅํหࢭ࿘ึอึฮษࢹ࿜ณะๅัࢼྴ࿘࿜࿝࿌࿃ࢷႝ୰ฺอาิๆมอӠࢻර࿀࿁࿙࿘࿗༹ཏักฮฺำีไࢹ࿞༶࿙࿀࿁༙࿙ࣼ࿘࿗༹ཏักฮฺຫࢻ࿀࿁࿙࿘࿗༹ຜʟϩࢼ࿘࿗༹ཏࢷ", key));
        }

        // Order here mirrors Read: version byte, then length, then content.
        writer.Write(FormatVersion);
        spr᳗.ᜀ(writer, GetLength());
        GetContent().ᜉ(writer);
    }
}
