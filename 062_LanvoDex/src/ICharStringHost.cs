// The Type 1 font program section host 015 PatternNode (the Type 1 token matcher) tests itself for (held nowhere): a node that
// reads a counted run of items (a charstring or Subrs entry: "n RD <n bytes>") keeps the count read so far and the count the
// number token announced; PatternNode resets both, sets ExpectedCount from the number token and counts each item read.
internal interface ICharStringHost
{
    int ReadCount { get; set; }

    int ExpectedCount { get; set; }
}
