using WelriTec.Fields;

namespace WelriTec.Interface
{
	/// <summary>
	/// Merge field contract that adds a field name and before and after text to IField.
	/// </summary>
	public interface IMergeField : IParagraphBase, IDocumentObject, IField, ITextRange
	{				
		/// <summary>
		/// Gets or sets the name of the filed.
		/// </summary>
		string FieldName{get; set;}


		/// <summary>
		/// Gets or sets the value before merging.
		/// </summary>
		string TextBefore{get; set;}


		/// <summary>
		/// Gets or sets the value after merging.
		/// </summary>
		string TextAfter{get; set;}
	} 
}
