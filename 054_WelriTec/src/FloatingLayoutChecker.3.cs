/*
 * Climbs a document object's owner chain to its nearest Section, and tests whether a string is
 * made only of punctuation.
 */
using System.Security.Permissions;
using WelriTec;

internal class FloatingLayoutChecker : LayoutBase
{
  private WelriTec.Section GetParentSection(WelriTec.DocumentObject A_0)
  {
    DocumentObject owner = A_0.Owner;
    // The search starts at the owner, so the object itself is never returned. A chain that ends
    // without a Section yields null.
    while (!(owner is Section))
    {
      if (owner != null)
        owner = owner.Owner;
      else
        break;
    }
    return owner as Section;
  }

  private bool IsPunctuationOnly(string A_0)
  {
    // Null or empty gives false, so "" does not count as punctuation-only.
    if (string.IsNullOrEmpty(A_0))
      return false;
    string str = A_0;
    for (int index = 0; index < str.Length; ++index)
    {
      char ch = str[index];
      if (!char.IsPunctuation(ch))
        return false;
    }
    return true;
  }
}
