/*
 * Stores a text value and turns it into a color through ColorParser2.yld. Clone copies the text
 * into a new instance and then runs the inherited helper on the copy.
 */
using System.Drawing.Imaging;
using LanvoDex;
using LanvoDex.Exporting.XPS.Schema;
using LanvoDex.Exporting.XPS.Exceptions;

partial class TextValue : Fill2
{
    public TextValue()
    {
    }

    public TextValue(string text)
    {
        dog = text;
    }

    public string GetText()
    {
        // Null text is replaced with an empty string here, so ToColor and Clone never pass null
        // on.
        if (dog == null)
        {
            dog = string.Empty;
        }
        return dog;
    }

    public void SetText(string text)
    {
        dog = text;
    }

    protected override ArgbColor ToColor(IThemeResolver resolver)
    {
        return ColorParser2.yld(GetText());
    }

    public override ColorValue2 Clone()
    {
        TextValue copy = new TextValue();
        copy.SetText(GetText());
        __nef2d127de37b942baad06145(copy);
        return copy;
    }
}
