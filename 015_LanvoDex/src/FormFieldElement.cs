/// <summary>
/// Subclass of FormElement that adds no members of its own.
/// </summary>
internal class FormFieldElement : FormElement
{
}
