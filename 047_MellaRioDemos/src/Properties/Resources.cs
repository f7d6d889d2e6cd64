// Strongly typed access to the placeholder images in Properties/Resources.resx.
namespace MellaRio.Demos.WinForms.Properties
{
    internal class Resources
    {
        internal static System.Resources.ResourceManager ResourceManager =
            new System.Resources.ResourceManager("MellaRio.Demos.WinForms.Properties.Resources", typeof(Resources).Assembly);

        internal static System.Drawing.Bitmap Logo_Word
        {
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("Logo_Word"); }
        }

        internal static System.Drawing.Bitmap API_1
        {
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("API_1"); }
        }

        internal static System.Drawing.Bitmap API_2
        {
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("API_2"); }
        }

        internal static System.Drawing.Bitmap Purchase_1
        {
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("Purchase_1"); }
        }

        internal static System.Drawing.Bitmap Purchase_2
        {
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("Purchase_2"); }
        }

        internal static System.Drawing.Bitmap Tutorials_1
        {
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("Tutorials_1"); }
        }

        internal static System.Drawing.Bitmap Tutorials_2
        {
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("Tutorials_2"); }
        }

        internal static System.Drawing.Bitmap Forum_1
        {
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("Forum_1"); }
        }

        internal static System.Drawing.Bitmap Forum_2
        {
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("Forum_2"); }
        }

        internal static System.Drawing.Bitmap Contact_1
        {
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("Contact_1"); }
        }

        internal static System.Drawing.Bitmap Contact_2
        {
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("Contact_2"); }
        }

        internal static System.Drawing.Bitmap Minimize_1
        {
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("Minimize_1"); }
        }

        internal static System.Drawing.Bitmap Minimize_2
        {
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("Minimize_2"); }
        }

        internal static System.Drawing.Bitmap Close_1
        {
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("Close_1"); }
        }

        internal static System.Drawing.Bitmap Close_2
        {
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("Close_2"); }
        }
    }
}
