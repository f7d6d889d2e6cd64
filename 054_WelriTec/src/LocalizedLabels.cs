/*
 * Maps a string key, read from sprㇱ.smethod_13() on every call, to one of four short labels: a
 * comment label, a deleted label, a formatted label and an object placeholder in angle brackets.
 * The static constructor fills four Hashtables once, one for each label kind, before any getter
 * can run, and no code in this class writes to them afterwards. Each getter looks its key up in
 * its own table and falls back to an English constant when the lookup gives null or an empty
 * string. A regional key never falls back to its neutral key, so each regional variant needs its
 * own entry.
 */
using System.Collections;

/// <summary>
/// Holds no instance state: all its data is the four static tables and the four constants at the
/// end of the class, and every member is static.
/// </summary>
internal class LocalizedLabels
{
    /// <summary>
    /// The runtime runs this constructor once, before the first access to any static member, so the
    /// first call to any getter fills all four tables. If a Fill method threw here, the type would
    /// fail to initialize, and every later use of any getter would throw
    /// TypeInitializationException instead of returning a label.
    /// </summary>
    static LocalizedLabels()
    {
        // Each Fill method writes only its own table and reads only the constants, so these four
        // calls do not depend on each other and can run in any order. They run in a different
        // order from the one in which the methods are declared, and this has no effect on the
        // result.
        LocalizedLabels.FillCommentLabels();
        LocalizedLabels.FillDeletedLabels();
        LocalizedLabels.FillObjectLabels();
        LocalizedLabels.FillFormattedLabels();
    }

    /// <summary>
    /// The empty private constructor keeps code outside the class from creating instances. No
    /// member uses instance state, so an instance would have nothing to hold.
    /// </summary>
    private LocalizedLabels()
    {
    }

    /// <summary>
    /// Returns the comment label for the key from sprㇱ.smethod_13(), or DefaultComment when that
    /// key has no entry or an empty one. The match is exact and case-sensitive, because Hashtable
    /// compares string keys with string equality. For example, "de-AT" finds "Kommentar", while
    /// "de-at" finds nothing and gets the English text. No step trims a region to reach the
    /// neutral entry, so "nl-NL" misses even though "nl" is listed.
    /// </summary>
    internal static string GetComment()
    {
        // The Hashtable indexer returns null when the key is absent, and casting null to string
        // keeps it null. The English constant is therefore swapped in for keys that have no entry
        // at all and for entries that hold an empty string. Any other key that is present returns
        // its stored string as it is. A null key makes the indexer throw ArgumentNullException. A
        // stored value that is not a string would make the cast throw InvalidCastException, so
        // every entry must be a string.
        string label = (string)LocalizedLabels.commentLabels[sprㇱ.smethod_13()];
        return string.IsNullOrEmpty(label) ? LocalizedLabels.DefaultComment : label;
    }

    /// <summary>
    /// Follows the same lookup and fallback rules as GetComment, but reads deletedLabels and falls
    /// back to DefaultDeleted. Examples: "da-DK" finds "Slettet" and returns it. "sq-AL" stores
    /// DefaultDeleted and returns "Deleted". "eu" stores "" and also returns "Deleted". "nl-BE" has
    /// no entry, so the lookup gives null and the result is "Deleted". An explicit English entry,
    /// an empty entry and a missing key all give the same text to the caller.
    /// </summary>
    internal static string GetDeleted()
    {
        // The key is read again on each call and is not cached in this class. If sprㇱ.smethod_13()
        // returns a different value later, the next call looks up the new key, and no reset or
        // refill is needed. The cast requires every value stored in deletedLabels to be a string.
        string label = (string)LocalizedLabels.deletedLabels[sprㇱ.smethod_13()];
        // IsNullOrEmpty treats only null and "" as missing. A stored value made of spaces would be
        // returned as it is, because nothing here trims or checks for whitespace.
        return string.IsNullOrEmpty(label) ? LocalizedLabels.DefaultDeleted : label;
    }

    /// <summary>
    /// Reads formattedLabels and falls back to DefaultFormatted, with the same exact-key match as
    /// the other getters. For example, "de-CH" gives "Formatiert" and "ms-MY" gives "Diformat".
    /// "gl-ES" stores "", so it gives "Formatted". A key such as "de-BE" has no entry and also
    /// gives "Formatted".
    /// </summary>
    internal static string GetFormatted()
    {
        string label = (string)LocalizedLabels.formattedLabels[sprㇱ.smethod_13()];
        // "vi" and "vi-VN" store DefaultFormatted, so they return "Formatted". For the same key,
        // GetDeleted returns "Đã bị xóa". A language can therefore come out in English from one
        // getter and translated from another.
        return string.IsNullOrEmpty(label) ? LocalizedLabels.DefaultFormatted : label;
    }

    /// <summary>
    /// Reads objectLabels and falls back to DefaultObject. The angle brackets are part of every
    /// non-empty stored value and part of the fallback, so callers get them already in place. For
    /// example, "fr-FR" gives "&lt;objet&gt;", and a missing key gives "&lt;object&gt;".
    /// </summary>
    internal static string GetObject()
    {
        string label = (string)LocalizedLabels.objectLabels[sprㇱ.smethod_13()];
        // When the fallback is taken, the result is the eight-character string "<object>",
        // brackets included. Examples are an absent key such as "pt-AO" and an empty entry such as
        // "br-FR".
        return string.IsNullOrEmpty(label) ? LocalizedLabels.DefaultObject : label;
    }

