/*
 * A font factory whose Name is the result of PdfNamedAction.b called with 0.
 */
using System.Drawing.Drawing2D;
using LanvoDex.Actions;

internal class NamedStringValue : IFontFactory
{

    public override string Name
    {
        get
        {
            int num = 0;
            return PdfNamedAction.b("", num);
        }
    }

}
