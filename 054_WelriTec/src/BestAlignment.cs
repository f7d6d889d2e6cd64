/// <summary>
/// Finds the pair of positions, one in each sequence, whose items are closest. The constructor
/// compares every rqg(i).yol() of sequenceA with every rqg(j).yol() of sequenceB through
/// GeometryHelper2 and keeps the smallest distance. Because the test is strict less-than, the first
/// pair in loop order wins a tie. If either sequence is empty, BestDistance stays float.MaxValue
/// and both indices stay 0. LengthA and LengthB are stored but take no part in the search.
/// </summary>
internal class BestAlignment
{
	private int bestIndexA;

	private int bestIndexB;

	private readonly int lengthA;

	private readonly int lengthB;

	private float bestDistance = float.MaxValue;

	internal BestAlignment(AlignmentSequence sequenceA, AlignmentSequence sequenceB, int lengthA, int lengthB)
	{
		this.lengthA = lengthA;
		this.lengthB = lengthB;
		FindBestPair(sequenceA, sequenceB);
	}

	private void FindBestPair(AlignmentSequence sequenceA, AlignmentSequence sequenceB)
	{
		for (int i = 0; i < sequenceA.rqh(); i++)
		{
			for (int j = 0; j < sequenceB.rqh(); j++)
			{
				float distance = GeometryHelper2.__n6b86b273ff34fce19d6b804e(sequenceA.rqg(i).yol(), sequenceB.rqg(j).yol());
				if (distance < bestDistance)
				{
					bestDistance = distance;
					bestIndexA = i;
					bestIndexB = j;
				}
			}
		}
	}

	internal float BestDistance
	{
		get
		{
			return bestDistance;
		}
	}

	internal int BestIndexA
	{
		get
		{
			return bestIndexA;
		}
	}

	internal int BestIndexB
	{
		get
		{
			return bestIndexB;
		}
	}

	internal int LengthA
	{
		get
		{
			return lengthA;
		}
	}

	internal int LengthB
	{
		get
		{
			return lengthB;
		}
	}
}
