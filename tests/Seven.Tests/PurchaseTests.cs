/*
 * Checks that buying a workout or an instructor downloads its zip from a bucket served locally,
 * extracts it, records it in Settings.ExtractedFilesList and unlocks the item. Unpaid items only
 * raise a purchase request. A launch downloads licensed content until it has been extracted once.
 * Store.MarkPurchased marks a product as bought before it is chosen. ServeZip builds the zip and
 * points AWS_ENDPOINT_URL_S3 at a new BucketServer.
 */
using System.IO.Compression;
using Seven.DataSource;
using Seven.Model;
using StandIn;
using Windows.Storage;
using Windows.UI.Xaml.Controls;
using Xunit;

namespace Seven.Tests
{
    public class PurchaseTests
    {
        [Fact]
        public void BoughtWorkoutIsDownloadedAndUnlocked()
        {
            Sandbox.Run(() =>
            {
                ServeZip("Cardio.zip", "cardio_1.png", "cardio_2.png");
                Ui.Launch();
                // Because the product is already bought, choosing Cardio downloads it instead of
                // opening a purchase.
                Store.MarkPurchased("S_Cardio");
                Ui.Click("Full Body");
                Assert.Equal("SessionWorkoutsSelectorPage", Ui.PageName);
                Phone.ClickItem(Phone.Find<ListView>("WorkoutsListView"), Phone.Run(() => WorkoutFactory.Default.AvailableWorkouts.First(w => w.Id == WorkoutId.Cardio)));
                // Selection changes only after the download and unlock finish, so waiting for it
                // waits for the whole chain.
                Ui.Until(() => Settings.Instance.SelectedWorkout.Id == WorkoutId.Cardio);
                string illustrations = Path.Combine(ApplicationData.Current.LocalFolder.Path, "Illustrations");
                Assert.True(File.Exists(Path.Combine(illustrations, "cardio_1.png")));
                // The last zip entry holds "two", so reading it back shows the entry's contents
                // were extracted, not only its name.
                Assert.Equal("two", File.ReadAllText(Path.Combine(illustrations, "cardio_2.png")));
                Assert.Equal("Cardio.zip", Settings.Instance.ExtractedFilesList);
                Assert.Contains(WorkoutId.Cardio, User.Default.UnlockedWorkoutIds);
                // No purchase request is raised for an item that is already bought.
                Assert.Empty(Ui.Shown("purchase"));
            });
        }

        [Fact]
        public void BoughtInstructorIsDownloadedAndUnlocked()
        {
            Sandbox.Run(() =>
            {
                ServeZip("Kung fu.zip", "start_1.mp3", "start_2.mp3");
                Ui.Launch();
                Store.MarkPurchased("S_KungFu");
                Ui.Click("VOICE OVER");
                Ui.Click("Kung Fu Master");
                Assert.Equal("InstructorDetailsPage", Ui.PageName);
                Ui.Click("buy");
                // Unlocking happens after extraction, so waiting for the lock to clear waits for
                // the files too.
                Ui.Until(() => !InstructorFactory.Default.KungFuMaster.IsLocked);
                string folder = Path.Combine(ApplicationData.Current.LocalFolder.Path, "Instructors", "kungfu");
                Assert.Equal("two", File.ReadAllText(Path.Combine(folder, "start_2.mp3")));
                Assert.Equal("Kung fu.zip", Settings.Instance.ExtractedFilesList);
            });
        }

