namespace WelriTec
{
    /// <summary>
    /// Zoom type in form.
    /// </summary>
    public enum ZoomType
    {
            /// <summary>
            /// None type;
            /// </summary>
            None,
            /// <summary>
            /// Showing whole page;
            /// </summary>
            FullPage,
            /// <summary>
            /// Showing full of page width.
            /// </summary>
            PageWidth,
            /// <summary>
            /// Content will zoom under current percentage. 
            /// </summary>
            TextFit,
            /// <summary>
            /// The zoom percentage set on the view, with no preset zoom kind (as the file formats keep it: zoom kind
            /// none with a percentage).
            /// </summary>
            Custom = None
    }
}
