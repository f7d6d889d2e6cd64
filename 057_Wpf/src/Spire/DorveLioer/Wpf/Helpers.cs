// Two small helpers of 057 held by no folder, written from their callers: FileFormatLookup, the holder of the string-switch
// table ImageWrapper (Spire.DorveLioer.Wpf.WpfImage2.cs) fills once and reads (its FormatIndexes field), and VisualContainer, the element
// DocDocumentViewer's print document puts each page's visual in (Add(visual), then a FixedPage child).
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;

internal static class FileFormatLookup
{
    internal static Dictionary<string, int> FormatIndexes;
}

namespace Spire.DorveLioer.Wpf
{
    internal class VisualContainer : FrameworkElement
    {
        private readonly VisualCollection visuals;

        public VisualContainer()
        {
            visuals = new VisualCollection(this);
        }

        public void Add(Visual visual)
        {
            visuals.Add(visual);
        }

        protected override int VisualChildrenCount
        {
            get { return visuals.Count; }
        }

        protected override Visual GetVisualChild(int index)
        {
            return visuals[index];
        }
    }
}
