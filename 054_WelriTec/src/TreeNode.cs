/// <summary>
/// Abstract base with a level fixed at construction; each subclass must supply IsReady and Rank.
/// </summary>
internal abstract class TreeNode{private readonly int level;internal TreeNode(int level){this.level=level;}[System.Runtime.CompilerServices.SpecialName]
internal int Level(){return level;	}[System.Runtime.CompilerServices.SpecialName]
internal abstract bool IsReady();[System.Runtime.CompilerServices.SpecialName]
internal abstract int Rank();}