    /// <summary>
    /// Writes through the Hashtable indexer setter. The setter adds a key that is not present and
    /// replaces the value of one that is, so a repeated key here would keep its last value without
    /// error, where Hashtable.Add would throw. Each regional key stores its own copy of the text
    /// next to its neutral key, because the getters never derive one key from another.
    /// </summary>
    private static void FillCommentLabels()
    {
        LocalizedLabels.commentLabels["af"] = "Kommentaar";
        LocalizedLabels.commentLabels["af-ZA"] = "Kommentaar";
        LocalizedLabels.commentLabels["sq"] = "Koment";
        LocalizedLabels.commentLabels["sq-AL"] = "Koment";
        LocalizedLabels.commentLabels["hy"] = "մեկնաբանություն";
        LocalizedLabels.commentLabels["hy-AM"] = "մեկնաբանություն";
        // An empty value makes the key present, but it still ends in the English fallback. The
        // same 13 keys hold "" in all four tables: as-IN, az, az-Cyrl-AZ, az-Latn-AZ, ba-RU, eu,
        // eu-ES, bs-Cyrl-BA, bs-Latn-BA, br-FR, gl-ES, tk-TM and ug-CN. To translate one of them,
        // replace the empty string with text; the getters need no change.
        LocalizedLabels.commentLabels["as-IN"] = "";
        LocalizedLabels.commentLabels["az"] = "";
        LocalizedLabels.commentLabels["az-Cyrl-AZ"] = "";
        LocalizedLabels.commentLabels["az-Latn-AZ"] = "";
        LocalizedLabels.commentLabels["ba-RU"] = "";
        LocalizedLabels.commentLabels["eu"] = "";
        LocalizedLabels.commentLabels["eu-ES"] = "";
        LocalizedLabels.commentLabels["be"] = "Kаментаваць";
        LocalizedLabels.commentLabels["be-BY"] = "Kаментаваць";
        LocalizedLabels.commentLabels["bn-BD"] = "মন্তব্য";
        LocalizedLabels.commentLabels["bn-IN"] = "মন্তব্য";
        LocalizedLabels.commentLabels["bs-Cyrl-BA"] = "";
        LocalizedLabels.commentLabels["bs-Latn-BA"] = "";
        LocalizedLabels.commentLabels["br-FR"] = "";
        LocalizedLabels.commentLabels["bg"] = "Коментар";
        LocalizedLabels.commentLabels["bg-BG"] = "Коментар";
        LocalizedLabels.commentLabels["ca"] = "Comentari";
        LocalizedLabels.commentLabels["ca-ES"] = "Comentari";
        // Chinese is keyed only by the script forms "zh-Hans" and "zh-Hant", in every table. A key
        // such as "zh-CN" or "zh-TW" finds no entry and gets the English defaults, because no step
        // maps a region to a script.
        LocalizedLabels.commentLabels["zh-Hans"] = "评论";
        LocalizedLabels.commentLabels["zh-Hant"] = "評論";
        LocalizedLabels.commentLabels["hr"] = "Komentirati";
        LocalizedLabels.commentLabels["hr-HR"] = "Komentirati";
        LocalizedLabels.commentLabels["hr-BA"] = "Komentirati";
        LocalizedLabels.commentLabels["cs"] = "Komentář";
        LocalizedLabels.commentLabels["cs-CZ"] = "Komentář";
        LocalizedLabels.commentLabels["da"] = "Kommentar";
        LocalizedLabels.commentLabels["da-DK"] = "Kommentar";
        LocalizedLabels.commentLabels["nl"] = "Commentaar";
        // Every English key stores the same constant that the fallback returns. GetComment
        // therefore gives "Commented" for these keys whether they are listed or not, and removing
        // them would not change the output. They keep this table's key list in step with the other
        // three tables.
        LocalizedLabels.commentLabels["en"] = LocalizedLabels.DefaultComment;
        LocalizedLabels.commentLabels["en-AU"] = LocalizedLabels.DefaultComment;
        LocalizedLabels.commentLabels["en-BZ"] = LocalizedLabels.DefaultComment;
        LocalizedLabels.commentLabels["en-CA"] = LocalizedLabels.DefaultComment;
        LocalizedLabels.commentLabels["en-IN"] = LocalizedLabels.DefaultComment;
        LocalizedLabels.commentLabels["en-IE"] = LocalizedLabels.DefaultComment;
        LocalizedLabels.commentLabels["en-JM"] = LocalizedLabels.DefaultComment;
        LocalizedLabels.commentLabels["en-MY"] = LocalizedLabels.DefaultComment;
        LocalizedLabels.commentLabels["en-NZ"] = LocalizedLabels.DefaultComment;
        LocalizedLabels.commentLabels["en-PH"] = LocalizedLabels.DefaultComment;
        LocalizedLabels.commentLabels["en-SG"] = LocalizedLabels.DefaultComment;
        LocalizedLabels.commentLabels["en-ZA"] = LocalizedLabels.DefaultComment;
        LocalizedLabels.commentLabels["en-TT"] = LocalizedLabels.DefaultComment;
        LocalizedLabels.commentLabels["en-GB"] = LocalizedLabels.DefaultComment;
        LocalizedLabels.commentLabels["en-US"] = LocalizedLabels.DefaultComment;
        LocalizedLabels.commentLabels["en-ZW"] = LocalizedLabels.DefaultComment;
        LocalizedLabels.commentLabels["et"] = "Kommentaar";
        LocalizedLabels.commentLabels["et-EE"] = "Kommentaar";
        LocalizedLabels.commentLabels["fi"] = "Kommentti";
        LocalizedLabels.commentLabels["fi-FI"] = "Kommentti";
        LocalizedLabels.commentLabels["fr"] = "Commenter";
        LocalizedLabels.commentLabels["fr-BE"] = "Commenter";
        LocalizedLabels.commentLabels["fr-CA"] = "Commenter";
        LocalizedLabels.commentLabels["fr-FR"] = "Commenter";
        LocalizedLabels.commentLabels["fr-LU"] = "Commenter";
        LocalizedLabels.commentLabels["fr-MC"] = "Commenter";
        LocalizedLabels.commentLabels["fr-CH"] = "Commenter";
        // fy-NL stores the same strings as the fr keys in all four tables: "Commenter",
        // "Supprimé", "Formaté" and "<objet>". If the French text changes, this key keeps its old
        // value unless its own line in each Fill method is edited too.
        LocalizedLabels.commentLabels["fy-NL"] = "Commenter";
        LocalizedLabels.commentLabels["gl-ES"] = "";
        LocalizedLabels.commentLabels["ka"] = "კომენტარი";
        LocalizedLabels.commentLabels["ka-GE"] = "კომენტარი";
        LocalizedLabels.commentLabels["de"] = "Kommentar";
        LocalizedLabels.commentLabels["de-AT"] = "Kommentar";
        LocalizedLabels.commentLabels["de-DE"] = "Kommentar";
        LocalizedLabels.commentLabels["de-LI"] = "Kommentar";
        LocalizedLabels.commentLabels["de-LU"] = "Kommentar";
        LocalizedLabels.commentLabels["de-CH"] = "Kommentar";
        LocalizedLabels.commentLabels["el"] = "σχόλιο";
        LocalizedLabels.commentLabels["el-GR"] = "σχόλιο";
        LocalizedLabels.commentLabels["he"] = "הערה";
        LocalizedLabels.commentLabels["he-IL"] = "הערה";
        LocalizedLabels.commentLabels["hi"] = "टिप्पणी";
        LocalizedLabels.commentLabels["hi-IN"] = "टिप्पणी";
        LocalizedLabels.commentLabels["hu"] = "Hozzászólás";
        LocalizedLabels.commentLabels["hu-HU"] = "Hozzászólás";
        LocalizedLabels.commentLabels["is"] = "Athugasemd";
        LocalizedLabels.commentLabels["is-IS"] = "Athugasemd";
        LocalizedLabels.commentLabels["id"] = "Komentar";
        LocalizedLabels.commentLabels["id-ID"] = "Komentar";
        // Here ga-IE stores DefaultComment, while deletedLabels, formattedLabels and objectLabels
        // hold Irish text for it, such as "Scriosta". mt-MT below is handled the same way. For
        // these two keys, GetComment returns English and the other three getters do not.
        LocalizedLabels.commentLabels["ga-IE"] = LocalizedLabels.DefaultComment;
        LocalizedLabels.commentLabels["it"] = "Commento";
        LocalizedLabels.commentLabels["it-IT"] = "Commento";
        LocalizedLabels.commentLabels["it-CH"] = "Commento";
        LocalizedLabels.commentLabels["ja"] = "コメント";
        LocalizedLabels.commentLabels["ja-JP"] = "コメント";
        LocalizedLabels.commentLabels["ko"] = "논평";
        LocalizedLabels.commentLabels["ko-KR"] = "논평";
        LocalizedLabels.commentLabels["lv"] = "Komentēt";
        LocalizedLabels.commentLabels["lv-LV"] = "Komentēt";
        LocalizedLabels.commentLabels["lt"] = "Komentuoti";
        LocalizedLabels.commentLabels["lt-LT"] = "Komentuoti";
        LocalizedLabels.commentLabels["mk"] = "Коментар";
        LocalizedLabels.commentLabels["mk-MK"] = "Коментар";
        LocalizedLabels.commentLabels["ms"] = "Komen";
        LocalizedLabels.commentLabels["ms-BN"] = "Komen";
        LocalizedLabels.commentLabels["ms-MY"] = "Komen";
        LocalizedLabels.commentLabels["mt-MT"] = LocalizedLabels.DefaultComment;
        // "no" is the only Norwegian key in every table. A key such as "nb-NO" or "nn-NO" finds no
        // entry and gets the English defaults.
        LocalizedLabels.commentLabels["no"] = "Kommentar";
        LocalizedLabels.commentLabels["fa"] = "نظر";
        LocalizedLabels.commentLabels["fa-IR"] = "نظر";
        LocalizedLabels.commentLabels["pl"] = "Komentarz";
        LocalizedLabels.commentLabels["pl-PL"] = "Komentarz";
        LocalizedLabels.commentLabels["pt"] = "Comentar";
        LocalizedLabels.commentLabels["pt-BR"] = "Comentar";
        LocalizedLabels.commentLabels["pt-PT"] = "Comentar";
        LocalizedLabels.commentLabels["ro"] = "Comentariu";
        LocalizedLabels.commentLabels["ro-RO"] = "Comentariu";
        LocalizedLabels.commentLabels["ru"] = "Примечание";
        LocalizedLabels.commentLabels["ru-RU"] = "Примечание";
        // Serbian is listed under "sr", "sr-Cyrl-BA" and "sr-Cyrl-SP" only, with the same Cyrillic
        // text for all three. Any other Serbian key, including a Latin-script one, falls back to
        // English in every table.
        LocalizedLabels.commentLabels["sr"] = "Коментар";
        LocalizedLabels.commentLabels["sr-Cyrl-BA"] = "Коментар";
        LocalizedLabels.commentLabels["sr-Cyrl-SP"] = "Коментар";
        LocalizedLabels.commentLabels["sk"] = "Komentár";
        LocalizedLabels.commentLabels["sk-SK"] = "Komentár";
        LocalizedLabels.commentLabels["sl"] = "Komentar";
        LocalizedLabels.commentLabels["sl-SI"] = "Komentar";
        LocalizedLabels.commentLabels["es"] = "Comentario";
        LocalizedLabels.commentLabels["es-AR"] = "Comentario";
        LocalizedLabels.commentLabels["es-BO"] = "Comentario";
        LocalizedLabels.commentLabels["es-CL"] = "Comentario";
        LocalizedLabels.commentLabels["es-CO"] = "Comentario";
        LocalizedLabels.commentLabels["es-CR"] = "Comentario";
        LocalizedLabels.commentLabels["es-DO"] = "Comentario";
        LocalizedLabels.commentLabels["es-EC"] = "Comentario";
        LocalizedLabels.commentLabels["es-SV"] = "Comentario";
        LocalizedLabels.commentLabels["es-GT"] = "Comentario";
        LocalizedLabels.commentLabels["es-HN"] = "Comentario";
        LocalizedLabels.commentLabels["es-MX"] = "Comentario";
        LocalizedLabels.commentLabels["es-NI"] = "Comentario";
        LocalizedLabels.commentLabels["es-PA"] = "Comentario";
        LocalizedLabels.commentLabels["es-PY"] = "Comentario";
        LocalizedLabels.commentLabels["es-PE"] = "Comentario";
        LocalizedLabels.commentLabels["es-PR"] = "Comentario";
        LocalizedLabels.commentLabels["es-ES"] = "Comentario";
        LocalizedLabels.commentLabels["es-US"] = "Comentario";
        LocalizedLabels.commentLabels["es-UY"] = "Comentario";
        LocalizedLabels.commentLabels["es-VE"] = "Comentario";
        LocalizedLabels.commentLabels["sv"] = "Kommentar";
        LocalizedLabels.commentLabels["sv-FI"] = "Kommentar";
        LocalizedLabels.commentLabels["sv-SE"] = "Kommentar";
        LocalizedLabels.commentLabels["th"] = "ความเห็น";
        LocalizedLabels.commentLabels["th-TH"] = "ความเห็น";
        LocalizedLabels.commentLabels["tr"] = "yorum";
        LocalizedLabels.commentLabels["tr-TR"] = "yorum";
        LocalizedLabels.commentLabels["tk-TM"] = "";
        LocalizedLabels.commentLabels["ug-CN"] = "";
        LocalizedLabels.commentLabels["uk"] = "Коментувати";
        LocalizedLabels.commentLabels["uk-UA"] = "Коментувати";
        LocalizedLabels.commentLabels["ur"] = "تبصرہ";
        LocalizedLabels.commentLabels["ur-PK"] = "تبصرہ";
        LocalizedLabels.commentLabels["vi"] = "Bình luận";
        LocalizedLabels.commentLabels["vi-VN"] = "Bình luận";
    }

