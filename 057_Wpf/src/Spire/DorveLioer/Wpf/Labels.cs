// The two link labels 057's VirtualizingPagePanel lays over a page, held by no folder, written from their callers (as their
// WinForms twins in 056: BookMarkLabel.cs, and HyperlinksLabel in 056 ViewerTypes.cs): a transparent label over a
// hyperlink (LinkData, GoToUrl opens it) and over a bookmark link (the target page and point the viewer scrolls to).
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;

namespace Spire.DorveLioer.Wpf
{
    internal class HyperlinksLabel : Label
    {
        private string linkData;

        internal string LinkData
        {
            get { return linkData; }
            set { linkData = value; }
        }

        internal void GoToUrl()
        {
            if (!string.IsNullOrEmpty(linkData))
            {
                Process.Start(linkData);
            }
        }
    }

    internal class BookMarkLabel : Label
    {
        private int targetPageNumber;
        private Point targetLocation;

        internal int TargetPageNumber
        {
            get { return targetPageNumber; }
            set { targetPageNumber = value; }
        }

        internal Point TargetLocation
        {
            get { return targetLocation; }
            set { targetLocation = value; }
        }
    }
}
