/*
 * A second image-carrying Button subclass with the same three properties as ImageButton. Its
 * registrations and default style key are tied to ImageButtonB. Because of that, the two controls
 * share no property identity and can be styled separately.
 */
using System.Windows;
using System.Windows.Controls;

namespace comet
{
    /// <summary>
    /// ImageButton.xaml 的交互逻辑
    /// </summary>
    public class ImageButtonB : Button
    {
          /// <summary>
          /// The properties are registered under this owner type, so reusing the names "Image",
          /// "ImageWidth" and "ImageHeight" does not clash with ImageButton's registrations. NaN
          /// sizes leave the image to automatic layout.
          /// </summary>
          static ImageButtonB()
        {
            ImageProperty = DependencyProperty.Register("Image", typeof(System.Windows.Media.ImageSource), typeof(ImageButtonB), new PropertyMetadata(null));
            ImageWidthProperty = DependencyProperty.Register("ImageWidth", typeof(double), typeof(ImageButtonB), new PropertyMetadata(double.NaN));
            ImageHeightProperty = DependencyProperty.Register("ImageHeight", typeof(double), typeof(ImageButtonB), new PropertyMetadata(double.NaN));

            // Makes WPF look up a default style keyed to ImageButtonB rather than Button's.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(ImageButtonB), new FrameworkPropertyMetadata(typeof(ImageButtonB)));
        }

        public System.Windows.Media.ImageSource Image
        {
            get { return GetValue(ImageProperty) as System.Windows.Media.ImageSource; }
            set { SetValue(ImageProperty, value); }
        }

        public static readonly DependencyProperty ImageProperty;

        public double ImageWidth
        {
            get { return (double)GetValue(ImageWidthProperty); }
            set { SetValue(ImageWidthProperty, value); }
        }

        public static readonly DependencyProperty ImageWidthProperty;

        public double ImageHeight
        {
            get { return (double)GetValue(ImageHeightProperty); }
            set { SetValue(ImageHeightProperty, value); }
        }

        public static readonly DependencyProperty ImageHeightProperty;
    }
}
