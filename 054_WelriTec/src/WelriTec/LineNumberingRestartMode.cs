namespace WelriTec
{
    /// <summary>
    /// Specifies when the document line numbers are restarted. 
    /// </summary>
   public enum LineNumberingRestartMode
    {
        /// <summary>
        /// Restart at each page. 
        /// </summary>
        RestartPage,
        /// <summary>
        /// Restart at each section. 
        /// </summary>
        RestartSection,
        /// <summary>
        /// Do not restart. 
        /// </summary>
        Continuous,
        /// <summary>
        /// default value
        /// </summary>
        None=255,
    }
}
