/// <summary>
/// Gets a field's value as an int and sets one from an object, using an index and a length.
/// </summary>
internal interface IFieldAccessor
{
    int GetFieldValue(sprオ owner, spr㒍 field);

    void SetFieldValue(sprオ owner, int index, int length, spr㒍 field, object value);
}
