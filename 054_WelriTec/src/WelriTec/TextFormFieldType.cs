namespace WelriTec
{
    /// <summary>
    /// Form field type;
    /// </summary>
    public enum TextFormFieldType
    {
            /// <summary>
            /// Form regular text type
            /// </summary>
            RegularText,
            /// <summary>
            /// Form number text type
            /// </summary>
            NumberText,
           /// <summary>
            /// Form date text type
            /// </summary>
            DateText,
            /// <summary>
            /// Form current date type
            /// </summary>
            CurrentDate,
            /// <summary>
            /// Form current time type
            /// </summary>
            CurrentTime,
            /// <summary>
            /// Form calculation type
            /// </summary>
            Calculation,
    }
}
