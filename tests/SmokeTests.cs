using Xunit;

public class SmokeTests : GameTest
{
    [Fact]
    public void LaunchReachesHome()
    {
        Load("LaunchPage");
        RunUntil(() => Scene == "HomePage");
    }
}
