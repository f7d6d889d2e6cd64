/*
 * Keeps one static TCP connection to a server and exchanges length-prefixed UTF-8 text messages
 * over it. A request is built by PrepareForSend, which fills the shared ListToSend and serializes
 * it with four-character padded count and length fields. SendDataToServer then writes it on
 * Client, ProverkaSocketa waits for the socket to become readable, and one of the readers parses
 * the reply. cReceive reads one reply with a 4-byte header, recive and reciveExt read a count
 * reply followed by that many replies, GetDataFromServer expects a 12-byte header, and
 * GetDataFromServerEND reads one unframed packet. The SendGetData overloads run this send, wait
 * and read sequence. All state is static and shared, so IP and Port must be set before connecting,
 * and each reply has to be read before the next request is sent or the replies fall out of step.
 */
using System;
using System.Data;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Net;
using System.Net.Sockets;
using System.Text;

namespace Debbuger
{
    class SocketC
    {
        /// <summary>
        /// Shared request buffer: PrepareForSend clears and refills it and the RrepareSrt methods
        /// serialize it, so it only ever holds the request being built at that moment.
        /// </summary>
        internal static List<string> ListToSend = new List<string>();
        /// <summary>
        /// The DNS result and the endpoint of the most recent connect attempt; CreateSocket
        /// overwrites both on each call.
        /// </summary>
        static IPHostEntry ipHost;
        static IPAddress ipAddr;
        static IPEndPoint ipEndPoint;

        /// <summary>
        /// The single connection every send and receive method uses; CloseSocket sets it to null
        /// and SendDataToServer creates it on demand when it is null.
        /// </summary>
        internal static Socket Client;
        /// <summary>
        /// Resolved through DNS in CreateSocket; Port is parsed after trimming, so it must hold a
        /// decimal number before a connection is made.
        /// </summary>
        internal static string IP;
        internal static string Port;
        /// <summary>
        /// Passed to Socket.Poll, so it is in microseconds; ProverkaSocketa waits at most this long
        /// for a reply.
        /// </summary>
        internal static int TimeOut_Read;
        internal static string Sotr; // логин сотрудника
        /// <summary>
        /// When true, every MessageBox in this class is skipped, and callers see only the return
        /// value or ErrorText.
        /// </summary>
        public static bool WithoutMessages = false; 

        /// <summary>
        /// Resolves IP, falling back to the loopback address if that lookup throws, then tries each
        /// resolved address in turn with an IPv4 TCP socket and stops at the first that connects.
        /// Addresses that fail to connect, such as IPv6 ones for this IPv4 socket, are skipped.
        /// Returns false silently if even the loopback lookup fails, and with a warning box if no
        /// address connects.
        /// </summary>
        public static bool CreateSocket()
        {
             bool Good = false;
            try
            {
                ipHost = Dns.GetHostEntry(IP);
              
            }
            catch
            {
                try
                {
                    ipHost = Dns.GetHostEntry("127.0.0.1");
                }
                catch
                {
                    return false;
                }
            }

            foreach (IPAddress ipaddress in ipHost.AddressList)
            {

                // int.Parse sits outside the try, so a non-numeric Port throws out of CreateSocket
                // instead of making it return false.
                ipEndPoint = new IPEndPoint(ipaddress, int.Parse(Port.Trim()));

                try
                {
                    Client = new Socket(AddressFamily.InterNetwork,
                        SocketType.Stream, ProtocolType.Tcp);
                    Client.Connect(ipEndPoint);
                    Good = true;
                }
                catch
                {
                    Client.Close();
                    continue;
                }
                // Reached only after a successful Connect; the break keeps the first working
                // connection in Client.
                break;
            }


            if (Good)
            {
                return true;
            }
            else
            {
                if (!WithoutMessages)
                {
                    MessageBox.Show("Ошибка соединения с сервером, возможно он не запущен!", "Ошибка", MessageBoxButtons.OK,
                        MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1);
                }    
            }
            return false;
            
        }

        /// <summary>
        /// Waits up to TimeOut_Read microseconds for Client to become readable. Poll also reports
        /// readable when the peer has closed the connection, so true means a read will not block,
        /// not that data is present.
        /// </summary>
        internal static bool ProverkaSocketa()
        {
            if (Client.Poll(TimeOut_Read, SelectMode.SelectRead))
            {return true;                    
            }
            else
            {
                if (!WithoutMessages)
                {
                    MessageBox.Show("Данные не дошли!", "Ошибка", MessageBoxButtons.OK,
                        MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1);
                }
                return false;
            }
        }

