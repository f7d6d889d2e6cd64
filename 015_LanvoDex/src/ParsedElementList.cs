/*
 * Typed list of IRange elements that can report whether an element of a given type is present.
 */
using System.Collections;

internal class ParsedElementList : CollectionBase
{
	public void AddElement(IRange element)
	{
		List.Add(element);
	}

	public IRange this[int index]
	{
		get
		{
			return ((IRange)(List[index]));
		}
	}

	/// <summary>
	/// 判断集合是否包含指定类型的对象
	/// </summary>
	/// <param name="type"></param>
	/// <returns></returns>
	public bool ContainsType(System.Type type)
	{
		foreach (IRange element in this.List)
		{
			// Exact type match: a subclass of the given type does not count.
			if (element.GetType() == type)
			{
				return true;
			}
		}
		return false;
	}
}
