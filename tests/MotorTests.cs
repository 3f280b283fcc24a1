/*
 * Exercises YHMotor against the APS168 axis card: each test builds motors on their own ports,
 * drives them through the YHMotor API, and checks the result through the motor's getters or by
 * reading the card directly. The helpers hide the shared setup: Motor initialises an axis and
 * optionally enables the servo, Brake wires a brake output, and Goto wraps a move in Poll. Motion
 * tests call Refresh before each Goto, Home or LinearMove attempt inside Poll.
 */
using System.Diagnostics;
using System.Threading;
using Xunit;
using static YHData.Tests.Card;

namespace YHData.Tests
{
    public class MotorTests
    {
        /// <summary>
        /// Gives both gear ratios the same value, so GetPos and GetEncPos read in the same units
        /// and can be compared directly.
        /// </summary>
        static YHMotor Motor(string port, double gearRatio = 1, bool servoOn = true)
        {
            var motor = new YHMotor { Port = port, GearRatio = gearRatio, EncGearRatio = gearRatio, HomeDelay = 20 };
            motor.Initial();
            if (servoOn)
                motor.ServoOn();
            return motor;
        }

        /// <summary>
        /// The card call's return code is ignored; value starts at 0, so the result is whatever the
        /// call leaves in it.
        /// </summary>
        static int Param(int axis, int number)
        {
            int value = 0;
            APS168_W64.APS168.APS_get_axis_param(axis, number, ref value);
            return value;
        }

        static HYOverOutput Brake(string port)
        {
            var brake = new HYOverOutput { Port = port };
            brake.Initial();
            return brake;
        }

        /// <summary>
        /// Each Poll attempt refreshes the motor's state before calling Goto again, so Goto must
        /// tolerate repeated calls for the same target.
        /// </summary>
        static bool Goto(YHMotor motor, double pos)
        {
            return Poll(() => { motor.Refresh(); return motor.Goto(pos); });
        }

        [Fact]
        public void InitialWritesTheSettingsAndSoftLimitsToTheAxis()
        {
            // The servo is not enabled; only the settings that Initial writes to the axis are
            // checked.
            var motor = new YHMotor
            {
                Port = "052", GearRatio = 2, IsStepMotor = true, InvertEL = true, HomeDir = false,
                PulseMode = JabilSDK.PulseModeType.FW_REV, SoftLimitP = 100, SoftLimitN = -50,
            };
            motor.Initial();

            Assert.Equal(1, Param(1522, 0));
            Assert.Equal(0, Param(1522, 4));
            Assert.Equal(6, Param(1522, 129));
            Assert.Equal(1, Param(1522, 513));
            Assert.Equal(0, Param(1522, 17));
            // The soft limits agree with value × 1000 ÷ GearRatio: 100 × 1000 ÷ 2 = 50000 and -50
            // × 1000 ÷ 2 = -25000.
            Assert.Equal(25000, Param(1522, 33));
            Assert.Equal(-25000, Param(1522, 10));
            Assert.Equal(50000, Param(1522, 11));
        }

        [Fact]
        public void GotoReachesTheTarget()
        {
            YHMotor motor = Motor("060");

            Assert.True(Goto(motor, 12.5));
            Assert.Equal(12.5, motor.GetPos(), 3);
            Assert.Equal(12.5, motor.GetEncPos(), 3);
        }

        [Fact]
        public void LinearMoveBringsBothAxesToTheirTargets()
        {
            // The slave's gear ratio of 2 must not change where it ends up: 30 is still read back
            // in user units from both counters.
            YHMotor master = Motor("061"), slave = Motor("062", gearRatio: 2);

            Assert.True(Poll(() => { master.Refresh(); slave.Refresh(); return master.LinearMove(slave, 10, 30); }));
            Assert.Equal(10, master.GetEncPos(), 3);
            Assert.Equal(30, slave.GetEncPos(), 3);
            Assert.Equal(30, slave.GetPos(), 3);
        }

