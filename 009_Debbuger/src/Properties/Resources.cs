// Strongly typed access to the images in Properties/Resources.resx (blank placeholders).
namespace Debbuger.Properties
{
    internal class Resources
    {
        internal static System.Resources.ResourceManager ResourceManager =
            new System.Resources.ResourceManager("Debbuger.Properties.Resources", typeof(Resources).Assembly);

        internal static System.Drawing.Bitmap list2
        {
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("list2"); }
        }
    }
}
