/*
 * Adds a weight to TreeNode, fixes IsReady to true and Rank to 0, and leaves binary Read and Write
 * to subclasses.
 */
using System.IO;
/// <summary>
/// Level stays fixed by the base constructor, while weight can be changed later through SetWeight.
/// </summary>
internal abstract class WeightedNode:TreeNode
{private int weight;internal abstract void Read(BinaryReader reader);internal abstract void Write(BinaryWriter writer);protected WeightedNode(int level,int weight):base(level){this.weight=weight;}[System.Runtime.CompilerServices.SpecialName]
internal override bool IsReady(){return true;}[System.Runtime.CompilerServices.SpecialName]
internal override int Rank(){return 0;}[System.Runtime.CompilerServices.SpecialName]
internal int Weight(){return weight;	}[System.Runtime.CompilerServices.SpecialName]
internal void SetWeight(int value){weight=value;	}	}
