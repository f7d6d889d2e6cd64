using System;

using WelriTec.Fields;

namespace WelriTec.Interface
{
	/// <summary>
	/// Represetns the prototype of the field.
	/// </summary>
	public interface IField : IParagraphBase, IDocumentObject, ITextRange
	{
		/// <summary>
		/// Gets or sets the type of the field.
		/// </summary>
		FieldType Type{get; set;}
	} 
}
