/*
 * Lists the instructors after the factory's first entry and tracks one selection, whose position
 * forms the "Instructor X of Y" title. Choosing a locked instructor and running BuyCommand starts
 * a purchase. Once the purchase leaves that instructor unlocked, the instructor is refreshed and
 * InstructorBought is raised. Load swaps the selection in from outside.
 */
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using Seven.DataSource;
using Seven.Model;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text;
using System.Windows.Input;
using Windows.ApplicationModel.Resources;

namespace Seven.ViewModel
{
	public class InstructorDetailsViewModel : ViewModelBase
	{
		private ResourceLoader resourceLoader = new ResourceLoader();

		public InstructorDetailsViewModel()
		{
			Instructors = new ObservableCollection<Instructor>(InstructorFactory.Default.Instructors.Skip(1));

			SelectedInstructor = Instructors.FirstOrDefault();
		}


		#region Properties

		public ObservableCollection<Instructor> Instructors { get; set; }


		private Instructor selectedInstructor;
		public Instructor SelectedInstructor
		{
			get
			{
				return selectedInstructor;
			}
			set
			{
				// FormattedTitle depends on the selection, so it is raised here too.
				Set(ref selectedInstructor, value);
				RaisePropertyChanged(() => FormattedTitle);
			}
		}

		public int SelectedInstructorIndex
		{
			get
			{
				// -1 when the selection is null or not in the list.
				return Instructors.IndexOf(SelectedInstructor);
			}
		}

		public string FormattedTitle
		{
			get
			{
				var selectedIndex = SelectedInstructorIndex + 1;
				// Maps -1 to title position 1. Example: the second of five instructors gives "2"
				// and "5".
				if (selectedIndex == 0) selectedIndex = 1;

				var value = resourceLoader.GetString("Instructor") + " " + resourceLoader.GetString("XofY").Replace("%1$d", selectedIndex.ToString())
					.Replace("%2$d", Instructors.Count.ToString());

				return value;
			}
		}
		#endregion

		#region Commands

		private ICommand buyCommand;

		public ICommand BuyCommand
		{
			get
			{
				return buyCommand ?? (buyCommand = new RelayCommand(BuyAction));
			}
		}
		/// <summary>
		/// The selection is copied before the await, so a selection change during the purchase
		/// cannot switch which instructor is checked afterwards. IsLocked is read again to see
		/// whether the purchase took effect.
		/// </summary>
		private async void BuyAction()
		{
			if (SelectedInstructor != null && SelectedInstructor.IsLocked)
			{
				var instructor = SelectedInstructor;
				await Seven.DataSource.InAppPurchaseManager.Instance.BuyInstructor(instructor);
				if (!instructor.IsLocked)
				{
					instructor.Refresh();
					OnInstructorBought();
				}
			}
		}
		#endregion

		public event EventHandler InstructorBought;

		protected virtual void OnInstructorBought()
		{
			var handler = InstructorBought;
			if (handler != null) handler(this, EventArgs.Empty);
		}

		public override void Cleanup()
		{
			SelectedInstructor = null;
		}

		/// <summary>
		/// The given instructor need not be in Instructors; if it is not, the title shows position
		/// 1.
		/// </summary>
		public void Load(Seven.Model.Instructor instructor)
		{
			Cleanup();
			SelectedInstructor = instructor;
		}
	}
}
