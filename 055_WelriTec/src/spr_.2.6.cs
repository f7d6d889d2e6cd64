/*
 * Private helpers that find the nearest Section up an object's owner chain and test whether a
 * string is made only of punctuation.
 */
using WelriTec.Interface;
using Spire.License;
using System.Drawing.Drawing2D;
using System.Security.Principal;
using System.Resources;

internal class sprᷞ : sprℬ
{
	private WelriTec.Section FindOwnerSection(WelriTec.DocumentObject obj)
	{
		// Begins at obj.Owner, so obj itself is never returned even if it is a Section; null when
		// no ancestor is one.
		for (WelriTec.DocumentObject documentObject = obj.Owner; documentObject != null; documentObject = documentObject.Owner)
		{
			if (documentObject is WelriTec.Section)
			{
				return documentObject as WelriTec.Section;
			}
		}
		return null;
	}

	private bool IsAllPunctuation(string value)
	{
		// Empty or null yields false, not the vacuous true the loop would give.
		if (string.IsNullOrEmpty(value))
		{
			return false;
		}
		string text = value;
		for (int i = 0; i < text.Length; i++)
		{
			char c = text[i];
			if (!char.IsPunctuation(c))
			{
				return false;
			}
		}
		return true;
	}
}
