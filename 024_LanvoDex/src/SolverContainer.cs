/*
 * Adds a child record for each of three record types found in a solver container and throws for
 * any other type.
 */
using System;

internal class SolverContainer : ChildContainerBase
{
    protected override void CreateChildForType(int recordType)
    {
        switch (recordType)
        {
            case 61463:
                AddChild(new SolverRuleRecord());
                return;
            case 61458:
                AddChild(new SolverNodeRecord());
                return;
            // The default label sits before case 61460, but it is still taken only when no case
            // matches, because the order of labels doesn't affect switch matching in C#.
            default:
                throw new Exception("'OfficeArtSolverContainerFileBlock' structure is not valid");
            case 61460:
                AddChild(new OfficeArtFCalloutRule());
                return;
        }
    }
}
