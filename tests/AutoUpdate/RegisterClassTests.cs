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

    [Fact]
    public void RegistItRefusesEveryLicence()
    {
        RegisterClass rc = new RegisterClass();
        string mCode = rc.CreateMachineCode("BFEBFBFF000306A9");
        Assert.False(rc.RegistIt(mCode, rc.GetCode(mCode)));
        Assert.False(rc.RegistIt(mCode, mCode));
        Assert.False(rc.RegistIt(mCode, "ABCD-EFGH-1234-5678"));
    }
}
