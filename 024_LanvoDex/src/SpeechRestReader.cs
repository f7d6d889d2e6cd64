/// <summary>
/// Exposes the CSS rest-after and rest-before values from the CascadeResult given to StyleBase.
/// Each is looked up through jjy by its property type and an initial-value member.
/// </summary>
internal class SpeechRestReader : StyleBase {
    internal SpeechRestReader(CascadeResult result) : base(result) {
    }

    public spr435 RestAfterValue {
        get {
            return jjy<spr5524>(LanvoDex.General.Paper.Css.Model.PropertyType.RestAfter, spr5524.akvt).jap;
        }
    }

    public spr435 RestBeforeValue {
        get {
            return jjy<spr4980>(LanvoDex.General.Paper.Css.Model.PropertyType.RestBefore, spr4980.jaw).jap;
        }
    }
}
