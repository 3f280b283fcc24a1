using JabilSDK;
using System.Threading;

namespace YHData
{
    /// <summary>
    /// Counts the input, output and motor objects that use the card's fieldbus, so that only the
    /// last one to be disposed stops the bus and closes the card.
    /// </summary>
    static class AdlinkEtherCAT_Bus
    {
        private static int Users;

        public static void Open()
        {
            Interlocked.Increment(ref Users);
        }

        /// <summary>
        /// True for the last user. The shared flags are then cleared, so that a later Initial
        /// brings the card and the bus up again.
        /// </summary>
        public static bool Close()
        {
            if (Interlocked.Decrement(ref Users) > 0)
                return false;
            SDKPara.bAPSInitial = SDKPara.bAPSInitial_Ok = false;
            SDKPara.bConnectNETIO = SDKPara.bConnectNETIO_Ok = false;
            SDKPara.bConnectNETMotion = SDKPara.bConnectNETMotion_Ok = false;
            return true;
        }
    }
}
