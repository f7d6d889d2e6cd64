using System;
using System.Collections.Generic;
using System.Text;
using System.IO;
using Spire.CompoundFile.Doc;

///<summary>
/// Класс, отвечающий за хранение секторных цепочек секторов. Это класс
/// для таблицы MSAT/DIFAT.
///</summary>
internal class BlockChain
{
    public const int HeaderSize = 109;

    ///<summary>
    /// Массив, в котором номера секторов хранятся по позициям в массиве.
    /// Позиции равны номеру сектора, по которым находится номер следующего
    /// сектора из цепочки секторов. Значением в массиве по заданной позиции
    /// является номер следующего сектора.
    ///</summary>
    List<int> itemsList;

    ///<summary>
    /// Отдельный List для хранения мест расположения секторов DIFAT.
    ///</summary>
    List<int> difatList = new List<int>();

    ///<summary>
    /// Конструктор класса
    ///</summary>
    public BlockChain()
    {
        itemsList = new List<int>();
    }

    ///<summary>
    /// Конструктор класса
    ///</summary>
    ///<param name="stream">Поток, на котором лежит СКФ</param>
    ///<param name="header">Заголовок СКФ</param>
    public BlockChain(Stream stream, FileHeader header)
    {
        // Количество секторов DIFAT
        int difatSectorsCount = header.MasterStreamCounts;

        // Размер сектора
        int sectorSize = header.SectorSize;

        ushort sectorShift = header.SectorShift;

        // Рассчитать количество элементов таблицы: 109 значений из заголовка
        // и по (размер сектора - 4) / 4 значений в каждом секторе DIFAT
        int capacity = 109 + difatSectorsCount * (sectorSize - 4) / 4;

        // Создаем искомый массив
        itemsList = new List<int>(capacity);

        // Заполняем его первыми 109 значениями
        itemsList.AddRange(header.MasterStreams);

        if (difatSectorsCount > 0)
        {
            // Расположение первого DIFAT сектора хранится в заголовке файла.
            int difatSID = header.MasterSectorNo;
            _ = header.SectorShift;

            // Прочитать сектор Difat и прочитать значения цепочки секторов
            byte[] buffer = new byte[sectorSize];
            int[] ints = new int[sectorSize / 4 - 1];
            HashSet<int> visitedSectors = new HashSet<int>();
            while (difatSID >= 0)
            {
                // Сектор, уже встречавшийся в цепочке, означает её зацикливание.
                if (!visitedSectors.Add(difatSID))
                    break;
                long index = CompoundFile2.SectorOffset(difatSID, sectorShift);
                //Добавление расположение сектора DIFAT в коллекцию
                this.difatList.Add(difatSID);

                // Используя 4 байта окончания узнаем расположение следующего DIFAT сектора.
                stream.Position = index;
                stream.Read(buffer, 0, sectorSize);
                Buffer.BlockCopy(buffer, 0, ints, 0, sectorSize - 4);
                itemsList.AddRange(ints);
                difatSID = BitConverter.ToInt32(buffer, sectorSize - 4);
            }
        }
    }

    ///<summary>
    /// Массив, в котором номера секторов хранятся по позициям в массиве.
    /// Позиции равны номеру сектора, по которым находится номер следующего
    /// сектора из цепочки секторов. Значением в массиве по заданной позиции
    /// является номер следующего сектора.
    ///</summary>
    public List<int> Entries
    {
        get {
            return itemsList; 
        }
    }

