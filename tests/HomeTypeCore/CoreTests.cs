/*
 * Checks that Core.ActivationPlayer returns false for the given code and machine, and that
 * Core.Allow stays false afterwards.
 */
using HomeTypeCore;
using Xunit;

namespace Tests.HomeTypeCoreTests
{
    public class CoreTests
    {
        [Fact]
        public void ActivationIsRefusedAndThePlayerStaysUnactivated()
        {
            Assert.False(Core.ActivationPlayer("ANY-LICENCE-CODE", "machine-1"));
            Assert.False(Core.Allow());
        }
    }
}
