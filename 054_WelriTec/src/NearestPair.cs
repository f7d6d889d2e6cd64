/// <summary>
/// Finds the closest pair between two collections at construction by checking every i in A_0
/// against every j in A_1 with sprK.ᜁ on their ᜃ(...).ᜁ() values, keeping the smallest result and
/// its two indices. The strict less-than keeps the first pair found when distances tie. If either
/// collection is empty, Distance stays float.MaxValue and both indices stay 0. The two tags are
/// stored unchanged.
/// </summary>
internal class NearestPair
{
    private float minDistance = float.MaxValue;

    private int firstIndex;

    private int secondIndex;

    private readonly int firstTag;

    private readonly int secondTag;

    internal NearestPair(sprᤰ A_0, sprᤰ A_1, int A_2, int A_3)
    {
        firstTag = A_2;
        secondTag = A_3;
        FindNearest(A_0, A_1);
    }

    private void FindNearest(sprᤰ A_0, sprᤰ A_1)
    {
        for (int i = 0; i < A_0.ᜅ(); i++)
        {
            for (int j = 0; j < A_1.ᜅ(); j++)
            {
                float num = sprK.ᜁ(A_0.ᜃ(i).ᜁ(), A_1.ᜃ(j).ᜁ());
                if (num < minDistance)
                {
                    minDistance = num;
                    firstIndex = i;
                    secondIndex = j;
                }
            }
        }
    }

    internal float Distance
    {
        get
        {
            return minDistance;
        }
    }

    internal int FirstIndex
    {
        get
        {
            return firstIndex;
        }
    }

    internal int SecondIndex
    {
        get
        {
            return secondIndex;
        }
    }

    internal int FirstTag
    {
        get
        {
            return firstTag;
        }
    }

    internal int SecondTag
    {
        get
        {
            return secondTag;
        }
    }
}
