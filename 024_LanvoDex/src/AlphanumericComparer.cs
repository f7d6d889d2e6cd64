/*
 * Sorts strings by a custom character ranking instead of by raw character codes. The static
 * constructor fills a shared table that maps each listed character code to its position in
 * SpecialChars. Compare walks both strings in step and ranks each character through
 * ConvertCharToInt, which uses that table. Listed characters therefore sort first, then digits,
 * then letters with case ignored.
 */
using System;
using System.Collections;

internal class AlphanumericComparer : IComparer 
{
    /// <summary>
    /// The constructor is private, so this is the only instance.
    /// </summary>
    public static readonly IComparer Instance;
    /// <summary>
    /// Keys are boxed character codes and values are their ranks; after the static constructor it
    /// holds 32 entries.
    /// </summary>
    private static readonly Hashtable CaselessDictionary;


    private static readonly int[] SpecialChars;

    static AlphanumericComparer()
    {
        Instance = new AlphanumericComparer();

        CaselessDictionary = new Hashtable();
        // The position in this array, not the numeric value, sets each character's rank, so the
        // listed order is the sort order.
        SpecialChars = new int[] {
                                      33,
                                      34,
                                      35,
                                      36,
                                      37,
                                      38,
                                      40,
                                      41,
                                      42,
                                      44,
                                      46,
                                      47,
                                      58,
                                      59,
                                      63,
                                      64,
                                      91,
                                      92,
                                      39,
                                      45,
                                      93,
                                      94,
                                      95,
                                      96,
                                      123,
                                      124,
                                      125,
                                      126,
                                      43,
                                      60,
                                      61,
                                      62
                                  };

        int[] array;
        int indext;
        indext = 0;
        array = SpecialChars;
        while (true)
        {
            if (indext < array.Length)
            {
                int num;
                num = array[indext];
                // The rank is the count before adding, so entries get 0, 1, 2 and so on. A
                // duplicated code would make Hashtable.Add throw and fail type initialization.
                CaselessDictionary.Add(num, CaselessDictionary.Count);
                indext++;
            }
            else
            {
                break;
            }
        }
    }

    private AlphanumericComparer()
    {
    }

    public int Compare(object A_0, object A_1)
    {
        // The same reference, including both null, compares equal; otherwise a null sorts before
        // any string.
        if ((A_0 != A_1))
        {
            if ((A_0 != null))
            {
                if ((A_1 != null))
                {
                    string text1, text2;
                    int length1, length2;
                    int index1, index2;
                    int code1, code2;
                    // Non-string arguments throw InvalidCastException here.
                    text1 = ((string) A_0);
                    text2 = ((string) A_1);
                    length1 = text1.Length;
                    length2 = text2.Length;
                    index1 = 0;
                    index2 = 0;
                    while (true)
                    {
                        if ((index1 < length1))
                        {
                            if ((index2 < length2))
                            {
                                code1 = ConvertCharToInt(text1[index1]);
                                code2 = ConvertCharToInt(text2[index2]);
                                if ((code1 != code2))
                                {
                                    // The result is the difference in rank, not the difference in
                                    // character code, so only its sign is meaningful.
                                    return (code1 - code2);
                                }
                            }
                            else
                            {
                                // When one string is a prefix of the other, the shorter one sorts
                                // first, for example "ab" against "abc" gives -1.
                                return (length1 - length2);
                            }
                        }
                        else
                        {
                            return (length1 - length2);
                        }
                        index1++;
                        index2++;
                    }
                }
                else
                {
                    return 1;
                }
            }
            else
            {
                return -1;
            }
        }
        return 0;
    }

    private static int ConvertCharToInt(char A_0)
    {
        object tmpValue;
        // Lookup by int key; a char key would not match the boxed int keys.
        tmpValue = CaselessDictionary[(int) A_0];
        if ((tmpValue == null))
        {
            if ((((char.IsLetterOrDigit(A_0) == false)) == true))
            {
                // Unlisted non-alphanumeric characters get rank 0 and tie with the first listed
                // character.
                return 0;
            }
            // This offsets past the 32 table ranks. For example, '0' gives 32, '9' gives 41, and
            // both 'A' and 'a' give 'a' - '0' + 32 = 81.
            return (((char.ToLower(A_0) - '0')) + CaselessDictionary.Count);
        }
        return ((int) tmpValue);
    }


}
