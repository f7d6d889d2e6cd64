using System.Collections.Generic;

namespace WelriTec.Collections
{
	/// <summary>
	/// The document variables (w:docVars, the binary variable table): name and value, in the order read.
	/// Document.Variables holds them; the readers fill Items, the writers write it back.
	/// </summary>
	public partial class VariableCollection
	{
		private readonly Dictionary<string, string> m_items = new Dictionary<string, string>();

		/// <summary>
		/// The variables by name.
		/// </summary>
		public Dictionary<string, string> Items
		{
			get { return m_items; }
		}

		public int Count
		{
			get { return m_items.Count; }
		}

		/// <summary>
		/// Adds a variable; a variable of that name gets the new value.
		/// </summary>
		public void Add(string name, string value)
		{
			m_items[name] = value;
		}
	}
}
