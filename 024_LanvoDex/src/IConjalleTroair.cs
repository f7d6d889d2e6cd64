/// <summary>
/// Declares two methods, Create and Build, each of which turns an spr3577 into a ColorValue2.
/// </summary>
internal interface IConjalleTroair
{
    ColorValue2 Create(spr3577 source);
    ColorValue2 Build(spr3577 source);
}
