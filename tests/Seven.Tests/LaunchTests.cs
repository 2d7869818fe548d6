/*
 * Checks what a launch shows and what it keeps from earlier launches. It covers the hub and its
 * view model, opening on the achievements section from an achievement toast, and the rate prompt
 * counted by Settings.LaunchCounter. It also covers which of the local and roaming profile copies
 * is loaded. Runs that share a root keep their settings and files between launches. Rewrite edits
 * the roaming copy's ExtraHearts value and last write time to steer which copy wins.
 */
using Seven.Model;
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
                // The hub page is bound to a MainViewModel, and a first launch opens no hub
                // section on its own.
                Assert.IsType<Seven.ViewModel.MainViewModel>(Phone.Run(() => Phone.Page.DataContext));
                var texts = Ui.Texts();
                Assert.Contains("Full Body", texts);
                Assert.Contains("1 CIRCUIT", texts);
                Assert.Contains("VOICE OVER", texts);
                Assert.Empty(Ui.Shown("section"));
            });
        }

        [Fact]
        public void AchievementToastOpensHubOnAchievements()
        {
            Sandbox.Run(() =>
            {
                Ui.Launch("achievementToast");
                Assert.Equal("HubPage", Ui.PageName);
                Assert.Equal(new[] { "AchievementsSection" }, Ui.Shown("section"));
                // The toast flag is cleared once the hub has opened on the achievements section,
                // so a later launch opens normally.
                Assert.False(App.LaunchedFromAchievementToast);
            });
        }

        [Fact]
        public void RateUsPromptOnSixthLaunch()
        {
            string root = null;
            // Five launches in a row on the same root show no dialog at all.
            for (int i = 1; i <= 5; i++)
                root = Sandbox.Run(() =>
                {
                    Ui.Launch();
                    Assert.Empty(Ui.Shown("dialog"));
                }, root);
            Sandbox.Run(() =>
            {
                Ui.Launch();
                // The sixth launch shows exactly one dialog, the feedback prompt.
                Assert.StartsWith("FEEDBACK | ", Assert.Single(Ui.Shown("dialog")));
                Phone.Answer("Rate Now");
                Assert.Equal("ms-windows-store:reviewapp?appid=YOUR_STORE_APP_ID", Assert.Single(Ui.Shown("uri")));
                // Rating resets the counter to 1 but keeps the reminder on, so the prompt can come
                // back on later launches.
                Assert.Equal(1, Settings.Instance.LaunchCounter);
                Assert.True(Settings.Instance.RateUsReminder);
                // Back on the hub in the same run: no second count, no second prompt.
                Ui.Click("1 CIRCUIT");
                Phone.Back();
                // Navigating away and back within one run is not counted as another launch.
                Assert.Equal(1, Settings.Instance.LaunchCounter);
            }, root);
            Sandbox.Run(() =>
            {
                // With the counter preset to 5, the next launch prompts again; declining with
                // Don't Remind Me turns the reminder off and opens no link.
                Settings.Instance.LaunchCounter = 5;
                Ui.Launch();
                Phone.Answer("Don't Remind Me");
                Assert.False(Settings.Instance.RateUsReminder);
                Assert.Empty(Ui.Shown("uri"));
            }, root);
            Sandbox.Run(() =>
            {
                Settings.Instance.LaunchCounter = 9;
                Ui.Launch();
                Assert.Empty(Ui.Shown("dialog"));
                // With the reminder off, a launch neither prompts nor counts: the counter stays at
                // 9.
                Assert.Equal(9, Settings.Instance.LaunchCounter);
            }, root);
        }

        [Fact]
        public void ProfileLoadPicksLocalOrRoamingCopy()
        {
            string root = Sandbox.Run(() =>
            {
                Ui.Launch();
                // A save that fails to write does not stop the next one from writing.
                string roamingCopy = Path.Combine(Windows.Storage.ApplicationData.Current.RoamingFolder.Path, "UserProfile");
                // A directory at the roaming UserProfile path blocks writing that file, so the
                // save task fails.
                Directory.CreateDirectory(roamingCopy);
                Assert.ThrowsAny<Exception>(() => Phone.Run(() => User.Default.Save()).Wait());
                Directory.Delete(roamingCopy);
                // 20 extra hearts added to the profile's starting count give the 23 checked below;
                // this save writes both copies with the same text.
                Phone.Run(() => { User.Default.AddExtraHearts(20); return User.Default.Save(); }).Wait();
            });
            string local = Path.Combine(root, "LocalState", "UserProfile"), roaming = Path.Combine(root, "RoamingState", "UserProfile");
            Assert.Equal(File.ReadAllText(local), File.ReadAllText(roaming));
            Assert.Contains("\"ExtraHearts\":23", File.ReadAllText(local));

            // Roaming newer but smaller: it wins.
            Rewrite(roaming, 4, DateTime.UtcNow.AddHours(1));
            Sandbox.Run(() => { Ui.Launch(); Assert.Equal(4, User.Default.ExtraHearts); }, root);
            // Roaming larger but older: the local copy stays.
            Rewrite(roaming, 400, DateTime.UtcNow.AddHours(-1));
            Sandbox.Run(() => { Ui.Launch(); Assert.Equal(4, User.Default.ExtraHearts); }, root);
            // Roaming newer and larger: it wins and replaces the local copy.
            Rewrite(roaming, 500, DateTime.UtcNow.AddHours(1));
            Sandbox.Run(() => { Ui.Launch(); Assert.Equal(500, User.Default.ExtraHearts); }, root);
            // The roaming copy that won is also written over the local file.
            Assert.Contains("\"ExtraHearts\":500", File.ReadAllText(local));
            // No local copy: the roaming copy is read and copied back.
            File.Delete(local);
            Rewrite(roaming, 600, DateTime.UtcNow.AddHours(-2));
            Sandbox.Run(() => { Ui.Launch(); Assert.Equal(600, User.Default.ExtraHearts); }, root);
            Assert.True(File.Exists(local));
        }

        private static void Rewrite(string file, int hearts, DateTime modified)
        {
            // Only the ExtraHearts number is replaced; setting the last write time afterwards
            // keeps the write itself from deciding which copy is newer.
            File.WriteAllText(file, System.Text.RegularExpressions.Regex.Replace(File.ReadAllText(file), "\"ExtraHearts\":\\d+", "\"ExtraHearts\":" + hearts));
            File.SetLastWriteTimeUtc(file, modified);
        }
    }
}
