/// <summary>
/// Three members, 0 to 2. default(ObjectType) is Type0.
/// </summary>
internal enum ObjectType
{
    Type0 = 0,
    Type1 = 1,
    Type2 = 2,
}
