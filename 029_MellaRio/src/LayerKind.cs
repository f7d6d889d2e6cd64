/// <summary>
/// Two layer kinds valued 1 and 2; zero has no name.
/// </summary>
internal enum LayerKind : int
{
    Layer1 = 1,

    Layer2 = 2
}
