// Written from its caller StyleNameApplier: the fixed style index (istd) MS-DOC STSH gives a built-in style, 4095 (istdNil) for the others.
using WelriTec.Documents;

internal class ValueHelper2
{
	// MS-DOC STSH: istd 0 Normal, 1-9 heading 1-9, 10 Default Paragraph Font, 11 Table Normal, 12 No List (cf. StyleSheet.2 putting sti 65 at istd 10).
	internal static int GetStyleIndex(StyleIdentifier styleId)
	{
		if (styleId >= StyleIdentifier.Normal && styleId <= StyleIdentifier.Heading9)
		{
			return (int)styleId;
		}
		switch (styleId)
		{
			case StyleIdentifier.DefaultParagraphFont:
				return 10;
			case StyleIdentifier.TableNormal:
				return 11;
			case StyleIdentifier.NoList:
				return 12;
		}
		return 4095;
	}
}
