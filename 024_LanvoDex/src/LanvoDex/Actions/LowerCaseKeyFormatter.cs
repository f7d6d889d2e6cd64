/*
 * Overrides both base hooks to return the string from mer() on a NamedEntity or sgs() on a
 * NamedItem, lower-cased using invariant-culture rules.
 */
namespace LanvoDex.Actions
{
	internal class LowerCaseKeyFormatter : KeyFormatter
	{
		public LowerCaseKeyFormatter(string name)
			: base(name)
		{
		}

		protected override string __n5feceb66ffc86f38d952786c(NamedEntity entity)
		{
			return entity.mer().ToLowerInvariant();
		}

		protected override string __n5feceb66ffc86f38d952786c(NamedItem item)
		{
			return item.sgs().ToLowerInvariant();
		}
	}
}
