using ColorWheel.Controls;
using Xunit;

namespace ColorWheel.Tests
{
    public class CommandImplTests
    {
        [Fact]
        public void ExecutesWithParameterAndAsksThePredicate()
        {
            object received = null;
            var command = new CommandImpl(p => received = p, p => (int)p > 0);

            command.Execute(7);

            Assert.Equal(7, received);
            Assert.True(command.CanExecute(1));
            Assert.False(command.CanExecute(0));
            Assert.True(new CommandImpl(p => { }).CanExecute(null));
        }
    }
}
