using System.Threading;
using Xunit;
using static YHData.Tests.Card;

namespace YHData.Tests
{
    public class MotorTests
    {
        static YHMotor Motor(string port, double gearRatio = 1, bool servoOn = true)
        {
            var motor = new YHMotor { Port = port, GearRatio = gearRatio, EncGearRatio = gearRatio };
            motor.Initial();
            if (servoOn)
                motor.ServoOn();
            return motor;
        }

        [Fact]
        public void LinearMoveBringsBothAxesToTheirTargets()
        {
            YHMotor master = Motor("061"), slave = Motor("062", gearRatio: 2);

            Assert.True(Poll(() => { master.Refresh(); slave.Refresh(); return master.LinearMove(slave, 10, 30); }));
            Assert.Equal(10, master.GetEncPos(), 3);
            Assert.Equal(30, slave.GetEncPos(), 3);
            Assert.Equal(30, slave.GetPos(), 3);
        }

        [Fact]
        public void JogMovesUntilStoppedAndFastStopKeepsThePosition()
        {
            YHMotor motor = Motor("070");

            motor.JogP();
            Assert.True(motor.GetBusy());
            Thread.Sleep(50);
            motor.Stop();
            Assert.False(motor.GetBusy());
            double stopped = motor.GetPos();
            Assert.True(stopped > 0);

            motor.JogN();
            Thread.Sleep(100);
            motor.FastStop();
            Assert.False(motor.GetBusy());
            Assert.True(motor.GetPos() < stopped);
            Assert.Equal(motor.GetEncPos(), motor.GetPos(), 0.002);
        }
    }
}
