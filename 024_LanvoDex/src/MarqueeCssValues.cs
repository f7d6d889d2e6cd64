/// <summary>
/// Exposes marquee CSS settings as typed values: each getter asks jnq for one property type,
/// passing a default from its value class, then unwraps the result. LoopCount and PlayCount read
/// floats, and the others return enum values.
/// </summary>
internal class MarqueeCssValues : spr2326 {
    internal MarqueeCssValues(spr432 source) : base(source) {}

    public LanvoDex.General.Paper.Css.Model.MarqueeDirection Direction {
        get {
            return this.jnq<spr2911>(LanvoDex.General.Paper.Css.Model.PropertyType.MarqueeDirection, spr2911.sjm()).jeh().jel();
        }
    }
    public LanvoDex.General.Paper.Css.Model.MarqueeSpeed Speed {
        get {
            return this.jnq<spr3883>(LanvoDex.General.Paper.Css.Model.PropertyType.MarqueeSpeed, spr3883.jff()).jeh().jel();
        }
    }
    public LanvoDex.General.Paper.Css.Model.MarqueeStyle Style {
        get {
            return this.jnq<spr2010>(LanvoDex.General.Paper.Css.Model.PropertyType.MarqueeStyle, spr2010.aevm()).jeh().jel();
        }
    }
    public int LoopCount {
        get {
            // Infinity is checked first because casting it to int has no defined result; a finite
            // value such as 3.7 truncates to 3.
            float loops = this.jnq<spr3289>(LanvoDex.General.Paper.Css.Model.PropertyType.MarqueeLoop, spr3289.lsn()).jeh().jfq().joj();
            if (float.IsPositiveInfinity(loops)) {
               return int.MaxValue;
            }
            return (int)loops;
        }
    }

    public float PlayCount {
        get {
            return this.jnq<spr4761>(LanvoDex.General.Paper.Css.Model.PropertyType.MarqueePlayCount, spr4761.amyv()).jeh().jfq().joj();
        }
    }
}
