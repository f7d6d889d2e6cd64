// Replacement for UtilityLibrary.General (ColorUtil, ResourceUtil): the members 047_MellaRioDemos calls.
using System;
using System.Drawing;
using System.Resources;
using System.Windows.Forms;

namespace UtilityLibrary.General
{
    /// <summary>The shared colours the library's VS.NET-style controls paint with.</summary>
    public static class ColorUtil
    {
        public static Color VSNetControlColor { get; set; }

        public static Color VSNetBorderColor { get; set; }

        public static Color VSNetPressedColor { get; set; }

        public static Color VSNetCheckedColor { get; set; }

        public static Color VSNetSelectionColor { get; set; }

        public static Color VSNetBackgroundColor { get; set; }
    }

    public static class ResourceUtil
    {
        /// <summary>
        /// Reads the bitmap strip <paramref name="imageName"/> from the resource file <paramref name="imageResource"/>
        /// of the type's assembly and cuts it into an image list of <paramref name="imageSize"/> pictures; the colour
        /// at <paramref name="transparentPixel"/> becomes transparent when asked.
        /// </summary>
        public static ImageList LoadImageListResource(Type assemblyType, string imageResource, string imageName,
            Size imageSize, bool makeTransparent, Point transparentPixel)
        {
            ResourceManager manager = new ResourceManager(imageResource, assemblyType.Assembly);
            Bitmap strip = (Bitmap)manager.GetObject(imageName);
            ImageList list = new ImageList();
            list.ImageSize = imageSize;
            list.ColorDepth = ColorDepth.Depth32Bit;
            if (makeTransparent)
                strip.MakeTransparent(strip.GetPixel(transparentPixel.X, transparentPixel.Y));
            list.Images.AddStrip(strip);
            return list;
        }
    }
}
