using Draw = System.Drawing;

namespace LanvoDex.General.Paper.Drawing.Rendering.Ps
{
    /// <summary>
    /// Specifies the action that will be performed while jumping to position in
    /// end show.
    /// </summary>
    /// <remarks>
    /// To know more on end show see ECMA-376, (268) - 12.2.6.4 endsnd (End Slide Show).
    /// </remarks>
    internal enum ApsJumpType
    {
        /// <summary>
        /// No end show is present at load time of the current presentation.
        /// </summary>
        NoJump,
        
        /// <summary>
        /// End current presentation and start presentation with next page.
        /// </summary>
        NextPage,

        /// <summary>
        /// End current presentation and start presentation with previous page.
        /// </summary>
        PreviousPage,

        /// <summary>
        /// End current presentation and start presentation with first page.
        /// </summary>
        FirstPage,

        /// <summary>
        /// End current presentation and start presentation with last page.
        /// </summary>
        LastPage,

        /// <summary>
        /// End current presentation and start presentation with last page viewed.
        /// </summary>
        LastSlideViewed,

        /// <summary>
        /// End of presentation.
        /// </summary>
        EndShow,

        /// <summary>
        /// End current presentation and start presentation with page index provided
        /// in the attribute measuring page index.
        /// </summary>
        PageNum
    }
    
    /// <summary>
    /// Specifies type of hyperlink.
    /// </summary>
    internal enum ApsHyperlinkType
    {
        /// <summary>
        /// Indicates the hyperlink is an URI.
        /// </summary>
        UriLink,

        /// <summary>
        /// Indicates the hyperlink is an jump link.
        /// </summary>
        JumpLink
    }
}
