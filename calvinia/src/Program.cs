/*
 * Drives a card reader through one native entry point, UCommand1 in RdCard.dll, where a single
 * command byte selects the operation. Main sends 'A', then 'C', then 'D', and each step runs only
 * if the previous one succeeded. A failing step prints its return code and ends the sequence. All
 * three steps pass the same port, baud and pointer values and use the same success test.
 */
using System;
using System.Runtime.InteropServices;

namespace calvinia
{
    class Program
    {
        /// <summary>
        /// All four arguments go by reference. The command byte is passed as a reference to the
        /// first array element.
        /// </summary>
        [DllImport("RdCard.dll", EntryPoint = "UCommand1")]
        private static extern IDCardReturn UCommand1(ref byte pCOM, ref int parg0, ref int parg1, ref IntPtr parg2);

        /// <summary>
        /// Result codes that UCommand1 returns. The hex comments give the 32-bit pattern of each
        /// negative code.
        /// </summary>
        public enum IDCardReturn
        {
            操作成功 = 62171, // 0xF2DB
            相片解码错误 = -1, // 0xFFFFFFFF
            Wil文件后缀错误 = -2, // 0xFFFFFFFE
            Wil文件打开错误 = -3, // 0xFFFFFFFD
            Wil文件文件格式错误 = -4, // 0xFFFFFFFC
            软件未授权 = -5, // 0xFFFFFFFB
            设备连接错误 = -6, // 0xFFFFFFFA
            设备不正确 = -7, // 0xFFFFFFF9
            文件储存失败 = -8, // 0xFFFFFFF8
            机具未授权 = -9, // 0xFFFFFFF7
            端口操作失败 = -10, // 0xFFFFFFF6
            解码失败 = -11, // 0xFFFFFFF5
            接受数据超时 = 2
        }


        static void Main(string[] args)
        {


            if (initPort())
            {
                if (initCard())
                {
                    // The result of this last step is ignored, so Main ends the same way whether
                    // it succeeds or fails.
                    initBase();
                }

            }

        }

        //初始化串口通信
        private static bool initPort()
        {
            Byte[] com = { (byte)'A' };
            int i_Port = 0;
            int i_Baud = 8811;
            System.IntPtr p_CHMsg = new System.IntPtr(9986);
            int i_return = -111;
            i_return = (int)UCommand1(ref com[0], ref i_Port, ref i_Baud, ref p_CHMsg);
            // Codes 62171, -8 and the unnamed 62172 count as success; any other code, including 2,
            // is printed and returns false. Casting to int lets 62172 match even though the enum
            // has no member for it.
            if (i_return == (int)IDCardReturn.操作成功 || i_return == (int)IDCardReturn.文件储存失败 || i_return == 62172)
                return true;
            else
            {
                Console.Write("===initPort===" + i_return.ToString());
                return false;
            }
        }

        //初始化卡
        private static bool initCard()
        {
            Byte[] com = { (byte)'C' };
            int i_Port = 0;
            int i_Baud = 8811;
            System.IntPtr p_CHMsg = new System.IntPtr(9986);
            int i_return = -111;
            i_return = (int)UCommand1(ref com[0], ref i_Port, ref i_Baud, ref p_CHMsg);
            // Uses the same accepted codes as initPort.
            if (i_return == (int)IDCardReturn.操作成功 || i_return == (int)IDCardReturn.文件储存失败 || i_return == 62172)
                return true;
            else
            {
                Console.Write("===initCard===" + i_return.ToString());
                return false;
            }
        }

        //初始化身份证信息
        private static bool initBase()
        {
            Byte[] com = { (byte)'D' };
            int i_Port = 0;
            int i_Baud = 8811;
            System.IntPtr p_CHMsg = new System.IntPtr(9986);
            int i_return = -111;
            i_return = (int)UCommand1(ref com[0], ref i_Port, ref i_Baud, ref p_CHMsg);
            // Uses the same accepted codes as the earlier steps.
            if (i_return == (int)IDCardReturn.操作成功 || i_return == (int)IDCardReturn.文件储存失败 || i_return == 62172)
                return true;
            else
            {
                Console.Write("===initBase===" + i_return.ToString());
                return false;
            }
        }


    }
}
