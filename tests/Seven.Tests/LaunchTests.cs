using StandIn;
using Xunit;

namespace Seven.Tests
{
    public class LaunchTests
    {
        [Fact]
        public void StartShowsHubWithFirstRunChoices()
        {
            Sandbox.Run(() =>
            {
                Ui.Launch();
                Assert.Equal("HubPage", Ui.PageName);
                var texts = Ui.Texts();
                Assert.Contains("Full Body", texts);
                Assert.Contains("1 CIRCUIT", texts);
                Assert.Contains("VOICE OVER", texts);
            });
        }
    }
}
