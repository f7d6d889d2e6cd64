[global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
[global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
internal class StringResources {
    
    private static global::System.Resources.ResourceManager resourceMan;
    
    private static global::System.Globalization.CultureInfo resourceCulture;
    
    [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
    internal StringResources() {
    }
    
    internal static global::System.Resources.ResourceManager ResourceManager() {
        if (object.ReferenceEquals(resourceMan, null)) {
            global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("Spire.Spreadsheet.WPF.Resources.Strings", typeof(StringResources).Assembly);
            resourceMan = temp;
        }
        return resourceMan;
    }
    
    internal static global::System.Globalization.CultureInfo GetCulture() {
        return resourceCulture;
    }
    
    internal static void SetCulture(global::System.Globalization.CultureInfo value) {
        resourceCulture = value;
    }
    
    private static string GetLocalized(int seed) {
        return ResourceManager().GetString(global::XamlGeneratedNamespace.GeneratedInternalTypeHelper.DecryptString("", seed), resourceCulture);
    }
    
    internal static string LocalizedText001() { return GetLocalized(3); }
    internal static string LocalizedText002() { return GetLocalized(15); }
    internal static string LocalizedText003() { return GetLocalized(17); }
    internal static string LocalizedText004() { return GetLocalized(8); }
    internal static string LocalizedText005() { return GetLocalized(9); }
    internal static string LocalizedText006() { return GetLocalized(5); }
    internal static string LocalizedText007() { return GetLocalized(5); }
    internal static string LocalizedText008() { return GetLocalized(17); }
    internal static string LocalizedText009() { return GetLocalized(9); }
    internal static string LocalizedText010() { return GetLocalized(13); }
    internal static string LocalizedText011() { return GetLocalized(7); }
    internal static string LocalizedText012() { return GetLocalized(11); }
    internal static string LocalizedText013() { return GetLocalized(18); }
    internal static string LocalizedText014() { return GetLocalized(2); }
    internal static string LocalizedText015() { return GetLocalized(8); }
    internal static string LocalizedText016() { return GetLocalized(2); }
    internal static string LocalizedText017() { return GetLocalized(3); }
    internal static string LocalizedText018() { return GetLocalized(19); }
    internal static string LocalizedText019() { return GetLocalized(11); }
    internal static string LocalizedText020() { return GetLocalized(11); }
    internal static string LocalizedText021() { return GetLocalized(11); }
    internal static string LocalizedText022() { return GetLocalized(1); }
    internal static string LocalizedText023() { return GetLocalized(12); }
    internal static string LocalizedText024() { return GetLocalized(2); }
    internal static string LocalizedText025() { return GetLocalized(14); }
    internal static string LocalizedText026() { return GetLocalized(6); }
    internal static string LocalizedText027() { return GetLocalized(14); }
    internal static string LocalizedText028() { return GetLocalized(8); }
    internal static string LocalizedText029() { return GetLocalized(3); }
    internal static string LocalizedText030() { return GetLocalized(14); }
    internal static string LocalizedText031() { return GetLocalized(9); }
    internal static string LocalizedText032() { return GetLocalized(13); }
    internal static string LocalizedText033() { return GetLocalized(1); }
    internal static string LocalizedText034() { return GetLocalized(3); }
    internal static string LocalizedText035() { return GetLocalized(17); }
    internal static string LocalizedText036() { return GetLocalized(8); }
    internal static string LocalizedText037() { return GetLocalized(4); }
    internal static string LocalizedText038() { return GetLocalized(1); }
    internal static string LocalizedText039() { return GetLocalized(14); }
    internal static string LocalizedText040() { return GetLocalized(16); }
    internal static string LocalizedText041() { return GetLocalized(4); }
    internal static string LocalizedText042() { return GetLocalized(1); }
    internal static string LocalizedText043() { return GetLocalized(13); }
    internal static string LocalizedText044() { return GetLocalized(5); }
    internal static string LocalizedText045() { return GetLocalized(12); }
    internal static string LocalizedText046() { return GetLocalized(6); }
    internal static string LocalizedText047() { return GetLocalized(16); }
    internal static string LocalizedText048() { return GetLocalized(7); }
    internal static string LocalizedText049() { return GetLocalized(4); }
    internal static string LocalizedText050() { return GetLocalized(14); }
    internal static string LocalizedText051() { return GetLocalized(10); }
    internal static string LocalizedText052() { return GetLocalized(19); }
    internal static string LocalizedText053() { return GetLocalized(5); }
    internal static string LocalizedText054() { return GetLocalized(9); }
    internal static string LocalizedText055() { return GetLocalized(16); }
    internal static string LocalizedText056() { return GetLocalized(2); }
    internal static string LocalizedText057() { return GetLocalized(2); }
    internal static string LocalizedText058() { return GetLocalized(15); }
    internal static string LocalizedText059() { return GetLocalized(13); }
    internal static string LocalizedText060() { return GetLocalized(3); }
    internal static string LocalizedText061() { return GetLocalized(10); }
    internal static string LocalizedText062() { return GetLocalized(17); }
    internal static string LocalizedText063() { return GetLocalized(13); }
    internal static string LocalizedText064() { return GetLocalized(15); }
    internal static string LocalizedText065() { return GetLocalized(4); }
    internal static string LocalizedText066() { return GetLocalized(13); }
    internal static string LocalizedText067() { return GetLocalized(10); }
    internal static string LocalizedText068() { return GetLocalized(15); }
    internal static string LocalizedText069() { return GetLocalized(4); }
    internal static string LocalizedText070() { return GetLocalized(19); }
    internal static string LocalizedText071() { return GetLocalized(18); }
    internal static string LocalizedText072() { return GetLocalized(1); }
    internal static string LocalizedText073() { return GetLocalized(5); }
    internal static string LocalizedText074() { return GetLocalized(14); }
    internal static string LocalizedText075() { return GetLocalized(6); }
    internal static string LocalizedText076() { return GetLocalized(9); }
    internal static string LocalizedText077() { return GetLocalized(7); }
    internal static string LocalizedText078() { return GetLocalized(7); }
    internal static string LocalizedText079() { return GetLocalized(9); }
    internal static string LocalizedText080() { return GetLocalized(7); }
    internal static string LocalizedText081() { return GetLocalized(9); }
    internal static string LocalizedText082() { return GetLocalized(6); }
    internal static string LocalizedText083() { return GetLocalized(3); }
    internal static string LocalizedText084() { return GetLocalized(8); }
    internal static string LocalizedText085() { return GetLocalized(4); }
    internal static string LocalizedText086() { return GetLocalized(9); }
    internal static string LocalizedText087() { return GetLocalized(8); }
    internal static string LocalizedText088() { return GetLocalized(11); }
    internal static string LocalizedText089() { return GetLocalized(7); }
    internal static string LocalizedText090() { return GetLocalized(15); }
    internal static string LocalizedText091() { return GetLocalized(5); }
    internal static string LocalizedText092() { return GetLocalized(9); }
    internal static string LocalizedText093() { return GetLocalized(8); }
    internal static string LocalizedText094() { return GetLocalized(10); }
    internal static string LocalizedText095() { return GetLocalized(5); }
    internal static string LocalizedText096() { return GetLocalized(7); }
    internal static string LocalizedText097() { return GetLocalized(8); }
    internal static string LocalizedText098() { return GetLocalized(18); }
    internal static string LocalizedText099() { return GetLocalized(1); }
    internal static string LocalizedText100() { return GetLocalized(19); }
    internal static string LocalizedText101() { return GetLocalized(16); }
    internal static string LocalizedText102() { return GetLocalized(1); }
    internal static string LocalizedText103() { return GetLocalized(3); }
    internal static string LocalizedText104() { return GetLocalized(4); }
    internal static string LocalizedText105() { return GetLocalized(16); }
    internal static string LocalizedText106() { return GetLocalized(8); }
    internal static string LocalizedText107() { return GetLocalized(14); }
    internal static string LocalizedText108() { return GetLocalized(10); }
    internal static string LocalizedText109() { return GetLocalized(2); }
    internal static string LocalizedText110() { return GetLocalized(6); }
    internal static string LocalizedText111() { return GetLocalized(14); }
    internal static string LocalizedText112() { return GetLocalized(15); }
    internal static string LocalizedText113() { return GetLocalized(5); }
    internal static string LocalizedText114() { return GetLocalized(6); }
    internal static string LocalizedText115() { return GetLocalized(13); }
    internal static string LocalizedText116() { return GetLocalized(3); }
    internal static string LocalizedText117() { return GetLocalized(13); }
    internal static string LocalizedText118() { return GetLocalized(5); }
    internal static string LocalizedText119() { return GetLocalized(10); }
    internal static string LocalizedText120() { return GetLocalized(14); }
    internal static string LocalizedText121() { return GetLocalized(4); }
    internal static string LocalizedText122() { return GetLocalized(18); }
    internal static string LocalizedText123() { return GetLocalized(7); }
    internal static string LocalizedText124() { return GetLocalized(9); }
    internal static string LocalizedText125() { return GetLocalized(14); }
    internal static string LocalizedText126() { return GetLocalized(8); }
    internal static string LocalizedText127() { return GetLocalized(13); }
    internal static string LocalizedText128() { return GetLocalized(14); }
    internal static string LocalizedText129() { return GetLocalized(9); }
    internal static string LocalizedText130() { return GetLocalized(19); }
    internal static string LocalizedText131() { return GetLocalized(1); }
    internal static string LocalizedText132() { return GetLocalized(9); }
    internal static string LocalizedText133() { return GetLocalized(6); }
    internal static string LocalizedText134() { return GetLocalized(9); }
    internal static string LocalizedText135() { return GetLocalized(10); }
    internal static string LocalizedText136() { return GetLocalized(8); }
    internal static string LocalizedText137() { return GetLocalized(3); }
    internal static string LocalizedText138() { return GetLocalized(19); }
    internal static string LocalizedText139() { return GetLocalized(11); }
    internal static string LocalizedText140() { return GetLocalized(15); }
    internal static string LocalizedText141() { return GetLocalized(15); }
    internal static string LocalizedText142() { return GetLocalized(18); }
    internal static string LocalizedText143() { return GetLocalized(8); }
    internal static string LocalizedText144() { return GetLocalized(0); }
    internal static string LocalizedText145() { return GetLocalized(0); }
    internal static string LocalizedText146() { return GetLocalized(9); }
    internal static string LocalizedText147() { return GetLocalized(3); }
    internal static string LocalizedText148() { return GetLocalized(1); }
    internal static string LocalizedText149() { return GetLocalized(17); }
    internal static string LocalizedText150() { return GetLocalized(1); }
    internal static string LocalizedText151() { return GetLocalized(13); }
    internal static string LocalizedText152() { return GetLocalized(2); }
    internal static string LocalizedText153() { return GetLocalized(7); }
    internal static string LocalizedText154() { return GetLocalized(6); }
    internal static string LocalizedText155() { return GetLocalized(15); }
    internal static string LocalizedText156() { return GetLocalized(18); }
    internal static string LocalizedText157() { return GetLocalized(14); }
    internal static string LocalizedText158() { return GetLocalized(13); }
    internal static string LocalizedText159() { return GetLocalized(10); }
    internal static string LocalizedText160() { return GetLocalized(7); }
    internal static string LocalizedText161() { return GetLocalized(14); }
    internal static string LocalizedText162() { return GetLocalized(19); }
    internal static string LocalizedText163() { return GetLocalized(1); }
    internal static string LocalizedText164() { return GetLocalized(3); }
    internal static string LocalizedText165() { return GetLocalized(5); }
    internal static string LocalizedText166() { return GetLocalized(5); }
    internal static string LocalizedText167() { return GetLocalized(9); }
    internal static string LocalizedText168() { return GetLocalized(16); }
    internal static string LocalizedText169() { return GetLocalized(15); }
    internal static string LocalizedText170() { return GetLocalized(5); }
    internal static string LocalizedText171() { return GetLocalized(0); }
    internal static string LocalizedText172() { return GetLocalized(14); }
    internal static string LocalizedText173() { return GetLocalized(13); }
    internal static string LocalizedText174() { return GetLocalized(15); }
    internal static string LocalizedText175() { return GetLocalized(19); }
    internal static string LocalizedText176() { return GetLocalized(5); }
    internal static string LocalizedText177() { return GetLocalized(10); }
    internal static string LocalizedText178() { return GetLocalized(6); }
    internal static string LocalizedText179() { return GetLocalized(8); }
    internal static string LocalizedText180() { return GetLocalized(4); }
    internal static string LocalizedText181() { return GetLocalized(5); }
    internal static string LocalizedText182() { return GetLocalized(12); }
    internal static string LocalizedText183() { return GetLocalized(17); }
    internal static string LocalizedText184() { return GetLocalized(7); }
    internal static string LocalizedText185() { return GetLocalized(5); }
    internal static string LocalizedText186() { return GetLocalized(18); }
    internal static string LocalizedText187() { return GetLocalized(1); }
    internal static string LocalizedText188() { return GetLocalized(19); }
    internal static string LocalizedText189() { return GetLocalized(13); }
    internal static string LocalizedText190() { return GetLocalized(12); }
    internal static string LocalizedText191() { return GetLocalized(13); }
    internal static string LocalizedText192() { return GetLocalized(10); }
    internal static string LocalizedText193() { return GetLocalized(8); }
    internal static string LocalizedText194() { return GetLocalized(3); }
    internal static string LocalizedText195() { return GetLocalized(1); }
    internal static string LocalizedText196() { return GetLocalized(16); }
    internal static string LocalizedText197() { return GetLocalized(17); }
    internal static string LocalizedText198() { return GetLocalized(4); }
    internal static string LocalizedText199() { return GetLocalized(15); }
    internal static string LocalizedText200() { return GetLocalized(15); }
    internal static string LocalizedText201() { return GetLocalized(0); }
    internal static string LocalizedText202() { return GetLocalized(7); }
    internal static string LocalizedText203() { return GetLocalized(5); }
    internal static string LocalizedText204() { return GetLocalized(11); }
    internal static string LocalizedText205() { return GetLocalized(1); }
    internal static string LocalizedText206() { return GetLocalized(19); }
    internal static string LocalizedText207() { return GetLocalized(9); }
    internal static string LocalizedText208() { return GetLocalized(12); }
    internal static string LocalizedText209() { return GetLocalized(7); }
    internal static string LocalizedText210() { return GetLocalized(10); }
    internal static string LocalizedText211() { return GetLocalized(8); }
    internal static string LocalizedText212() { return GetLocalized(7); }
    internal static string LocalizedText213() { return GetLocalized(4); }
    internal static string LocalizedText214() { return GetLocalized(5); }
    internal static string LocalizedText215() { return GetLocalized(2); }
    internal static string LocalizedText216() { return GetLocalized(2); }
    internal static string LocalizedText217() { return GetLocalized(1); }
    internal static string LocalizedText218() { return GetLocalized(14); }
    internal static string LocalizedText219() { return GetLocalized(18); }
    internal static string LocalizedText220() { return GetLocalized(6); }
    internal static string LocalizedText221() { return GetLocalized(3); }
    internal static string LocalizedText222() { return GetLocalized(9); }
    internal static string LocalizedText223() { return GetLocalized(2); }
    internal static string LocalizedText224() { return GetLocalized(2); }
    internal static string LocalizedText225() { return GetLocalized(11); }
    internal static string LocalizedText226() { return GetLocalized(10); }
    internal static string LocalizedText227() { return GetLocalized(5); }
    internal static string LocalizedText228() { return GetLocalized(9); }
    internal static string LocalizedText229() { return GetLocalized(13); }
    internal static string LocalizedText230() { return GetLocalized(2); }
    internal static string LocalizedText231() { return GetLocalized(8); }
    internal static string LocalizedText232() { return GetLocalized(5); }
    internal static string LocalizedText233() { return GetLocalized(11); }
    internal static string LocalizedText234() { return GetLocalized(13); }
    internal static string LocalizedText235() { return GetLocalized(4); }
    internal static string LocalizedText236() { return GetLocalized(18); }
    internal static string LocalizedText237() { return GetLocalized(6); }
    internal static string LocalizedText238() { return GetLocalized(5); }
    internal static string LocalizedText239() { return GetLocalized(5); }
    internal static string LocalizedText240() { return GetLocalized(6); }
    internal static string LocalizedText241() { return GetLocalized(9); }
    internal static string LocalizedText242() { return GetLocalized(9); }
    internal static string LocalizedText243() { return GetLocalized(12); }
    internal static string LocalizedText244() { return GetLocalized(3); }
    internal static string LocalizedText245() { return GetLocalized(4); }
    internal static string LocalizedText246() { return GetLocalized(6); }
    internal static string LocalizedText247() { return GetLocalized(5); }
    internal static string LocalizedText248() { return GetLocalized(2); }
    internal static string LocalizedText249() { return GetLocalized(1); }
    internal static string LocalizedText250() { return GetLocalized(18); }
    internal static string LocalizedText251() { return GetLocalized(14); }
    internal static string LocalizedText252() { return GetLocalized(3); }
    internal static string LocalizedText253() { return GetLocalized(6); }
}
