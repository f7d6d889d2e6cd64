/*
 * Kinds of content control, from None through text, lists, pictures, dates, galleries, groups and
 * check boxes.
 */
namespace WelriTec.Documents
{
    internal enum StructureDocumentTagType
    {
        None,
        Bibliography,
        Citation,
        ComboBox,
        DropDownList,
        Picture,
        RichText,
        Text,
        Equation,
        DatePicker,
        BuildingBlockGallery,
        DocPartObj,
        Group,
        CheckBox
    }
}
