/// <summary>
/// Looks up the string at index in the context's string table and adds it as a StringEntry at the
/// context's current position.
/// </summary>
internal class StringRecordHandler : RecordHandler
{
	/// <summary>
	/// 按索引取出字符串并以当前位置追加为条目
	/// </summary>
	/// <param name="context">读取上下文</param>
	/// <param name="index">字符串索引</param>
	protected
		override
		void Handle(ReadContext context, int index)
	{
		string text = context.GetStringTable().GetString(index);

		context.GetEntries().Add(
			new StringEntry(

				context.GetPosition(),

				text));
	}
}
