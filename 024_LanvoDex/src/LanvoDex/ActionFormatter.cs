/*
 * Builds a space-separated string from an ActionInfo: the values of vsj and vsn first, then three
 * tokens for each NamedEntry that vso returns.
 */
using System.Text;

namespace LanvoDex
{
	internal class ActionFormatter
	{
		public static string Format(ActionInfo action)
		{
			StringBuilder stringBuilder = new StringBuilder();
			const string pdfFormatStr = "{0} ";
			stringBuilder.AppendFormat(pdfFormatStr, action.vsj());
			stringBuilder.AppendFormat(pdfFormatStr, action.vsn());
			if (action.vso() != null && action.vso().Length > 0)
			{
				stringBuilder.AppendFormat(pdfFormatStr);
				NamedEntry[] array = action.vso();
				foreach (NamedEntry entry in array)
				{
					stringBuilder.AppendFormat(pdfFormatStr, entry.aeav());
					stringBuilder.AppendFormat(pdfFormatStr, entry.aeaw());
					// Each entry gives three tokens. The third is "/" when aeax returns an
					// ActionTarget2; otherwise it is empty, which leaves just the trailing space.
					stringBuilder.AppendFormat(pdfFormatStr, entry.aeax() is ActionTarget2 ? "/" : "");
				}
			}
			else
			{
				stringBuilder.AppendFormat(pdfFormatStr);
			}
			return stringBuilder.ToString();
		}
	}
}
