/*
 * Drives YHCylinder through its methods and buttons and checks the valve bits it writes and the
 * state it confirms. Sensors report only what their last Refresh read, so the tests refresh them
 * between a command and its confirmation. Each test takes its own module, so bits left by one test
 * do not reach another.
 */
using System.Threading;
using System.Windows.Forms;
using JabilSDK;
using Xunit;
using static YHData.Tests.Card;

namespace YHData.Tests
{
    public class CylinderTests
    {
        /// <summary>
        /// A cylinder whose on-valve and on-sensor share channel 0 of the module and whose off-valve
        /// and off-sensor share channel 1, as the stand-in card wires outputs back to inputs.
        /// </summary>
        static YHCylinder Cylinder(int module, out YHInput[] sensors)
        {
            // Module 40 gives ports 04000 and 04001: the module in three digits, then the channel
            // in two.
            string port = module.ToString("000");
            var cylinder = new YHCylinder
            {
                CyOn_OB1 = new YHOutput { Port = port + "00" },
                CyOn_IB1 = new YHInput { Port = port + "00" },
                CyOff_OB1 = new YHOutput { Port = port + "01" },
                CyOff_IB1 = new YHInput { Port = port + "01" },
            };
            cylinder.CyOn_OB1.Initial();
            cylinder.CyOn_IB1.Initial();
            cylinder.CyOff_OB1.Initial();
            cylinder.CyOff_IB1.Initial();
            sensors = new[] { cylinder.CyOn_IB1, cylinder.CyOff_IB1 };
            return cylinder;
        }

        static void Refresh(YHInput[] sensors)
        {
            foreach (YHInput sensor in sensors)
                sensor.Refresh();
        }

        [Fact]
        public void OnAndOffDriveTheValvesAndConfirmBySensorsAndStopDropsBoth()
        {
            YHCylinder cylinder = Cylinder(40, out YHInput[] sensors);

            // The first On writes on-valve 1 and off-valve 0 and answers false, because the
            // on-sensor still holds its earlier reading.
            Assert.False(cylinder.On());
            Assert.Equal(1, Bit(40, 0));
            Assert.Equal(0, Bit(40, 1));
            Refresh(sensors);
            Assert.True(cylinder.On());

            Assert.False(cylinder.Off());
            Assert.Equal(0, Bit(40, 0));
            Assert.Equal(1, Bit(40, 1));
            Refresh(sensors);
            Assert.True(cylinder.Off());

            // Stop clears both valves, not only the one driven last.
            cylinder.Stop();
            Assert.Equal(0, Bit(40, 0));
            Assert.Equal(0, Bit(40, 1));
        }

        [Fact]
        public void TimedOnWaitsUntilTheSensorsHaveHeld()
        {
            YHCylinder cylinder = Cylinder(41, out YHInput[] sensors);

            // On(300) needs the sensors to have shown the on position for 300 ms, so it is false
            // straight after the refresh and true only after the 320 ms sleep.
            Assert.False(cylinder.On(300));
            Refresh(sensors);
            Assert.False(cylinder.On(300));
            Thread.Sleep(320);
            Refresh(sensors);
            Assert.True(cylinder.On(300));
        }

        [Fact]
        public void ASensorThatNeverConfirmsRaisesTheTimeoutAlarm()
        {
            var sensor = new YHInput { Port = "04200" };
            sensor.Initial();
            // Port 04200 has no output driving it, so this sensor never confirms; the timeout is
            // 50 ms.
            var cylinder = new YHCylinder { CyOn_IB1 = sensor, CyTimeoutTime = 50, CyOn_TimeoutAlarmCode = "3001" };
            var timer = new JTimer();

            // Within the first 50 ms of the timer the failure raises nothing; after 60 ms the same
            // call raises code 3001.
            Assert.Equal("", Alarms(() => Assert.False(cylinder.On(timer))));
            Thread.Sleep(60);
            sensor.Refresh();
            Assert.Contains("Alarm 3001", Alarms(() => Assert.False(cylinder.On(timer))));
        }

        [Fact]
        public void TheButtonsMoveTheCylinder()
        {
            YHCylinder cylinder = Cylinder(43, out YHInput[] sensors);

            // The buttons are private fields reached by reflection, and the clicks go through
            // Control.OnClick.
            Click(Field<Button>(cylinder, "btnOn"));
            Assert.Equal(1, Bit(43, 0));
            Assert.Equal(0, Bit(43, 1));

            Click(Field<Button>(cylinder, "btnOff"));
            Assert.Equal(0, Bit(43, 0));
            Assert.Equal(1, Bit(43, 1));
        }
    }
}
