using System;
using Windows.UI.Xaml;
using Seven.Common;
using Seven.Model;
using Seven.ViewModel;

namespace Seven.Views
{
   public sealed partial class SessionWorkoutsSelectorPage
   {
      private readonly NavigationHelper navigationHelper;

      public SessionWorkoutsSelectorPage()
      {
         InitializeComponent();

         navigationHelper = new NavigationHelper(this);
         navigationHelper.LoadState += navigationHelper_LoadState;
         navigationHelper.SaveState += navigationHelper_SaveState;

         // Scrolling waits for the list's Loaded event, because item containers and their heights
         // exist only after the list has been laid out.
         WorkoutsListView.Loaded += OnLoaded;
      }

      /// <summary>
      /// Scroll to the selected workout
      /// </summary>
      private void OnLoaded(object sender, RoutedEventArgs e)
      {
         // With no selected workout there is nothing to scroll to, so the page stays at the top.
         if (ViewModel.SelectedWorkout == null)
            return;

         // Get the index of the selected workout if there is one
         var index = WorkoutsListView.Items.IndexOf(ViewModel.SelectedWorkout);
         // A selection that is not among the list's items gives -1 and leaves the scroll position
         // unchanged.
         if (index == -1) return;

         // Get the height of a single ListViewItem        
         var itemHeight = (WorkoutsListView.ContainerFromIndex(index) as FrameworkElement).ActualHeight;

         // Scroll to the selected index
         var offsetAmount = itemHeight * (double)index;
         // The offset assumes every row is as tall as the selected one, e.g. index 4 with 80-pixel
         // rows scrolls to 320. The outer ScrollViewer is scrolled because the list shares a
         // StackPanel with the button below it.
         MainScrollViewer.ScrollToVerticalOffset(offsetAmount);
      }

      #region NavigationHelper registration

      /// The methods provided in this section are simply used to allow
      /// NavigationHelper to respond to the page's navigation methods.
      /// 
      /// Page specific logic should be placed in event handlers for the  
      /// <see cref="Seven.Common.NavigationHelper.LoadState"/>
      /// and <see cref="Seven.Common.NavigationHelper.SaveState"/>.
      /// The navigation parameter is available in the LoadState method 
      /// in addition to page state preserved during an earlier session.

      private void navigationHelper_LoadState(object sender, LoadStateEventArgs e)
      {
      }

      private void navigationHelper_SaveState(object sender, SaveStateEventArgs e)
      {
      }


      protected override void OnNavigatedTo(Windows.UI.Xaml.Navigation.NavigationEventArgs e)
      {
         navigationHelper.OnNavigatedTo(e);
      }

      protected override void OnNavigatedFrom(Windows.UI.Xaml.Navigation.NavigationEventArgs e)
      {
         navigationHelper.OnNavigatedFrom(e);
      }
      #endregion

      private void WorkoutsListView_OnItemClick(object sender, Windows.UI.Xaml.Controls.ItemClickEventArgs e)
      {
         // A click only changes the view model's selection; the page stays open.
         ViewModel.SelectedWorkout = (Workout)e.ClickedItem;
      }

      public SessionWorkoutsListSelectorViewModel ViewModel
      {
         // Valid only once DataContext holds a SessionWorkoutsListSelectorViewModel; any other
         // non-null value makes this cast throw.
         get { return (SessionWorkoutsListSelectorViewModel)this.DataContext; }         
      }

      private void ButtonBase_OnClick(object sender, RoutedEventArgs e)
      {
         Frame.Navigate(typeof(CustomWorkoutsListPage));
      }
   }
}
