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
				if (destination != value)
				{
					destination = value;
					Dictionary.SetProperty(PdfNamedAction.DecryptString("", 3), destination.ToString());
				}
			}
		}

		public PdfNamedAction(PdfActionDestination destination)
		{
			Destination = destination;
		}

		protected override void Initialize()
		{
			base.Initialize();
			Dictionary.SetProperty(PdfNamedAction.DecryptString("", 19), new PdfName(PdfNamedAction.DecryptString("", 19)));
			Dictionary.SetProperty(PdfNamedAction.DecryptString("", 19), new PdfName(destination.ToString()));
		}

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
	}
}
