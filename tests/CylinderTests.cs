using System.Threading;
using Xunit;
using static YHData.Tests.Card;

namespace YHData.Tests
{
    public class CylinderTests
    {
        /// <summary>
        /// A cylinder whose on-valve and on-sensor share one port and whose off-valve and
        /// off-sensor share the next, as the stand-in card wires outputs back to inputs.
        /// </summary>
        static YHCylinder Cylinder(int module, out YHInput[] sensors)
        {
            var cylinder = new YHCylinder
            {
                CyOn_OB1 = new YHOutput { Port = module.ToString("000") + "00" },
                CyOn_IB1 = new YHInput { Port = module.ToString("000") + "00" },
                CyOff_OB1 = new YHOutput { Port = module.ToString("000") + "01" },
                CyOff_IB1 = new YHInput { Port = module.ToString("000") + "01" },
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
        public void TimedOnWaitsUntilTheSensorsHaveHeld()
        {
            YHCylinder cylinder = Cylinder(41, out YHInput[] sensors);

            Assert.False(cylinder.On(300));
            Refresh(sensors);
            Assert.False(cylinder.On(300));
            Thread.Sleep(320);
            Refresh(sensors);
            Assert.True(cylinder.On(300));
        }
    }
}
