/*
 * Constructor presets inherited spr2794 state: tqk gets a four-item ArrayList of PdfNamedAction.b
 * results, tqf gets one more such string, and tqg and tqj are set to true.
 */
using System.Collections;
using LanvoDex.Actions;


internal class DefaultDocumentSettings : spr2794
{
    public DefaultDocumentSettings()
    {
        this.tqk = new ArrayList(new string[4]
        {
      PdfNamedAction.b("", 10),
      PdfNamedAction.b("", 10),
      PdfNamedAction.b("", 10),
      PdfNamedAction.b("", 10)
        });
        this.tqf = PdfNamedAction.b("", 10);
        this.tqg = true;
        this.tqj = true;
    }
}