    /// <summary>
    /// Writes the same keys in the same order as FillCommentLabels, so a key sits at the same
    /// relative position in all four Fill methods. This makes it easy to compare or edit one key
    /// across the tables. The indexer behaves the same way here: a repeated key would overwrite the
    /// earlier value.
    /// </summary>
    private static void FillDeletedLabels()
    {
        LocalizedLabels.deletedLabels["af"] = "Geskrap";
        LocalizedLabels.deletedLabels["af-ZA"] = "Geskrap";
        // Albanian stores DefaultDeleted here, and also the default in formattedLabels and
        // objectLabels, while commentLabels holds "Koment". Albanian keys therefore get English
        // from three of the four getters.
        LocalizedLabels.deletedLabels["sq"] = LocalizedLabels.DefaultDeleted;
        LocalizedLabels.deletedLabels["sq-AL"] = LocalizedLabels.DefaultDeleted;
        LocalizedLabels.deletedLabels["hy"] = "Ջնջված";
        LocalizedLabels.deletedLabels["hy-AM"] = "Ջնջված";
        LocalizedLabels.deletedLabels["as-IN"] = "";
        LocalizedLabels.deletedLabels["az"] = "";
        LocalizedLabels.deletedLabels["az-Cyrl-AZ"] = "";
        LocalizedLabels.deletedLabels["az-Latn-AZ"] = "";
        LocalizedLabels.deletedLabels["ba-RU"] = "";
        LocalizedLabels.deletedLabels["eu"] = "";
        LocalizedLabels.deletedLabels["eu-ES"] = "";
        LocalizedLabels.deletedLabels["be"] = "Aддалены";
        LocalizedLabels.deletedLabels["be-BY"] = "Aддалены";
        LocalizedLabels.deletedLabels["bn-BD"] = "মোছা";
        LocalizedLabels.deletedLabels["bn-IN"] = "মোছা";
        LocalizedLabels.deletedLabels["bs-Cyrl-BA"] = "";
        LocalizedLabels.deletedLabels["bs-Latn-BA"] = "";
        LocalizedLabels.deletedLabels["br-FR"] = "";
        LocalizedLabels.deletedLabels["bg"] = "Изтрити";
        LocalizedLabels.deletedLabels["bg-BG"] = "Изтрити";
        LocalizedLabels.deletedLabels["ca"] = "Suprimit";
        LocalizedLabels.deletedLabels["ca-ES"] = "Suprimit";
        LocalizedLabels.deletedLabels["zh-Hans"] = "删除";
        LocalizedLabels.deletedLabels["zh-Hant"] = "刪除";
        LocalizedLabels.deletedLabels["hr"] = "Izbrisani";
        LocalizedLabels.deletedLabels["hr-HR"] = "Izbrisani";
        LocalizedLabels.deletedLabels["hr-BA"] = "Izbrisani";
        LocalizedLabels.deletedLabels["cs"] = "Smazané";
        LocalizedLabels.deletedLabels["cs-CZ"] = "Smazané";
        LocalizedLabels.deletedLabels["da"] = "Slettet";
        LocalizedLabels.deletedLabels["da-DK"] = "Slettet";
        LocalizedLabels.deletedLabels["nl"] = "Verwijderde";
        LocalizedLabels.deletedLabels["en"] = LocalizedLabels.DefaultDeleted;
        LocalizedLabels.deletedLabels["en-AU"] = LocalizedLabels.DefaultDeleted;
        LocalizedLabels.deletedLabels["en-BZ"] = LocalizedLabels.DefaultDeleted;
        LocalizedLabels.deletedLabels["en-CA"] = LocalizedLabels.DefaultDeleted;
        LocalizedLabels.deletedLabels["en-IN"] = LocalizedLabels.DefaultDeleted;
        LocalizedLabels.deletedLabels["en-IE"] = LocalizedLabels.DefaultDeleted;
        LocalizedLabels.deletedLabels["en-JM"] = LocalizedLabels.DefaultDeleted;
        LocalizedLabels.deletedLabels["en-MY"] = LocalizedLabels.DefaultDeleted;
        LocalizedLabels.deletedLabels["en-NZ"] = LocalizedLabels.DefaultDeleted;
        LocalizedLabels.deletedLabels["en-PH"] = LocalizedLabels.DefaultDeleted;
        LocalizedLabels.deletedLabels["en-SG"] = LocalizedLabels.DefaultDeleted;
        LocalizedLabels.deletedLabels["en-ZA"] = LocalizedLabels.DefaultDeleted;
        LocalizedLabels.deletedLabels["en-TT"] = LocalizedLabels.DefaultDeleted;
        LocalizedLabels.deletedLabels["en-GB"] = LocalizedLabels.DefaultDeleted;
        LocalizedLabels.deletedLabels["en-US"] = LocalizedLabels.DefaultDeleted;
        LocalizedLabels.deletedLabels["en-ZW"] = LocalizedLabels.DefaultDeleted;
        LocalizedLabels.deletedLabels["et"] = "Kustutatud";
        LocalizedLabels.deletedLabels["et-EE"] = "Kustutatud";
        LocalizedLabels.deletedLabels["fi"] = "Poistettu";
        LocalizedLabels.deletedLabels["fi-FI"] = "Poistettu";
        LocalizedLabels.deletedLabels["fr"] = "Supprimé";
        LocalizedLabels.deletedLabels["fr-BE"] = "Supprimé";
        LocalizedLabels.deletedLabels["fr-CA"] = "Supprimé";
        LocalizedLabels.deletedLabels["fr-FR"] = "Supprimé";
        LocalizedLabels.deletedLabels["fr-LU"] = "Supprimé";
        LocalizedLabels.deletedLabels["fr-MC"] = "Supprimé";
        LocalizedLabels.deletedLabels["fr-CH"] = "Supprimé";
        LocalizedLabels.deletedLabels["fy-NL"] = "Supprimé";
        LocalizedLabels.deletedLabels["gl-ES"] = "";
        LocalizedLabels.deletedLabels["ka"] = "ამოღებულია";
        LocalizedLabels.deletedLabels["ka-GE"] = "ამოღებულია";
        LocalizedLabels.deletedLabels["de"] = "Gelöscht";
        LocalizedLabels.deletedLabels["de-AT"] = "Gelöscht";
        LocalizedLabels.deletedLabels["de-DE"] = "Gelöscht";
        LocalizedLabels.deletedLabels["de-LI"] = "Gelöscht";
        LocalizedLabels.deletedLabels["de-LU"] = "Gelöscht";
        LocalizedLabels.deletedLabels["de-CH"] = "Gelöscht";
        LocalizedLabels.deletedLabels["el"] = "διαγράφεται";
        LocalizedLabels.deletedLabels["el-GR"] = "διαγράφεται";
        LocalizedLabels.deletedLabels["he"] = "נמחק";
        LocalizedLabels.deletedLabels["he-IL"] = "נמחק";
        LocalizedLabels.deletedLabels["hi"] = "हटाए गए";
        LocalizedLabels.deletedLabels["hi-IN"] = "हटाए गए";
        LocalizedLabels.deletedLabels["hu"] = "Törölt";
        LocalizedLabels.deletedLabels["hu-HU"] = "Törölt";
        LocalizedLabels.deletedLabels["is"] = "Eytt";
        LocalizedLabels.deletedLabels["is-IS"] = "Eytt";
        LocalizedLabels.deletedLabels["id"] = "Dihapus";
        LocalizedLabels.deletedLabels["id-ID"] = "Dihapus";
        LocalizedLabels.deletedLabels["ga-IE"] = "Scriosta";
        LocalizedLabels.deletedLabels["it"] = "Soppresso";
        LocalizedLabels.deletedLabels["it-IT"] = "Soppresso";
        LocalizedLabels.deletedLabels["it-CH"] = "Soppresso";
        LocalizedLabels.deletedLabels["ja"] = "削除";
        LocalizedLabels.deletedLabels["ja-JP"] = "削除";
        LocalizedLabels.deletedLabels["ko"] = "삭제";
        LocalizedLabels.deletedLabels["ko-KR"] = "삭제";
        LocalizedLabels.deletedLabels["lv"] = "Svītrots";
        LocalizedLabels.deletedLabels["lv-LV"] = "Svītrots";
        LocalizedLabels.deletedLabels["lt"] = "Ištrinta";
        LocalizedLabels.deletedLabels["lt-LT"] = "Ištrinta";
        LocalizedLabels.deletedLabels["mk"] = "Избришани";
        LocalizedLabels.deletedLabels["mk-MK"] = "Избришани";
        LocalizedLabels.deletedLabels["ms"] = "Dihapuskan";
        LocalizedLabels.deletedLabels["ms-BN"] = "Dihapuskan";
        LocalizedLabels.deletedLabels["ms-MY"] = "Dihapuskan";
        LocalizedLabels.deletedLabels["mt-MT"] = "Imħassar";
        LocalizedLabels.deletedLabels["no"] = "Slettet";
        LocalizedLabels.deletedLabels["fa"] = "حذف شد";
        LocalizedLabels.deletedLabels["fa-IR"] = "حذف شد";
        LocalizedLabels.deletedLabels["pl"] = "Skasowany";
        LocalizedLabels.deletedLabels["pl-PL"] = "Skasowany";
        LocalizedLabels.deletedLabels["pt"] = "Excluídos";
        LocalizedLabels.deletedLabels["pt-BR"] = "Excluídos";
        LocalizedLabels.deletedLabels["pt-PT"] = "Excluídos";
        LocalizedLabels.deletedLabels["ro"] = "Eliminat";
        LocalizedLabels.deletedLabels["ro-RO"] = "Eliminat";
        LocalizedLabels.deletedLabels["ru"] = "Удалено";
        LocalizedLabels.deletedLabels["ru-RU"] = "Удалено";
        LocalizedLabels.deletedLabels["sr"] = "Уклоњена";
        LocalizedLabels.deletedLabels["sr-Cyrl-BA"] = "Уклоњена";
        LocalizedLabels.deletedLabels["sr-Cyrl-SP"] = "Уклоњена";
        LocalizedLabels.deletedLabels["sk"] = "Zmazané";
        LocalizedLabels.deletedLabels["sk-SK"] = "Zmazané";
        LocalizedLabels.deletedLabels["sl"] = "Izbrisan";
        LocalizedLabels.deletedLabels["sl-SI"] = "Izbrisan";
        LocalizedLabels.deletedLabels["es"] = "Suprimido";
        LocalizedLabels.deletedLabels["es-AR"] = "Suprimido";
        LocalizedLabels.deletedLabels["es-BO"] = "Suprimido";
        LocalizedLabels.deletedLabels["es-CL"] = "Suprimido";
        LocalizedLabels.deletedLabels["es-CO"] = "Suprimido";
        LocalizedLabels.deletedLabels["es-CR"] = "Suprimido";
        LocalizedLabels.deletedLabels["es-DO"] = "Suprimido";
        LocalizedLabels.deletedLabels["es-EC"] = "Suprimido";
        LocalizedLabels.deletedLabels["es-SV"] = "Suprimido";
        LocalizedLabels.deletedLabels["es-GT"] = "Suprimido";
        LocalizedLabels.deletedLabels["es-HN"] = "Suprimido";
        LocalizedLabels.deletedLabels["es-MX"] = "Suprimido";
        LocalizedLabels.deletedLabels["es-NI"] = "Suprimido";
        LocalizedLabels.deletedLabels["es-PA"] = "Suprimido";
        LocalizedLabels.deletedLabels["es-PY"] = "Suprimido";
        LocalizedLabels.deletedLabels["es-PE"] = "Suprimido";
        LocalizedLabels.deletedLabels["es-PR"] = "Suprimido";
        LocalizedLabels.deletedLabels["es-ES"] = "Suprimido";
        LocalizedLabels.deletedLabels["es-US"] = "Suprimido";
        LocalizedLabels.deletedLabels["es-UY"] = "Suprimido";
        LocalizedLabels.deletedLabels["es-VE"] = "Suprimido";
        LocalizedLabels.deletedLabels["sv"] = "Utgår";
        LocalizedLabels.deletedLabels["sv-FI"] = "Utgår";
        LocalizedLabels.deletedLabels["sv-SE"] = "Utgår";
        LocalizedLabels.deletedLabels["th"] = "ที่ถูกลบ";
        LocalizedLabels.deletedLabels["th-TH"] = "ที่ถูกลบ";
        LocalizedLabels.deletedLabels["tr"] = "silinen";
        LocalizedLabels.deletedLabels["tr-TR"] = "silinen";
        LocalizedLabels.deletedLabels["tk-TM"] = "";
        LocalizedLabels.deletedLabels["ug-CN"] = "";
        LocalizedLabels.deletedLabels["uk"] = "Віддалений";
        LocalizedLabels.deletedLabels["uk-UA"] = "Віддалений";
        LocalizedLabels.deletedLabels["ur"] = "خارج کر دیا گیا";
        LocalizedLabels.deletedLabels["ur-PK"] = "خارج کر دیا گیا";
        LocalizedLabels.deletedLabels["vi"] = "Đã bị xóa";
        LocalizedLabels.deletedLabels["vi-VN"] = "Đã bị xóa";
    }

