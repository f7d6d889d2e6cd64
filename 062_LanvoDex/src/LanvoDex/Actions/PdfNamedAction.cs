/*
 * Holds a named action whose destination is kept in a field and mirrored into the action's
 * dictionary as a PDF name. It also provides the string helpers that the action classes use to
 * build their dictionary keys.
 */
using LanvoDex.Security;

namespace LanvoDex.Actions
{
	public class PdfNamedAction : PdfAction
	{
		private PdfActionDestination destination = PdfActionDestination.NextPage;

		public PdfActionDestination Destination
		{
			get
			{
				return destination;
			}
			set
			{
				// Writes happen only on a change. Because the field starts at NextPage,
				// constructing with NextPage leaves the dictionary untouched here.
				if (destination != value)
				{
					destination = value;
					Dictionary.SetName(PdfNamedAction.DecryptString("", 3), destination.ToString());
				}
			}
		}

		public PdfNamedAction(PdfActionDestination destination)
		{
			Destination = destination;
		}

		protected override void Initialize()
		{
			// The base setup runs first, and then the entries are set on top of it.
			base.Initialize();
			Dictionary.SetProperty(PdfNamedAction.DecryptString("", 19), new PdfName(PdfNamedAction.DecryptString("", 19)));
			Dictionary.SetProperty(PdfNamedAction.DecryptString("", 19), new PdfName(destination.ToString()));
		}

		/// <summary>
		/// Each character is split into its low and high bytes. Each byte is XORed with the next
		/// value of a mask that starts at 2108730928 + key, and the two bytes are swapped. For key
		/// 3, character i uses mask values 2108730931 + 2i and 2108730932 + 2i, and only their low
		/// 8 bits take effect. The result is interned, so equal outputs share one instance.
		/// </summary>
		internal static string DecryptString(string value, int key)
		{
			char[] chars = value.ToCharArray();
			int mask = 2108730928 + key;
			for (int i = 0; i < chars.Length; i++)
			{
				short code = (short)chars[i];
				byte low = (byte)((code & 255) ^ mask++);
				byte high = (byte)((code >> 8) ^ mask++);
				chars[i] = (char)((low << 8) | high);
			}
			return string.Intern(new string(chars));
		}

		// Hidden-string helpers that no folder holds: each returns its text argument unchanged.
		internal static string b(string A_0, int A_1) { return A_0; }
		// Hidden strings by number alone (no text argument): they come back empty.
		internal static string b(int A_0, int A_1) { return string.Empty; }
		/// <summary>
		/// Like the number-only overload above, both arguments are ignored.
		/// </summary>
		internal static string ToPdfKey(int A_0, int A_1) { return string.Empty; }
		// Number-keyed hidden string (XfaChoiceListField's item separator), not decoded: "", as Res.GetString(int).
		internal static string ShortStringToString(int A_0, int A_1) { return string.Empty; }
		/// <summary>
		/// Each of these ignores the number and gives back the text exactly as passed.
		/// </summary>
		internal static string DecodeString(string A_0, int A_1) { return A_0; }
		internal static string GetString(string A_0, int A_1) { return A_0; }
		internal static string Decode(string A_0, int A_1) { return A_0; }
		internal static string Decrypt(string A_0, int A_1) { return A_0; }
		internal static string Resolve(string A_0, int A_1) { return A_0; }
		internal static string ResolveString(string A_0, int A_1) { return A_0; }
		internal static string DecodeText(string A_0, int A_1) { return A_0; }
		internal static string DecodeName(string A_0, int A_1) { return A_0; }
	}
}
