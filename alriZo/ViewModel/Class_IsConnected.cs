/*
 * Reports whether the machine currently has an internet connection by calling the Windows WinINet
 * function InternetGetConnectedState.
 */
using System.Runtime.InteropServices;

namespace alriZo.ViewModel
{
    public class Class_IsConnected
    {


        /// <summary>
        /// 是否连接InternetGetConnectedState
        /// </summary>
        /// <param name="varConnectionDescription"></param>
        /// <returns></returns>
        [DllImport("wininet.dll")]
        private extern static bool InternetGetConnectedState(out int varConnectionDescription, int varReservedValue);



        /// <summary>
        /// 是否连接Internet
        /// </summary>
        /// <returns>T:连接；F:未连接</returns>
        public static bool IsConnected()
        {
            int vardescription = 0;
            // The connection flags written to vardescription are discarded and only the boolean
            // result is returned; the reserved argument is passed as 0.
            return InternetGetConnectedState(out vardescription, 0);

        }      
    }
}