    /// <summary>
    /// Uses the same key list and order as the other Fill methods. Some languages share identical
    /// text: "af" and "nl" both store "Geformatteerde", "id" and "ms" both store "Diformat", and
    /// "cs" and "sk" both store "Formátovaný". Each entry is a separate literal, so editing one
    /// leaves the others unchanged.
    /// </summary>
    private static void FillFormattedLabels()
    {
        LocalizedLabels.formattedLabels["af"] = "Geformatteerde";
        LocalizedLabels.formattedLabels["af-ZA"] = "Geformatteerde";
        LocalizedLabels.formattedLabels["sq"] = LocalizedLabels.DefaultFormatted;
        LocalizedLabels.formattedLabels["sq-AL"] = LocalizedLabels.DefaultFormatted;
        LocalizedLabels.formattedLabels["hy"] = "ֆորմատի";
        LocalizedLabels.formattedLabels["hy-AM"] = "ֆորմատի";
        LocalizedLabels.formattedLabels["as-IN"] = "";
        LocalizedLabels.formattedLabels["az"] = "";
        LocalizedLabels.formattedLabels["az-Cyrl-AZ"] = "";
        LocalizedLabels.formattedLabels["az-Latn-AZ"] = "";
        LocalizedLabels.formattedLabels["ba-RU"] = "";
        LocalizedLabels.formattedLabels["eu"] = "";
        LocalizedLabels.formattedLabels["eu-ES"] = "";
        LocalizedLabels.formattedLabels["be"] = "Фарматаваны";
        LocalizedLabels.formattedLabels["be-BY"] = "Фарматаваны";
        LocalizedLabels.formattedLabels["bn-BD"] = "বিন্যাস করা";
        LocalizedLabels.formattedLabels["bn-IN"] = "বিন্যাস করা";
        LocalizedLabels.formattedLabels["bs-Cyrl-BA"] = "";
        LocalizedLabels.formattedLabels["bs-Latn-BA"] = "";
        LocalizedLabels.formattedLabels["br-FR"] = "";
        LocalizedLabels.formattedLabels["bg"] = "Форматиран";
        LocalizedLabels.formattedLabels["bg-BG"] = "Форматиран";
        LocalizedLabels.formattedLabels["ca"] = "Amb format";
        LocalizedLabels.formattedLabels["ca-ES"] = "Amb format";
        LocalizedLabels.formattedLabels["zh-Hans"] = "格式化";
        LocalizedLabels.formattedLabels["zh-Hant"] = "格式化";
        LocalizedLabels.formattedLabels["hr"] = "Oblikovani";
        LocalizedLabels.formattedLabels["hr-HR"] = "Oblikovani";
        LocalizedLabels.formattedLabels["hr-BA"] = "Oblikovani";
        LocalizedLabels.formattedLabels["cs"] = "Formátovaný";
        LocalizedLabels.formattedLabels["cs-CZ"] = "Formátovaný";
        LocalizedLabels.formattedLabels["da"] = "Formateret";
        LocalizedLabels.formattedLabels["da-DK"] = "Formateret";
        LocalizedLabels.formattedLabels["nl"] = "Geformatteerde";
        LocalizedLabels.formattedLabels["en"] = LocalizedLabels.DefaultFormatted;
        LocalizedLabels.formattedLabels["en-AU"] = LocalizedLabels.DefaultFormatted;
        LocalizedLabels.formattedLabels["en-BZ"] = LocalizedLabels.DefaultFormatted;
        LocalizedLabels.formattedLabels["en-CA"] = LocalizedLabels.DefaultFormatted;
        LocalizedLabels.formattedLabels["en-IN"] = LocalizedLabels.DefaultFormatted;
        LocalizedLabels.formattedLabels["en-IE"] = LocalizedLabels.DefaultFormatted;
        LocalizedLabels.formattedLabels["en-JM"] = LocalizedLabels.DefaultFormatted;
        LocalizedLabels.formattedLabels["en-MY"] = LocalizedLabels.DefaultFormatted;
        LocalizedLabels.formattedLabels["en-NZ"] = LocalizedLabels.DefaultFormatted;
        LocalizedLabels.formattedLabels["en-PH"] = LocalizedLabels.DefaultFormatted;
        LocalizedLabels.formattedLabels["en-SG"] = LocalizedLabels.DefaultFormatted;
        LocalizedLabels.formattedLabels["en-ZA"] = LocalizedLabels.DefaultFormatted;
        LocalizedLabels.formattedLabels["en-TT"] = LocalizedLabels.DefaultFormatted;
        LocalizedLabels.formattedLabels["en-GB"] = LocalizedLabels.DefaultFormatted;
        LocalizedLabels.formattedLabels["en-US"] = LocalizedLabels.DefaultFormatted;
        LocalizedLabels.formattedLabels["en-ZW"] = LocalizedLabels.DefaultFormatted;
        LocalizedLabels.formattedLabels["et"] = "Formaadis";
        LocalizedLabels.formattedLabels["et-EE"] = "Formaadis";
        LocalizedLabels.formattedLabels["fi"] = "Muotoiltu";
        LocalizedLabels.formattedLabels["fi-FI"] = "Muotoiltu";
        LocalizedLabels.formattedLabels["fr"] = "Formaté";
        LocalizedLabels.formattedLabels["fr-BE"] = "Formaté";
        LocalizedLabels.formattedLabels["fr-CA"] = "Formaté";
        LocalizedLabels.formattedLabels["fr-FR"] = "Formaté";
        LocalizedLabels.formattedLabels["fr-LU"] = "Formaté";
        LocalizedLabels.formattedLabels["fr-MC"] = "Formaté";
        LocalizedLabels.formattedLabels["fr-CH"] = "Formaté";
        LocalizedLabels.formattedLabels["fy-NL"] = "Formaté";
        LocalizedLabels.formattedLabels["gl-ES"] = "";
        LocalizedLabels.formattedLabels["ka"] = "ფორმატირებული";
        LocalizedLabels.formattedLabels["ka-GE"] = "ფორმატირებული";
        LocalizedLabels.formattedLabels["de"] = "Formatiert";
        LocalizedLabels.formattedLabels["de-AT"] = "Formatiert";
        LocalizedLabels.formattedLabels["de-DE"] = "Formatiert";
        LocalizedLabels.formattedLabels["de-LI"] = "Formatiert";
        LocalizedLabels.formattedLabels["de-LU"] = "Formatiert";
        LocalizedLabels.formattedLabels["de-CH"] = "Formatiert";
        LocalizedLabels.formattedLabels["el"] = "Διαμορφωμένη";
        LocalizedLabels.formattedLabels["el-GR"] = "Διαμορφωμένη";
        LocalizedLabels.formattedLabels["he"] = "מעוצב";
        LocalizedLabels.formattedLabels["he-IL"] = "מעוצב";
        LocalizedLabels.formattedLabels["hi"] = "स्वरूपित";
        LocalizedLabels.formattedLabels["hi-IN"] = "स्वरूपित";
        LocalizedLabels.formattedLabels["hu"] = "Formázott";
        LocalizedLabels.formattedLabels["hu-HU"] = "Formázott";
        LocalizedLabels.formattedLabels["is"] = "Sniðinn";
        LocalizedLabels.formattedLabels["is-IS"] = "Sniðinn";
        LocalizedLabels.formattedLabels["id"] = "Diformat";
        LocalizedLabels.formattedLabels["id-ID"] = "Diformat";
        LocalizedLabels.formattedLabels["ga-IE"] = "Formáidithe";
        LocalizedLabels.formattedLabels["it"] = "Formattato";
        LocalizedLabels.formattedLabels["it-IT"] = "Formattato";
        LocalizedLabels.formattedLabels["it-CH"] = "Formattato";
        LocalizedLabels.formattedLabels["ja"] = "フォーマット済みの";
        LocalizedLabels.formattedLabels["ja-JP"] = "フォーマット済みの";
        LocalizedLabels.formattedLabels["ko"] = "서식";
        LocalizedLabels.formattedLabels["ko-KR"] = "서식";
        LocalizedLabels.formattedLabels["lv"] = "Formatēts";
        LocalizedLabels.formattedLabels["lv-LV"] = "Formatēts";
        LocalizedLabels.formattedLabels["lt"] = "Formatinio";
        LocalizedLabels.formattedLabels["lt-LT"] = "Formatinio";
        LocalizedLabels.formattedLabels["mk"] = "Форматираноиме";
        LocalizedLabels.formattedLabels["mk-MK"] = "Форматираноиме";
        LocalizedLabels.formattedLabels["ms"] = "Diformat";
        LocalizedLabels.formattedLabels["ms-BN"] = "Diformat";
        LocalizedLabels.formattedLabels["ms-MY"] = "Diformat";
        LocalizedLabels.formattedLabels["mt-MT"] = "Ifformattjat";
        LocalizedLabels.formattedLabels["no"] = "Formatert";
        LocalizedLabels.formattedLabels["fa"] = "قالب دار";
        LocalizedLabels.formattedLabels["fa-IR"] = "قالب دار";
        LocalizedLabels.formattedLabels["pl"] = "Sformatowany";
        LocalizedLabels.formattedLabels["pl-PL"] = "Sformatowany";
        LocalizedLabels.formattedLabels["pt"] = "Formatado";
        LocalizedLabels.formattedLabels["pt-BR"] = "Formatado";
        LocalizedLabels.formattedLabels["pt-PT"] = "Formatado";
        LocalizedLabels.formattedLabels["ro"] = "Formatat";
        LocalizedLabels.formattedLabels["ro-RO"] = "Formatat";
        LocalizedLabels.formattedLabels["ru"] = "Отформатировано";
        LocalizedLabels.formattedLabels["ru-RU"] = "Отформатировано";
        LocalizedLabels.formattedLabels["sr"] = "Форматиран";
        LocalizedLabels.formattedLabels["sr-Cyrl-BA"] = "Форматиран";
        LocalizedLabels.formattedLabels["sr-Cyrl-SP"] = "Форматиран";
        LocalizedLabels.formattedLabels["sk"] = "Formátovaný";
        LocalizedLabels.formattedLabels["sk-SK"] = "Formátovaný";
        LocalizedLabels.formattedLabels["sl"] = "Oblikovano";
        LocalizedLabels.formattedLabels["sl-SI"] = "Oblikovano";
        LocalizedLabels.formattedLabels["es"] = "Con formato";
        LocalizedLabels.formattedLabels["es-AR"] = "Con formato";
        LocalizedLabels.formattedLabels["es-BO"] = "Con formato";
        LocalizedLabels.formattedLabels["es-CL"] = "Con formato";
        LocalizedLabels.formattedLabels["es-CO"] = "Con formato";
        LocalizedLabels.formattedLabels["es-CR"] = "Con formato";
        LocalizedLabels.formattedLabels["es-DO"] = "Con formato";
        LocalizedLabels.formattedLabels["es-EC"] = "Con formato";
        LocalizedLabels.formattedLabels["es-SV"] = "Con formato";
        LocalizedLabels.formattedLabels["es-GT"] = "Con formato";
        LocalizedLabels.formattedLabels["es-HN"] = "Con formato";
        LocalizedLabels.formattedLabels["es-MX"] = "Con formato";
        LocalizedLabels.formattedLabels["es-NI"] = "Con formato";
        LocalizedLabels.formattedLabels["es-PA"] = "Con formato";
        LocalizedLabels.formattedLabels["es-PY"] = "Con formato";
        LocalizedLabels.formattedLabels["es-PE"] = "Con formato";
        LocalizedLabels.formattedLabels["es-PR"] = "Con formato";
        LocalizedLabels.formattedLabels["es-ES"] = "Con formato";
        LocalizedLabels.formattedLabels["es-US"] = "Con formato";
        LocalizedLabels.formattedLabels["es-UY"] = "Con formato";
        LocalizedLabels.formattedLabels["es-VE"] = "Con formato";
        LocalizedLabels.formattedLabels["sv"] = "Formaterad";
        LocalizedLabels.formattedLabels["sv-FI"] = "Formaterad";
        LocalizedLabels.formattedLabels["sv-SE"] = "Formaterad";
        LocalizedLabels.formattedLabels["th"] = "ที่จัดรูปแบบ";
        LocalizedLabels.formattedLabels["th-TH"] = "ที่จัดรูปแบบ";
        LocalizedLabels.formattedLabels["tr"] = "Biçimli";
        LocalizedLabels.formattedLabels["tr-TR"] = "Biçimli";
        LocalizedLabels.formattedLabels["tk-TM"] = "";
        LocalizedLabels.formattedLabels["ug-CN"] = "";
        LocalizedLabels.formattedLabels["uk"] = "Форматована";
        LocalizedLabels.formattedLabels["uk-UA"] = "Форматована";
        LocalizedLabels.formattedLabels["ur"] = "فارمیٹڈ";
        LocalizedLabels.formattedLabels["ur-PK"] = "فارمیٹڈ";
        // Vietnamese stores DefaultFormatted for both keys, so GetFormatted returns "Formatted"
        // for them. Their entries in the other three tables hold Vietnamese text.
        LocalizedLabels.formattedLabels["vi"] = LocalizedLabels.DefaultFormatted;
        LocalizedLabels.formattedLabels["vi-VN"] = LocalizedLabels.DefaultFormatted;
    }

