/*
 * Keeps plugins in a dictionary keyed by each plugin's file path, supporting lookup by path and
 * enumeration of the plugins.
 */
using System.Collections;
using System.Reflection;

internal class PluginRegistry : IEnumerable
{
	private readonly IDictionary plugins;

	public PluginRegistry()
	{
		plugins = DictionaryFactory.Create();
	}

	public int GetCount()
	{
		return plugins.Count;
	}

	public void Add(Plugin plugin)
	{
		plugins.Add(plugin.FilePath(), plugin);
	}

	public Plugin this[string key]
	{
		get
		{
			return (Plugin)plugins[key];
		}
	}

	public IEnumerator GetEnumerator()
	{
		// Yields the stored plugins themselves, not key/value pairs.
		return plugins.Values.GetEnumerator();
	}
}
