using System.Runtime.InteropServices;

namespace Spire.CompoundFile.Doc
{
    /// <summary>
    /// Supports cloning, which creates a new instance with the same value as an existing instance.
    /// </summary>
    [ComVisible(true)]
    public interface ICloneable
    {
        /// <summary>
        /// Creates a new object that is a copy of the current instance.
        /// </summary>
        object Clone();
    }
}
