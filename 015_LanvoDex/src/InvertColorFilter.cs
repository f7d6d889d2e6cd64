internal class InvertColorFilter : PixelColorFilter
{
    /// <summary>
    /// 反转颜色.
    /// </summary>
    /// <param name="color">颜色.</param>
    /// <returns>反转后的颜色.</returns>
    public override ArgbColor Apply(ArgbColor color) => new ArgbColor(color.Alpha(), 255 - color.Red(), 255 - color.Green(), 255 - color.Blue());

    /// <summary>
    /// 返回的副本<see cref="ColorFilterCopy"/>.
    /// </summary>
    /// <returns>
    /// 克隆的对象.
    /// </returns>
    public override ColorFilterCopy Clone() => new InvertColorFilter();
}
