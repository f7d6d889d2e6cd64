internal class SourceRecord
{
	internal PictureShape Source;

	internal string Address;

	internal string Caption;

	internal string Detail;
}