        [Fact]
        public void UnpaidItemsStayLocked()
        {
            Sandbox.Run(() =>
            {
                ServeZip("Core.zip", "core_1.png");
                Ui.Launch();
                Ui.Click("Full Body");
                Phone.ClickItem(Phone.Find<ListView>("WorkoutsListView"), Phone.Run(() => WorkoutFactory.Default.AvailableWorkouts.First(w => w.Id == WorkoutId.Core)));
                // Choosing an unpaid workout raises one purchase request, which the sandbox
                // reports as not purchased.
                Ui.Until(() => Ui.Shown("purchase").Count == 1);
                Phone.Back();
                Ui.Click("VOICE OVER");
                Ui.Click("Hippie");
                Ui.Click("buy");
                Ui.Until(() => Ui.Shown("purchase").Count == 2);
                Assert.Equal(new[] { "S_Core: NotPurchased", "S_Hippie: NotPurchased" }, Ui.Shown("purchase"));
                // The refused purchase leaves Full Body selected and the chosen items locked.
                Assert.Equal(WorkoutId.FullBody, Settings.Instance.SelectedWorkout.Id);
                Assert.True(WorkoutFactory.Default.AvailableWorkouts.First(w => w.Id == WorkoutId.Core).IsLocked);
                Assert.True(InstructorFactory.Default.Hippie.IsLocked);
                Assert.Equal(string.Empty, Settings.Instance.ExtractedFilesList);
                // Nothing is downloaded for unpaid items, so no Illustrations folder is created
                // and the list of extracted zips stays empty.
                Assert.False(Directory.Exists(Path.Combine(ApplicationData.Current.LocalFolder.Path, "Illustrations")));
            });
        }

        [Fact]
        public void LaunchDownloadsLicensedContentOnce()
        {
            // The bucket lacks the zip: the launch shows the error and the workout stays locked.
            string root = Sandbox.Run(() =>
            {
                ServeZip("Other.zip", "other.png");
                Store.MarkPurchased("S_Strength");
                Ui.Launch();
                // The launch tries to download the licensed Strength.zip and shows one error
                // dialog when the bucket lacks it.
                Ui.Until(() => Ui.Shown("dialog").Count == 1);
                Assert.Equal(string.Empty, Settings.Instance.ExtractedFilesList);
                Assert.DoesNotContain(WorkoutId.Strength, User.Default.UnlockedWorkoutIds);
            });
            Sandbox.Run(() =>
            {
                ServeZip("Strength.zip", "strength_1.png");
                Store.MarkPurchased("S_Strength");
                Ui.Launch();
                // With the zip served, the same launch path extracts it and adds it to the
                // extracted list.
                Ui.Until(() => Settings.Instance.ExtractedFilesList == "Strength.zip");
                Assert.Contains(WorkoutId.Strength, User.Default.UnlockedWorkoutIds);
                Assert.True(File.Exists(Path.Combine(ApplicationData.Current.LocalFolder.Path, "Illustrations", "strength_1.png")));
                // The profile is saved later than the unlock, so the test waits until the file on
                // disk lists the unlocked ids.
                Ui.Until(() => File.ReadAllText(Path.Combine(ApplicationData.Current.LocalFolder.Path, "UserProfile")).Contains("\"UnlockedWorkoutIds\":[0,9,7]"));
            }, root);
            // Already extracted: no second download, so no bucket is needed and no error is shown.
            Sandbox.Run(() =>
            {
                // Nothing listens on port 1 of the loopback address, so any download attempt would
                // fail and show a dialog.
                Environment.SetEnvironmentVariable("AWS_ENDPOINT_URL_S3", "http://127.0.0.1:1");
                Store.MarkPurchased("S_Strength");
                Ui.Launch();
                Assert.False(Phone.Run(() => InAppPurchaseManager.Instance.IsDownloading));
                Assert.Empty(Ui.Shown("dialog"));
                Assert.Equal("Strength.zip", Settings.Instance.ExtractedFilesList);
                Assert.Contains(WorkoutId.Strength, User.Default.UnlockedWorkoutIds);
            }, root);
        }

        // A zip of the named entries (the last one holds "two") in a bucket "seven_windows" served locally.
        private static void ServeZip(string key, params string[] entries)
        {
            // Each call uses its own fresh temporary folder, so zips served by earlier calls are
            // not in it.
            string folder = Directory.CreateTempSubdirectory("seven-bucket-").FullName;
            Directory.CreateDirectory(Path.Combine(folder, "seven_windows"));
            using (var zip = ZipFile.Open(Path.Combine(folder, "seven_windows", key), ZipArchiveMode.Create))
                foreach (string entry in entries)
                    using (var writer = new StreamWriter(zip.CreateEntry(entry).Open()))
                        writer.Write(entry == entries.Last() ? "two" : "one");
            // Start returns the server's endpoint, which replaces whatever endpoint was set
            // before.
            Environment.SetEnvironmentVariable("AWS_ENDPOINT_URL_S3", new BucketServer().Start(folder));
        }

    }
}
