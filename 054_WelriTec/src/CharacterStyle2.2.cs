/*
 * Defines a character style that always reports StyleType.CharacterStyle, exposes its base style
 * only when that base is also a CharacterStyle2 (null otherwise), and clones through the inherited
 * CloneImpl.
 */
using WelriTec;
using WelriTec.Interface;
using WelriTec.Formatting;
using WelriTec.Documents;


class CharacterStyle2 : Style,IStyle
{

    public CharacterStyle2 BaseCharacterStyle
    {
        get
        {
            return this.BaseStyle as CharacterStyle2;
        }
    }

    public override StyleType StyleType
    {
        get
        {
            return StyleType.CharacterStyle;
        }
    }

    internal CharacterStyle2(Document doc)
        : base(doc)
    {

    }
    
    public override IStyle Clone()
    {
        return (IStyle)CloneImpl();
    }

    IStyle IStyle.Clone()
    {
        return Clone();
    }
}
