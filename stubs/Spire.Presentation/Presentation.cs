// Plain stand-in for the maker's PowerPoint engine (not to be had): it cannot read, write or render a
// presentation, so every load or save refuses with Unavailable and the callers' own failure paths run.
using System;
using System.IO;

namespace Spire.Presentation
{
    public class Presentation : IDisposable
    {
        public Presentation()
        {
        }

        public Presentation(Stream stream, FileFormat format)
        {
            LoadFromStream(stream, format);
        }

        /// <summary>No slides: nothing is ever loaded.</summary>
        public SlideList Slides { get; } = new SlideList();

        public void LoadFromStream(Stream stream, FileFormat format)
        {
            throw Unavailable.Engine();
        }

        public void LoadFromFile(string fileName, string password)
        {
            throw Unavailable.Engine();
        }

        public void SaveToFile(Stream stream, FileFormat format)
        {
            throw Unavailable.Engine();
        }

        public void SaveToFile(string fileName, FileFormat format)
        {
            throw Unavailable.Engine();
        }

        /// <summary>Licence hand-on between the maker's products: accepted, grants nothing.</summary>
        public void __n5feceb66ffc86f38d952786c(Spire.License.InternalLicense license)
        {
        }

        public void Dispose()
        {
        }
    }

    public enum FileFormat
    {
        Auto,
        PowerPoint97To2003,
        PowerPoint2010,
        Ppt97to2003,
        PDF,
        Xps
    }
}
