using System.Drawing;

namespace obdazoidad.Properties
{
    /// <summary>
    /// The program's images: the window icon, the login background and the mark of a required
    /// field. They are blank placeholders of the right kind.
    /// </summary>
    internal static class Resources
    {
        internal static Icon icono
        {
            get { return (Icon)SystemIcons.Application.Clone(); }
        }

        internal static Image login
        {
            get { return new Bitmap(530, 220); }
        }

        internal static Image estrella
        {
            get { return new Bitmap(12, 12); }
        }
    }
}
