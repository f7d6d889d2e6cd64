/*
 * A user control whose code only loads its XAML content in the constructor.
 */
using System.Windows;
using System.Windows.Controls;


namespace comet
{
    /// <summary>
    /// UdiskModule.xaml 的交互逻辑
    /// </summary>
    public partial class UdiskModule : UserControl
    {
        public UdiskModule()
        {
            InitializeComponent();
        }
    }
}
