namespace LanvoDex.General.Paper.Drawing.Rendering.Ps
{
    /// <summary>
    /// Specifies jump type of jump hyperlink.
    /// </summary>
    internal enum ApsJumpType : int
    {
        /// <summary>
        /// No jump.
        /// </summary>
        NoJump = 0x00000000,
        /// <summary>
        /// Later members count up from NextPage: PreviousPage is 2 and PageNum is 7.
        /// </summary>
        NextPage = 0x00000001,
        PreviousPage,
        FirstPage,
        LastPage,
        LastSlideViewed,
        EndShow,
        PageNum
    }
}
