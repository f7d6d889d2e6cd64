/*
 * An interface that binds a font program to an item. The item can be addressed by index, by index
 * with binding options, or by an element.
 */
using System.Web;
using System.Web.SessionState;

internal interface IItemBinder
{
	void Bind(FontProgram3 program, int index);

	void Bind(FontProgram3 program, int index, BindingOptions options);

	void Bind(FontProgram3 program, ComparableElement element);
}
