using WelriTec.Documents;

namespace WelriTec.Interface
{
	/// <summary>
	/// Object that carries one named style, applied either by name or as a built-in style.
	/// </summary>
	public interface IStyleHolder
	{
		/// <summary>
		/// Name of the style  applied on the paragraph scope.specified the <see cref="WelriTec.Documents.BuiltinStyle"/> or user styles.
		/// </summary>
		string StyleName{get;}

		/// <summary>
		/// Applies the style to this object.
		/// </summary>
		void ApplyStyle(string styleName);


		/// <summary>
		/// Applies the style to this object.
		/// </summary>
		void ApplyStyle(BuiltinStyle builtinStyle);
	}
}
