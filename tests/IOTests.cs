using Xunit;
using YHData;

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
    }
}
