/// <summary>
/// Single-method contract mapping a FontOptions value to an spr4760 result.
/// </summary>
internal interface IFontResolver {
    spr4760 Resolve(FontOptions options);
}
