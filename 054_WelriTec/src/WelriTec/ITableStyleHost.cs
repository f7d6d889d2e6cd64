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

        [SpecialName]
        CharacterFormat2 GetListFormat();

        [SpecialName]
        BorderFormat GetShading();

        [SpecialName]
        BorderFormat3 GetBorders();
    }
}
