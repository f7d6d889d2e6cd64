using System;
using System.Text;
using WelriTec;

/// <summary>
/// PrivateUseEscaper 的摘要说明。
/// </summary>
internal class PrivateUseEscaper
{
	/// <summary>
	/// 判断该字符串是否包含标记字符
	/// </summary>
	/// <param name="textValue"></param>
	/// <returns></returns>
	public static bool HasEscapedChars(string textValue) 
	{
		if( textValue.IndexOf(BookmarkStart.b("ሰ", 2))<0
			&& textValue.IndexOf(BookmarkStart.b("ᐰ", 2))<0 
			&& textValue.IndexOf(BookmarkStart.b("ተ", 2))<0 
			&& textValue.IndexOf(BookmarkStart.b("ሱ", 2))<0) 
		{
			return false;
		}
			
		return true ;
	}
 
    /// <summary>
    /// 获取原符号
    /// </summary>
    /// <param name="strText"></param>
    /// <returns></returns>
    public static string NormalizeName(string strText)
    {
        if(strText == BookmarkStart.b("ሰ", 10))
            return BookmarkStart.b("ᄲ", 10);
        if(strText == BookmarkStart.b("ሱ", 10))
            return BookmarkStart.b("ᄵ", 10);
        if(strText == BookmarkStart.b("ሲ", 10))
            return BookmarkStart.b("ᄨ", 10);
        if(strText == BookmarkStart.b("ተ", 10))
            return BookmarkStart.b("ᄴ", 10);
        if(strText == BookmarkStart.b("ᐰ", 10))
            return BookmarkStart.b("ᄷ", 10);
        return strText;
    }

	/// <summary>
	/// 还原字符串
	/// </summary>
	/// <param name="text">待还原文本</param>
	/// <returns></returns>
	public static string RestoreString(string text)
	{
		StringBuilder  sb = new StringBuilder();

		for(int i=0; i<text.Length; i++) 
		{
			sb.Append(RestoreChar(text[i]));
		}	
	
		return sb.ToString();
	}
	
	/// <summary>
	/// 判断是否为特殊符号
	/// </summary>
	/// <param name="c"></param>
	/// <returns></returns>
	public static bool IsEscapedChar(char c)  
	{
		if (c >= 61472 && c <= 61695) 
		{
			return true;
		}
		else{
			return false;
		}
	}    

    /// <summary>
    /// Gets the is printable char.
    /// </summary>
    /// <param name="c">The c.</param>
    /// <returns></returns>
    public static bool IsPrintableLatin1(char c)
    {
        if (c >= 32 && c <= 255)
        {
            return true;
        }
        else
        {
            return false;
        }
    }

	/// <summary>
	/// 转换字符
	/// </summary>
	/// <param name="c"></param>
	/// <returns></returns>
	public static char EscapeChar(char c) 
	{
		if (!IsPrintableLatin1(c))
		{
			return c;
		}
		
		return (char)(c + 61440);
	}
	
	/// <summary>
	/// 返回原始值
	/// </summary>
	/// <param name="c"></param>
	/// <returns></returns>
	public static char RestoreChar(char c) 
	{
		if (IsEscapedChar(c)) 
		{
			return (char)(c - 61440);
		}

		return c;
	}    
}
