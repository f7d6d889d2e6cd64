using System.Collections;
using System.IO;

abstract partial class ContainerRecord4 : SerializableBase
{
    private ArrayList children;

    protected abstract void ReadBody(BinaryReader reader);

    protected abstract SerializableBase CreateChild();

    internal ArrayList Children
    {
        get
        {
            return children;
        }
    }

    internal DrawingRecordHeader Header
    {
        get
        {
            return mne;
        }
        set
        {
            mne = value;
        }
    }

    internal ContainerRecord4()
    {
        mne = new DrawingRecordHeader();
        children = new ArrayList();
    }

    protected override void SerializeBody(BinaryReader reader)
    {
        // Read element type
        ReadBody(reader);

        Header.Read(reader);

        // Pos of last element
        long end = reader.BaseStream.Position + Header.Offset;

        //Verify if there is elements
        while (reader.BaseStream.Position < end)
        {
            // Cria e lê o elemento
            SerializableBase child = CreateChild();

            child.Read(reader);
            Children.Add(child);
        }
    }

    protected override void SerializeBody(BinaryWriter writer)
    {

        Header = CreateHeader();

        // Salva o início da escrita do tamanho
        long start = writer.BaseStream.Position;

        // Reserva os 8 bytes para o tamanho
        Header.Write(writer);

        // Escreve os elementos
        foreach (SerializableBase child in Children)
        {
            child.Write(writer);
        }

        // Pega o final do elemento
        long end = writer.BaseStream.Position;

        // Vai para o início do elemento
        writer.BaseStream.Position = start;

        // Grava o tamanho
        Header.Offset = end - start - 8;
        Header.Write(writer);

        // Volta para o elemento
        writer.BaseStream.Position = end;
    }
}
