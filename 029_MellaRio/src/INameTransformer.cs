// Interface held by no folder: the optional mapping ZipArchive applies to the names of the files and folders
// added to it (AddDirectory, AddFile), written from those two calls.
internal interface INameTransformer
{
    string TransformName(string name);
}
