using System;

namespace LanvoDex.Lists
{
    /// <summary>
    /// Event handler for the beginning of an item layout.
    /// </summary>
    public delegate void BeginItemLayoutEventHandler(object sender, BeginItemLayoutEventArgs args);
    /// <summary>
    /// Event handler for the end of an item layout.
    /// </summary>
    public delegate void EndItemLayoutEventHandler(object sender, EndItemLayoutEventArgs args);

    #region enum

    /// <summary>
    /// Type of list marker alignment 
    /// </summary>
    public enum PdfListMarkerAlignment
    {
        /// <summary>
        /// Left alignment
        /// </summary>
        Left,
        /// <summary>
        /// Right alignment
        /// </summary>
        Right

    }

    #endregion

}
