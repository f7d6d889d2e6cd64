namespace LanvoDex.General.Render.Decode.Jpeg
{
    enum DCTMethod
    {
        /// <summary>
        /// IntegerSlow is 0, so an unset field selects the accurate integer method.
        /// </summary>
        IntegerSlow,        /* slow but most accurate integer method */
        IntegerFast,        /* faster, less accurate integer method */
        Float,              /* floating-point: accurate, fast on fast HW */
    }
}
