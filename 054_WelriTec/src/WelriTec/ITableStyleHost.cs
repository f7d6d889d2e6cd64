using WelriTec.Documents;
using WelriTec.Formatting;
using WelriTec.Interface;
using System.Runtime.CompilerServices;

namespace WelriTec
{
    /// <summary>
    /// Extends IStyle with the formats a table style exposes.
    /// </summary>
    internal interface ITableStyleHost : IStyle
    {
        [SpecialName]
        ParagraphFormat GetParagraphFormat();

        /// <summary>
        /// This one is a property, while its siblings are SpecialName methods.
        /// </summary>
        CharacterFormat CharacterFormat
        {
            get;
        }

#if WELRITEC_ITABLESTYLEHOST_FORMATS_UNUSED // implemented only by DocTableStyle and TableStyleDefinition, both out, and called by nothing built; CharacterFormat2 and BorderFormat3 are declared nowhere
        [SpecialName]
        CharacterFormat2 GetListFormat();
#endif

        [SpecialName]
        BorderFormat GetShading();

#if WELRITEC_ITABLESTYLEHOST_FORMATS_UNUSED
        [SpecialName]
        BorderFormat3 GetBorders();
#endif
    }
}
