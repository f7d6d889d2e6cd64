/*
 * Picks a serial port, opens it at 9600 baud with 8 data bits, no parity and one stop bit, and
 * sends incoming bytes to a MainWindow handler. Every method shares the static mSerialPort, so
 * InitCOM must run before OpenPort, and DenitCOM only closes the port InitCOM last created.
 */
namespace comet
{
    using System;
    using System.IO.Ports;
    using System.Runtime.CompilerServices;

    public class UsartHelp
    {
        public static SerialPort mSerialPort;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public UsartHelp()
        {
        }


        #region 检测可用的串口
        /// <summary>
        /// Returns "" when no ports exist; otherwise returns the first name that differs from the
        /// excluded name, so ports COM1, COM3 give COM1.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string GetSerialPortName()
        {
            string[] serialPortName = SerialPort.GetPortNames();         //Arrays of port name

            if (serialPortName.Length <= 0)
            {
                return "";
            }

            //不属于蓝牙的串口的话，那就随便连接
            for (int i = 0; i < serialPortName.Length; i++)
            {
                //莫名其妙的四个字"蓝牙虚拟串口"
                if (serialPortName[i] != "蓝牙虚拟串口")
                {
                    return serialPortName[i];
                }

            }
            //不匹配返回默认的
            return serialPortName[0];

        }
        #endregion


        #region 启用串口输入输出
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool InitCOM(MainWindow WIN)
        {
            // Closes the earlier port so calling InitCOM again does not leave it open.
            if (mSerialPort != null)
            {
                mSerialPort.Close();
            }

            String ComName = GetSerialPortName();
            if (ComName == "") return false;


            mSerialPort = new SerialPort(ComName, 9600, Parity.None, 8, StopBits.One);
            mSerialPort.DataReceived += new SerialDataReceivedEventHandler(WIN.serialPort_DataReceived);//有数据返回事件转调函数
            // A threshold of 1 raises DataReceived for each byte that arrives.
            mSerialPort.ReceivedBytesThreshold = 1;//1个字节返回
            mSerialPort.RtsEnable = true;//取得控制线
            return OpenPort();

        }
        #endregion


        #region method 关闭COM口
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void DenitCOM()
        {
            if (mSerialPort != null)
            {
                mSerialPort.Close();
            }
        }
        #endregion

        #region
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool OpenPort()
        {
            // Open failures are swallowed and the result comes only from IsOpen, so a busy port
            // returns false instead of throwing.
            try
            {
                mSerialPort.Open();
            }
            catch { }
            if (mSerialPort.IsOpen)
            {
                return true;
            }
            else
            {
                return false;
            }


        }
        #endregion
    }
}
