/*
 * Builds a text description of an outline with format strings decrypted using key 12. It writes
 * the First and Second values, then three formatted pieces per item, or a fixed fallback text when
 * there are no items.
 */
#pragma warning disable

#region Using Directives

using System.Text;

using LanvoDex.Actions;

#endregion

internal class OutlineFormatter
	{
		public static string Format(OutlineData data)
		{
			int key = 12;
			StringBuilder stringBuilder = new StringBuilder();
			stringBuilder.AppendFormat(PdfNamedAction.DecryptString("", key), data.First);
			stringBuilder.AppendFormat(PdfNamedAction.DecryptString("", key), data.Second);
			// A null Items array is treated like an empty one and takes the else branch.
			if (null != data.Items && data.Items.Length > 0)
			{
				stringBuilder.AppendFormat(PdfNamedAction.DecryptString("", key));
				OutlineItem[] array = data.Items;
				foreach (OutlineItem item in array)
				{
					stringBuilder.AppendFormat(PdfNamedAction.DecryptString("", key), item.GetFirst());
					stringBuilder.AppendFormat(PdfNamedAction.DecryptString("", key), item.GetSecond());
					// Which of the two decrypted strings is inserted depends only on whether the
					// item's GetKind returns an OutlineCurve.
					stringBuilder.AppendFormat(PdfNamedAction.DecryptString("", key), item.GetKind() is OutlineCurve ? PdfNamedAction.DecryptString("", key) : PdfNamedAction.DecryptString("", key));
				}
			}
			else
			{
				stringBuilder.AppendFormat(PdfNamedAction.DecryptString("", key));
			}
			return stringBuilder.ToString();
		}
	}
