/*
 * A Button subclass that adds three dependency properties: Image, ImageWidth and ImageHeight. A
 * type-keyed default style is where they can be used. The static constructor registers the
 * properties and points DefaultStyleKey at this type. The instance properties only wrap GetValue
 * and SetValue on those registrations.
 */
using System.Windows;
using System.Windows.Controls;

namespace comet
{
    /// <summary>
    /// ImageButton.xaml 的交互逻辑
    /// </summary>
    public class ImageButton : Button
    {
        /// <summary>
        /// Static readonly fields can only be assigned here, and this runs before the type is first
        /// used. Width and height default to NaN, which WPF layout treats as automatic sizing.
        /// Image defaults to null.
        /// </summary>
        static ImageButton()
        {
            ImageProperty = DependencyProperty.Register("Image", typeof(System.Windows.Media.ImageSource), typeof(ImageButton), new PropertyMetadata(null));
            ImageWidthProperty = DependencyProperty.Register("ImageWidth", typeof(double), typeof(ImageButton), new PropertyMetadata(double.NaN));
            ImageHeightProperty = DependencyProperty.Register("ImageHeight", typeof(double), typeof(ImageButton), new PropertyMetadata(double.NaN));

            // Without this override the control would pick up Button's default style instead of
            // one keyed to ImageButton.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(ImageButton), new FrameworkPropertyMetadata(typeof(ImageButton)));
        }

        public System.Windows.Media.ImageSource Image
        {
            // The "as" cast returns null if the stored value is not an ImageSource. The double
            // getters use a direct cast, which is safe because the registration fixes the type to
            // double.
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
