using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using Seven.Model;
using System.Collections.ObjectModel;
using System.Linq;
using System.Runtime.Serialization.Json;
using Windows.ApplicationModel.Resources;
using Windows.Storage;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;

namespace Seven.ViewModel
{
    /// <summary>
    /// Lets the user pick a circuit count and writes each selection straight into the settings.
    /// </summary>
    public class CircuitsSelectorViewModel : ViewModelBase
    {
        #region members

        /// <summary>
        /// A fresh collection built from the shared list of choices, so changing it leaves
        /// Circuits.AllCircuits unchanged.
        /// </summary>
        private ObservableCollection<Circuits> circuitsList = new ObservableCollection<Circuits>(Circuits.AllCircuits);
        private Circuits selectedCircuits;
        

        #endregion

        /// <summary>
        /// Initializes a new instance of the <see cref="CircuitsSelectorViewModel" /> class.
        /// </summary>
        public CircuitsSelectorViewModel()
        {
            Load();
        }

        /// <summary>
        /// Loads this instance.
        /// </summary>
        public void Load()
        {
            circuitsList = new ObservableCollection<Circuits>(Circuits.AllCircuits);
            RaisePropertyChanged(() => CircuitsList);
            // If the stored count matches no entry, the selection is null and the stored count is
            // kept as it is.
            SelectedCircuits = CircuitsList.FirstOrDefault(c => c.Count == Settings.Instance.CircuitsCount);
        }
        
        /// <summary>
        /// Gets the circuits list.
        /// </summary>
        public ObservableCollection<Circuits> CircuitsList
        {
            get
            {
                return circuitsList;
            }
        }

        /// <summary>
        /// Gets or sets the selected Circuits.
        /// </summary>
        /// <value>
        /// The selected Circuits.
        /// </value>
        public Circuits SelectedCircuits
        {
            get
            {
                return selectedCircuits;
            }
            set
            {
                Set<Circuits>(ref selectedCircuits, value);
                // A null selection, such as one coming from the load above, never overwrites the
                // stored count.
                if(value != null)
                {
                    Settings.Instance.CircuitsCount = value.Count;
                }
            }
        }

        private void ReturnBack()
        {
            Frame rootFrame = Window.Current.Content as Frame;
            rootFrame.GoBack();
        }
    }
}
