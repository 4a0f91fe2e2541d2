using System.Linq;
using Xunit;

public class StartUpTests
{
    [Fact]
    public void BootLoadsTablesAndArchive()
    {
        GameRun.Start();
        GameRun.Do("tick 30");
        Assert.True(DataCenter.instance.dataLoaded);
    }
}
