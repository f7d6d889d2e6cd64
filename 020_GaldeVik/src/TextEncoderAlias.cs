/// <summary>
/// Passes text unchanged to the sprᠮ base constructor, adding no members.
/// </summary>
internal class TextEncoderAlias : sprᠮ
{
    /// <summary>
    /// 用指定的文本初始化新实例 
    /// </summary>
    public TextEncoderAlias(string text)
        : base(text)
    {
    }
}
