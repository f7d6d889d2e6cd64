/*
 * Holds a length as an unsigned twip count and converts it to points. It reports the raw value as
 * one name/value entry and as text, with no actions.
 */
using LanvoDex = LanvoDex;
using LanvoDex.Actions;

class TwipLength : PropertyBase2, IPropertyValue
{
    private uint value;
    internal TwipLength()
    {
    }
    internal TwipLength(uint twips)
    {
        this.value = twips;
    }

    public uint Twips()
    {
        return this.value;
    }

    public void SetTwips(uint twips)
    {
        this.value = twips;
    }

    public float Points()
    {
        // Twenty twips make one point, so 240 twips returns 12.
        return (float)this.value / 20F;
    }

    #region implicit interface implementation
    public ActionInfo[] GetActionInfos()
    {
        return new ActionInfo[0];
    }

    public ActionEntry[] GetNameValues()
    {
        return new ActionEntry[]
        {
            new ActionEntry(PdfNamedAction.b("", 9),this.value.ToString())
        };
    }

    public string AsText()
    {
        return this.value.ToString();
    }
    #endregion
}
