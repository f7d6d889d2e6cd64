/*
 * A section's body-type collection limits its items to the Body and HeaderFooter types, through an
 * array built once by the static constructor.
 */
namespace WelriTec
{
    public partial class Section : WelriTec.DocumentContainer, WelriTec.Interface.ISection, WelriTec.sprឧ
    {
        internal partial class BodyTypeCollection : WelriTec.Collections.DocumentObjectCollection
        {
            /// <summary>
            /// The collection takes the section's document, then hands the section to ᜀ.
            /// </summary>
            internal BodyTypeCollection(WelriTec.Section A_0) : base(A_0.Document)
            {
                ((OwnerHolder)(this)).ᜀ(A_0);
            }

            protected override System.Type[] GetItemTypes()
            {
                return ItemTypes;
            }

            static BodyTypeCollection()
            {
                // This static array is shared by every instance.
                ItemTypes = new System.Type[] { typeof(WelriTec.Body), typeof(WelriTec.HeaderFooter) };
            }
        }
    }
}
