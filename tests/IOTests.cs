/*
 * Checks YHInput, YHOutput, HYOverInput, HYOverOutput and YHMotor against the card: bits written
 * and read back, reversal, timed states, clicks, simulation and the alarms for bad ports. All
 * tests share the card's static state and the bus user count. For that reason the assembly
 * attribute turns off parallel test runs, and each test uses its own module or channel.
 */
using System.Threading;
using System.Windows.Forms;
using Xunit;
using static YHData.Tests.Card;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace YHData.Tests
{
    public class IOTests
    {
        static YHInput Input(string port, bool reverse = false)
        {
            var input = new YHInput { Port = port, ReverseState = reverse };
            input.Initial();
            return input;
        }

        [Fact]
        public void InputReadsTheOutputOnTheSamePort()
        {
            var output = new YHOutput { Port = "00100" };
            var input = new YHInput { Port = "00100" };
            output.Initial();
            input.Initial();

            // On writes the bit at once, but GetState and the input report it only after their own
            // Refresh.
            output.On();
            output.Refresh();
            input.Refresh();

            Assert.True(output.GetState());
            Assert.True(input.On());
        }

        [Fact]
        public void DisposingOneInputOrOutputLeavesTheBusToTheOthers()
        {
            var output = new YHOutput { Port = "00400" };
            var spareOutput = new YHOutput { Port = "00401" };
            output.Initial();
            spareOutput.Initial();
            YHInput input = Input("00400"), spareInput = Input("00401");

            // The remaining output and input must still reach the card after the spares are
            // disposed; with the bus stopped, the card's bit calls answer -1 and the input would
            // stay off.
            spareInput.DisposeObj();
            spareOutput.DisposeObj();
            output.On();
            input.Refresh();
            Assert.True(input.On());
        }

        [Fact]
        public void ControlsInAPanelTakeTheTextOfTheFormThePanelJoinsAsModule()
        {
            var input = new YHInput();
            var output = new YHOutput();
            var overInput = new HYOverInput();
            var overOutput = new HYOverOutput();
            var panel = new Panel();
            // The panel is filled before it joins the form, so the controls must pick up the
            // form's Text through their parent after being added, not only when added to a form
            // directly.
            panel.Controls.AddRange(new Control[] { input, output, overInput, overOutput });
            new Form { Text = "Station" }.Controls.Add(panel);

            Assert.Equal("Station", input.Module);
            Assert.Equal("Station", output.Module);
            Assert.Equal("Station", overInput.Module);
            Assert.Equal("Station", overOutput.Module);
        }

        [Fact]
        public void InputReadsItsBitOnRefreshInvertedWhenReversedAndTimesTheState()
        {
            YHInput input = Input("00200"), reversed = Input("00200", reverse: true);

            // Both inputs read module 2, channel 0; the bit is set behind them, so On stays false
            // until Refresh reads it.
            SetBit(2, 0, 1);
            Assert.False(input.On());
            input.Refresh();
            reversed.Refresh();

            Assert.True(input.On());
            Assert.True(input.GetState());
            Assert.False(input.Off());
            Assert.True(reversed.Off());
            // On(200) and Off(200) also need the state to have held for 200 ms since it last
            // changed, so they turn true only after the 220 ms sleep.
            Assert.False(input.On(200));
            Assert.False(reversed.Off(200));
            Thread.Sleep(220);
            Assert.True(input.On(200));
            Assert.True(reversed.Off(200));
            Assert.False(input.Off(200));
        }

        [Fact]
        public void InputTimerRestartsOnEachEdge()
        {
            YHInput input = Input("00204");
            SetBit(2, 4, 1);
            input.Refresh();
            Thread.Sleep(120);
            input.Refresh();
            Assert.True(input.On(100));

            // The falling edge restarts the timer: the 120 ms spent on do not count toward
            // Off(100).
            SetBit(2, 4, 0);
            input.Refresh();
            Assert.False(input.Off(100));
            Thread.Sleep(120);
            Assert.True(input.Off(100));
        }

        [Fact]
        public void OutputSwitchesItsBitInvertedWhenReversedAndTogglesOnClick()
        {
            var output = new YHOutput { Port = "00201" };
            var reversed = new YHOutput { Port = "00202", ReverseState = true };
            output.Initial();
            reversed.Initial();

            output.On();
            // With ReverseState, Off writes 1 and On writes 0.
            reversed.Off();
            Assert.Equal(1, Bit(2, 1));
            Assert.Equal(1, Bit(2, 2));
            output.Refresh();
            reversed.Refresh();
            Assert.True(output.GetState() && output.IsOn());
            Assert.True(!reversed.GetState() && reversed.IsOff());

            reversed.On();
            Assert.Equal(0, Bit(2, 2));
            // A click on the switch picture toggles the output, here from on to off.
            Click(Field<PictureBox>(output, "picSW"));
            Assert.Equal(0, Bit(2, 1));
            output.Refresh();
            Assert.True(!output.GetState() && output.IsOff());
        }

        [Fact]
        public void OverControlsReadAndSwitchTheBitAndTheOutputTogglesOnClick()
        {
            // Typed as the base Output, so On and the click go through the abstract members and
            // the Control.
            JabilSDK.Output output = new HYOverOutput { Port = "00203" };
            var input = new HYOverInput { Port = "00203" };
            output.Initial();
            input.Initial();

            output.On();
            input.Refresh();
            Assert.True(input.On());

            output.Refresh();
            // The click on the control itself turns the bit that On set back to 0.
            Click(output);
            Assert.Equal(0, Bit(2, 3));
            input.Refresh();
            Assert.True(input.Off());
            Assert.False(input.GetState());
        }

        [Fact]
        public void SimulationTouchesNoCard()
        {
            var input = new YHInput { Port = "00300", Simulation = true };
            var output = new YHOutput { Port = "00300", Simulation = true };
            var motor = new YHMotor { Port = "090", Simulation = true };

            string alarms = Alarms(() =>
            {
                input.Initial();
                output.Initial();
                motor.Initial();
                output.On();
                // In simulation On touches no bit and GetState follows it only after Refresh; the
                // input reports on, and the motor's Goto and Home answer true, with no alarm and
                // module 3 left at 0.
                Assert.False(output.GetState());
                output.Refresh();
                input.Refresh();
                motor.Refresh();
            });

            Assert.Equal("", alarms);
            Assert.True(output.GetState());
            Assert.Equal(0, Bit(3, 0));
            Assert.True(input.On());
            Assert.True(motor.Goto(5));
            Assert.True(motor.Home());
        }

        [Fact]
        public void AControlThatFailedToInitialiseRaisesItsAlarmOnRefresh()
        {
            // Ports of the wrong length for their kind: four and six digits for the bits, two for
            // the motor; the three-digit 014 is refused as well.
            var input = new YHInput { Port = "0020" };
            var output = new YHOutput { Port = "002010" };
            var motor = new YHMotor { Port = "05" };
            var fifthAxis = new YHMotor { Port = "014" };

            string alarms = Alarms(() =>
            {
                foreach (JabilSDK.ControlBaseInterface control in new JabilSDK.ControlBaseInterface[] { input, output, motor, fifthAxis })
                {
                    // Codes are 1000 for inputs, 1001 for outputs and 1002 for motors, each
                    // message quoting the control's name and port; Alarms captures them from
                    // standard output.
                    control.Initial();
                    control.Refresh();
                }
            });

            Assert.Contains("Alarm 1000: Input initialization failed! Name=\"Input\" Port=\"0020\"", alarms);
            Assert.Contains("Alarm 1001: Output initialization failed! Name=\"Output\" Port=\"002010\"", alarms);
            Assert.Contains("Alarm 1002: Motor initialization failed! Name=\"Motor\" Port=\"05\"", alarms);
            Assert.Contains("Alarm 1002: Motor initialization failed! Name=\"Motor\" Port=\"014\"", alarms);
        }
    }
}
