/*
 * Builds named actions by looking up a definition in the catalog by name and pairing it with an
 * argument. The parameterless overload builds a fixed list of such actions by calling the
 * two-argument Create repeatedly. The catalog starts as a DefaultActionCatalog and can be replaced
 * through the Catalog property, so a replacement must be assigned before either Create is called
 * for it to take effect.
 */
using System;
using System.Collections;

/// <summary>
/// Предоставляет методы для создания именованных действий.
/// </summary>
internal class ActionRegistry : IFileLocator
{
	public ActionCatalog Catalog
	{
		get { return mCatalog; }
		set { mCatalog = value; }
	}

	#region IFileLocator Members

	/// <summary>
	/// Создает именованное действие по его имени и аргументу.
	/// </summary>
	/// <param name="name">Имя действия.</param>
	/// <param name="argument">Аргумент действия.</param>
	/// <returns>Именованное действие.</returns>
	public NamedAction Create(
		string name, string argument)
	{
		// Both arguments are checked before the catalog is consulted, so a null never reaches
		// Catalog.Find or the NamedAction constructor.
		if (name == null)
		{
			throw new ArgumentNullException("");
		}
		if (argument == null)
		{
			throw new ArgumentNullException("");
		}

		// The catalog decides what an unknown name yields, and its result goes to NamedAction as
		// returned.
		ActionDefinition definition = Catalog.Find(name);
		return new NamedAction(argument, definition);
	}

	#endregion

	public ArrayList Create()
	{
		// Every entry goes through Create(name, argument), so all entries use the catalog that is
		// current when this runs.
		ArrayList actions = new ArrayList(34);
		actions.Add(Create("", ""));
		actions.Add(Create("", ""));
		actions.Add(Create("", ""));
		actions.Add(Create("", ""));
		actions.Add(Create("", ""));
		actions.Add(Create("", ""));
		actions.Add(Create("", ""));
		actions.Add(Create("", ""));
		actions.Add(Create("", ""));
		actions.Add(Create("", ""));
		actions.Add(Create("", ""));
		actions.Add(Create("", ""));
		actions.Add(Create("", ""));
		actions.Add(Create("", ""));
		actions.Add(Create("", ""));
		actions.Add(Create("", ""));
		actions.Add(Create("", ""));
		actions.Add(Create("", ""));
		actions.Add(Create("", ""));
		actions.Add(Create("", ""));
		actions.Add(Create("", ""));
		actions.Add(Create("", ""));
		actions.Add(Create("", ""));
		actions.Add(Create("", ""));
		actions.Add(Create("", ""));
		actions.Add(Create("", ""));
		actions.Add(Create("", ""));
		actions.Add(Create("", ""));
		actions.Add(Create("", ""));
		actions.Add(Create("", ""));
		actions.Add(Create("", ""));
		actions.Add(Create("", ""));
		actions.Add(Create("", ""));
		actions.Add(Create("", ""));
		actions.Add(Create("", ""));
		return actions;
	}

	/// <summary>
	/// Assigned at construction, so Catalog is non-null unless null is set later.
	/// </summary>
	private ActionCatalog mCatalog = new DefaultActionCatalog();
}
