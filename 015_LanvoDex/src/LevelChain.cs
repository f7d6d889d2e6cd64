/// <summary>
/// Holds nine level styles, indexed 0 to 8, and a base style, linked as a chain: each level, and
/// its Format, gets the level before it as parent, and level 0 gets the base as parent. The
/// constructor creates the levels in ascending order so that the previous level already exists when
/// it is linked, then attaches level 0 to the base. The LevelN properties and GetLevel return these
/// shared instances, and an index outside 0 to 8 throws IndexOutOfRangeException.
/// </summary>
internal class LevelChain
{
    public LevelChain()
    {
        for (int i = 0; i < this.levels.Length; i++)
        {
            this.levels[i] = new LevelStyle();
            this.levels[i].SetLevel(i);
            if (i > 0)
            {
                this.levels[i].SetParent(this.levels[i - 1]);
                this.levels[i].Format.SetParent(this.levels[i - 1].Format);
            }
        }

        this.baseLevel = new LevelStyle();
        this.levels[0].SetParent(this.baseLevel);
        this.levels[0].Format.SetParent(this.baseLevel.Format);
    }

    public LevelStyle Base
    {
        get { return this.baseLevel; }
    }

    public LevelStyle Level0
    {
        get { return this.levels[0]; }
    }

    public LevelStyle Level1
    {
        get { return this.levels[1]; }
    }

    public LevelStyle Level2
    {
        get { return this.levels[2]; }
    }

    public LevelStyle Level3
    {
        get { return this.levels[3]; }
    }

    public LevelStyle Level4
    {
        get { return this.levels[4]; }
    }

    public LevelStyle Level5
    {
        get { return this.levels[5]; }
    }

    public LevelStyle Level6
    {
        get { return this.levels[6]; }
    }

    public LevelStyle Level7
    {
        get { return this.levels[7]; }
    }

    public LevelStyle Level8
    {
        get { return this.levels[8]; }
    }

    public LevelStyle GetLevel(int index)
    {
        return this.levels[index];
    }

    private readonly LevelStyle baseLevel;

    private readonly LevelStyle[] levels = new LevelStyle[9];
}
