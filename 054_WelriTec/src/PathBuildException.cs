using System;


/// <summary>
/// BuildWordArtGeometry catches this and falls back to warping into the shape rectangle.
/// </summary>
internal class PathBuildException : ApplicationException
{
    internal PathBuildException(string message) : base(message)
    {
    }
}
