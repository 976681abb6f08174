using AutoUpdate;
using Xunit;

public class VersionInfoTests
{
    [Fact]
    public void CreateParamHandsUrlAndTimeToTheUpdater()
    {
        VersionInfo info = new VersionInfo();
        info.url = "http://127.0.0.1:8080/upload/1_140501100000.zip";
        info.updTime = "140501100000";

        Assert.Equal("-urlhttp://127.0.0.1:8080/upload/1_140501100000.zip -time140501100000", info.CreateParam());
    }
}
