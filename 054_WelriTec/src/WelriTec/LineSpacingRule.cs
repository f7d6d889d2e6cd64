namespace WelriTec
{
    /// <summary>
    /// Used to specify the line spacing rule.
    /// </summary>
    public enum LineSpacingRule
    {
            /// <summary>
            /// The line spacing is greater or equal than the setting.
            /// </summary>
            AtLeast,
            /// <summary>
            /// The line spacing is equal than the setting.
            /// </summary>
            Exactly,
            /// <summary>
            /// The line spacing is equal multiple of setting and single line spacing.
            /// </summary>
            Multiple,
    }
}
