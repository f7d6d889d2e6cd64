/*
 * Parses a table at A_0 + A_1 through A_2, whose first two values are offsets from that start to a
 * tag list and a feature list. Each list begins with a count; a tag is four values from A_2 cast
 * to char, and each feature pairs such a tag with an offset. Tags() and Features() return null
 * until Read runs.
 */
using System.Collections.Generic;

internal class LayoutTable
{
	private ushort tagListOffset;

	private ushort featureListOffset;

	private List<string> tags;

	private List<azh> features;

	private ushort tagCount;

	private ushort featureCount;

	public List<string> Tags()
	{
		return tags;
	}

	public List<azh> Features()
	{
		return features;
	}

	public void Read(int A_0, ushort A_1, spr⃖ A_2)
	{
		A_2.ᜁ(A_0 + A_1);
		tagListOffset = A_2.ᜊ();
		featureListOffset = A_2.ᜊ();
		A_2.ᜁ(A_0 + A_1 + tagListOffset);
		tagCount = A_2.ᜊ();
		tags = new List<string>();
		for (int i = 0; i < tagCount; i++)
		{
			string tag = string.Concat(new object[4] { (char)A_2.ᜃ(), (char)A_2.ᜃ(), (char)A_2.ᜃ(), (char)A_2.ᜃ() });
			tags.Add(tag);
		}
		A_2.ᜁ(A_0 + A_1 + featureListOffset);
		featureCount = A_2.ᜊ();
		List<azj> records = new List<azj>();
		for (int i = 0; i < featureCount; i++)
		{
			string tag = string.Concat(new object[4] { (char)A_2.ᜃ(), (char)A_2.ᜃ(), (char)A_2.ᜃ(), (char)A_2.ᜃ() });
			ushort recordOffset = A_2.ᜊ();
			records.Add(new azj(tag, recordOffset));
		}
		features = new List<azh>();
		// Each azh is built from a collected pair and given the feature list start as its base.
		for (int i = 0; i < records.Count; i++)
		{
			azh feature = new azh(records[i].ᜀ, records[i].ᜁ);
			feature.ᜀ(A_0 + A_1 + featureListOffset, A_2);
			features.Add(feature);
		}
	}
}
