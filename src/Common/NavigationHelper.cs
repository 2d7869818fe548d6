/*
 * Ties a page's navigation to state events and to the phone's back key. The page forwards its
 * OnNavigatedTo and OnNavigatedFrom calls here. The helper listens to HardwareButtons.BackPressed
 * only between those two calls. On arrival it raises LoadState with the navigation parameter and
 * the dictionary that SaveState handlers filled on the last departure. That dictionary lives only
 * in this instance, so saved state is seen again only when the same page object is navigated to
 * again.
 */
using System;
using System.Collections.Generic;
using Windows.Phone.UI.Input;
using Windows.UI.Xaml.Controls;
using Windows.UI.Xaml.Navigation;

namespace Seven.Common
{
    public delegate void LoadStateEventHandler(object sender, LoadStateEventArgs e);

    public delegate void SaveStateEventHandler(object sender, SaveStateEventArgs e);

    /// <summary>
    /// Raises LoadState/SaveState from its page's navigation overrides, and goes back on the
    /// phone's back key while its page is shown.
    /// </summary>
    public class NavigationHelper
    {
        /// <summary>
        /// Null until the first navigation away, so the first LoadState gets a null PageState.
        /// </summary>
        private Dictionary<string, object> pageState;

        public event LoadStateEventHandler LoadState;

        public event SaveStateEventHandler SaveState;

        private Page Page { get; set; }

        public NavigationHelper(Page page)
        {
            this.Page = page;
        }

        public void OnNavigatedTo(NavigationEventArgs e)
        {
            // Paired with the removal in OnNavigatedFrom, so only the page on screen answers the
            // back key. The two calls must alternate, because each call here adds one more
            // subscription.
            HardwareButtons.BackPressed += this.HardwareButtons_BackPressed;
            if (this.LoadState != null)
                this.LoadState(this, new LoadStateEventArgs(e.Parameter, this.pageState));
        }

        public void OnNavigatedFrom(NavigationEventArgs e)
        {
            HardwareButtons.BackPressed -= this.HardwareButtons_BackPressed;
            // A new dictionary on every departure, so SaveState handlers start empty and nothing
            // from earlier visits carries over.
            this.pageState = new Dictionary<string, object>();
            if (this.SaveState != null)
                this.SaveState(this, new SaveStateEventArgs(this.pageState));
        }

        private void HardwareButtons_BackPressed(object sender, BackPressedEventArgs e)
        {
            // When there is no page to go back to, Handled stays false and the press is left to
            // the system.
            if (this.Page.Frame.CanGoBack)
            {
                e.Handled = true;
                this.Page.Frame.GoBack();
            }
        }
    }

    public class LoadStateEventArgs : EventArgs
    {
        public object NavigationParameter { get; private set; }

        public Dictionary<string, object> PageState { get; private set; }

        public LoadStateEventArgs(object navigationParameter, Dictionary<string, object> pageState)
        {
            this.NavigationParameter = navigationParameter;
            this.PageState = pageState;
        }
    }

    public class SaveStateEventArgs : EventArgs
    {
        public Dictionary<string, object> PageState { get; private set; }

        public SaveStateEventArgs(Dictionary<string, object> pageState)
        {
            this.PageState = pageState;
        }
    }
}
