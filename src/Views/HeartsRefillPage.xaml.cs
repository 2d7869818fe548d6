using Windows.Foundation;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;
using Windows.UI.Xaml.Controls.Primitives;
using Windows.UI.Xaml.Data;
using Windows.UI.Xaml.Input;
using Windows.UI.Xaml.Media;
using Windows.UI.Xaml.Navigation;
using Seven.Common;

namespace Seven.Views
{
    public sealed partial class HeartsRefillPage : Page
    {
        private NavigationHelper navigationHelper;

        public HeartsRefillPage()
        {
            this.InitializeComponent();
            // Only navigation events are forwarded. No SaveState or LoadState handlers are
            // subscribed, so this page keeps no state of its own between sessions.
            this.navigationHelper = new NavigationHelper(this);
        }


        #region NavigationHelper registration

        /// The methods provided in this section are simply used to allow
        /// NavigationHelper to respond to the page's navigation methods.
        /// 
        /// Page specific logic should be placed in event handlers for the  
        /// <see cref="Common.NavigationHelper.LoadState"/>
        /// and <see cref="Common.NavigationHelper.SaveState"/>.
        /// The navigation parameter is available in the LoadState method 
        /// in addition to page state preserved during an earlier session.
        /// <param name="e">Provides data for navigation methods and event
        /// handlers that cannot cancel the navigation request.</param>
        protected override void OnNavigatedTo(NavigationEventArgs e)
        {
            // The base page handles the navigation first, then the helper, matching the other
            // pages.
            base.OnNavigatedTo(e);
            navigationHelper.OnNavigatedTo(e);
        }

        protected override void OnNavigatedFrom(NavigationEventArgs e)
        {
            // The same order applies when leaving the page.
            base.OnNavigatedFrom(e);
            navigationHelper.OnNavigatedFrom(e);
        }        

        #endregion
    }
}
