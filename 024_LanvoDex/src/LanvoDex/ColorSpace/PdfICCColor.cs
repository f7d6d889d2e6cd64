/*
 * XORs each character of a string with a key.
 */
namespace LanvoDex.ColorSpace
{
	class PdfICCColor {
		public static string Decode(string cs, int n) { char[] c=cs.ToCharArray(); for(int i=0;i<c.Length;i++)c[i]=(char)(c[i]^n); return new string(c);}
	} 
}
