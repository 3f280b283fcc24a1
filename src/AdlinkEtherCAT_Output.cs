/*
 * Drives one digital output channel of the field bus through IOBaseInterface. Initial follows the
 * same sequence as the input class. It registers with AdlinkEtherCAT_Bus, initialises the APS168
 * library and starts the bus at most once, tracked by the shared SDKPara NETIO flags, then takes
 * the module and bit from Port. On and Off write the bit, GetState reads the output back, and
 * Dispose releases the shared bus.
 */
using JabilSDK;
using System;

namespace YHData
{
    class AdlinkEtherCAT_Output : IOBaseInterface
    {
        private short CardID = 0;
        const short BusNo = 0;
        private short s_BitNo;
        private short sCardNumber;



        /// <summary>
        /// Port must be exactly five digits, module then bit, so "00415" means module 4, bit 15.
        /// Any other length, non-digit text or a bus that did not start gives false; ip and
        /// fieldName are not used.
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
            // Reads the output channel's value, not an input; a nonzero return code counts as off.
            int rt = APS168_W32.APS168.APS_get_field_bus_d_channel_output(CardID, BusNo, sCardNumber, s_BitNo, ref st);



            if (rt == 0)
            {
                return st == 1;
            }

            return false;

        }

        public override bool On()
        {
            // The library's return code is discarded, and the result is false in every case; Off
            // behaves the same way.
            APS168_W32.APS168.APS_set_field_bus_d_channel_output(CardID, BusNo, sCardNumber, s_BitNo, 1);
            return false;
        }

        public override bool Off()
        {
            APS168_W32.APS168.APS_set_field_bus_d_channel_output(CardID, BusNo, sCardNumber, s_BitNo, 0);
            return false;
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
