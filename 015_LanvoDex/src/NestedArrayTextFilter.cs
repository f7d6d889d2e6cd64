/*
 * Copies each processed byte into a string buffer while counting '[' and ']' nesting. ReadEncoded
 * accepts its byte match only at nesting depth zero, so a match inside brackets does not count.
 * Finish turns the buffer into Text, and the reset method clears buffer, text and depth before
 * calling the base.
 */
using System.Text;

internal class NestedArrayTextFilter : ActionBase
{
   private string text;

   private StringBuilder buffer;

   private int depth;

   public NestedArrayTextFilter(ActionBase parent, byte[] data)
       : base(parent, data)
   {
       base.hqe(true);
       hpl = new byte[1][] { Encoding.ASCII.GetBytes(LanvoDex.Actions.PdfNamedAction.b("ߵޯܫ۝ۋۢһѷұ᥮ӫтѬбཤཧཡ࿳࿮྇ྔ྆ၝతശതࠉઑ᷍Ố", 13)) };
       hpk = new byte[1][] { Encoding.ASCII.GetBytes(LanvoDex.Actions.PdfNamedAction.b("ߵޯܫ۝ۋۢһѷұᱯӫтѬбཤཧཡ࿳࿮྇ྔ྆ၝతശതࠉஏ᷍Ợ", 13)) };
       buffer = new StringBuilder();
   }

   public string Text
   {
       get
       {
           return text;
       }
       set
       {
           text = value;
       }
   }

   public override void __n0e17daca5f3e175f448bacac()
   {
       text = null;
       buffer = new StringBuilder();
       depth = 0;
       base.hqe();
   }

   protected override byte[] ReadEncoded(int position, out int end)
   {
       end = -1;
       // A match is reported with end at its own start position and returns the matched bytes.
       byte[] bytes = Encoding.ASCII.GetBytes(LanvoDex.Actions.PdfNamedAction.b("ߵޯܫ۝ۋۢһѷұᱯ¨¡¥£¤¦¯Ѭбཤཧཡ", 3));
       if (!ByteUtilities.MatchesAt(hpn, position, bytes))
       {
           return null;
       }
       // Inside brackets the match is ignored and the bytes are processed as content.
       if (depth != 0)
       {
           return null;
       }
       end = position;
       return bytes;
   }

   protected override void ProcessByte(int position)
   {
       switch (hpn[position])
       {
           // 91 and 93 are ASCII '[' and ']'; an unmatched ']' drives depth negative, and after
           // that no match is accepted.
           case 91:
               depth++;
               break;
           case 93:
               depth--;
               break;
       }
       // ASCII decoding turns any byte above 127 into '?'.
       buffer.Append(Encoding.ASCII.GetString(new byte[1] { hpn[position] }));
       base.hpz(position);
   }

   protected override void Finish()
   {
       text = buffer.ToString();
       base.hqg();
   }
}
