namespace WelriTec.Documents
{
    /// <summary>
    /// How a check box is sized; Auto is the zero default.
    /// </summary>
    public enum CheckBoxSizeType
    {
        /// <summary>
        /// The check box size will grow automatically and always have the same size as the related text.
        /// </summary>
        Auto,
        /// <summary>
        /// Specifies fixed size for the check box.
        /// </summary>
        Exactly
    }
}
