/// <summary>
/// 计算模103校验字符
/// </summary>
internal class Mod103CheckCharacterAlias : Mod103CheckCharacter
{
    /// <summary>
    /// 用字符串初始化
    /// </summary>
    /// <param name="text">要编码的字符.</param>
    public Mod103CheckCharacterAlias(string text)
        : base(text)
    {
    }
}
