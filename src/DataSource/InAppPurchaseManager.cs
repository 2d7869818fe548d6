/*
 * Sells and delivers in-app content through the Windows Store. Locked workouts and instructors are
 * either bought or recognized as already licensed. Their zip packages are then fetched from an
 * Amazon S3 bucket into the app's local folder and extracted, and only after that is the user's
 * record unlocked. Heart packs are consumables: each purchase is credited and reported back to the
 * store as fulfilled, and purchases left unfulfilled are credited later. One shared instance
 * raises and clears an observable IsDownloading flag together with a status-bar progress
 * indicator, records extracted zip names in Settings.Instance.ExtractedFilesList so later checks
 * can skip them, and caches the store listing used for prices.
 */
using Amazon;
using Amazon.S3;
using Amazon.S3.Model;
using GalaSoft.MvvmLight;
using Seven.Common;
using Seven.Model;

using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;

using Windows.ApplicationModel.Resources;
using Windows.ApplicationModel.Store;
using Windows.Storage;
using Windows.UI;
using Windows.UI.Popups;
using Windows.UI.ViewManagement;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Data;
using Windows.UI.Xaml.Media;

using WinRTXamlToolkit.IO.Extensions;

namespace Seven.DataSource
{
    /// <summary>
    /// Observable singleton that the purchase, download and price lookups all run through, so
    /// IsDownloading reflects whichever of them is currently busy.
    /// </summary>
    public class InAppPurchaseManager : ObservableObject
    {
        /// <summary>
        /// Backing field for IsDownloading; assign it through the property so bound views receive
        /// the change notification.
        /// </summary>
        private bool isDownloadinng;
        /// <summary>
        /// Store listing loaded on the first GetProductPrice call and reused afterwards; static, so
        /// it is shared across the app and never reloaded once set.
        /// </summary>
        private static ListingInformation products;

        /// <summary>
        /// Single shared instance, created by the static field initializer below.
        /// </summary>
        public static InAppPurchaseManager Instance
        {
            get { return instance; }
        }

        private static readonly InAppPurchaseManager instance = new InAppPurchaseManager();

        /// <summary>
        /// Supplies the localized status-bar text shown while an instructor downloads.
        /// </summary>
        private ResourceLoader resourceLoader = new ResourceLoader();

        /// <summary>
        /// Flag for views to bind to while a download or purchase is running. Set stores the value
        /// and raises a change notification under the name IsDownloading.
        /// </summary>
        public bool IsDownloading
        {
            get
            {
                return isDownloadinng;
            }
            set
            {
                Set("IsDownloading", ref isDownloadinng, value);
            }
        }

