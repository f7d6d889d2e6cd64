namespace comet
{
    using System;
    using System.CodeDom.Compiler;
    using System.ComponentModel;
    using System.Diagnostics;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;
    using System.Windows.Markup;

    public class SupportWindow : Window, IComponentConnector
    {
        private bool _contentLoaded;

        public SupportWindow()
        {
            InitializeComponent();
        }

        private void Image_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            base.Visibility = Visibility.Collapsed;
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            ResourceDictionary dictionary2 = null;
            dictionary2 = CfgHandle.GetResourceDictionary(CfgHandle.pLangusge);
            if (dictionary2 != null)
            {
                if (base.Resources.MergedDictionaries.Count > 0)
                {
                    base.Resources.MergedDictionaries.Clear();
                }
                base.Resources.MergedDictionaries.Add(dictionary2);
            }
        }

        [DebuggerNonUserCode, GeneratedCode("PresentationBuildTasks", "4.0.0.0")]
        public void InitializeComponent()
        {
            if (!this._contentLoaded)
            {
                this._contentLoaded = true;
                Uri resourceLocator = new Uri("technicalsupport.xaml", UriKind.Relative);
                Application.LoadComponent(this, resourceLocator);
            }
        }

        [GeneratedCode("PresentationBuildTasks", "4.0.0.0"), DebuggerNonUserCode, EditorBrowsable(EditorBrowsableState.Never)]
        void IComponentConnector.Connect(int connectionId, object target)
        {
            switch (connectionId)
            {
                case 1:
                    ((SupportWindow)target).Loaded += new RoutedEventHandler(this.Window_Loaded);
                    return;

                case 2:
                    ((Image)target).MouseLeftButtonDown += new MouseButtonEventHandler(this.Image_MouseLeftButtonDown);
                    return;
            }
            this._contentLoaded = true;
        }
    }
}
