/*
 * Checks that RegisterClass.CreateMachineCode gives the same code for the same id from two
 * separate instances, and a different code when one character of the id changes.
 */
using AutoUpdate;
using Xunit;

public class RegisterClassTests
{
    [Fact]
    public void MachineCodeFollowsTheIdAlone()
    {
        RegisterClass rc = new RegisterClass();
        Assert.Equal(rc.CreateMachineCode("BFEBFBFF000306A9"), new RegisterClass().CreateMachineCode("BFEBFBFF000306A9"));
        Assert.NotEqual(rc.CreateMachineCode("BFEBFBFF000306A9"), rc.CreateMachineCode("BFEBFBFF000306AA"));
    }
}
