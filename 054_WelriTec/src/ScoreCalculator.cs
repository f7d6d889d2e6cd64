/*
 * Holds an immutable pair of a CharacterCode2 state and an integer level and derives a total from
 * them. ComputeTotal adds a bonus of 1 when the state is Code2 to the state's code times the
 * level. For example, Code1 at level 4 gives 0 + 3 × 4 = 12, and Code2 at level 5 gives 1 + 0 × 5
 * = 1.
 */
using System;

internal class ScoreCalculator
{
    /// <summary>
    /// The state and level are set only in the constructor, so every derived value stays fixed for
    /// the instance's lifetime.
    /// </summary>
    private readonly CharacterCode2 state;

    private readonly int level;

    /// <summary>
    /// CharacterCode2.None is not handled in GetStateCode's switch. Calling ComputeTotal or
    /// GetStateCode on an instance built here therefore throws InvalidOperationException.
    /// </summary>
    internal ScoreCalculator()
        : this(CharacterCode2.None, 0)
    {
    }

    internal ScoreCalculator(CharacterCode2 state, int level)
    {
        this.state = state;
        this.level = level;
    }

    internal CharacterCode2 GetState()
    {
        return state;
    }

    internal int GetLevel()
    {
        return level;
    }

    public override string ToString()
    {
        int key = 10;
        // The format string is produced by b with key 10, and the state and level are passed as
        // its two arguments in that order.
        return string.Format(WelriTec.BookmarkStart.b("", key), GetState(), GetLevel());
    }

    internal int ComputeTotal()
    {
        return GetStateBonus() + GetStateCode() * GetLevel();
    }

    internal int GetStateBonus()
    {
        // Only Code2 earns the bonus. Its state code is 0, so for Code2 the total is always 1,
        // whatever the level.
        CharacterCode2 current = GetState();
        if (current == CharacterCode2.Code2)
        {
            return 1;
        }

        return 0;
    }

    internal int GetStateCode()
    {
        int key = 3;
        CharacterCode2 current = GetState();
        // The multiplier is 3 only for Code1. It is 1 for Code0, Code161 to Code169 and Code181 to
        // Code182. It is 0 for Code2 to Code4 and Code170 to Code180.
        switch (current)
        {
            case CharacterCode2.Code0:
                return 1;
            case CharacterCode2.Code1:
                return 3;
            case CharacterCode2.Code2:
            case CharacterCode2.Code3:
            case CharacterCode2.Code4:
                return 0;
            case CharacterCode2.Code161:
            case CharacterCode2.Code162:
            case CharacterCode2.Code163:
            case CharacterCode2.Code164:
            case CharacterCode2.Code165:
            case CharacterCode2.Code166:
            case CharacterCode2.Code167:
            case CharacterCode2.Code168:
            case CharacterCode2.Code169:
                return 1;
            case CharacterCode2.Code170:
            case CharacterCode2.Code171:
            case CharacterCode2.Code172:
            case CharacterCode2.Code173:
            case CharacterCode2.Code174:
            case CharacterCode2.Code175:
            case CharacterCode2.Code176:
            case CharacterCode2.Code177:
            case CharacterCode2.Code178:
            case CharacterCode2.Code179:
            case CharacterCode2.Code180:
                return 0;
            case CharacterCode2.Code181:
            case CharacterCode2.Code182:
                return 1;
        }

        // Any state that is not listed, including None, reaches this throw. Its message also comes
        // from b.
        throw new InvalidOperationException(WelriTec.BookmarkStart.b("", key));
    }
}
