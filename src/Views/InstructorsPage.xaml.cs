/*
 * Code-behind for a page where the user picks a workout instructor. Each instructor button checks
 * whether that instructor is unlocked for the user. If it is, the button stores it in
 * Settings.Instance.Instructor and calls PerformSelectionAction. If not, it loads the instructor
 * into the shared InstructorDetailsViewModel and navigates to InstructorDetailsPage.
 * PerformSelectionAction shows that instructor's check mark, hides the previous one and plays a
 * demo clip. Lock icons are collapsed for unlocked instructors on page load and whenever the
 * details view model raises InstructorBought.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using Seven.Common;
using Seven.Views;
using Windows.UI.Xaml;
using Seven.DataSource;
using Seven.Model;
using Windows.System;
using Windows.UI.ViewManagement;
using Windows.UI.Xaml.Controls;
using Windows.UI.Xaml.Navigation;

namespace Seven.Views
{
    public sealed partial class InstructorsPage
    {
        private readonly NavigationHelper navigationHelper;
        
            /// <summary>
            /// Check image shown by the last PerformSelectionAction call. It stays null until the
            /// first call, and while it is null no audio is played.
            /// </summary>
            private Image lastVisibileCheckImage;

        public InstructorsPage()
        {
            InitializeComponent();
            navigationHelper = new NavigationHelper(this);
            // Subscribes to the shared view model's event, so a purchase made on the details page
            // refreshes this page's lock icons without reloading it.
            App.Locator.InstructorDetailsViewModel.InstructorBought += InstructorDetailsViewModel_InstructorBought;
        }

        private void InstructorDetailsViewModel_InstructorBought(object sender, EventArgs e)
        {
            LoadLockedIcons();
        }

        private void InstructorsPage_Loaded(object sender, RoutedEventArgs e)
        {
            LoadLockedIcons();
        }

        public void LoadLockedIcons()
        {
            // Icons are only ever collapsed here, never shown again, so calling this more than
            // once has no further effect.
            if (!InstructorFactory.Default.DrillSergeant.IsLocked)
            {
                imgCheck32.Visibility = Visibility.Collapsed;
            }

            if (!InstructorFactory.Default.KungFuMaster.IsLocked)
            {
                imgCheck42.Visibility = Visibility.Collapsed;
            }

            if (!InstructorFactory.Default.Cheerleader.IsLocked)
            {
                imgCheck52.Visibility = Visibility.Collapsed;
            }

            if (!InstructorFactory.Default.Hippie.IsLocked)
            {
                imgCheck62.Visibility = Visibility.Collapsed;
            }
        }

        protected override void OnNavigatedTo(NavigationEventArgs e)
        {
            base.OnNavigatedTo(e);
            // Page navigation events are passed on to NavigationHelper after the base class
            // handles them.
            navigationHelper.OnNavigatedTo(e);
        }

        protected override void OnNavigatedFrom(NavigationEventArgs e)
        {
            base.OnNavigatedFrom(e);
            navigationHelper.OnNavigatedFrom(e);
        }

        void BtnVoiceOver_OnClick(object sender, RoutedEventArgs e)
        {
            Frame.Navigate(typeof(VoiceOverLanguageSelectionPage));
        }

        void BtnHippie_OnClick(object sender, RoutedEventArgs e)
        {
            // Unlock state comes from User.Default here, while LoadLockedIcons reads each
            // instructor's IsLocked flag.
            if (Model.User.Default.IsInstructorUnlocked(InstructorFactory.Default.Hippie))
            {
                Settings.Instance.Instructor = InstructorFactory.Default.Hippie;
                PerformSelectionAction();
                return;
            }

            // The instructor is loaded into the view model before navigating, so the details page
            // has it ready when it opens.
            App.Locator.InstructorDetailsViewModel.Load(InstructorFactory.Default.Hippie);
            Frame.Navigate(typeof(InstructorDetailsPage));
        }

        void BtnCheerLeader_OnClick(object sender, RoutedEventArgs e)
        {
            if (Model.User.Default.IsInstructorUnlocked(InstructorFactory.Default.Cheerleader))
            {
                Settings.Instance.Instructor = InstructorFactory.Default.Cheerleader;
                PerformSelectionAction();
                return;
            }

            App.Locator.InstructorDetailsViewModel.Load(InstructorFactory.Default.Cheerleader);
            Frame.Navigate(typeof(InstructorDetailsPage));
        }

        void BtnDrillSergeant_OnClick(object sender, RoutedEventArgs e)
        {
            if (Model.User.Default.IsInstructorUnlocked(InstructorFactory.Default.DrillSergeant))
            {
                Settings.Instance.Instructor = InstructorFactory.Default.DrillSergeant;
                PerformSelectionAction();
                return;
            }

            App.Locator.InstructorDetailsViewModel.Load(InstructorFactory.Default.DrillSergeant);
            Frame.Navigate(typeof (InstructorDetailsPage));
        }

        void BtnAlliSimpson_OnClick(object sender, RoutedEventArgs e)
        {
            // This instructor is selected with no unlock check.
            Settings.Instance.Instructor = InstructorFactory.Default.AlliSimpson;
            PerformSelectionAction();

        }

        void BtnKungFuMaster_OnClick(object sender, RoutedEventArgs e)
        {
            if (Model.User.Default.IsInstructorUnlocked(InstructorFactory.Default.KungFuMaster))
            {
                Settings.Instance.Instructor = InstructorFactory.Default.KungFuMaster;
                PerformSelectionAction();
                return;
            }

            App.Locator.InstructorDetailsViewModel.Load(InstructorFactory.Default.KungFuMaster);
            Frame.Navigate(typeof(InstructorDetailsPage));
        }

        void PerformSelectionAction()
        {

            // With no instructor set, the id is -1. No case matches, so checkImage stays null and
            // filePath stays empty.
            int instructorId = Settings.Instance.Instructor == null
                ? -1
                : Settings.Instance.Instructor.Id;

            Image checkImage = null;
            string filePath = string.Empty;

            switch (instructorId)
            {
                // Id 0 sets no file path, so selecting it never plays audio.
                case 0:
                    imgCheck1.Visibility = Visibility.Visible;
                    checkImage = imgCheck1;
                    break;

                case 1: //Alli            
                    imgCheck2.Visibility = Visibility.Visible;
                    filePath = "Assets/Audio/Demo/selected_alli.mp3";
                    checkImage = imgCheck2;
                    break;

                case 2: //Drill            
                    imgCheck3.Visibility = Visibility.Visible;
                    filePath = "Assets/Audio/Demo/selected_drill.mp3";
                    checkImage = imgCheck3;
                    break;

                case 3: //Kung
                    imgCheck4.Visibility = Visibility.Visible;
                    filePath = "Assets/Audio/Demo/selected_kungfu.mp3";
                    checkImage = imgCheck4;
                    break;

                case 4: //Cheer            
                    imgCheck5.Visibility = Visibility.Visible;
                    filePath = "Assets/Audio/Demo/selected_cheerleader.mp3";
                    checkImage = imgCheck5;
                    break;

                case 5: //Hippie            
                    imgCheck6.Visibility = Visibility.Visible;
                    filePath = "Assets/Audio/Demo/selected_hippie.mp3";
                    checkImage = imgCheck6;
                    break;
            }

            // Re-selecting the same instructor leaves its check mark visible. Only a different
            // previous mark is collapsed.
            if (lastVisibileCheckImage != null && lastVisibileCheckImage != checkImage)
            {
                lastVisibileCheckImage.Visibility = Visibility.Collapsed;
            }

            // Example: the first selection is Drill. It shows imgCheck3 with no sound, because no
            // earlier mark exists. The next selection is Kung. It collapses imgCheck3, shows
            // imgCheck4 and plays selected_kungfu.mp3.
            if (lastVisibileCheckImage!=null && !string.IsNullOrWhiteSpace(filePath))
            {
                MediaPlayer.LoadFromFile(filePath);
            }

            // This can become null when the id matched no case, and the next call then neither
            // hides a mark nor plays audio.
            this.lastVisibileCheckImage = checkImage;
        }

        void BtnInfo_OnClick(object sender, RoutedEventArgs e)
        {
            // Unlike the instructor buttons, this calls Cleanup instead of Load before opening the
            // same details page.
            App.Locator.InstructorDetailsViewModel.Cleanup();
            this.Frame.Navigate(typeof(InstructorDetailsPage));
        }
    }
}
