/// <summary>
/// Overrides Create from bd so that each call returns a new sprᢘ.
/// </summary>
internal class SectionFactory : bd
    {
        protected override be Create()
        {
            return new sprᢘ();
        }
    }
