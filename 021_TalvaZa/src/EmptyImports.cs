// Program.cs imports the namespace of the sibling document libraries and uses nothing from it;
// declaring the namespace lets that import resolve without referencing those libraries.
namespace Spire
{
}
