namespace LanvoDex.IO
{
    /// <summary>
    /// Determine whether a primitive object can be saved independently from the current object.
    /// </summary>
    public enum PrimitiveStatus
    {
        /// <summary>
        /// No restriction, the object can be saved independently.
        /// </summary>
        None,
        /// <summary>
        /// The object must be saved within the current object, instead of being saved independently.
        /// </summary>
        Referenced
    }
}