    ///<summary>
    /// Сохраняет данные MSAT/DIFAT в поток
    ///</summary>
    ///<param name="stream">Поток для сохранения данных. Это должен
    /// быть поток файла СКФ. Значение null недопустимо.</param>
    ///<param name="header">Заголовок СКФ</param>
    internal void Save(Stream stream, FileHeader header)
    {
        const int add = 6;
        if (stream == null) throw new ArgumentNullException(ClipboardData.b("j㡰⣲㥴㷶㙸⛺㝼㏾㱀ㅂㅄ㑆㉈㕊㭌㑎㽐㵒㍔㙖㕘㍚㕜㡞㙠⍢⭤⩦", add));

        // Количество элементов
        int count = itemsList.Count;

        // Массив заголовка, в который будут копироваться номера секторов
        int[] ints = header.MasterStreams;

        // Обновление MSAT массива
        int currentDataIndex = 0;
        for (; currentDataIndex < count && currentDataIndex < 109; currentDataIndex++)
            ints[currentDataIndex] = itemsList[currentDataIndex];
        for (; currentDataIndex < 109; currentDataIndex++)
            ints[currentDataIndex] = -1;

        // Обновление в заголовке первого сектора DIFAT и количества секторов DIFAT
        if (this.difatList.Count > 0)
        {
            header.MasterSectorNo = this.difatList[0];
            header.MasterStreamCounts = this.difatList.Count;
        }

        byte[] buffer = new byte[header.SectorSize];

        // Определить размер сектора
        int sectorSize = header.SectorSize;

        // Последнее значение в буфере на каждом секторе указывает на следующий сектор, или -2
        int lastValueIndex = sectorSize / 4 - 1;

        // Количество итераций - количество секторов DIFAT
        int difatSectorsCount = this.difatList.Count;
        for (int i = 0; i < difatSectorsCount; i++)
        {
            // Получение расположения сектора DIFAT в файле
            long indexInFile = header.GetSectorPos(this.difatList[i]);

            int elementIndex = 0;
            for (int j = 0; j < lastValueIndex; j++, currentDataIndex++, elementIndex += 4)
            {
                int value;
                if (currentDataIndex < count)
                    value = itemsList[currentDataIndex];
                else
                    value = -1;
                byte[] bytes = BitConverter.GetBytes(value);

                Buffer.BlockCopy(bytes, 0, buffer, elementIndex, 4);
            }

            // Если это последний сектор DIFAT, цепочка DIFAT закончена,
            // и следующий за ним сектор помечается как -2.
            // В противном случае следующий за ним сектор помечается как номер следующего сектора.
            int nextSector;
            if (i == difatSectorsCount - 1)
                nextSector = -2;
            else
                nextSector = this.difatList[i + 1];
            byte[] nextBytes = BitConverter.GetBytes(nextSector);
            Buffer.BlockCopy(nextBytes, 0, buffer, sectorSize - 4, 4);

            // Запись буффера в поток
            stream.Position = indexInFile;
            stream.Write(buffer, 0, sectorSize);
        }
    }

    /// <summary>
    /// Добавляет необходимое количество секторов DIFAT для расширения файла составной документации.
    /// </summary>
    /// <param name="values">Количество элементов таблицы</param>
    /// <param name="fileStream">Таблица секторов для выделения и освобождения секторов DIFAT</param>
    internal void PrepareBlocks(int values, CompoundSectorTable fileStream)
    {
        // Узнаем количество элементов сверх норматива (109).
        int numberElements = values - BlockChain.HeaderSize;
        // Если количество элементов сверх норматива больше 0
        if (numberElements > 0)
            // Количество элементов помещающихся в дополнительные секторы
            // делим на количество элементов помещающиихся в каждый дополнительный сектор
            // (размер сектора/4-1), для нахождения количество необходимых дополнительных секторов.
            AdjustDifatSectors((int)Math.Ceiling((double)(numberElements * 4) / (double)(fileStream.SectorSize() - 4)), fileStream);
    }

