using AutoUpdate;
using Xunit;

public class RegisterClassTests
{
    [Fact]
    public void SameIdGivesSameMachineCode()
    {
        RegisterClass rc = new RegisterClass();
        Assert.Equal(rc.CreateMachineCode("BFEBFBFF000306A9"), new RegisterClass().CreateMachineCode("BFEBFBFF000306A9"));
    }

    [Fact]
    public void DifferentIdsGiveDifferentMachineCodes()
    {
        RegisterClass rc = new RegisterClass();
        Assert.NotEqual(rc.CreateMachineCode("BFEBFBFF000306A9"), rc.CreateMachineCode("BFEBFBFF000306AA"));
    }
}
