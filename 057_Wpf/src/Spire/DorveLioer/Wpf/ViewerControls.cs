// The WPF viewer's three UI parts held by no folder, written from their callers: LoadingProgress (DocDocumentViewer shows it
// while the pages render: Style, Start, Stop), DocumentToolbar (the DorveLioer wrapper docks it over the viewer: ActiveView,
// navigation and zoom over the viewer's public members) and FindStringPanel (DocDocumentViewer.ShowFindPanel: ActiveView, Show,
// Close), the last after its WinForms twin in 056 (Spire/DorveLioer/Forms/FindStringPanel.cs: find what, case option, Find
// Next over the viewer's FindChar result, Cancel), with the WPF viewer's highlight members (ArrangePageRegion, ClearHighlights).
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Threading;
using Spire.DorveLioer.Drawing;

namespace Spire.DorveLioer.Wpf
{
    /// <summary>
    /// A spinning indicator: Line draws a turning bar, Circle a turning dot.
    /// </summary>
    internal class LoadingProgress : FrameworkElement
    {
        private readonly DispatcherTimer timer;
        private int step;

        public LoadingProgress()
        {
            Width = 60;
            Height = 60;
            timer = new DispatcherTimer();
            timer.Interval = TimeSpan.FromMilliseconds(60);
            timer.Tick += delegate { step = (step + 1) % 12; InvalidateVisual(); };
        }

        internal LoadingProgressStyle Style { get; set; }

        internal void Start()
        {
            timer.Start();
        }

        internal void Stop()
        {
            timer.Stop();
        }

        protected override void OnRender(DrawingContext context)
        {
            Point center = new Point(Width / 2, Height / 2);
            double angle = step * Math.PI / 6;
            Point end = new Point(center.X + Math.Cos(angle) * Width / 3, center.Y + Math.Sin(angle) * Height / 3);
            if (Style == LoadingProgressStyle.Line)
            {
                context.DrawLine(new Pen(Brushes.DodgerBlue, 4), center, end);
            }
            else
            {
                context.DrawEllipse(Brushes.DodgerBlue, null, end, 4, 4);
            }
        }
    }

    /// <summary>
    /// First, previous, next and last page, the page number and zoom in/out for the active viewer.
    /// </summary>
    internal class DocumentToolbar : ToolBar
    {
        private DocDocumentViewer activeView;
        private readonly TextBlock pageText = new TextBlock();
        private int zoom = 100;

        public DocumentToolbar()
        {
            Items.Add(MakeButton("|<", delegate { activeView.GoToFirstPage(); }));
            Items.Add(MakeButton("<", delegate { activeView.GoToPreviousPage(); }));
            Items.Add(pageText);
            Items.Add(MakeButton(">", delegate { activeView.GoToNextPage(); }));
            Items.Add(MakeButton(">|", delegate { activeView.GoToLastPage(); }));
            Items.Add(MakeButton("-", delegate { activeView.ZoomTo(Math.Max(10, zoom - 10)); }));
            Items.Add(MakeButton("+", delegate { activeView.ZoomTo(zoom + 10); }));
        }

        internal DocDocumentViewer ActiveView
        {
            get { return activeView; }
            set
            {
                activeView = value;
                if (activeView != null)
                {
                    activeView.PageNumberChanged += delegate { ShowPageNumber(); };
                    activeView.ZoomChanged += delegate (object sender, int zoomFactor) { zoom = zoomFactor; };
                    ShowPageNumber();
                }
            }
        }

        private void ShowPageNumber()
        {
            pageText.Text = activeView.CurrentPageNumber + " / " + activeView.PageCount;
        }

        private Button MakeButton(string text, Action action)
        {
            Button button = new Button();
            button.Content = text;
            button.Click += delegate
            {
                if (activeView != null)
                {
                    action();
                }
            };
            return button;
        }
    }

    /// <summary>
    /// The find window: the text, the case option, Find Next through the matches of the active viewer, Cancel.
    /// </summary>
    internal class FindStringPanel : Window
    {
        private readonly TextBox tbFindWhat = new TextBox();
        private readonly CheckBox ckbCaseSensitive = new CheckBox();
        private DocDocumentViewer activeView;
        private int currentPosition = -1;

        public FindStringPanel()
        {
            Title = "Find";
            Width = 490;
            Height = 180;
            StackPanel panel = new StackPanel();
            panel.Children.Add(new Label { Content = "Find what:" });
            panel.Children.Add(tbFindWhat);
            ckbCaseSensitive.Content = "Case-sensitive";
            panel.Children.Add(ckbCaseSensitive);
            Button findNext = new Button { Content = "Find Next" };
            findNext.Click += delegate { FindNext(); };
            Button cancel = new Button { Content = "Cancel" };
            cancel.Click += delegate { Close(); };
            panel.Children.Add(findNext);
            panel.Children.Add(cancel);
            Content = panel;
            Closing += delegate
            {
                // Closing clears the shared search state and the highlight, so the next search starts anew.
                DocDocumentViewer.searchResult = new SearchStringStruct();
                if (activeView != null)
                {
                    activeView.ClearHighlights();
                }
            };
        }

        internal DocDocumentViewer ActiveView
        {
            get { return activeView; }
            set { activeView = value; }
        }

        private void FindNext()
        {
            if (activeView == null || tbFindWhat.Text.Trim().Length == 0)
            {
                return;
            }
            bool ignoreCase = ckbCaseSensitive.IsChecked != true;
            SearchStringStruct before = DocDocumentViewer.searchResult;
            SearchStringStruct result = activeView.FindChar(tbFindWhat.Text, ignoreCase);
            if (before.FindChar != result.FindChar || before.IgnoreCase != ignoreCase)
            {
                currentPosition = -1;
            }
            int count = result.StringPosition != null ? result.StringPosition.Count : 0;
            if (count == 0)
            {
                MessageBox.Show("The text was not found.");
                return;
            }
            currentPosition = (currentPosition + 1) % count;
            activeView.ClearHighlights();
            activeView.ArrangePageRegion(result.StringPosition[currentPosition].PageNum, result.StringPosition[currentPosition].Bounds);
        }
    }
}
