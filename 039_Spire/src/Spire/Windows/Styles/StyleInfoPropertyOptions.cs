using System;

namespace Spire.Windows.Styles
{
    /// <summary>
    /// Defines the constants that specifies the StyleInfo property capabilities.
    /// </summary>
    public enum StyleInfoPropertyOptions
    {
        /// <summary>
        /// None
        /// </summary>   
        None = 0x00,
        /// <summary>
        /// Indicates a properties value is Serializable.
        /// </summary>   
        Serializable = 0x01,

        /// <summary>
        /// Indicates a properties value is Cloneable.
        /// </summary>   
        Cloneable = 0x02,

        /// <summary>
        /// Indicates a properties value is Disposable.
        /// </summary>   
        Disposable = 0x04,

        /// <summary>
        /// Specifies that the stored object will be cleanup in the dispose method both
        ///  disposable and cloneable scenario.
        /// </summary>   
        CloneableAndDisposable = 0x06,

        /// <summary>
        /// Indicates all StyleInfo property capabilities support.
        /// </summary>   
        All = 0x07
    }
}
