using LanvoDex.Actions;
using LanvoDex.General.Paper.Font.Type1.Internals.Parsing.Objects;
using System;

internal class ArrayItem
{
    /// <summary>
    /// Текущее значение массива.
    /// </summary>
    private object value;

	/// <summary>
	/// Перечислитель.
	/// </summary>
	private ArrayItemTypeEnum itemType;

    /// <summary>
    /// Индекс.
    /// </summary>
    private int index;

    /// <summary>
    /// Возвращает текущее значение массива.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    public object Value()
    {
        return value;
    }

    /// <summary>
    /// Устанавливает текущее значение массива.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    public void SetValue(object newValue)
    {
        value = newValue;
    }

    /// <summary>
    /// Возвращает индекс.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    public int Index()
    {
        return index;
    }

    /// <summary>
    /// Устанавливает индекс.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    public void SetIndex(int newIndex)
    {
        index = newIndex;
    }

    /// <summary>
    /// Возвращает перечислитель.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    public ArrayItemTypeEnum ItemType()
    {
        return itemType;
    }

    /// <summary>
    /// Устанавливает перечислитель
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    public void SetItemType(ArrayItemTypeEnum newItemType)
    {
        itemType = newItemType;
    }
}
