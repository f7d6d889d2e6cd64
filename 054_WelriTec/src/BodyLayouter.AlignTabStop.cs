internal partial class BodyLayouter
{
    private void AlignTabStop()
    {
        if (containerNode.GetChildren().Count > 0)
        {
            // The last laid-out child must be an EmptyRunMarker for any tab adjustment to happen.
            EmptyRunMarker marker = containerNode.GetChildren()[containerNode.GetChildren().Count - 1].GetItem().Identity() as EmptyRunMarker;
            if (marker != null)
            {
                if (currentNode != null)
                {
                    if (marker.GetTabJustification() != WelriTec.Documents.TabJustification.Left)
                    {
                        // The switch below therefore only adjusts Decimal and Centered tabs. Other
                        // values pass through unchanged.
                        if (marker.GetTabJustification() != WelriTec.Documents.TabJustification.Right)
                        {
                            System.Drawing.RectangleF bounds = currentNode.GetBounds();
                            // Centered example: a tab position of 100 and a width of 40 give 100 -
                            // 20 = 80.
                            float offset = (float)marker.GetTabPosition(bounds.X, (WelriTec.Documents.Paragraph)null);
                            WelriTec.Documents.TabJustification justification = marker.GetTabJustification();
                            switch (justification)
                            {
                                case WelriTec.Documents.TabJustification.Right:
                                case WelriTec.Documents.TabJustification.Decimal:
                                    offset -= bounds.Width;
                                    break;
                                case WelriTec.Documents.TabJustification.Centered:
                                    offset -= bounds.Width / 2;
                                    break;
                            }
                            // Only a positive offset moves the node right. A zero or negative
                            // result keeps its X, but its bounds are still written back.
                            if (offset > 0)
                                bounds.X += offset;
                            currentNode.SetBounds(bounds);
                        }
                    }
                }
            }
        }
    }
}
