/*
 * Keeps a base FontInfo built at construction and a request recorded by SetFont; UpdateFont
 * reconciles the request, reusing the base or a previous derived font when possible and otherwise
 * building a new wob and calling wof.
 */
using System.Drawing;

internal partial class StyledFontHolder : FontElementBase {
    internal StyledFontHolder(string name, int size, System.Drawing.FontStyle style, bool flag) : base(flag) {
        afim = true;
        woa = new FontInfo(name, size, style, true, (FontInfo)null);
        woe();
    }
    internal void SetFont(string name, int size, System.Drawing.FontStyle style) {
        afin = true;
        // Clearing afim marks the holder unloaded until UpdateFont handles the request.
        afim = false;
        afio = name;
        afip = size;
        afiq = style;
    }
    [System.Runtime.CompilerServices.SpecialName]
    protected override bool IsLoaded() {
        return afim;
    }
    protected override void OnInitialize() {
    }
    protected override void UpdateFont() {
        if (afio == null) {
            afim = true;
            return;
        }
        // A request matching woa in name, style and size needs no derived font.
        if (woa.ahqc(afio, afiq)) {
            if (woa.ahqc() == afip) {
                afim = true;
                return;
            }
            if (wob != null && wob.ahqc(afio, afiq)) {
                if (wob.ahqc() == afip) {
                    return;
                }
                // A matching wob of another size is rebuilt from its own ahqf value when that is
                // non-null.
                if (wob.ahqf() != null) {
                    wob = new FontInfo(afio, afip, afiq, wob.ahqf());
                    wof();
                    return;
                }
            }
        }
        wob = new FontInfo(afio, afip, afiq, woa.ahqf());
        wof();
    }
    [System.Runtime.CompilerServices.SpecialName]
    public override double __n4e07408562bedb8b60ce05c1() {
        return afir;
    }
    public void SetSize(double size) {
        afir = size;
    }
}
