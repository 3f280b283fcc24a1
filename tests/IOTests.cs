using Xunit;
using static YHData.Tests.Card;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace YHData.Tests
{
    public class IOTests
    {
        [Fact]
        public void InputReadsTheOutputOnTheSamePort()
        {
            var output = new YHOutput { Port = "00100" };
            var input = new YHInput { Port = "00100" };
            output.Initial();
            input.Initial();

            output.On();
            output.Refresh();
            input.Refresh();

            Assert.True(output.GetState());
            Assert.True(input.On());
        }

        [Fact]
        public void OverControlsReadAndSwitchTheBitAndTheOutputTogglesOnClick()
        {
            var output = new HYOverOutput { Port = "00203" };
            var input = new HYOverInput { Port = "00203" };
            output.Initial();
            input.Initial();

            output.On();
            input.Refresh();
            Assert.True(input.On());

            output.Refresh();
            Click(output);
            Assert.Equal(0, Bit(2, 3));
            input.Refresh();
            Assert.True(input.Off());
            Assert.False(input.GetState());
        }
    }
}
