/// <summary>
/// Holds a format index and a container node; Top, Bottom, Left and Right read the node's
/// ExtraData, so Format must be set before any of them is called.
/// </summary>
internal class FormatHolder{

private int formatIndex;

internal int FormatIndex(){
return formatIndex;
}

internal void FormatIndex(int value){
formatIndex=value;
}

internal int Top(){
return Format().ExtraData().Top;
}

internal int Bottom(){
return Format().ExtraData().Bottom;
}

internal int Left(){
return Format().ExtraData().Left;
}

internal int Right(){
return Format().ExtraData().Right;
}


private ContainerNode format;

internal ContainerNode Format(){
return format;
}

internal void Format(ContainerNode value){
format=value;
}

}
