/*
 * Exposes one digital input channel of the field bus through IOBaseInterface. Initial registers
 * the object with AdlinkEtherCAT_Bus, then initialises the APS168 library and starts the bus once
 * for all I/O objects, recording this in shared SDKPara flags. It then parses the channel address
 * from Port. GetState reads the bit, On and Off report it, and Dispose releases the shared bus.
 */
using JabilSDK;
using System;

namespace YHData
{
    class AdlinkEtherCAT_Input : IOBaseInterface
    {
        private short CardID = 0;
        const short BusNo = 0;
        private short s_BitNo;
        private short sCardNumber;


        /// <summary>
        /// Port holds five digits, three for the module and two for the bit, so "01203" gives
        /// module 12 and bit 3; ip and fieldName are not used here.
        /// </summary>
        public override bool Initial(string Port, string ip, string fieldName)
        {
            AdlinkEtherCAT_Bus.Open();
            try
            {
                if (!SDKPara.bConnectNETIO)
                {
                    APS168_W32.APS168.APS_stop_field_bus(CardID, BusNo);
                    if (!SDKPara.bAPSInitial)
                    {
                        int Id = 0;
                        if (APS168_W32.APS168.APS_initial(ref Id, 0) == 0)
                        {
                            SDKPara.bAPSInitial_Ok = true;
                            SDKPara.bAPSInitial = true;
                        }
                    }
                    if (SDKPara.bAPSInitial_Ok && APS168_W32.APS168.APS_start_field_bus(CardID, BusNo, 0) == 0)
                    {
                        SDKPara.bConnectNETIO_Ok = true;

                    }
                    // This is set even when the start fails, so later objects skip the start and
                    // fail at the bConnectNETIO_Ok check.
                    SDKPara.bConnectNETIO = true;
                }
                if (SDKPara.bConnectNETIO_Ok && Port.Length == 5)
                {
                    sCardNumber = Convert.ToInt16(Port.Substring(0, 3));
                    s_BitNo = Convert.ToInt16(Port.Substring(3, 2));
                    return true;
                }

            }
            catch (Exception)
            {

            }
            return false;
        }

        public override bool GetState()
        {
            int st = 0;
            // A nonzero return code is treated as off, so a failed read and an inactive input give
            // the same result.
            int rt = APS168_W32.APS168.APS_get_field_bus_d_channel_input(CardID, BusNo, sCardNumber, s_BitNo, ref st);

            if (rt == 0)
            {
                return st == 1;
            }

            return false;
        }

        public override bool On()
        {
            return GetState();
        }

        public override bool Off()
        {
            return !GetState();
        }

        public override void Dispose()
        {
            // The bus and the card are shared by every input, output and motor object, so only
            // the last one to go stops and closes them.
            if (AdlinkEtherCAT_Bus.Close())
            {
                APS168_W32.APS168.APS_stop_field_bus(CardID, BusNo);
                APS168_W32.APS168.APS_close();
            }
        }





    }
}
