/*
 * Works out which font name to use for the current font. ResolveFontName reads a name entry from
 * documentContext and, for a Type0 font, lets the first descendant's BaseFont override it. It then
 * unescapes the name and removes any prefix before '+'. Symbolic names are shortened and altered
 * if they collide with a known name; other names go through a substitution chain, lose any suffix,
 * and are mapped through FontFileNames. ResolveFontEntry runs a similar pipeline but returns the
 * raw base name paired with the processed embedded name, and records the pair in lastEntry.
 */
using System;
using System.Collections.Generic;
using System.Drawing.Imaging;

using LanvoDex.Actions;
using LanvoDex.General.Render.Font;

internal partial class FontCatalog
{
 #region 成员函数
 /// <summary>
 /// 解析当前字体名
 /// </summary>
 /// <returns>字体名</returns>
 private string ResolveFontName()
 {
  // stringKey is passed unchanged to every PdfNamedAction.b call in this method; length is how
  // many trailing characters the collision branch replaces.
  int stringKey = 5;
  const int length = 5;//字体名后缀长度

  // This runs before the early return, so it happens even when no name entry exists.
  LoadInstalledFonts();
  string toyKey = string.Empty;

  // With no entry the result is empty, and baseName keeps its earlier value.
  if (!documentContext.ContainsKey2(PdfNamedAction.b("", stringKey)))
  {
   return toyKey;
  }

  PdfName fontName = PdfStringHelpers.ConvertToPdfName(documentContext.kiu(PdfNamedAction.b("", stringKey)));
  toyKey = fontName.aeee();
  // baseName stores the raw entry before the descendant override and hex unescaping are applied.
  baseName = toyKey;
  string recordBaseKey = GetBaseFontName();
  // An empty result from GetBaseFontName means no override, so the document's own entry is used.
  if (recordBaseKey != "" && recordBaseKey != fontName.aeee())
  {
   toyKey = recordBaseKey;
  }

  toyKey = PdfStringHelpers.UnescapeHexNames(toyKey);

  #region 去掉前缀
  // Only the segment after the first '+' is kept, e.g. "ABCDEF+Arial" becomes "Arial". Symbolic
  // names keep their prefix.
  if (toyKey.Contains("+") && !IsSymbolic)
  {
   toyKey = toyKey.Split('+')[1];
  }
  #endregion

  if (IsSymbolic)
  {
   if (toyKey.Contains(PdfNamedAction.b("", stringKey)))
   {
    toyKey = toyKey.Replace(PdfNamedAction.b("", stringKey), PdfNamedAction.b("", stringKey));
   }
   if (toyKey.Contains(PdfNamedAction.b("", stringKey)))
   {
    toyKey = PdfNamedAction.b("", stringKey);
   }
   if (toyKey.Contains(PdfNamedAction.b("", stringKey)))
   {
    toyKey = toyKey.Replace(PdfNamedAction.b("", stringKey), PdfNamedAction.b("", stringKey));
   }
   if (toyKey.Contains(PdfNamedAction.b("", stringKey))
    || toyKey.Contains(PdfNamedAction.b("", stringKey))
    || toyKey.Contains(PdfNamedAction.b("", stringKey))
    || toyKey.Contains(PdfNamedAction.b("", stringKey)))
   {
    toyKey = PdfNamedAction.b("", stringKey);
   }

   #region 修改字符串长度过长问题
   // Symbolic names of 30 characters or fewer return here, so only truncated names reach the
   // collision check.
   if (toyKey.Length <= 30)
   {
    return toyKey;
   }
   // For example, a 42-character name keeps its first 30 characters.
   toyKey = toyKey.Substring(0, 30);
   #endregion

   FontCache cache = null;
   if (page != null && page.Document != null)
   {
    cache = page.Document.DocumentFontCache;
   }

   #region 字体名进行混淆
   string Generate_RandomCharacters = "";
   Random rand;
   // The document's font cache is used when the page has a document; otherwise the keys of the
   // FontFactory3 map are searched. The first exact key match triggers the change.
   if (cache != null)
   {
    foreach (string key in cache.GetNameMap().Keys)
    {
     if (toyKey == key)
     {
      Generate_RandomCharacters = "";
      rand = new Random();
      for (int n = 0; n < length; n++)
      {
       Generate_RandomCharacters += rand.Next(65, 90);
      }
      // The last five characters are dropped and the generated text is appended, so the name no
      // longer equals the matched key. Each rand.Next value lies in 65..89 and is appended as
      // decimal digits.
      toyKey = toyKey.Substring(0, toyKey.Length - length);
      toyKey = toyKey + Generate_RandomCharacters;
      break;
     }
    }
   }
   else
   {
    foreach (string key in FontFactory3.xbv().xbt().Keys)
    {
     if (toyKey == key)
     {
      Generate_RandomCharacters = "";
      rand = new Random();
      for (int n = 0; n < length; n++)
      {
       Generate_RandomCharacters += rand.Next(65, 90);
      }
      toyKey = toyKey.Substring(0, toyKey.Length - length);
      toyKey = toyKey + Generate_RandomCharacters;
      break;
     }
    }
   }
   #endregion

   return toyKey;
  }

  // In this chain only the first matching test applies; the remaining tests are skipped.
  if (toyKey.Contains(PdfNamedAction.b("", stringKey)))
  {
   toyKey = PdfNamedAction.b("", stringKey);
  }
  else if (toyKey.Contains(PdfNamedAction.b("", stringKey)))
  {
   toyKey = PdfNamedAction.b("", stringKey);
  }
  else if (toyKey.Contains(PdfNamedAction.b("", stringKey)))
  {
   toyKey = PdfNamedAction.b("", stringKey);
  }
  else if (toyKey.Contains(PdfNamedAction.b("", stringKey)))
  {
   toyKey = PdfNamedAction.b("", stringKey);
  }
  else if (toyKey == PdfNamedAction.b("", stringKey))
  {
   toyKey = PdfNamedAction.b("", stringKey);
  }
  else if (toyKey.Contains(PdfNamedAction.b("", stringKey)))
  {
   toyKey = PdfNamedAction.b("", stringKey);
  }
  else if (toyKey.Equals(PdfNamedAction.b("", stringKey)))
  {
   toyKey = PdfNamedAction.b("", stringKey);
  }

  // This check is independent of the chain above. isResolved2 is set only when the inner test also
  // matches.
  if (toyKey.Contains(PdfNamedAction.b("", stringKey)))
  {
   if (toyKey.Contains(PdfNamedAction.b("", stringKey)))
   {
    isResolved2 = true;
   }
   toyKey = PdfNamedAction.b("", stringKey);
  }

  #region 去掉后缀
  // '-' takes precedence: "Arial-Bold" becomes "Arial". A ',' is only considered when there is no
  // '-', so "Arial,Bold" becomes "Arial".
  if (toyKey.Contains("-"))
  {
   toyKey = toyKey.Split('-')[0];
  }
  #endregion
  #region 去掉附加属性
  else if (toyKey.Contains(","))
  {
   toyKey = toyKey.Split(',')[0];
  }
  #endregion

  toyKey = toyKey.Replace(PdfNamedAction.b("", stringKey), PdfNamedAction.b("", stringKey));
  if (toyKey == PdfNamedAction.b("", stringKey) || toyKey == PdfNamedAction.b("", stringKey))
  {
   toyKey = PdfNamedAction.b("", stringKey);
  }

  // The text is removed only when the name is not already a FontFileNames key, so known names keep
  // it.
  if (toyKey.Contains(PdfNamedAction.b("", stringKey))
   && FontFileNames != null
   && !FontFileNames.ContainsKey(toyKey))
  {
   toyKey = toyKey.Replace(PdfNamedAction.b("", stringKey), "");
  }

  // Lookup errors are swallowed, and the name is then returned unmapped.
  try
  {
   if (FontFileNames != null && FontFileNames.ContainsKey(toyKey))
   {
    toyKey = FontFileNames[toyKey];
   }
  }
  catch
  {
  }

  return toyKey;
 }
 /// <summary>
 /// 获取当前字体映射名
 /// </summary>
 /// <returns>后代字体的基本字体名</returns>
 private string GetBaseFontName()
 {
  // A null or non-Type0 font yields "", which callers treat as no override.
  if (CurrentFont == null)
  {
   return "";
  }
  // Only the descendant at index 0 is consulted.
  return (CurrentFont is Type0Font ? ((Type0Font)CurrentFont).GetDescendantFont(0).BaseFont : "");
 }
 /// <summary>
 /// 解析基本字体名与嵌入字体名
 /// </summary>
 /// <returns>基本字体名与嵌入字体名</returns>
 private KeyValuePair<string, string> ResolveFontEntry()
 {
  // Unlike ResolveFontName, this method does not call LoadInstalledFonts and skips FontFileNames
  // lookups while it is null. baseKey stays unprocessed; only embededKey is transformed.
  int stringKey = 12;
  const int length = 5;

  // When the entry is missing, both names stay empty and lastEntry is still overwritten with that
  // empty pair.
  KeyValuePair<string, string> result = new KeyValuePair<string, string>();
  string baseKey = string.Empty;//基本字体名
  string embededKey = string.Empty;//嵌入字体名

  if (documentContext.ContainsKey2(PdfNamedAction.b("", stringKey)))
  {
   PdfName fontName = PdfStringHelpers.ConvertToPdfName(documentContext.kiu(PdfNamedAction.b("", stringKey)));
   baseKey = fontName.aeee();
   embededKey = fontName.aeee();
   string recordBaseKey = GetBaseFontName();

   //处理异常字体存储映射
   if (recordBaseKey != "" && recordBaseKey != fontName.aeee())
   {
    baseKey = recordBaseKey;
    embededKey = recordBaseKey;
   }

   embededKey = PdfStringHelpers.UnescapeHexNames(embededKey);

   #region 去掉前缀
   if (embededKey.Contains("+") && !IsSymbolic)
   {
    embededKey = embededKey.Split('+')[1];
   }
   #endregion

   if (IsSymbolic)
   {
    if (embededKey.Contains(PdfNamedAction.b("", stringKey)))
    {
     embededKey = embededKey.Replace(PdfNamedAction.b("", stringKey), PdfNamedAction.b("", stringKey));
    }

    // A symbolic base name longer than 30 characters is looked up in the name map, and a match
    // supplies the mapped value as the embedded name.
    if (baseKey.Length > 30)
    {
     bool found = false;
     FontCache cache = null;
     if (page != null && page.Document != null)
     {
      cache = page.Document.DocumentFontCache;
     }

     if (cache != null)
     {
      foreach (string key in cache.GetNameMap().Keys)
      {
       if (baseKey == key)
       {
        found = true;
        embededKey = cache.GetNameMap()[baseKey];
        break;
       }
      }
     }
     else
     {
      foreach (string key in FontFactory3.xbv().xbt().Keys)
      {
       if (baseKey == key)
       {
        found = true;
        embededKey = FontFactory3.xbv().xbt()[baseKey];
        break;
       }
      }
     }

     #region 字体名进行混淆
     // Without a match the name is built from the first 24 characters, a '-' and five random
     // characters with codes 65 through 89. For example, a 40-character base name gives a
     // 30-character embedded name.
     if (!found)
     {
      string Generate_RandomCharacters = "";
      // baseKey is longer than 30 characters here, so taking 24 characters cannot exceed its
      // length.
      embededKey = baseKey.Substring(0, 24);
      Random rand = new Random();
      for (int n = 0; n < length; n++)
      {
       Generate_RandomCharacters += (char)rand.Next(65, 90);
      }
      embededKey = embededKey + '-';
      embededKey += Generate_RandomCharacters;
     }
     #endregion
    }
   }
   else
   {
    // The non-symbolic path follows ResolveFontName's chain but has neither the final equality
    // test nor the isResolved2 check.
    if (embededKey.Contains(PdfNamedAction.b("", stringKey)))
    {
     embededKey = PdfNamedAction.b("", stringKey);
    }
    else if (embededKey.Contains(PdfNamedAction.b("", stringKey)))
    {
     embededKey = PdfNamedAction.b("", stringKey);
    }
    else if (embededKey.Contains(PdfNamedAction.b("", stringKey)))
    {
     embededKey = PdfNamedAction.b("", stringKey);
    }
    else if (embededKey.Contains(PdfNamedAction.b("", stringKey)))
    {
     embededKey = PdfNamedAction.b("", stringKey);
    }
    else if (embededKey == PdfNamedAction.b("", stringKey))
    {
     embededKey = PdfNamedAction.b("", stringKey);
    }
    else if (embededKey.Contains(PdfNamedAction.b("", stringKey)))
    {
     embededKey = PdfNamedAction.b("", stringKey);
    }

    #region 去掉后缀
    if (embededKey.Contains("-"))
    {
     embededKey = embededKey.Split('-')[0];
    }
    #endregion
    #region 去掉附加属性
    else if (embededKey.Contains(","))
    {
     embededKey = embededKey.Split(',')[0];
    }
    #endregion

    if (embededKey.Contains(PdfNamedAction.b("", stringKey))
     && FontFileNames != null
     && !FontFileNames.ContainsKey(embededKey))
    {
     embededKey = embededKey.Replace(PdfNamedAction.b("", stringKey), "");
    }

    try
    {
     if (FontFileNames != null && FontFileNames.ContainsKey(embededKey))
     {
      embededKey = FontFileNames[embededKey];
     }
    }
    catch
    {
    }
   }
  }

  result = new KeyValuePair<string, string>(baseKey, embededKey);

  // lastEntry always holds the pair from the most recent call.
  lastEntry = result;
  return result;
 }
 #endregion
}
