using System;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Navigation;
using mshtml;
using PrideNex.Configuration;
using Thinktecture.IdentityModel.Client;

namespace PrideNex.Desktop
{
    public partial class RequestSignInWindow : Window
    {
        private readonly Func<AuthorizeResponse, Task> onAuthorizeResponseDone;
        private readonly Func<Task> onWindowClosed;
        private Uri callbackUri;
        private WebBrowser webView;
        private bool isSignOutRequest;
        private string startUri;

        /// <summary>
        /// Contains the task which is set when onAuthorizeResponseDone is called.  This is used to delay closing the WPF window until after onAuthorizeResponse is done executing.
        /// </summary>
        private Task onAuthorizeResponseDoneTask;

        /// <summary>
        /// Records whether the content has been switched from the "loading" progress spinner to the web client.
        /// </summary>
        private bool contentSwitched;

        /// <summary>
        /// Creates an instance of the RequestSignInWindow class.
        /// </summary>
        public RequestSignInWindow(Func<AuthorizeResponse, Task> onAuthorizeResponseDone, Func<Task> onWindowClosed)
        {
            InitializeComponent();
            this.onAuthorizeResponseDone = onAuthorizeResponseDone;
            this.onWindowClosed = onWindowClosed;
        }

        /// <summary>
        /// Sends an HTTP Request to the URI and listens for the callbackUri.
        /// </summary>
        /// <param name="startUri">The URI of an OpenId Server that you want to call.</param>
        /// <param name="callbackUri">The full callback URI you want the OpenId Server to call when successfully authenticated.  Example - "http://localhost/callback".</param>
        public void SendRequest(string startUri, Uri callbackUri)
        {
            this.callbackUri = callbackUri;
            this.startUri = startUri;
            var endSession = $"{OpenIdConfigurationManager.OpenIdEndSessionEndpoint}?post_logout_redirect_uri={Uri.EscapeDataString(callbackUri.ToString())}";
            isSignOutRequest = true;
            webView.Navigate(endSession);
        }

        protected override void OnInitialized(EventArgs e)
        {
            base.OnInitialized(e);
            ProgressBar.IsIndeterminate = true;
            ProgressBar.Visibility = Visibility.Visible;
            webView = new WebBrowser();
            isSignOutRequest = false;
            webView.Navigating += WebView_Navigating;
            webView.Navigated += WebView_Navigated;

            webView.Visibility = Visibility.Collapsed;
            webView.LoadCompleted += WebView_LoadCompleted;

            webView.Loaded += WebView_Loaded;

        }

        private void WebView_Loaded(object sender, RoutedEventArgs e)
        {
            var activeX = webView.GetType().InvokeMember("ActiveXInstance", System.Reflection.BindingFlags.GetProperty | System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic, null, webView, new object[] { });
            dynamic dynActiveX = activeX;
            
            dynActiveX.Silent = true;
        }

        private bool Document_oncontextmenu(IHTMLEventObj pEvtObj)
        {
            return false;
        }

        protected override async void OnClosed(EventArgs e)
        {
            if (this.onAuthorizeResponseDoneTask != null)
            {
                await this.onAuthorizeResponseDoneTask;
            }
            else
            {
                Task windowClosedTask = onWindowClosed?.Invoke();
                if (windowClosedTask != null)
                {
                    await windowClosedTask;
                }
            }

            Dispose();
            base.OnClosed(e);
        }

        /// <summary>
        /// Handles when the content is done navigating to a new Uri.
        /// </summary>
        private void WebView_Navigated(object sender, NavigationEventArgs e)
        {
            if (!contentSwitched)
            {
                ProgressBar.Visibility = Visibility.Collapsed;
                ProgressBar.IsIndeterminate = false;
                this.Content = webView;
                contentSwitched = true;
            }
            
            if (isSignOutRequest)
            {
                isSignOutRequest = false;
                webView.Navigate(startUri);
            }
            else
            {
                webView.Visibility = Visibility.Visible;
            }


        }

        /// <summary>
        /// The server ends the old session and answers the sign-in by sending the browser to the
        /// callback URI: the first starts the sign-in, the second hands the answer on and closes.
        /// </summary>
        private void WebView_Navigating(object sender, NavigatingCancelEventArgs e)
        {
            if (e.Uri == null || !e.Uri.AbsoluteUri.StartsWith(callbackUri.AbsoluteUri, StringComparison.OrdinalIgnoreCase))
                return;
            e.Cancel = true;
            if (isSignOutRequest)
            {
                isSignOutRequest = false;
                webView.Navigate(startUri);
                return;
            }
            onAuthorizeResponseDoneTask = onAuthorizeResponseDone?.Invoke(new AuthorizeResponse(e.Uri.AbsoluteUri));
            Close();
        }

        private void WebView_LoadCompleted(object sender, NavigationEventArgs e)
        {
            if (webView.Document is HTMLDocumentEvents2_Event document)
            {
                document.oncontextmenu -= Document_oncontextmenu;
                document.oncontextmenu += Document_oncontextmenu;
            }
        }

        private void Dispose()
        {
            try
            {
                webView.Navigating -= WebView_Navigating;
                webView.Navigated -= WebView_Navigated;
                webView.LoadCompleted -= WebView_LoadCompleted;
                webView.Loaded -= WebView_Loaded;

                webView.Source = null;
                Content = null;

                webView.Dispose();

                webView = null;
            }
            catch { }
        }
    }
}
