namespace WelriTec.Documents
{
    /// <summary>
    /// Whether a comment mark opens or closes the commented range.
    /// </summary>
    public enum CommentMarkType
    {
        /// <summary>
        /// Commentstart mark.
        /// </summary>
        CommentStart,
        /// <summary>
        /// Commentend mark;
        /// </summary>
        CommentEnd,
    }
}
