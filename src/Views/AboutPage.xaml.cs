/*
 * Backs the about page: the page registers with a NavigationHelper, and each button handler either
 * passes a link to the system launcher or opens an email draft for sharing. Every handler starts
 * its operation and returns at once without awaiting it.
 */
using System;
using GalaSoft.MvvmLight.Threading;
using Seven.Common;
using Windows.ApplicationModel.Email;
using Windows.ApplicationModel.Resources;
using Windows.System;
using Windows.UI.Popups;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;
using Windows.UI.Xaml.Navigation;

namespace Seven.Views
{
    public sealed partial class AboutPage
    {
        private Common.NavigationHelper navigationHelper;
        readonly ResourceLoader resourceLoader = new ResourceLoader();

        public AboutPage()
        {
            InitializeComponent();
            // The helper receives the page's navigation events through the two overrides below.
            // The SaveState and LoadState handlers are attached but have empty bodies.
            navigationHelper = new Common.NavigationHelper(this);
            navigationHelper.SaveState += navigationHelper_SaveState;
            navigationHelper.LoadState += navigationHelper_LoadState;
        }

        private void navigationHelper_LoadState(object sender, LoadStateEventArgs e)
        {
        }

        private void navigationHelper_SaveState(object sender, SaveStateEventArgs e)
        {
        }

        protected override void OnNavigatedTo(NavigationEventArgs e)
        {
            base.OnNavigatedTo(e);
            navigationHelper.OnNavigatedTo(e);
        }

        protected override void OnNavigatedFrom(NavigationEventArgs e)
        {
            base.OnNavigatedFrom(e);
            navigationHelper.OnNavigatedFrom(e);
        }

        private void BtnFollowOnTwitter_OnClick(object sender, RoutedEventArgs e)
        {
            #pragma warning disable 4014
            // Warning 4014 is silenced because the launch is not awaited. The click handler
            // returns before anything opens, and the launch result or any failure goes unobserved.
            Launcher.LaunchUriAsync(new Uri(@"https://twitter.com/SampleStudio"));
            #pragma warning restore 4014
        }

        private void BtnLikeUsOnFacebook_OnClick(object sender, RoutedEventArgs e)
        {
            #pragma warning disable 4014
            Launcher.LaunchUriAsync(new Uri(@"https://www.facebook.com/SampleStudio"));
            #pragma warning restore 4014
        }

        private void BtnRateUs_OnClick(object sender, RoutedEventArgs e)
        {
            #pragma warning disable 4014
            Launcher.LaunchUriAsync(new Uri("ms-windows-store:reviewapp?appid=00000000-0000-0000-0000-000000000000"));
            #pragma warning restore 4014
        }

        private void BtnShare_OnClick(object sender, RoutedEventArgs e)
        {
            var message = new EmailMessage();
            // The link goes after a line break, appended to whatever Body holds on a new message.
            // No recipient or subject is set before the compose window opens.
            message.Body += Environment.NewLine + "http://www.sample-studio.example/seven.php";
            #pragma warning disable 4014
            EmailManager.ShowComposeNewEmailAsync(message);
            #pragma warning restore 4014
        }
    }
}
