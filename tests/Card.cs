using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;

namespace YHData.Tests
{
    /// <summary>
    /// Helpers that reach the stand-in card and the controls' private switches.
    /// </summary>
    static class Card
    {
        public static int Bit(int module, int channel)
        {
            int value = 0;
            APS168_W64.APS168.APS_get_field_bus_d_channel_output(0, 0, module, channel, ref value);
            return value;
        }

        public static void SetBit(int module, int channel, int value)
        {
            APS168_W64.APS168.APS_set_field_bus_d_channel_output(0, 0, module, channel, value);
        }

        public static T Field<T>(object owner, string name)
        {
            return (T)owner.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(owner);
        }

        public static void Click(Control control)
        {
            typeof(Control).GetMethod("OnClick", BindingFlags.NonPublic | BindingFlags.Instance)
                .Invoke(control, new object[] { EventArgs.Empty });
        }

        /// <summary>
        /// Calls step until it answers true, for at most two seconds.
        /// </summary>
        public static bool Poll(Func<bool> step)
        {
            var watch = Stopwatch.StartNew();
            while (watch.ElapsedMilliseconds < 2000)
            {
                if (step())
                    return true;
                Thread.Sleep(5);
            }
            return false;
        }

        /// <summary>
        /// What act writes to standard output, where the framework shows its alarms.
        /// </summary>
        public static string Alarms(Action act)
        {
            var writer = new StringWriter();
            TextWriter console = Console.Out;
            Console.SetOut(writer);
            try
            {
                act();
            }
            finally
            {
                Console.SetOut(console);
            }
            return writer.ToString();
        }
    }
}