        /// <summary>
        /// Drops any current connection before creating a new one, so bytes still queued on the old
        /// socket are discarded instead of being read as a later reply.
        /// </summary>
        internal static bool ConnectWithSocket() // если соединились - возвращает ИСТИНА
        {
            CloseSocket();

            if (CreateSocket() == true) // создать соединение
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Errors during shutdown are swallowed. The socket is closed and Client is set to null
        /// even when Shutdown throws.
        /// </summary>
        public static void CloseSocket()
        {
            if (Client != null)
            {
                try
                {
                    Client.Shutdown(SocketShutdown.Both);
                }
                catch
                {
                }
                finally
                {
                    Client.Close();
                    Client = null;
                    
                }
            }
        }

        /// <summary>
        /// Instance method, although all the state it reads is static; gives the local address the
        /// connection is bound to, or an empty string when not connected.
        /// </summary>
        internal string ReturnIP()
        {
            if (Client.Connected == true)
            {
                return ((IPEndPoint)Client.LocalEndPoint).Address.ToString();
            }
            else
            {
                return "";
            }
        }

        // ПОДГОТОВКА ДАННЫХ ДЛЯ ОТПРАВКИ НА СЕРВЕР

        internal static string RrepareSrt() //Подготовка строки для посылки
        {
            // Serializes ListToSend as "4   ", then the item count padded to four characters, then
            // each item preceded by its character count padded the same way. Example: items "ab"
            // and "xyz" give "4   2   2   ab3   xyz". These counts are UTF-16 characters, so they
            // differ from byte counts for non-ASCII text.
            string spaces = "";
            string Send = "4   ";

            spaces = GetSpaces(ListToSend.Count);

            Send = Send + ListToSend.Count.ToString() + spaces;
            foreach (string aStng in ListToSend)
            {
                spaces = GetSpaces(aStng.Length);
                Send = Send + aStng.Length.ToString() + spaces + aStng;
            }
            return Send;
        }

        /// <summary>
        /// Same layout as RrepareSrt, but each length field is the UTF-8 byte count, matching the
        /// UTF-8 encoding SendDataToServer uses. Example: a six-letter Cyrillic word is 12 bytes,
        /// so it is written as "12  " followed by the word.
        /// </summary>
        internal static string RrepareSrtUTF() //Подготовка строки для посылки (считает длину строки в байтах)
        {
            string spaces = "";
            string Send = "4   ";

            spaces = GetSpaces(ListToSend.Count);

            Send = Send + ListToSend.Count.ToString() + spaces;
            foreach (string aStng in ListToSend)
            {
                spaces = GetSpaces(Encoding.UTF8.GetBytes(aStng).Count()); //считает длину строки в байтах
                Send = Send + Encoding.UTF8.GetBytes(aStng).Count().ToString() + spaces + aStng;
            }
            return Send;
        }

        /// <summary>
        /// UTF-8 byte length of Text, the same count RrepareSrtUTF writes into its length fields.
        /// </summary>
        internal static int GetCountFromUTF(string Text)
        {
            return Encoding.UTF8.GetBytes(Text).Count();
        }

        /// <summary>
        /// Loops because a single Receive may return fewer bytes than asked for. Stops early when
        /// Receive returns 0, which means the peer closed the connection, so the result can be less
        /// than count, and callers decode only the bytes returned. Socket exceptions propagate to
        /// the caller, and buffer must hold at least count bytes.
        /// </summary>
        private static int ReceiveExact(Byte[] buffer, int count)
        {
            int received = 0;
            while (received < count)
            {
                int n = Client.Receive(buffer, received, count - received, SocketFlags.None);
                if (n == 0)
                {
                    break;
                }
                received += n;
            }
            return received;
        }

        /// <summary>
        /// Fills ListToSend in a fixed order: Sotr, Ivent, NameOfForm, DataToSend, then the extra
        /// strings. Returns the byte-counted serialization. The extra strings are copied only up to
        /// the first null, so any entries after a null are not sent.
        /// </summary>
        internal static string PrepareForSend(string Ivent, string NameOfForm, string DataToSend, List<string> ListOfStringIn)
        {
            // Clearing first is needed because ListToSend is static and still holds the previous
            // request.
            ListToSend.Clear();
            ListToSend.Add(SocketC.Sotr);
            ListToSend.Add(Ivent); // Действие на сервере.
            ListToSend.Add(NameOfForm); // Имя формы
            ListToSend.Add(DataToSend); // Основная строка
            if (ListOfStringIn != null)
            {
                foreach (string aStr in ListOfStringIn)
                {
                    if (aStr == null)
                    {
                        break;
                    }
                    ListToSend.Add(aStr);
                }
            }

            return RrepareSrtUTF();
        }

        // ФУНКЦИИ ПОСЫЛКИ НА СЕРВЕР 

        public static bool SendDataToServer(string Data, ref string ErrorText) // отошлет данные Data на сервер (Data - подготовленная строка для посылки!!!)
        {
            // Sends the already serialized Data as UTF-8 over Client, opening a connection first
            // when Client is null, and fails at once when IP is empty. On a send failure or a
            // disconnected socket it reconnects and returns false with ErrorText set. The request
            // is not resent, so the caller has to repeat it.
            var DataUnicode = Encoding.UTF8;

            if (IP == "")
            {
                ErrorText = "не установлены настройки соединения";
                return false;    
            }

            if (Client == null)
            {
                CreateSocket();
                if (Client == null)
                {
                    ErrorText = "не удалось установить соединение с сервером";
                    return false;
                }
            }
            // Connected reflects the state after the last socket operation, so a peer that has
            // gone away may only show up as an exception from Send.
            if (Client.Connected == true)
            {
                try
                {

                    Byte[] str;
                    str = DataUnicode.GetBytes(Data);
                    Client.Send(str);
                }
                catch
                {
                    ErrorText = "Не удалось отправить запрос на сервер, попробуйте еще раз!";
                    CloseSocket();
                    CreateSocket();
                    return false;
                }
            }
            else
            {
                ErrorText = "Не удалось отправить запрос на сервер, попробуйте еще раз!";
                CloseSocket();
                CreateSocket();
                return false;
            }
            return true;
        }

        /// <summary>
        /// Reads one reply: a 4-byte text length header, then that many bytes of UTF-8 text.
        /// Short reads are repeated until the full header and text have arrived or the connection
        /// closes.
        /// </summary>
        internal static bool cReceive(ref string Text, ref string ErrorText)
        {
            var DataUnicode = Encoding.UTF8;
            var bb = new Byte[40*1024]; //40 Кбайт
            var Texts = "";

            int Length = 0;
            System.Threading.Thread.Sleep(1);
            //receive message size
            try
            {
                // The header is decimal text padded with spaces. Example: a header of "37  " is
                // trimmed to "37", and 37 more bytes are then read as the body.
                Length = ReceiveExact(bb, 4);
            }
            catch
            {
                ErrorText = "Ошибка при чтении данных!";
                return false;
            }

            // Decodes only the bytes actually received, so a header cut short by a closed
            // connection is parsed only as far as it got.
            Texts = Texts + DataUnicode.GetString(bb, 0, Length); //получили строку с размером
            Texts = Texts.Trim();

            //convet to int
            int IntTexts;
            try
            {
                IntTexts = Convert.ToInt32(Texts);
            }
            catch
            {
                ErrorText = "Ошибка при чтении данных!";
                return false;
            }
            // Rejects negative lengths and any length over the 40960-byte buffer, which
            // ReceiveExact would otherwise write past.
            if (IntTexts < 0 || IntTexts > bb.Length)
            {
                ErrorText = "Ошибка при чтении данных!";
                return false;
            }

            Texts = "";
            try
            {
                Length = ReceiveExact(bb, IntTexts); //получили строку для чтения
            }
            catch
            {
                ErrorText = "Ошибка при чтении данных!";
                return false;
            }
            Texts = Texts + DataUnicode.GetString(bb, 0, Length);
            Texts = Texts.Trim();

            // The checks run in this order. A reply containing ERROR fails with the whole text as
            // ErrorText, even if it also contains SUCCESS. A reply containing SUCCESS succeeds. A
            // bare "0" fails as nothing to read. Anything else succeeds, including the empty body
            // that follows a zero-length header.
            if (Texts.IndexOf("ERROR", 0) != -1) // Отлавливаем ошибки
            {
                ErrorText = Texts;
                return false;
            }
            else
            {
                if (Texts.IndexOf("SUCCESS", 0) != -1)
                {
                    ErrorText = "";
                    Text = Texts;
                    return true;
                }
            }
            if (Texts == "0")
            {
                ErrorText = "Нечего читать!";
                return false;
            }
            else
            {
                ErrorText = "";
                Text = Texts.Trim();
                return true;
            }
        }

        /// <summary>
        /// Reads a count reply, then that many replies into a new 5000-slot array, leaving slots
        /// past the count null. Every failure returns null, with a message box unless
        /// WithoutMessages is set. A count that is not a number, including the empty text of a
        /// zero-length reply, fails, and so does a count above 5000. A negative count reads nothing
        /// and returns the empty array.
        /// </summary>
        internal static string[] recive()
        {
            String FirstLine = "";
            String ErrorText = "";
            string[] ArrOfString = new string[5000];

            if (ProverkaSocketa() == true)
            {
                if (cReceive(ref FirstLine, ref ErrorText) == true)
                {
                    if (FirstLine != "0")
                    {
                        int Count;
                        try
                        {
                            Count = System.Convert.ToInt32(FirstLine);
                        }
                        catch
                        {
                            if (!WithoutMessages)
                            {
                                MessageBox.Show("Ошибка при чтении данных!", "Сообщение");
                            }
                            return null;
                        }
                        if (Count > ArrOfString.Length)
                        {
                            if (!WithoutMessages)
                            {
                                MessageBox.Show("Ошибка при чтении данных!", "Сообщение");
                            }
                            return null;
                        }

                        // Each element arrives as a separate reply with its own length header, and
                        // each is read in turn through cReceive.
                        for (int i = 0; i < Count; i++)
                        {
                            string NewString = "";
                            string ErrorText2 = "";

                            if (cReceive(ref NewString, ref ErrorText2) == true)
                            {
                                ArrOfString[i] = NewString;
                            }
                            else
                            {
                                // An empty ErrorText2 gets no message box, but the result is still
                                // null.
                                if (ErrorText2 != "")
                                {
                                    if (!WithoutMessages)
                                    {
                                        MessageBox.Show(ErrorText2, "Сообщение");
                                    }
                                }
                                return null;
                            }
                        }
                        return ArrOfString;
                    }
                    else
                    {
                        if (!WithoutMessages)
                        {
                            MessageBox.Show("Ошибка получения данных!", "Сообщение");
                        }
                        return null;
                    }
                }
                else
                {
                    if (ErrorText != "")
                    {
                        if (!WithoutMessages)
                        {
                            MessageBox.Show(ErrorText, "Сообщение");
                        }
                    }
                    return null;
                }
            }
            return null;
        }

        /// <summary>
        /// Same exchange as recive, but it fills the caller's array and reports errors through
        /// ErrorText instead of message boxes, and the array's length, not 5000, caps the count. A
        /// zero-length first reply returns true having read nothing. If Poll times out it returns
        /// false with ErrorText unchanged, and ProverkaSocketa may already have shown its own box.
        /// </summary>
        internal static bool reciveExt(ref string[] ArrOfString, ref string ErrorText)
        {
            String FirstLine = "";
            
            if (ProverkaSocketa() == true)
            {
                if (cReceive(ref FirstLine, ref ErrorText) == true)
                {
                    if (FirstLine == "")
                    {
                        return true;
                    }
                    if (FirstLine != "0")
                    {
                        int Count;
                        try
                        {
                            Count = System.Convert.ToInt32(FirstLine);
                        }
                        catch
                        {
                            ErrorText = "Ошибка при чтении данных!";
                            return false;
                        }
                        if (ArrOfString == null || Count > ArrOfString.Length)
                        {
                            ErrorText = "Ошибка при чтении данных!";
                            return false;
                        }

                        for (int i = 0; i < Count; i++)
                        {
                            string NewString = "";
                            string ErrorText2 = "";

                            if (cReceive(ref NewString, ref ErrorText2) == true)
                            {
                                ArrOfString[i] = NewString;
                            }
                            else
                            {
                                ErrorText = ErrorText2;
                                return false;
                            }
                        }
                        return true;
                    }
                    else
                    {
                        ErrorText = "Ошибка получения данных!";
                        return false;
                    }
                }
                else
                {
                    if (ErrorText != "")
                    {
                        return false;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Reads one reply framed by a 12-byte header whose last four characters hold the body
        /// length; the first eight characters are dropped without being checked. Example: a header
        /// ending in "  37" yields 37, since int.Parse accepts surrounding spaces.
        /// </summary>
        internal static bool GetDataFromServer(ref string Text, ref string ErrorText)
        {
            var DataUnicode = Encoding.UTF8;
            var bb = new Byte[40*1024]; //40 Кбайт
            var Texts = "";

            int Length = 0;
            System.Threading.Thread.Sleep(1);
            //receive message size
            try
            {
                Length = ReceiveExact(bb, 12);
            }
            catch
            {
                ErrorText = "Ошибка при чтении данных!";
                return false;
            }

            Texts = Texts + DataUnicode.GetString(bb, 0, Length); //получили строку с размером
            if (Texts.Length < 8)
            {
                ErrorText = "Ошибка при чтении данных!";
                return false;
            }
            Texts = Texts.Remove(0, 8);
            //convet to int
            int IntTexts;
            try
            {
                IntTexts = int.Parse(Texts);
            }
            catch
            {
                ErrorText = "Ошибка при чтении данных!";
                return false;
            }
            if (IntTexts < 0 || IntTexts > bb.Length)
            {
                ErrorText = "Ошибка при чтении данных!";
                return false;
            }

            Texts = "";
            try
            {
                Length = ReceiveExact(bb, IntTexts); //получили строку для чтения
            }
            catch
            {
                ErrorText = "Ошибка при чтении данных!";
                return false;
            }
            Texts = Texts + DataUnicode.GetString(bb, 0, Length);
            Texts = Texts.Trim();

            // Unlike cReceive there is no SUCCESS branch. A reply containing ERROR fails and "0"
            // fails as nothing to read. Any other text, including SUCCESS replies and empty
            // bodies, is returned in Text.
            if (Texts.IndexOf("ERROR", 0) != -1) // Отлавливаем ошибки
            {
                ErrorText = Texts;
                return false;
            }
            if (Texts == "0")
            {
                ErrorText = "Нечего читать!";
                return false;
            }
            else
            {
                ErrorText = "";
                Text = Texts.Trim();
                return true;
            }
        }

        /// <summary>
        /// Makes a single Receive of up to 2048 bytes with no length header, so a reply split
        /// across packets is seen only in part. ERROR and SUCCESS replies both put the text after
        /// the first ';' into ErrorText, so on success ErrorText carries the server's message
        /// rather than being empty. A socket exception returns false with ErrorText empty, and a
        /// closed connection gives an empty read and the generic error.
        /// </summary>
        public static bool GetDataFromServerEND(ref string ErrorText)
        {
            ErrorText = "";

            var DataUnicode = Encoding.UTF8;
            var Texts = "";
            var bb = new Byte[2048]; //размер pkt
            int Length = 0;

            try
            {
                Length = Client.Receive(bb);
            }
            catch
            {
                return false;
            }

            Texts = Texts + DataUnicode.GetString(bb, 0, Length);


            if (Texts.IndexOf("ERROR", 0) != -1) // Отлавливаем ошибки
            {
                ErrorText = GetPodstroka(Texts);
                return false;
            }
            else
            {
                if (Texts.IndexOf("SUCCESS", 0) != -1)
                {
                    ErrorText = GetPodstroka(Texts);
                    return true;
                }
                else
                {
                    ErrorText = "Ошибка получения данных!";
                    return false;
                }
            }
            
        }

        /// <summary>
        /// TextToSend is both the request body going in and the reply coming out: it is first
        /// replaced by the serialized request, then by the text GetDataFromServer returns. On a
        /// send failure, SendDataToServer has already reconnected.
        /// </summary>
        internal static bool SendGetData(string Ivent, string NameOfForm, ref string TextToSend, ref string ErrorText)
        {
            TextToSend = PrepareForSend(Ivent, NameOfForm, TextToSend, null);

            if (SendDataToServer(TextToSend, ref ErrorText) == false)
            {
                return false;
            }

            if (ProverkaSocketa() == false)
            {
                ErrorText = "Данные не дошли";
                // This overload reconnects after a read timeout, so that a late reply from
                // the old connection cannot be read as the answer to a new request.
                ConnectWithSocket();
                return false;
            }

            if (GetDataFromServer(ref TextToSend, ref ErrorText) == false)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// The length of GetArr selects the reply format. An empty array means one framed text
        /// reply into TextToSend. A longer array means a count followed by that many strings
        /// written into GetArr, with the array's length as the cap. GetArr must not be null, since
        /// Count() is called on it.
        /// </summary>
        internal static bool SendGetData(string Ivent, string NameOfForm, ref string TextToSend, ref string ErrorText, List<string> ListOfStringIn, ref string[] GetArr)
        {
            TextToSend = PrepareForSend(Ivent, NameOfForm, TextToSend, ListOfStringIn);

            if (SendDataToServer(TextToSend, ref ErrorText) == false)
            {
                return false;
            }

            if (ProverkaSocketa() == false)
            {
                ErrorText = "Данные не дошли";
                ConnectWithSocket();
                return false;
            }
            if (GetArr.Count() == 0)
            {

                if (GetDataFromServer(ref TextToSend, ref ErrorText) == false)
                {
                    return false;
                }
            }
            else
            {
                if (reciveExt(ref GetArr, ref ErrorText) == false)
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Same as the first overload but sends extra request strings; the reply is always read as
        /// a single GetDataFromServer text.
        /// </summary>
        internal static bool SendGetData(string Ivent, string NameOfForm, ref string TextToSend, ref string ErrorText, List<string> ListOfStringIn)
        {
            TextToSend = PrepareForSend(Ivent, NameOfForm, TextToSend, ListOfStringIn);

            if (SendDataToServer(TextToSend, ref ErrorText) == false)
            {
                return false;
            }

            if (ProverkaSocketa() == false)
            {
                ErrorText = "Данные не дошли";
                ConnectWithSocket();
                return false;
            }
            if (GetDataFromServer(ref TextToSend, ref ErrorText) == false)
            {
                return false;
            }
    
            return true;
        }

        /// <summary>
        /// Splits off the first ';'-terminated field, returning the text before the ';' and leaving
        /// the rest in Stroka. Example: "a;b;c" returns "a" and leaves "b;c"; after a second call
        /// Stroka is "c", and the next call returns "" without changing it, so a last field without
        /// a trailing ';' is never returned.
        /// </summary>
        internal static string RazbivkaStroki(ref string Stroka)
        {
            string NewStroka;
            string ForReturn;
            if (Stroka == "")
            {
                return "";
            }
            int Poz = Stroka.IndexOf(";", 0, Stroka.Length);

            if (Poz >= 0)
            {
                NewStroka = Stroka.Remove(0, Poz + 1);
                ForReturn = Stroka.Remove(Poz, Stroka.Length - Poz);
                Stroka = NewStroka; // заменяем удаленную строку по переменной
                return ForReturn;
            }
            else
            {
                return "";
            }
        }

        /// <summary>
        /// Returns the spaces that pad a number's decimal form to four characters. Example: 7 gives
        /// three spaces and 123 gives one. 12345 gives none because the loop bound is negative, so
        /// that field ends up five characters wide.
        /// </summary>
        private static string GetSpaces(int CountS)
        {
             string len = CountS.ToString();
             string Spaces = "";
            
                CountS = 4 - len.Length;
                for (int i = 0; i < CountS; i++)
                {
                    Spaces = Spaces + " ";
                }
                return Spaces;
        }

        /// <summary>
        /// Drops everything before the first space, then trims. Example: "12 abc" becomes " abc"
        /// and then "abc". A leading space, or no space at all, leaves only the trim.
        /// </summary>
        public static string DelBackSpace(string TextData)
        {
            int Poz = TextData.IndexOf(" ", 0, TextData.Length);
            if (Poz != 0 && Poz != -1)
            {
                TextData = TextData.Remove(0, Poz);
            }
            TextData = TextData.Trim();
            return TextData;
        }

        /// <summary>
        /// Removes everything up to and including the first ';', then trims. Example: "SUCCESS;done
        /// " gives "done". With a ';' at position 0 or no ';' at all the text is only trimmed, so
        /// ";x" stays ";x".
        /// </summary>
        internal static string GetPodstroka(string Stroka)
        {
            int Poz = Stroka.IndexOf(";", 0, Stroka.Length);
            if (Poz != 0 && Poz != -1)
            {
                Stroka = Stroka.Remove(0, Poz+1);
            }
            return Stroka.Trim();
        }

        /// <summary>
        /// Removes every occurrence of the two ERROR prefixes wherever they appear in the text, not
        /// only at its start.
        /// </summary>
        internal static string RrepareErrorText(string ErrorText)
        {
            ErrorText = ErrorText.Replace("ERROR;", "");
            ErrorText = ErrorText.Replace("ERROR,", "");
            return ErrorText;
        }
    }
}