        /// <summary>
        /// Does nothing for a null or already unlocked workout. If the store license for the
        /// workout's product token is already active, the files are downloaded and the workout
        /// unlocked without showing the store. Otherwise the purchase dialog is shown, and only a
        /// Succeeded status leads to the download. The download always comes before UnlockWorkout,
        /// so a download that throws leaves the workout locked.
        /// </summary>
        public async Task BuyWorkout(Workout workout)
        {
            if (workout != null && workout.IsLocked == true)
            {
                string productId = workout.InAppPurchaseProductToken;
                if (App.LicenseInformation.ProductLicenses[productId].IsActive)
                {
                    await DownloadWorkoutFiles(workout.Id);

                    User.Default.UnlockWorkout(workout.Id);
                }
                else
                {
                    // Only show product purchase dialog
                    try
                    {
                        // Any status other than Succeeded, such as a cancelled dialog, ends here
                        // with nothing unlocked. Exceptions from the request or the download are
                        // caught below and shown as a message instead of reaching the caller.
                        PurchaseResults results = await CurrentApp.RequestProductPurchaseAsync(productId);
                        if (results.Status == ProductPurchaseStatus.Succeeded)
                        {
                            try
                            {
                                await DownloadWorkoutFiles(workout.Id);

                                User.Default.UnlockWorkout(workout.Id);
                            }
                            catch(Exception ex)
                            {
                                // Hides the status bar before rethrowing, so the outer catch below
                                // shows the error without a progress indicator still on screen.
                                StatusBar statusBar = StatusBar.GetForCurrentView();
                                statusBar.ProgressIndicator.HideAsync();
                                statusBar.HideAsync();

                                throw;
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        if (ex != null && !string.IsNullOrWhiteSpace(ex.Message))
                        {
                            MessageDialog md = new MessageDialog(ex.Message);
                            md.ShowAsync();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Downloads the workout's zip into the Illustrations folder and extracts it there. When no
        /// internet connection is reported it returns without doing anything, and callers still go
        /// on to unlock the workout.
        /// </summary>
        public async Task DownloadWorkoutFiles(WorkoutId workoutId)
        {
            if (HelperExtensions.IsInternetAvailable())
            {
                IsDownloading = true;

                StatusBar statusBar = StatusBar.GetForCurrentView();
                statusBar.ProgressIndicator.ShowAsync();
                // Colours the status bar with the app's PrimaryGreenColor brush resource; this
                // assumes the resource exists and is a SolidColorBrush.
                statusBar.ForegroundColor = (Windows.UI.Xaml.Application.Current.Resources["PrimaryGreenColor"] as SolidColorBrush).Color;
                statusBar.ShowAsync();

                // Object key from the workout mapping below; a workout with no case there gets an
                // empty key.
                string zipFileName = GetAWSS3ObjectName(workoutId);
                try
                {
                    using (AmazonS3Client client = new AmazonS3Client("YOUR_AWS_ACCESS_KEY_ID", "YOUR_AWS_SECRET_ACCESS_KEY", RegionEndpoint.USEast1))
                    {
                        GetObjectRequest request = new GetObjectRequest()
                        {
                            BucketName = "seven_windows",
                            Key = zipFileName
                        };

                        // Get local Illustrations folder
                        StorageFolder localFolder = ApplicationData.Current.LocalFolder;
                        // Creates the Illustrations subfolder on first use. Every workout package
                        // extracts into this one flat folder, so entries with the same name from
                        // different packages replace each other.
                        if (await localFolder.ContainsFolderAsync("Illustrations") == false)
                        {
                            await localFolder.CreateFolderAsync("Illustrations");
                        }

                        localFolder = await localFolder.GetFolderAsync("Illustrations");
                        using (var response = await client.GetObjectAsync(request))
                        {
                            string name = zipFileName;
                            // The zip is saved under its own name next to its extracted files,
                            // replacing any earlier copy.
                            StorageFile destinationFile = await localFolder.CreateFileAsync(name, CreationCollisionOption.ReplaceExisting);

                            await response.WriteResponseStreamToFileAsync(destinationFile, false, new System.Threading.CancellationToken());

                            await ExtractToFolderAsync(destinationFile, localFolder);

                            // Recorded only after extraction completes, so a download that throws
                            // is not recorded and the unlocked-package check tries it again next
                            // time.
                            Settings.Instance.ExtractedFilesList += zipFileName;
                        }
                    }
                }
                finally
                {
                    // Runs on success and on failure, so the flag and the indicator are always
                    // reset; the text is cleared because the instructor download sets it.
                    IsDownloading = false;

                    statusBar.ProgressIndicator.HideAsync();
                    statusBar.ProgressIndicator.Text = string.Empty;
                    statusBar.HideAsync();
                }
            }
        }

        /// <summary>
        /// Same flow as BuyWorkout, but it downloads instructor files and unlocks the instructor.
        /// </summary>
        public async Task BuyInstructor(Instructor instructor)
        {
            if (instructor != null && instructor.IsLocked == true)
            {
                string productId = instructor.InAppPurchaseProductToken;
                if (App.LicenseInformation.ProductLicenses[productId].IsActive)
                {
                    await DownloadInstructorFiles(instructor.Id);

                    User.Default.UnlockInstructor(instructor.Id);
                }
                else
                {
                    // Only show product purchase dialog
                    try
                    {
                        // Only Succeeded continues. Exceptions from the request or the download
                        // are shown as a message below and do not reach the caller.
                        PurchaseResults results = await CurrentApp.RequestProductPurchaseAsync(productId);
                        if (results.Status == ProductPurchaseStatus.Succeeded)
                        {
                            try
                            {
                                await DownloadInstructorFiles(instructor.Id);

                                User.Default.UnlockInstructor(instructor.Id);
                            }
                            catch (Exception ex)
                            {
                                // Hides the status bar before rethrowing to the outer catch, which
                                // shows the error message.
                                StatusBar statusBar = StatusBar.GetForCurrentView();
                                statusBar.ProgressIndicator.HideAsync();
                                statusBar.HideAsync();

                                throw;
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        if (ex != null && !string.IsNullOrWhiteSpace(ex.Message))
                        {
                            MessageDialog md = new MessageDialog(ex.Message);
                            md.ShowAsync();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Differs from the workout download in two ways: it shows localized progress text, and
        /// each instructor gets its own subfolder under Instructors, named after its zip. With no
        /// internet connection it returns without doing anything.
        /// </summary>
        public async Task DownloadInstructorFiles(int instructorId)
        {
            if (HelperExtensions.IsInternetAvailable())
            {
                IsDownloading = true;

                StatusBar statusBar = StatusBar.GetForCurrentView();
                statusBar.ProgressIndicator.ShowAsync();
                statusBar.ProgressIndicator.Text = resourceLoader.GetString("Downloading instructor");
                statusBar.ForegroundColor = (Windows.UI.Xaml.Application.Current.Resources["PrimaryGreenColor"] as SolidColorBrush).Color;
                statusBar.ShowAsync();

                string zipFileName = GetAWSS3ObjectName(instructorId);

                try
                {
                    using (AmazonS3Client client = new AmazonS3Client("YOUR_AWS_ACCESS_KEY_ID", "YOUR_AWS_SECRET_ACCESS_KEY", RegionEndpoint.USEast1))
                    {
                        GetObjectRequest request = new GetObjectRequest()
                        {
                            BucketName = "seven_windows",
                            Key = zipFileName
                        };

                        // Folder name derived from the key. For example, id 3 gives "Kung fu.zip",
                        // which becomes "Kung fu" without the extension, "Kungfu" without spaces,
                        // and "kungfu" in lower case.
                        string expectedFolderName = zipFileName.Replace(".zip", string.Empty).Replace(" ", string.Empty).ToLower();

                        // Get local Instructors folder
                        StorageFolder localFolder = ApplicationData.Current.LocalFolder;
                        if (await localFolder.ContainsFolderAsync("Instructors") == false)
                        {
                            await localFolder.CreateFolderAsync("Instructors");
                        }
                        localFolder = await localFolder.GetFolderAsync("Instructors");

                        // Switches localFolder into the instructor's subfolder, so both the zip
                        // and its extracted files land there.
                        if (await localFolder.ContainsFolderAsync(expectedFolderName) == false)
                        {
                            localFolder = await localFolder.CreateFolderAsync(expectedFolderName);
                        }
                        else
                        {
                            localFolder = await localFolder.GetFolderAsync(expectedFolderName);
                        }

                        using (var response = await client.GetObjectAsync(request))
                        {
                            string name = zipFileName;

                            StorageFile destinationFile = await localFolder.CreateFileAsync(name, CreationCollisionOption.ReplaceExisting);

                            await response.WriteResponseStreamToFileAsync(destinationFile, false, new System.Threading.CancellationToken());

                            await ExtractToFolderAsync(destinationFile, localFolder);

                            // Recorded only after extraction, so a failed download is retried by
                            // CheckAndDownloadUnlockedInstructorPackages.
                            Settings.Instance.ExtractedFilesList += zipFileName;
                        }
                    }
                }
                finally
                {
                    // Runs whether the download succeeded or threw, so the flag, the progress text
                    // and the status bar are always reset.
                    IsDownloading = false;

                    statusBar.ProgressIndicator.HideAsync();
                    statusBar.ProgressIndicator.Text = string.Empty;
                    statusBar.HideAsync();
                }
            }
        }

        /// <summary>
        /// Maps instructor ids 2 to 5 to object keys in the bucket; every other id yields an empty
        /// string.
        /// </summary>
        public string GetAWSS3ObjectName(int instructorId)
        {
            string awsS3ObjectName = string.Empty;
            switch (instructorId)
            {
                case 2:
                    awsS3ObjectName = "Drill.zip";
                    break;
                case 3:
                    awsS3ObjectName = "Kung fu.zip";
                    break;
                case 4:
                    awsS3ObjectName = "Cheerleader.zip";
                    break;
                case 5:
                    awsS3ObjectName = "Hippie.zip";
                    break;
            }
            return awsS3ObjectName;
        }

        /// <summary>
        /// Maps workout ids to object keys in the bucket; ids without a case, such as RandomAll,
        /// yield an empty string.
        /// </summary>
        public string GetAWSS3ObjectName(WorkoutId workoutId)
        {
            string awsS3ObjectName = string.Empty;
            switch (workoutId)
            {
                case WorkoutId.Cardio:
                    awsS3ObjectName = "Cardio.zip";
                    break;
                case WorkoutId.Core:
                    awsS3ObjectName = "Core.zip";
                    break;
                case WorkoutId.Explosive:
                    awsS3ObjectName = "Explosive.zip";
                    break;
                case WorkoutId.FatBurn:
                    awsS3ObjectName = "FatBurn.zip";
                    break;
                case WorkoutId.LowerBody:
                    awsS3ObjectName = "LowerBody.zip";
                    break;
                case WorkoutId.UpperBody:
                    awsS3ObjectName = "UpperBody.zip";
                    break;
                case WorkoutId.Strength:
                    awsS3ObjectName = "Strength.zip";
                    break;
                case WorkoutId.Stretch:
                    awsS3ObjectName = "Stretch.zip";
                    break;
            }
            return awsS3ObjectName;
        }

        /// <summary>
        /// Reads each archive entry fully into memory and writes it to a file named by the entry's
        /// Name, which is its last path segment. Folder structure inside the zip is therefore
        /// flattened into destinationFolder, and existing files are replaced.
        /// </summary>
        public static async Task ExtractToFolderAsync(StorageFile file, StorageFolder destinationFolder)
        {
            using (System.IO.Stream fileStrem = await file.OpenStreamForReadAsync())
            using (System.IO.Compression.ZipArchive archive = new System.IO.Compression.ZipArchive(fileStrem, System.IO.Compression.ZipArchiveMode.Read))
            {
                foreach (var zipEntry in archive.Entries)
                {
                    using (System.IO.Stream zipEntryStream = zipEntry.Open())
                    {
                        // zipEntry.Length is the uncompressed size, so the buffer holds the whole
                        // entry; ReadExactly either fills it or throws if the stream ends early.
                        byte[] buffer = new byte[zipEntry.Length];
                        zipEntryStream.ReadExactly(buffer, 0, buffer.Length);

                        // A failure to create or write one entry is caught here, so that entry is
                        // skipped and extraction continues with the next one.
                        try
                        {
                            StorageFile extracted = await destinationFolder.CreateFileAsync(zipEntry.Name, CreationCollisionOption.ReplaceExisting);
                            using (var oStream = await extracted.OpenAsync(FileAccessMode.ReadWrite))
                            using (var output = oStream.AsStreamForWrite())
                            {
                                output.Write(buffer, 0, buffer.Length);
                                output.Flush();
                            }
                        }
                        catch
                        {

                        }
                    }
                }
            }
        }

        /// <summary>
        /// Buys the heart pack matching heartsCount; only 1, 3, 7 and 15 map to a product, and any
        /// other count produces an empty product id. IsDownloading serves as the busy flag during
        /// the purchase, and the finally block always clears it.
        /// </summary>
        public async Task BuyHearts(int heartsCount)
        {
            string productId = GetProductIdForHearts(heartsCount);

            try
            {
                IsDownloading = true;

                try
                {
                    PurchaseResults results = await CurrentApp.RequestProductPurchaseAsync(productId);
                    switch (results.Status)
                    {
                        case ProductPurchaseStatus.Succeeded:
                            {
                                // The hearts are credited and saved before the fulfillment is
                                // reported, so the store is told the pack was delivered only after
                                // the user's balance has been persisted.
                                Guid transactionId = results.TransactionId;

                                User.Default.AddExtraHearts(heartsCount);
                                await User.Default.Save();

                                await CurrentApp.ReportConsumableFulfillmentAsync(productId, transactionId);
                            }
                            break;
                        // NotFulfilled means an earlier purchase of this consumable was never
                        // reported. That call credits every pending consumable and runs without
                        // being awaited here.
                        case ProductPurchaseStatus.NotFulfilled:
                            FulfillUnfulfilledConsumables();
                            break;
                    }
                }
                catch (Exception ex)
                {
                    if (ex != null && !string.IsNullOrWhiteSpace(ex.Message))
                    {
                        MessageDialog md = new MessageDialog(ex.Message);
                        md.ShowAsync();
                    }
                }
            }
            finally
            {
                IsDownloading = false;
            }
        }

        /// <summary>
        /// Credits each pending consumable with its heart count and reports its transaction as
        /// fulfilled, then saves the user once after the loop.
        /// </summary>
        private async void FulfillUnfulfilledConsumables()
        {
            var unfulfilledConsumables = await CurrentApp.GetUnfulfilledConsumablesAsync();
            foreach (var unfulfilledConsumable in unfulfilledConsumables)
            {
                var heartsCount = GetHeartsForProductId(unfulfilledConsumable.ProductId);
                User.Default.AddExtraHearts(heartsCount);

                await CurrentApp.ReportConsumableFulfillmentAsync(unfulfilledConsumable.ProductId, unfulfilledConsumable.TransactionId);
            }

            await User.Default.Save();
        }

        /// <summary>
        /// Removes "_Beta" so the beta product ids map to the same counts; for example,
        /// "S_7heart_Beta" becomes "S_7heart" and yields 7. Null, blank or unknown ids yield 0.
        /// </summary>
        private int GetHeartsForProductId(string productId)
        {
            if(string.IsNullOrWhiteSpace(productId))
            {
                return 0;
            }

            string heartsProductId = productId.Replace("_Beta", string.Empty );
            switch(heartsProductId)
            {
                case "S_1heart":
                    return 1;
                case "S_3heart":
                    return 3;
                case "S_7heart":
                    return 7;
                case "S_15heart":
                    return 15;
            }

            return 0;
        }

        /// <summary>
        /// Inverse of GetHeartsForProductId. A count of 2, like any count without a case, returns
        /// an empty string.
        /// </summary>
        private string GetProductIdForHearts(int heartsCount)
        {
            string producId = string.Empty;
            switch (heartsCount)
            {
                case 1:
                    producId = "S_1heart";
                    break;
                case 3:
                    producId = "S_3heart";
                    break;
                case 7:
                    producId = "S_7heart";
                    break;
                case 15:
                    producId = "S_15heart";
                    break;
                case 2:
                    break;
            }

            return producId;
        }

        /// <summary>
        /// Instructors are processed first, then workouts, with each download awaited one after
        /// another.
        /// </summary>
        public async Task CheckAndDownloadUnlockedFeatures()
        {
            await CheckAndDownloadUnlockedInstructorPackages();
            await CheckAndDownloadUnlockedWorkoutPackages();
        }

        /// <summary>
        /// Check whether the user has any unlocked Workouts that need to be downloaded.
        /// <para>Calling this method will trigger downloads of the workouts if needed.</para>
        /// </summary>
        private async Task CheckAndDownloadUnlockedWorkoutPackages()
        {
            // Legacy workout customers. Find the product licenses that are active.
            List<WorkoutId> unlockedWorkouts = Seven.Model.User.Default.UnlockedWorkoutIds.Except(WorkoutFactory.DefaultUnlockedWorkoutIds).ToList();
            // Workouts that are not unlocked by default. Any of them with an active store license
            // is added to the user's unlocked list, so a licensed package is downloaded even if
            // the user's record does not list it.
            var lockedWorkouts = WorkoutFactory.Default.AvailableWorkouts.Where(w => WorkoutFactory.DefaultUnlockedWorkoutIds.Contains(w.Id) == false);
            foreach (var unlocked in lockedWorkouts)
            {
                string productId = unlocked.InAppPurchaseProductToken;
                if (App.LicenseInformation.ProductLicenses[productId].IsActive == true)
                {
                    if (unlockedWorkouts.Contains(unlocked.Id) == false)
                    {
                        unlockedWorkouts.Add(unlocked.Id);
                    }
                }
            }

            // Only download if the file hasn't been extracted yet
            foreach (WorkoutId workoutId in unlockedWorkouts)
            {
                // RandomAll is skipped because it maps to no package. A workout whose zip name is
                // already recorded in ExtractedFilesList is not downloaded again.
                if (workoutId != WorkoutId.RandomAll && Settings.Instance.ExtractedFilesList.Contains(GetAWSS3ObjectName(workoutId)) == false)
                {
                    try
                    {
                        await DownloadWorkoutFiles(workoutId);

                        Seven.Model.User.Default.UnlockWorkout(workoutId);
                    }
                    catch (Exception ex)
                    {
                        // Resets the flag and the status bar, shows the error, and moves on to the
                        // next workout instead of stopping the loop.
                        IsDownloading = false;

                        StatusBar statusBar = StatusBar.GetForCurrentView();
                        statusBar.ProgressIndicator.HideAsync();
                        statusBar.HideAsync();

                        if (ex != null && !string.IsNullOrWhiteSpace(ex.Message))
                        {
                            MessageDialog md = new MessageDialog(ex.Message);
                            md.ShowAsync();
                        }
                    }
                }                
            }
        }

        /// <summary>
        /// Check whether the user has any unlocked instructors that need to be downloaded.
        /// <para>Calling this method will trigger downloads of the instructors if needed.</para>
        /// </summary>
        public async Task CheckAndDownloadUnlockedInstructorPackages()
        {
            // Legacy workout customers. Find the product licenses that are active.
            List<Instructor> unlockedInstructors = Model.User.Default.UnlockedInstructors.Where(i => InstructorFactory.Default.DefaultUnlockedInstructorIds.Contains(i.Id) == false).ToList();
            // Instructors that are not unlocked by default. Any of them with an active license is
            // added unless it is already in the list, using Instructor equality for that check.
            var lockedInstructors = InstructorFactory.Default.Instructors.Where(i => InstructorFactory.Default.DefaultUnlockedInstructorIds.Contains(i.Id) == false);
            foreach (var unlocked in lockedInstructors)
            {
                string productId = unlocked.InAppPurchaseProductToken;
                if (App.LicenseInformation.ProductLicenses[productId].IsActive == true)
                {
                    if (unlockedInstructors.Contains(unlocked) == false)
                    {
                        unlockedInstructors.Add(unlocked);
                    }
                }
            }

            // Only download if the file hasn't been extracted yet
            foreach (Instructor instructor in unlockedInstructors)
            {
                // Only instructors whose zip name is not yet recorded as extracted are downloaded
                // and unlocked.
                if (Settings.Instance.ExtractedFilesList.Contains(GetAWSS3ObjectName(instructor.Id)) == false)
                {
                    try
                    {
                        await DownloadInstructorFiles(instructor.Id);
                        Seven.Model.User.Default.UnlockInstructor(instructor.Id);
                    }
                    catch (Exception ex)
                    {
                        // Resets the flag and the status bar, shows the error, and continues with
                        // the remaining instructors.
                        IsDownloading = false;

                        StatusBar statusBar = StatusBar.GetForCurrentView();
                        statusBar.ProgressIndicator.HideAsync();
                        statusBar.HideAsync();

                        if (ex != null && !string.IsNullOrWhiteSpace(ex.Message))
                        {
                            MessageDialog md = new MessageDialog(ex.Message);
                            md.ShowAsync();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Price for a heart pack. A count with no product id passes an empty id to
        /// GetProductPrice.
        /// </summary>
        public async Task<string> GetHeartsPrice(int count)
        {
            string productId = GetProductIdForHearts(count);
            String price = await GetProductPrice(productId);

            return price;
        }

        /// <summary>
        /// Loads the store listing on the first call and reuses it afterwards. If the load throws,
        /// products stays null and the next call tries again. A product id missing from the listing
        /// yields an empty string.
        /// </summary>
        public async Task<string> GetProductPrice(string productId)
        {
            if (products == null)
            {
                products = await CurrentApp.LoadListingInformationAsync();
            }
            Windows.ApplicationModel.Store.ProductListing product;
            bool priceRetrieved = products.ProductListings.TryGetValue(productId, out product);

            if (priceRetrieved)
            {
                return product.FormattedPrice;
            }

            return string.Empty;
        }
    }
}
