/// <summary>
/// Returns a Resolution for a given PackagePart through a single method.
/// </summary>
internal interface IResolutionProvider
{
    Resolution GetResolution(PackagePart part);
}