        [Fact]
        public void HomeFindsTheSensorAndZeroesThePosition()
        {
            YHMotor motor = Motor("063");
            Assert.True(Goto(motor, 7));

            // HomeReset comes before the polled Home calls.
            motor.HomeReset();
            Assert.True(Poll(() => { motor.Refresh(); return motor.Home(); }));

            Assert.False(motor.GetHoming());
            Assert.Equal(0, motor.GetPos());
            Assert.Equal(0, motor.GetEncPos());
        }

        [Fact]
        public void JogMovesUntilStoppedAndFastStopKeepsThePosition()
        {
            YHMotor motor = Motor("070");

            motor.JogP();
            // GetBusy is asserted straight after JogP without a Refresh.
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
            // After FastStop, the command and encoder positions must agree within 0.002.
            Assert.Equal(motor.GetEncPos(), motor.GetPos(), 0.002);
        }

        [Fact]
        public void ServoOnReleasesTheBrakeHalfASecondLaterAndServoOffAppliesIt()
        {
            YHMotor motor = Motor("071", servoOn: false);
            motor.Brake = Brake("00310");

            motor.ServoOn();
            var watch = Stopwatch.StartNew();
            motor.Refresh();
            // The brake bit must still be 0 right after ServoOn; it has to rise later, between 450
            // and 1000 ms.
            Assert.Equal(0, Bit(3, 10));
            Assert.True(Poll(() => Bit(3, 10) == 1));
            Assert.InRange(watch.ElapsedMilliseconds, 450, 1000);

            motor.ServoOff();
            Assert.Equal(0, Bit(3, 10));

            // ServoOff arrives before the release delay has passed, so the pending release must be
            // dropped: the bit is still 0 after 600 ms.
            motor.Refresh();
            motor.ServoOn();
            motor.Refresh();
            motor.ServoOff();
            motor.Refresh();
            Thread.Sleep(600);
            Assert.Equal(0, Bit(3, 10));
        }

        [Fact]
        public void GotoWithTheServoOffRaisesAnAlarmThatAlarmResetClears()
        {
            YHMotor motor = Motor("072", servoOn: false);
            motor.Brake = Brake("00311");

            // Both calls fail with the servo off; after the Refresh the alarm is set, the position
            // stays 0 and the brake bit stays 0.
            Assert.False(motor.Goto(5));
            Assert.False(motor.Goto(5));
            motor.Refresh();
            Assert.True(motor.GetAxisIOState().ALM);
            Assert.Equal(0, motor.GetPos());
            Assert.Equal(0, Bit(3, 11));

            motor.AlarmReset();
            motor.Refresh();
            Assert.False(motor.GetAxisIOState().ALM);
        }

        [Fact]
        public void ACoupledSlaveFollowsTheMasterUntilDecoupled()
        {
            YHMotor master = Motor("073"), slave = Motor("080");

            slave.Couple(master);
            Assert.True(Goto(master, 8));
            Assert.Equal(8, slave.GetPos(), 3);

            // Once decoupled, the slave must hold 8 while the master moves back to 2.
            slave.Decouple();
            Assert.True(Goto(master, 2));
            Assert.Equal(8, slave.GetPos(), 3);
        }

        [Fact]
        public void SetPosAndSetEncPosAreScaledByTheirGearRatios()
        {
            var motor = new YHMotor { Port = "081", GearRatio = 2, EncGearRatio = 4 };
            motor.Initial();

            // SetPos(10) ÷ 2 × 1000 gives the 5000 command counts; SetEncPos(6) ÷ 4 × 1000 gives
            // the 1500 encoder counts.
            motor.SetPos(10);
            motor.SetEncPos(6);

            Assert.Equal(10, motor.GetPos(), 3);
            Assert.Equal(6, motor.GetEncPos(), 3);
            int command = 0, position = 0;
            APS168_W64.APS168.APS_get_command(1533, ref command);
            APS168_W64.APS168.APS_get_position(1533, ref position);
            Assert.Equal(5000, command);
            Assert.Equal(1500, position);
        }
    }
}
