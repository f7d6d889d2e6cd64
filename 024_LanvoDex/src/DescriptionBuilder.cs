/*
 * Builds a text description of a FieldDescriptor by appending formatted pieces to one
 * StringBuilder. It writes the primary text and source first, then either three pieces for each
 * child element or a single fallback piece when there are no elements.
 */
using System.Text;

internal class DescriptionBuilder
{
	public static string BuildDescription(FieldDescriptor descriptor)
	{
		StringBuilder stringBuilder = new StringBuilder();
		stringBuilder.AppendFormat(spr10061.aets(), descriptor.PrimaryText());
		stringBuilder.AppendFormat(spr10061.aets(), descriptor.Source());
		// A null array and an empty array both take the else branch.
		if (descriptor.Elements() != null && descriptor.Elements().Length > 0)
		{
			stringBuilder.AppendFormat(spr10061.aets(), new object[0]);
			ChildElement2[] array = descriptor.Elements();
			foreach (ChildElement2 child in array)
			{
				stringBuilder.AppendFormat(spr10061.aets(), child.aetu());
				stringBuilder.AppendFormat(spr10061.aets(), child.aetv());
				stringBuilder.AppendFormat(spr10061.aets(), (!(child.aetw() is StringSource)) ? spr10061.aets() : spr10061.aets());
			}
		}
		else
		{
			stringBuilder.AppendFormat(spr10061.aets(), new object[0]);
		}
		return stringBuilder.ToString();
	}
}
