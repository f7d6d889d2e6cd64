/*
 * Builds a fixed table of named references, each pairing a value string with a measure provider
 * looked up by name. GetReference checks its two arguments, asks the current resolver for the
 * name's provider and wraps the result with the value. GetReferences calls it once per table
 * entry, with names and values produced at run time by PdfNamedAction.b. The resolver starts as a
 * CommandParser and can be swapped through the setter, which changes what every later lookup
 * returns.
 */
using System;
using System.Collections;

internal class EntryTable : IMetaProvider
{
    /// <summary>
    /// GetReference reads this field on each call rather than capturing it, so a replacement set
    /// later takes effect on the next GetReference or GetReferences call.
    /// </summary>
    private IStringResolver resolver = new CommandParser();

    public EntryTable()
    {
    }

    public IStringResolver Resolver()
    {
        return this.resolver;
    }

    /// <summary>
    /// GetReference calls Resolve on this value directly, so it needs a non-null resolver.
    /// </summary>
    public void Resolver(IStringResolver value)
    {
        this.resolver = value;
    }

    public NamedReference GetReference(string name, string value)
    {
        // Both arguments are checked before the resolver runs, so a null name or value throws
        // ArgumentNullException and no lookup takes place.
        if (name == null)
        {
            throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("媏졑腓轗⥙ᐛ쭝ꡟ", 0));
        }
        if (value == null)
        {
            throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("媏졑腓轗⥙ᐛ쭝ꡟ", 0));
        }
        // The lookup key is the name only; value takes no part in resolving and is simply stored
        // with the provider in the returned NamedReference.
        IMeasureProvider measure = this.Resolver().Resolve(name);
        return new NamedReference(value, measure);
    }

    /// <summary>
    /// Returns a new list on every call, so a caller can change it without touching later results,
    /// and the resolver is asked again for each entry every time.
    /// </summary>
    public ArrayList GetReferences()
    {
        // Entries are added in the listed order, one GetReference call each; an exception from
        // GetReference stops construction, and no partial list is returned. The 34 passed to the
        // constructor is only the starting capacity, and the list grows if more entries are added.
        // Many entries pass the same encoded value argument and differ only in their name.
        return new ArrayList(34)
        {
            this.GetReference(LanvoDex.Actions.PdfNamedAction.b("꩏Ꮡⵓ歕", 15), LanvoDex.Actions.PdfNamedAction.b("\u008b跑ᡓ⩕꫗", 15)),
            this.GetReference(LanvoDex.Actions.PdfNamedAction.b("∏놑夓졕ᩗ熙", 15), LanvoDex.Actions.PdfNamedAction.b("\u008b跑ᡓ⩕꫗", 15)),
            this.GetReference(LanvoDex.Actions.PdfNamedAction.b("ꥏꡑ渓웕篗継儛", 15), LanvoDex.Actions.PdfNamedAction.b("\u008b跑ᡓ⩕꫗", 15)),
            this.GetReference(LanvoDex.Actions.PdfNamedAction.b("ꙏ枑歓뻕\udb2e\uddb0겳ۛꋝം寧뱡", 15), LanvoDex.Actions.PdfNamedAction.b("\u008b跑ᡓ⩕꫗", 15)),
            this.GetReference(LanvoDex.Actions.PdfNamedAction.b("ꋏ몑夓睕媗࿙꧛뉝", 15), LanvoDex.Actions.PdfNamedAction.b("\u008b跑ᡓ⩕꫗", 15)),
            this.GetReference(LanvoDex.Actions.PdfNamedAction.b("㝏먑夓맕⅗垙᝛", 15), LanvoDex.Actions.PdfNamedAction.b("\u008b跑ᡓ⩕꫗", 15)),
            this.GetReference(LanvoDex.Actions.PdfNamedAction.b("㑏蕑歓냕甗⨙鹛ꏟ", 15), LanvoDex.Actions.PdfNamedAction.b("\u008b跑ᡓ⩕꫗", 15)),
            this.GetReference(LanvoDex.Actions.PdfNamedAction.b("⡏蝑泓딕\ue104お䙛꥝ꆟܡ", 15), LanvoDex.Actions.PdfNamedAction.b("\u008b跑ᡓ⩕꫗", 15)),
            this.GetReference(LanvoDex.Actions.PdfNamedAction.b("ᱏ蘑歓ߕ\ue831ފꍛȠݟ", 15), LanvoDex.Actions.PdfNamedAction.b("\u008b跑ᡓ⩕꫗", 15)),
            this.GetReference(LanvoDex.Actions.PdfNamedAction.b("縏蘑歓볕\ue445え楛绝媡♣≥淧䓩", 15), LanvoDex.Actions.PdfNamedAction.b("ꡍᏑ搓筕뽗緙嘛", 15)),
            this.GetReference(LanvoDex.Actions.PdfNamedAction.b("∏놑夓졕ᩗ熙㵛", 15), LanvoDex.Actions.PdfNamedAction.b("\u008b跑ᡓ⩕꫗", 15)),
            this.GetReference(LanvoDex.Actions.PdfNamedAction.b("ꧏ탑渓覕࿗겙筛⌝뗟", 15), LanvoDex.Actions.PdfNamedAction.b("\u008b跑ᡓ⩕꫗", 15)),
            this.GetReference(LanvoDex.Actions.PdfNamedAction.b("ꝏ耐漮爰贯龓듛淝敟쩡", 15), LanvoDex.Actions.PdfNamedAction.b("\u008b跑ᡓ⩕꫗", 15)),
            this.GetReference(LanvoDex.Actions.PdfNamedAction.b("鍏轑轓ذ\ue3d5۷恙㸛䥝店", 15), LanvoDex.Actions.PdfNamedAction.b("\u008b跑ᡓ⩕꫗", 15)),
            this.GetReference(LanvoDex.Actions.PdfNamedAction.b("ڑⅾⵓ芸廛譣成ꕓ쑥", 15), LanvoDex.Actions.PdfNamedAction.b("\u008b跑ᡓ⩕꫗", 15)),
            this.GetReference(LanvoDex.Actions.PdfNamedAction.b("なᢑ歓붕䙗᱙꙳孝", 15), LanvoDex.Actions.PdfNamedAction.b("\u008b跑ᡓ⩕꫗", 15)),
            this.GetReference(LanvoDex.Actions.PdfNamedAction.b("㙏ᥑ厓溕꿗熙", 15), LanvoDex.Actions.PdfNamedAction.b("\u008b跑ᡓ⩕꫗", 15)),
            this.GetReference(LanvoDex.Actions.PdfNamedAction.b("߭支澱೷汳\ud81f̑柫怭ᐯ搱꯳ᳵ拷å祹꠻敽砿⢁Ꮓ᳅ө\ue244愇", 15), LanvoDex.Actions.PdfNamedAction.b("\u008b跑ᡓ⩕꫗", 15)),
            this.GetReference(LanvoDex.Actions.PdfNamedAction.b("ߛ", 15), LanvoDex.Actions.PdfNamedAction.b("\u008b跑ᡓ⩕꫗", 15)),
            this.GetReference(LanvoDex.Actions.PdfNamedAction.b("\u008e", 15), LanvoDex.Actions.PdfNamedAction.b("\u008b跑ᡓ⩕꫗", 15)),
            this.GetReference(LanvoDex.Actions.PdfNamedAction.b("", 15), LanvoDex.Actions.PdfNamedAction.b("\u0001royal\u0007䕜_obój摟麡", 15)),
            this.GetReference(LanvoDex.Actions.PdfNamedAction.b("囏攓澕೙", 15), LanvoDex.Actions.PdfNamedAction.b("\u0001royal\u0007嵜_obój摟麡", 15)),
            this.GetReference(LanvoDex.Actions.PdfNamedAction.b("㷏㭑澓క汗\ud809۝桟模崣ᑥ娧", 15), LanvoDex.Actions.PdfNamedAction.b("\u8cfc\u8de2ᡟ⩡", 15)),
            this.GetReference(LanvoDex.Actions.PdfNamedAction.b("켏䅑澜ೱ沯\ud80f١椫樱嵳ᑵ娷", 15), LanvoDex.Actions.PdfNamedAction.b("\u008e", 15)),
            this.GetReference(LanvoDex.Actions.PdfNamedAction.b("㷏㭑澓క汗\ud809۝", 15), LanvoDex.Actions.PdfNamedAction.b("\u8e5d౉㵋㙍㙏汑॓ࡕᡗәᕛ椝", 15)),
            this.GetReference(LanvoDex.Actions.PdfNamedAction.b("꧝㩟ॡ䡣桥樧崩ᑫ娭㱯଱㵳ᙵ嵷", 15), LanvoDex.Actions.PdfNamedAction.b("\u008b跑ᡓ⩕꫗", 15)),
            this.GetReference(LanvoDex.Actions.PdfNamedAction.b("떏㉑溣㼕施똩௫勭ᾯꩱ젳͵呷ُ垻䡽椿ꁁ빃샅秇琉䬋羍睏එ", 15), LanvoDex.Actions.PdfNamedAction.b("\u008b跑ᡓ⩕꫗", 15)),
            this.GetReference(LanvoDex.Actions.PdfNamedAction.b("櫏鱑", 15), LanvoDex.Actions.PdfNamedAction.b("\u008b跑ᡓ⩕꫗", 15)),
            this.GetReference(LanvoDex.Actions.PdfNamedAction.b("㵏鉑", 15), LanvoDex.Actions.PdfNamedAction.b("\u008b跑ᡓ⩕꫗", 15)),
            this.GetReference(LanvoDex.Actions.PdfNamedAction.b("㍏醑", 15), LanvoDex.Actions.PdfNamedAction.b("\u008b跑ᡓ⩕꫗", 15)),
            this.GetReference(LanvoDex.Actions.PdfNamedAction.b("뉏脑", 15), LanvoDex.Actions.PdfNamedAction.b("\u008b跑ᡓ⩕꫗", 15)),
            this.GetReference(LanvoDex.Actions.PdfNamedAction.b("₏䁑", 15), LanvoDex.Actions.PdfNamedAction.b("\u008b跑ᡓ⩕꫗", 15)),
            this.GetReference(LanvoDex.Actions.PdfNamedAction.b("홏䅑", 15), LanvoDex.Actions.PdfNamedAction.b("\u008b跑ᡓ⩕꫗", 15)),
            this.GetReference(LanvoDex.Actions.PdfNamedAction.b("ࡏ䵑", 15), LanvoDex.Actions.PdfNamedAction.b("\u008b跑ᡓ⩕꫗", 15)),
            this.GetReference(LanvoDex.Actions.PdfNamedAction.b("騏႑", 15), LanvoDex.Actions.PdfNamedAction.b("\u008b跑ᡓ⩕꫗", 15))
        };
    }
}
