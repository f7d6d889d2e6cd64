/*
 * Exposes the pause-after and pause-before style properties, both returned as sprể.
 */
using LanvoDex.General.Paper.Css.Model;

class PauseStyle : StyleBase {

    internal PauseStyle(StyleContext A_0) : base(A_0) {
    }

    public sprể PauseAfter() {
        return this.ᜀ<ael>(PropertyType.PauseAfter, ael.ᜁ()).Header().ᜅ();
    }

    public sprể PauseBefore() {
        // Uses spr᳘ where PauseAfter uses ael, but both end in sprể.
        return this.ᜀ<spr᳘>(PropertyType.PauseBefore, spr᳘.ᜁ()).Header().ᜅ();
    }
}