    /// <summary>
    /// Приводит количество секторов DIFAT к необходимому.
    /// </summary>
    /// <param name="additionValue">Необходимое количество секторов DIFAT</param>
    /// <param name="fileStream">Таблица секторов для выделения и освобождения секторов DIFAT</param>
    private void AdjustDifatSectors(int additionValue, CompoundSectorTable fileStream)
    {
        // В List хранятся номера секторов. 
        // Количество секторов в List-e указывается в переменной difatSectorsCount.
        int difatSectorsCount = difatList.Count;
        // Если количество необходимых дополнительных секторов < количества секторов DIFAT в этом файле
        // то необходимо удалить лишние секторы.
        if (difatSectorsCount > additionValue)
            RemoveDifatSectors(difatSectorsCount - additionValue, fileStream);
        // Если количество необходимых дополнительных секторов > количества секторов DIFAT в этом файле
        // то необходимо добавить недостающие секторы.
        else if (difatSectorsCount < additionValue)
            AddDifatSectors(additionValue - difatSectorsCount, fileStream);
        // В противном случае ничего не делаем.
        else
            return;
    }

    /// <summary>
    /// Удаляет заданное в параметре additionValue количество секторов DIFAT.
    /// </summary>
    /// <param name="additionValue">Количество удаляемых секторов</param>
    /// <param name="fileStream">Таблица секторов для освобождения секторов DIFAT</param>
    private void RemoveDifatSectors(int additionValue, CompoundSectorTable fileStream)
    {
        const int add = 2;
        // Если удаление секторов делается некорректно, т.е. < 0
        if (additionValue < 0)
            throw new ArgumentOutOfRangeException(ClipboardData.b("Ԍԣն֥鈧血鰣⡨㡪⥬㡮㭰⁲⵴ⱶ⹸㹺⍼㕾㝀⩂⹄ῆ⩈≊ㅌㅎ㥐㵒✔㩖㕘㵚㉜㙞㵠㩢㍤㉦㝨㩪㭬㝮㍰㕲㍴㙦㕸㍺", add));
        if (additionValue == 0)
            return;
        if (fileStream == null)
            throw new ArgumentNullException(ClipboardData.b("ԊԩԸ֣鈡薣鰥㱦㉨㭪㑬㡮⍰㹲⡴⅍㽎⍐㱒ῖ⹘ὺ⭜⩞❠㡢≤⽦✨㭪⭬Ⱞ㥰㝲㩴㙶㽸⑺㱼⽾㵀⑂⅄ⅆ⑈⁊", add));

        int i = 0;
        int j = this.difatList.Count - 1;
        // Цикл удаления секторов
        while (i < additionValue)
        {
            // Номер сектора DIFAT
            int difatSectorNumber = this.difatList[j];
            // удаление сектора DIFAT с заданым номером
            fileStream.FreeSector(difatSectorNumber);
            i++;
            j--;
        }
        this.difatList.RemoveRange(this.difatList.Count - additionValue, additionValue);
    }

    /// <summary>
    /// Добавляет заданное в параметре additionValue количество секторов.
    /// </summary>
    /// <param name="additionValue">Количество необходимых дополнений</param>
    /// <param name="fileStream">Таблица секторов, для получения номеров новых секторов.</param>
    private void AddDifatSectors(int additionValue, CompoundSectorTable fileStream)
    {
        const int add = 11;
        if (additionValue < 0)
            throw new ArgumentOutOfRangeException("additionValue");
        // Если таблица секторов null, бросить Exception
        if (fileStream == null)
            throw new ArgumentNullException(ClipboardData.b("ԊԵԮּ鈡蜣血鰥㙦㱨⹪㱬㑮ⅰ㭲⍴⹶㩸㭺⽼≾ⱀⵂῄⵆ⍈㍊Ⅼ㥎✐㱒ῖ⹘ὺ⭜⩞❠⍢㑤⽦⍨㥪≬Ᵹ⅀⥂╄⁆ⅈ≊㝌㭎㉐㽒㽔≖ㅘ㕚㍜㙞㥠", add));

        // Автоинкремент
        int i = 0;
        while (i < additionValue)
        {
            // Получения расположения DIFAT сектора для записи
            int toDifatSectorNumber = fileStream.AllocateSector(-4);
            // Добавление этого расположения в List с DIFAT сектороами
            this.difatList.Add(toDifatSectorNumber);
            // Приращение автоинкремента
            i++;
        }
    }

}