    /// <summary>
    /// Every non-empty value here begins with '&lt;' and contains a closing '&gt;', matching the
    /// form of DefaultObject. GetObject returns the value unchanged, so any text added here,
    /// including spaces, reaches the caller exactly as written.
    /// </summary>
    private static void FillObjectLabels()
    {
        // "af" stores "<voorwerp> " with a trailing space, which is 11 characters, while "af-ZA"
        // stores "<voorwerp>", which is 10. The getter neither trims nor checks for whitespace, so
        // the two keys return texts of different length. The "ka" and "ka-GE" pair below differs
        // in the same way.
        LocalizedLabels.objectLabels["af"] = "<voorwerp> ";
        LocalizedLabels.objectLabels["af-ZA"] = "<voorwerp>";
        LocalizedLabels.objectLabels["sq"] = LocalizedLabels.DefaultObject;
        LocalizedLabels.objectLabels["sq-AL"] = LocalizedLabels.DefaultObject;
        LocalizedLabels.objectLabels["hy"] = "<օբյեկտ>";
        LocalizedLabels.objectLabels["hy-AM"] = "<օբյեկտ>";
        LocalizedLabels.objectLabels["as-IN"] = "";
        LocalizedLabels.objectLabels["az"] = "";
        LocalizedLabels.objectLabels["az-Cyrl-AZ"] = "";
        LocalizedLabels.objectLabels["az-Latn-AZ"] = "";
        LocalizedLabels.objectLabels["ba-RU"] = "";
        LocalizedLabels.objectLabels["eu"] = "";
        LocalizedLabels.objectLabels["eu-ES"] = "";
        LocalizedLabels.objectLabels["be"] = "<аб'ект>";
        LocalizedLabels.objectLabels["be-BY"] = "<аб'ект>";
        LocalizedLabels.objectLabels["bn-BD"] = "<উদ্দেশ্য>";
        LocalizedLabels.objectLabels["bn-IN"] = "<উদ্দেশ্য>";
        LocalizedLabels.objectLabels["bs-Cyrl-BA"] = "";
        LocalizedLabels.objectLabels["bs-Latn-BA"] = "";
        LocalizedLabels.objectLabels["br-FR"] = "";
        LocalizedLabels.objectLabels["bg"] = "<обект>";
        LocalizedLabels.objectLabels["bg-BG"] = "<обект>";
        LocalizedLabels.objectLabels["ca"] = "<objecte>";
        LocalizedLabels.objectLabels["ca-ES"] = "<objecte>";
        LocalizedLabels.objectLabels["zh-Hans"] = "<目的>";
        LocalizedLabels.objectLabels["zh-Hant"] = "<目的>";
        LocalizedLabels.objectLabels["hr"] = "<objekt>";
        LocalizedLabels.objectLabels["hr-HR"] = "<objekt>";
        LocalizedLabels.objectLabels["hr-BA"] = "<objekt>";
        LocalizedLabels.objectLabels["cs"] = "<objekt>";
        LocalizedLabels.objectLabels["cs-CZ"] = "<objekt>";
        LocalizedLabels.objectLabels["da"] = "<objekt>";
        LocalizedLabels.objectLabels["da-DK"] = "<objekt>";
        // Dutch stores DefaultObject here, so GetObject returns "<object>" for "nl". The other
        // three getters return Dutch text for the same key.
        LocalizedLabels.objectLabels["nl"] = LocalizedLabels.DefaultObject;
        LocalizedLabels.objectLabels["en"] = LocalizedLabels.DefaultObject;
        LocalizedLabels.objectLabels["en-AU"] = LocalizedLabels.DefaultObject;
        LocalizedLabels.objectLabels["en-BZ"] = LocalizedLabels.DefaultObject;
        LocalizedLabels.objectLabels["en-CA"] = LocalizedLabels.DefaultObject;
        LocalizedLabels.objectLabels["en-IN"] = LocalizedLabels.DefaultObject;
        LocalizedLabels.objectLabels["en-IE"] = LocalizedLabels.DefaultObject;
        LocalizedLabels.objectLabels["en-JM"] = LocalizedLabels.DefaultObject;
        LocalizedLabels.objectLabels["en-MY"] = LocalizedLabels.DefaultObject;
        LocalizedLabels.objectLabels["en-NZ"] = LocalizedLabels.DefaultObject;
        LocalizedLabels.objectLabels["en-PH"] = LocalizedLabels.DefaultObject;
        LocalizedLabels.objectLabels["en-SG"] = LocalizedLabels.DefaultObject;
        LocalizedLabels.objectLabels["en-ZA"] = LocalizedLabels.DefaultObject;
        LocalizedLabels.objectLabels["en-TT"] = LocalizedLabels.DefaultObject;
        LocalizedLabels.objectLabels["en-GB"] = LocalizedLabels.DefaultObject;
        LocalizedLabels.objectLabels["en-US"] = LocalizedLabels.DefaultObject;
        LocalizedLabels.objectLabels["en-ZW"] = LocalizedLabels.DefaultObject;
        LocalizedLabels.objectLabels["et"] = "<objekt>";
        LocalizedLabels.objectLabels["et-EE"] = "<objekt>";
        LocalizedLabels.objectLabels["fi"] = "<objekti>";
        LocalizedLabels.objectLabels["fi-FI"] = "<objekti>";
        LocalizedLabels.objectLabels["fr"] = "<objet>";
        LocalizedLabels.objectLabels["fr-BE"] = "<objet>";
        LocalizedLabels.objectLabels["fr-CA"] = "<objet>";
        LocalizedLabels.objectLabels["fr-FR"] = "<objet>";
        LocalizedLabels.objectLabels["fr-LU"] = "<objet>";
        LocalizedLabels.objectLabels["fr-MC"] = "<objet>";
        LocalizedLabels.objectLabels["fr-CH"] = "<objet>";
        LocalizedLabels.objectLabels["fy-NL"] = "<objet>";
        LocalizedLabels.objectLabels["gl-ES"] = "";
        LocalizedLabels.objectLabels["ka"] = "<ობიექტი> ";
        LocalizedLabels.objectLabels["ka-GE"] = "<ობიექტი>";
        LocalizedLabels.objectLabels["de"] = "<objekt>";
        LocalizedLabels.objectLabels["de-AT"] = "<objekt>";
        LocalizedLabels.objectLabels["de-DE"] = "<objekt>";
        LocalizedLabels.objectLabels["de-LI"] = "<objekt>";
        LocalizedLabels.objectLabels["de-LU"] = "<objekt>";
        LocalizedLabels.objectLabels["de-CH"] = "<objekt>";
        LocalizedLabels.objectLabels["el"] = "<αντικείμενο>";
        LocalizedLabels.objectLabels["el-GR"] = "<αντικείμενο>";
        LocalizedLabels.objectLabels["he"] = "<לְהִתְנַגֵד>";
        LocalizedLabels.objectLabels["he-IL"] = "<לְהִתְנַגֵד>";
        LocalizedLabels.objectLabels["hi"] = "<वस्तु>";
        LocalizedLabels.objectLabels["hi-IN"] = "<वस्तु>";
        LocalizedLabels.objectLabels["hu"] = "<tárgy>";
        LocalizedLabels.objectLabels["hu-HU"] = "<tárgy>";
        LocalizedLabels.objectLabels["is"] = "<hlut>";
        LocalizedLabels.objectLabels["is-IS"] = "<hlut>";
        LocalizedLabels.objectLabels["id"] = "<obyek>";
        LocalizedLabels.objectLabels["id-ID"] = "<obyek>";
        LocalizedLabels.objectLabels["ga-IE"] = "<réad>";
        LocalizedLabels.objectLabels["it"] = "<oggetto>";
        LocalizedLabels.objectLabels["it-IT"] = "<oggetto>";
        LocalizedLabels.objectLabels["it-CH"] = "<oggetto>";
        LocalizedLabels.objectLabels["ja"] = "<客体>";
        LocalizedLabels.objectLabels["ja-JP"] = "<客体>";
        LocalizedLabels.objectLabels["ko"] = "<목적>";
        LocalizedLabels.objectLabels["ko-KR"] = "<목적>";
        LocalizedLabels.objectLabels["lv"] = "<objekts>";
        LocalizedLabels.objectLabels["lv-LV"] = "<objekts>";
        LocalizedLabels.objectLabels["lt"] = "<objektas>";
        LocalizedLabels.objectLabels["lt-LT"] = "<objektas>";
        LocalizedLabels.objectLabels["mk"] = "<објект>";
        LocalizedLabels.objectLabels["mk-MK"] = "<објект>";
        LocalizedLabels.objectLabels["ms"] = "<objek>";
        LocalizedLabels.objectLabels["ms-BN"] = "<objek>";
        LocalizedLabels.objectLabels["ms-MY"] = "<objek>";
        LocalizedLabels.objectLabels["mt-MT"] = "<oġġett>";
        LocalizedLabels.objectLabels["no"] = "<gjenstand>";
        LocalizedLabels.objectLabels["fa"] = "<هدف>";
        LocalizedLabels.objectLabels["fa-IR"] = "<هدف>";
        LocalizedLabels.objectLabels["pl"] = "<obiekt>";
        LocalizedLabels.objectLabels["pl-PL"] = "<obiekt>";
        LocalizedLabels.objectLabels["pt"] = "<objeto>";
        LocalizedLabels.objectLabels["pt-BR"] = "<objeto>";
        LocalizedLabels.objectLabels["pt-PT"] = "<objeto>";
        LocalizedLabels.objectLabels["ro"] = "<obiect>";
        LocalizedLabels.objectLabels["ro-RO"] = "<obiect>";
        LocalizedLabels.objectLabels["ru"] = "<обьект>";
        LocalizedLabels.objectLabels["ru-RU"] = "<обьект>";
        LocalizedLabels.objectLabels["sr"] = "<објекат>";
        LocalizedLabels.objectLabels["sr-Cyrl-BA"] = "<објекат>";
        LocalizedLabels.objectLabels["sr-Cyrl-SP"] = "<објекат>";
        LocalizedLabels.objectLabels["sk"] = "<objekt>";
        LocalizedLabels.objectLabels["sk-SK"] = "<objekt>";
        LocalizedLabels.objectLabels["sl"] = "<objekt>";
        LocalizedLabels.objectLabels["sl-SI"] = "<objekt>";
        LocalizedLabels.objectLabels["es"] = "<objeto>";
        LocalizedLabels.objectLabels["es-AR"] = "<objeto>";
        LocalizedLabels.objectLabels["es-BO"] = "<objeto>";
        LocalizedLabels.objectLabels["es-CL"] = "<objeto>";
        LocalizedLabels.objectLabels["es-CO"] = "<objeto>";
        LocalizedLabels.objectLabels["es-CR"] = "<objeto>";
        LocalizedLabels.objectLabels["es-DO"] = "<objeto>";
        LocalizedLabels.objectLabels["es-EC"] = "<objeto>";
        LocalizedLabels.objectLabels["es-SV"] = "<objeto>";
        LocalizedLabels.objectLabels["es-GT"] = "<objeto>";
        LocalizedLabels.objectLabels["es-HN"] = "<objeto>";
        LocalizedLabels.objectLabels["es-MX"] = "<objeto>";
        LocalizedLabels.objectLabels["es-NI"] = "<objeto>";
        LocalizedLabels.objectLabels["es-PA"] = "<objeto>";
        LocalizedLabels.objectLabels["es-PY"] = "<objeto>";
        LocalizedLabels.objectLabels["es-PE"] = "<objeto>";
        LocalizedLabels.objectLabels["es-PR"] = "<objeto>";
        LocalizedLabels.objectLabels["es-ES"] = "<objeto>";
        LocalizedLabels.objectLabels["es-US"] = "<objeto>";
        LocalizedLabels.objectLabels["es-UY"] = "<objeto>";
        LocalizedLabels.objectLabels["es-VE"] = "<objeto>";
        LocalizedLabels.objectLabels["sv"] = "<objekt>";
        LocalizedLabels.objectLabels["sv-FI"] = "<objekt>";
        LocalizedLabels.objectLabels["sv-SE"] = "<objekt>";
        LocalizedLabels.objectLabels["th"] = "<วัตถุ>";
        LocalizedLabels.objectLabels["th-TH"] = "<วัตถุ>";
        LocalizedLabels.objectLabels["tr"] = "<obje>";
        LocalizedLabels.objectLabels["tr-TR"] = "<obje>";
        LocalizedLabels.objectLabels["tk-TM"] = "";
        LocalizedLabels.objectLabels["ug-CN"] = "";
        LocalizedLabels.objectLabels["uk"] = "<об'єкт>";
        LocalizedLabels.objectLabels["uk-UA"] = "<об'єкт>";
        LocalizedLabels.objectLabels["ur"] = "<چیز>";
        LocalizedLabels.objectLabels["ur-PK"] = "<چیز>";
        LocalizedLabels.objectLabels["vi"] = "<vật>";
        LocalizedLabels.objectLabels["vi-VN"] = "<vật>";
    }

        /// <summary>
        /// These const values are compiled into every place that uses them. Each one serves as the
        /// stored value for the English keys (and for some others, such as sq) and as the fallback
        /// in its getter. Changing one constant changes both uses together, so English keys always
        /// return the same text as a missing key.
        /// </summary>
        private const string DefaultDeleted = "Deleted";

        private const string DefaultFormatted = "Formatted";

        private const string DefaultObject = "<object>";

        private const string DefaultComment = "Commented";

        /// <summary>
        /// The readonly modifier fixes only the reference to each Hashtable. Their contents are
        /// filled by the static constructor. C# runs static field initializers before the static
        /// constructor body, even though these declarations come after it in the file, so all four
        /// tables exist before any Fill method writes to them. Hashtable stores values as object,
        /// which is why each getter casts the lookup result to string.
        /// </summary>
        private static readonly Hashtable commentLabels = new Hashtable();

        private static readonly Hashtable deletedLabels = new Hashtable();

        private static readonly Hashtable objectLabels = new Hashtable();

        private static readonly Hashtable formattedLabels = new Hashtable();
}
