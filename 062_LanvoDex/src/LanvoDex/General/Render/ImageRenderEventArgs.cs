using System;
using System.IO;

namespace LanvoDex.General.Render
{
    /// <summary>
    /// arguments for the Image Render Event.
    /// </summary>
    public class ImageRenderEventArgs: EventArgs
    {
        string colorHanding;
        bool[] decode;
        float alpha;
        internal string ColorSpaceName;
        internal string ImageFilterName;
        int[] matte;
        int mode;
        bool preMutiiplyAlpha; 
        internal float ImageHeight;
        internal Stream ImageStreamSource;
        internal float ImageWidth;
        internal ImageRenderEventArgs(ImageDecoder imageObj)
        {
            ImageStreamSource = imageObj.get_ImageStream();
            ImageHeight = imageObj.get_Scale();
            ImageWidth = imageObj.get_Gamma();
            ImageFilterName = imageObj.get_Filter();
            ColorSpaceName = imageObj.get_ResourceName();
        }

        /// <summary>
        /// The filter in the image.
        /// </summary>
        public string ImageFilter
        {
            get
            {
                return ImageFilterName;
            }
        }

        /// <summary>
        /// The colorspace of the image.
        /// </summary>
        public string ColorSpace
        {
            get
            {
                return ColorSpaceName;
            }
        }

        /// <summary>
        /// The height of the image.
        /// </summary>
        public float Height
        {
            get
            {
                return ImageHeight;
            }
            set
            {
                ImageHeight = value;
            }
        }

        /// <summary>
        /// the stream of image. can be set to new stream.
        /// </summary>
        public Stream ImageStream
        {
            get
            {
                return ImageStreamSource;
            }
            set
            {
                ImageStreamSource = value;
            }
        }

        /// <summary>
        /// The width of the image.
        /// </summary>
        public float Width
        {
            get
            {
                return ImageWidth;
            }
            set
            {
                ImageWidth = value;
            }
        }
    }
}
