/*
 * Backs the support pages: a list of support items loaded asynchronously, the selected item with a
 * position title, and commands that reset saved challenges or open email drafts. Selecting a
 * non-null item navigates the current frame to the details page, but only while IsDetailsView is
 * false; only Cleanup sets it back, and Cleanup also clears the selection. The reset command asks
 * for confirmation in a dialog. On Reset it clears the user's challenges, saves, updates reminders
 * and has the track panel view model refresh its chart and UI.
 */
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using Seven.DataSource;
using Seven.Model;
using System;
using System.Collections.ObjectModel;
using System.Windows.Input;
using Windows.ApplicationModel.Email;
using Windows.ApplicationModel.Resources;
using Windows.UI.Popups;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;

namespace Seven.ViewModel
{
    public class SupportViewModel : ViewModelBase
    {
        private ObservableCollection<SupportItem> supportItems;

        private SupportItem selectedItem;

        private ResourceLoader resourceLoader = new ResourceLoader();

        public SupportViewModel() { }

        public ObservableCollection<SupportItem> SupportItems
        {
            get
            {
                return this.supportItems;
            }
            set
            {
                this.Set(ref this.supportItems, value);
            }
        }

        public SupportItem SelectedItem
        {
            get
            {
                return this.selectedItem;
            }
            set
            {
                // The title depends on the selection, so it is raised here; then the details page
                // opens for a selected item unless IsDetailsView is already set.
                this.Set(ref this.selectedItem, value);
                RaisePropertyChanged<string>(() => this.FormattedTitle);
                if (value != null)
                    this.NavigateToDetailsAction();
            }
        }

        /// <summary>
        /// Set to true on the first navigation to the details page, so later selections do not
        /// navigate again until Cleanup resets it; it raises no change notice.
        /// </summary>
        public bool IsDetailsView { get; set; }

        public string FormattedTitle
        {
            get
            {
                try
                {
                    // IndexOf is zero-based and gives -1 when nothing is selected, so the shown
                    // position is one more: the third of 5 items gives 3 of 5, and no selection
                    // gives 0 of 5. A null SupportItems makes IndexOf throw, and the catch turns
                    // that into an empty string.
                    var currentIndex = this.SupportItems.IndexOf(SelectedItem) + 1;
                    return resourceLoader.GetString("XofY").Replace("%1$d", currentIndex.ToString()).Replace("%2$d", this.SupportItems.Count.ToString());
                }
                catch (Exception)
                {
                    return String.Empty;
                }
            }
        }

        public async void LoadData()
        {
            // Being async void, this cannot be awaited by callers; SupportItems stays null until
            // the load finishes, and replacing the whole collection raises a single change notice.
            var items = await SupportItemFactory.Default.LoadSupportItems();
            this.SupportItems = new ObservableCollection<SupportItem>(items);
        }

        private ICommand resetAllWorkoutsCommand;
		public ICommand ResetAllWorkoutsCommand {
			// Created on the first read and reused after that, like the other commands here.
			get {return this.resetAllWorkoutsCommand ?? (this.resetAllWorkoutsCommand = new RelayCommand (this.ResetAllWorkoutsAction));}
		}

		private async void ResetAllWorkoutsAction()
        { 
            var title = resourceLoader.GetString("Reset All Workouts").ToUpper();
            var content = resourceLoader.GetString("ResetWorkoutsConfirmation");
            MessageDialog messageDialog = new MessageDialog(content, title);
            // Cancel is added first and Reset second, so CancelCommandIndex 0 maps to Cancel and
            // DefaultCommandIndex 1 maps to Reset; the ids 1 and 2 tell the two buttons apart in
            // the result.
            messageDialog.Commands.Add(new UICommand(resourceLoader.GetString("Cancel").ToUpper(), null, 1));
            var resetCommand = new UICommand(resourceLoader.GetString("Reset").ToUpper(), null, 2);
            messageDialog.Commands.Add(resetCommand);
            messageDialog.CancelCommandIndex = 0;
            messageDialog.DefaultCommandIndex = 1;
            var cmd = await messageDialog.ShowAsync();
            // Any other result, including a dismissal through the cancel index, leaves the data
            // untouched.
            if ((int)cmd.Id == (int)resetCommand.Id)
            {
                User.Default.Challenges.Clear();
                // The save is awaited before reminders and the track panel are updated, so those
                // steps run after the cleared challenges are stored.
                await User.Default.Save();

                Seven.Challenge.NotificationHelper.UpdateConfiguredReminders();
                App.Locator.TrackPanelViewModel.RefreshChartData();
                App.Locator.TrackPanelViewModel.RefreshUI();
            }
        }

        private GalaSoft.MvvmLight.Command.RelayCommand navigateToDetailsCommand;
        public ICommand NavigateToDetailsCommand
        {
            get
            {
                if (this.navigateToDetailsCommand == null)
                {
                    this.navigateToDetailsCommand = new GalaSoft.MvvmLight.Command.RelayCommand(this.NavigateToDetailsAction);
                }
                return this.navigateToDetailsCommand;
            }
        }

        private void NavigateToDetailsAction()
        {
            // Only the first call pushes the details page; once IsDetailsView is true, a new
            // selection just changes the bound item and title in place.
            if (!this.IsDetailsView)
            {
                (Window.Current.Content as Frame).Navigate(typeof(Seven.Views.SupportDetailsPage));
                this.IsDetailsView = true;
            }
        }

        /// <summary>
        /// Name for support command
        /// </summary>
        private GalaSoft.MvvmLight.Command.RelayCommand requestHelpCommand;
        public ICommand RequestHelpCommand
        {
            get
            {
                if (this.requestHelpCommand == null)
                {
                    this.requestHelpCommand = new GalaSoft.MvvmLight.Command.RelayCommand(this.RequestHelpAction);
                }
                return this.requestHelpCommand;
            }
        }

        private async void RequestHelpAction()
        {
            EmailMessage email = new EmailMessage();
            email.Subject = "I need help";
            email.Body = "Seven for Windows Phone" + Environment.NewLine + "Version " + Settings.Instance.Version;
            email.To.Add(new EmailRecipient("support+7m_h@support.example"));
            // The compose call is not awaited, so the action returns as soon as the mail app has
            // been asked to open.
            EmailManager.ShowComposeNewEmailAsync(email);
        }

        private RelayCommand sendSuggestionsCommand;
        public ICommand SendSuggestionsCommand
        {
            get
            {
                if (this.sendSuggestionsCommand == null)
                {
                    this.sendSuggestionsCommand = new RelayCommand(this.SendSuggestionsAction);
                }
                return this.sendSuggestionsCommand;
            }
        }

        private async void SendSuggestionsAction()
        {
            EmailMessage email = new EmailMessage();
            email.Subject = "Suggestions";
            email.Body = "Seven for Windows Phone" + Environment.NewLine + "Version " + Settings.Instance.Version;
            // Differs from the help request only in subject and recipient.
            email.To.Add(new EmailRecipient("support+7m_s@support.example"));
            EmailManager.ShowComposeNewEmailAsync(email);
        }

        public override void Cleanup()
        {
            base.Cleanup();
            // Clearing the selection goes through the setter, so it raises the title change; a
            // null selection does not navigate.
            SelectedItem = null;
            // Resetting the flag after the selection is cleared lets the next non-null selection
            // open the details page again.
            IsDetailsView = false;
        }
    }
}
