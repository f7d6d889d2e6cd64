/*
 * Describes one character set: its code page, names, culture, encoder, decoder and fallback links,
 * filled in through the internal setters after construction. The static lookups read the maps of
 * CodePageCatalog.Default by code page or by name. The list of code pages is built on first use
 * and cached, following the fallback charset chain or the table's default code pages.
 */
using System.Globalization;

/// <summary>
/// Describes a character set known to the code page catalog.
/// </summary>
internal class Charset2 
{
    /// <summary>
    /// Cached result of ResolveCodePages; stays null until first resolved or until SetCodePages
    /// assigns it.
    /// </summary>
    private int[] codePages;
    private CultureInfo culture;
    private string webName;
    private int codePage;
    private CodePageInfo fallbackMapping;
    private string name;
    private string aliasName;
    private Charset2 fallbackCharset;
    private CodePageInfo encoder;
    private CodePageInfo decoder;

    internal Charset2(int codePage, string name) {
        this.codePage = codePage;
        this.name = name;
    }

    /// <summary>
    /// The first call builds and caches the list, so later calls return it and ignore the tables
    /// argument. A charset with no fallback, or whose fallback is itself, builds on
    /// tables.DefaultCodePages; otherwise the fallback's own list is resolved first, recursively,
    /// and used as the base.
    /// </summary>
    internal int[] ResolveCodePages(CodePageCatalog.Tables tables) {
        if (codePages == null) {
            codePages = CodePageCatalog.BuildCodePages(this,
                fallbackCharset == null || fallbackCharset == this
                    ? tables.DefaultCodePages
                    : fallbackCharset.ResolveCodePages(tables));
        }

        return codePages;
    }

    /// <summary>
    /// Throws CharsetNotFoundException when the catalog's code page map has no entry;
    /// TryFromCodePage is the non-throwing form.
    /// </summary>
    public static Charset2 FromCodePage(int codePage){
        Charset2 charset;

        if (!TryFromCodePage(codePage, out charset))
            throw new CharsetNotFoundException(codePage);

        return charset;
    }

    public static Charset2 FromName(string name){
        Charset2 charset;

        if (!TryFromName(name, out charset))
            throw new CharsetNotFoundException(name);

        return charset;
    }

    /// <summary>
    /// With no culture set, the invariant culture is returned instead of null.
    /// </summary>
    public CultureInfo GetCulture(){
        if (culture == null) {
            return CultureInfo.InvariantCulture;
        }
        return this.culture;
    }

    /// <summary>
    /// Unlike GetCulture, this turns the stored culture's name into a specific culture. If
    /// CreateSpecificCulture rejects the name with ArgumentException, the invariant culture is
    /// returned instead of the error.
    /// </summary>
    internal CultureInfo GetSpecificCulture(){
        if (this.culture == null) {
            return CultureInfo.InvariantCulture;
        }

        try {
            return CultureInfo.CreateSpecificCulture(culture.Name);
        }
        catch (System.ArgumentException) {
            return CultureInfo.InvariantCulture;
        }
    }

    /// <summary>
    /// Replaces the cached list outright; assigning null makes the next ResolveCodePages call
    /// rebuild it.
    /// </summary>
    internal void SetCodePages(int[] codePages) {
        this.codePages = codePages;
    }

    internal void SetCulture(CultureInfo culture){
        this.culture = culture;
    }

    internal void SetWebName(string webName) {
        this.webName = webName;
    }

    internal void SetFallbackMapping(CodePageInfo fallbackMapping) {
        this.fallbackMapping = fallbackMapping;
    }

    internal void SetAliasName(string aliasName) {
        this.aliasName = aliasName;
    }

    internal void SetFallbackCharset(Charset2 fallbackCharset) {
        this.fallbackCharset = fallbackCharset;
    }

    internal void SetEncoder(CodePageInfo encoder) {
        this.encoder = encoder;
    }

    internal void SetDecoder(CodePageInfo decoder) {
        this.decoder = decoder;
    }

    public static bool TryFromCodePage(int codePage, out Charset2 charset){
        return CodePageCatalog.Default.CodePageMap.TryGetValue(codePage, out charset);
    }

    public static bool TryFromName(string name, out Charset2 charset){
        // A null name returns false here, so null never reaches the name map lookup.
        if (name == null) { charset = null; return false; }

        return CodePageCatalog.Default.NameMap.TryGetValue(name, out charset);
    }

    /// <summary>
    /// Resolves against the default catalog, so the first read builds and caches the list from its
    /// tables.
    /// </summary>
    internal int[] CodePages{
        get{
            return this.ResolveCodePages(CodePageCatalog.Default);
        }
    }

    public static Charset2 DefaultCharset{
        get {
            return CodePageCatalog.Default.DefaultCharset;
        }
    }

    public string WebName{
        get {
            return webName;
        }
    }

    public static Charset2 UnknownCharset{
        get {
            return CodePageCatalog.Default.UnknownCharset;
        }
    }

    public int CodePage{
        get{
            return codePage;
        }
    }

    public CodePageInfo FallbackMapping{
        get{
            return fallbackMapping;
        }
    }

    public string Name{
        get{
            return name;
        }
    }

    public string AliasName{
        get{
            return aliasName;
        }
    }

    public Charset2 FallbackCharset{
        get{
            return fallbackCharset;
        }
    }

    public CodePageInfo Encoder{
        get{
            return encoder;
        }
    }

    public CodePageInfo Decoder{
        get{
            return decoder;
        }
    }
}
