/*
 * Backs the screen for refilling or reviving a challenge's hearts with extra hearts, and for
 * buying extra hearts. Price strings come from the in-app purchase manager; all other values are
 * computed on each read from User.Default and its CurrentChallenge. The derived properties have no
 * setters, so RefreshUI must be called after any purchase or heart change to raise their change
 * notifications on the UI thread. Reviving or refilling goes through a confirmation dialog whose
 * Ok button calls ConsumeNeededHearts.
 */
using GalaSoft.MvvmLight;
using System;
using System.Text;
using System.Windows.Input;
using Windows.ApplicationModel.Resources;
using Windows.System;
using Windows.UI.Popups;
using Seven.Common;
using Windows.UI.Xaml;
using Seven.DataSource;
using Seven.Model;
using GalaSoft.MvvmLight.Command;
using System.Globalization;

namespace Seven.ViewModel
{
	public class HeartsRefillViewModel : ViewModelBase
	{
		private ResourceLoader resourceLoader = new ResourceLoader();

		/// <summary>
		/// LoadPrices is async void, so the constructor returns before any price arrives; each
		/// price setter raises its own change notification when its value lands.
		/// </summary>
		public HeartsRefillViewModel()
		{
			LoadPrices();
		}

		/// <summary>
		/// Prices are fetched one after another and only when online. Any exception is swallowed,
		/// so prices set before the failure stay and the rest remain null.
		/// </summary>
		public async void LoadPrices()
		{
			if (HelperExtensions.IsInternetAvailable())
			{
				try
				{
					OneHeartPrice = await InAppPurchaseManager.Instance.GetHeartsPrice(1);
					ThreeHeartsPrice = await InAppPurchaseManager.Instance.GetHeartsPrice(3);
					SevenHeartsPrice = await InAppPurchaseManager.Instance.GetHeartsPrice(7);
					FifteenHeartsPrice = await InAppPurchaseManager.Instance.GetHeartsPrice(15);
				}
				catch (Exception ex) { }
			}
		}

		#region Properties

		public string FormattedExtraHearts
		{
			get
			{
				return "x " + User.Default.ExtraHearts;
			}
		}

		/// <summary>
		/// A challenge with zero hearts is a revive; any positive count is a refill.
		/// </summary>
		public bool IsRefillAttempt
		{
			get
			{
				return ChallengeHeartsCount > 0;
			}
		}

		private string Action
		{
			get
			{
				var action = IsRefillAttempt ? resourceLoader.GetString("refill") : resourceLoader.GetString("revive");
				return action;
			}
		}

		/// <summary>
		/// Example: a revive with RealAvailableHearts 0 gives NeededHearts 1 and the singular key.
		/// A refill at 3 hearts replaces the text with the perfect-condition message, with its
		/// literal "\n" turned into real line breaks; revives keep the first result.
		/// </summary>
		public string HealthStatusMessage
		{
			get
			{
				// The singular key is chosen by the number of hearts needed.
				var messageKey = NeededHearts == 1 ? "YouNeedXHeartToRefillRevive" : "YouNeedXHeartsToRefillRevive";
				var result = resourceLoader.GetString(messageKey).Replace("%d", NeededHearts.ToString()).Replace("%@", Action);

				if (IsRefillAttempt && ChallengeHeartsCount == 3)
					result = resourceLoader.GetString("YourHeartConditionIsPerfect").Replace("\\n", Environment.NewLine);
				else if (IsRefillAttempt && ChallengeHeartsCount < 3)
					result = resourceLoader.GetString(messageKey).Replace("%d", NeededHearts.ToString()).Replace("%@", Action);

				return result;
			}
		}

		public string ReviveRefillImageSource
		{
			get
			{
				string refillImageSourceFormat = "/Assets/Images/Track/refill_attempt{0}@2x.png";
				string reviveImageSourceFormat = "/Assets/Images/Track/revive_attempt{0}@2x.png";
				var language = CultureInfo.CurrentUICulture.TwoLetterISOLanguageName;
				var suffix = language == "en" ? string.Empty : "_" + language;

				var format = IsRefillAttempt ? refillImageSourceFormat : reviveImageSourceFormat;
				return string.Format(format, suffix);
			}
		}

		/// <summary>
		/// Zero when there is no challenge. For a revive, e.g. RealAvailableHearts 0 gives 1 - 0 =
		/// 1.
		/// </summary>
		private int NeededHearts
		{
			get
			{
				if (User.Default.CurrentChallenge == null)
					return 0;

				return IsRefillAttempt ? User.Default.CurrentChallenge.NeededHearts : 1 - User.Default.CurrentChallenge.RealAvailableHearts;
			}
		}

		public int ChallengeHeartsCount
		{
			// With no challenge this reports 3, so IsRefillAttempt is true and HealthStatusMessage
			// shows the perfect-condition text.
			get
			{
				return User.Default.CurrentChallenge == null ? 3 : User.Default.CurrentChallenge.Hearts;
			}
		}
		#endregion

		#region Commands

		private RelayCommand<object> buyHeartsCommand;

		public RelayCommand<object> BuyHeartsCommand
		{
			get
			{
				return buyHeartsCommand ?? (buyHeartsCommand = new RelayCommand<object>(BuyHeartsAction));
			}
		}

		#region Prices

		private string threeHeartsPrice;
		public string ThreeHeartsPrice
		{
			get
			{
				return threeHeartsPrice;
			}
			set
			{
				Set(ref threeHeartsPrice, value);
			}
		}


		private string oneHeartPrice;
		public string OneHeartPrice
		{
			get
			{
				return oneHeartPrice;
			}
			set
			{
				Set(ref oneHeartPrice, value);
			}
		}

		private string sevenHeartsPrice;
		public string SevenHeartsPrice
		{
			get
			{
				return sevenHeartsPrice;
			}
			set
			{
				Set(ref sevenHeartsPrice, value);
			}
		}

		private string fifteenHeartsPrice;
		public string FifteenHeartsPrice
		{
			get
			{
				return fifteenHeartsPrice;
			}
			set
			{
				Set(ref fifteenHeartsPrice, value);
			}
		}


		#endregion

		/// <summary>
		/// The command parameter is parsed through its string form, so a non-numeric value throws
		/// FormatException. RefreshUI runs once the purchase call finishes, whatever its outcome.
		/// </summary>
		public async void BuyHeartsAction(object hearts)
		{
			var quantity = int.Parse(hearts.ToString());
			await InAppPurchaseManager.Instance.BuyHearts(quantity);
			RefreshUI();
		}

		private ICommand reviveRefillCommand;

		public ICommand ReviveRefillCommand
		{
			get
			{
				return reviveRefillCommand ?? (reviveRefillCommand = new RelayCommand(ReviveRefillAction));
			}
		}

		/// <summary>
		/// Three outcomes: too few extra hearts shows the needed-hearts message and stops; hearts
		/// still needed shows a confirmation with Cancel and Ok; otherwise the already-refilled
		/// text shows with the dialog's default button only. ShowAsync is not awaited.
		/// </summary>
		private void ReviveRefillAction()
		{
			string title;
			string message;
			bool hasHeartsToConsume;
			MessageDialog messageDialog;

			message = resourceLoader.GetString("AlreadyRefilledMessage");

			title = resourceLoader.GetString("Extra Hearts").ToUpper();
			// No challenge gives NeededHearts 0, so that case never gets an Ok button and never
			// reaches ConsumeNeededHearts.
			hasHeartsToConsume = NeededHearts > 0;

			//Verifica se tem corações extras pra preencher
			if (User.Default.ExtraHearts < NeededHearts)
			{
				message = HealthStatusMessage;
				messageDialog = new MessageDialog(message, title);
				messageDialog.ShowAsync();
				return;
			}

			//Caso tenha corações extras e ainda tenha que preencher corações
			if (User.Default.CurrentChallenge != null)
			{
				if (hasHeartsToConsume)
				{
					message = resourceLoader.GetString("ReviveRefillAttemptMessageBoxDescription").Replace("%d", NeededHearts.ToString())
						.Replace("%@", Action);
				}
			}

			messageDialog = new MessageDialog(message, title);
			if (hasHeartsToConsume)
			{
				messageDialog.Commands.Add(new UICommand(resourceLoader.GetString("Cancel").ToUpper()));
				messageDialog.Commands.Add(new UICommand(resourceLoader.GetString("Ok").ToUpper(), command => ConsumeNeededHearts()));
			}

			messageDialog.ShowAsync();
		}

		private async void ConsumeNeededHearts()
		{
			// Read before the challenge changes, because refilling or reviving alters the hearts
			// that NeededHearts and IsRefillAttempt depend on.
			var neededHearts = NeededHearts;

			if (IsRefillAttempt)
				User.Default.CurrentChallenge.RefillHearts();
			else
			{
				User.Default.CurrentChallenge.ReviveChallenge();
				User.Default.CurrentChallenge.AddHeartsForRevive(neededHearts);
			}

			// Extra hearts are taken only after the challenge is updated, then saved before the UI
			// refreshes.
			User.Default.ConsumeExtraHearts(neededHearts);
			await User.Default.Save();
			RefreshUI();

			if (User.Default.CurrentChallenge != null)
				Challenge.NotificationHelper.UpdateConfiguredReminders();
		}
		#endregion

		public void RefreshUI()
		{
			// The dispatch is not awaited, so the notifications run after this method returns.
			Window.Current.Dispatcher.RunAsync(Windows.UI.Core.CoreDispatcherPriority.Normal, () =>
			{
				RaisePropertyChanged(() => HealthStatusMessage);
				RaisePropertyChanged(() => ChallengeHeartsCount);
				RaisePropertyChanged(() => ReviveRefillImageSource);
				RaisePropertyChanged(() => NeededHearts);
				RaisePropertyChanged(() => FormattedExtraHearts);
			});
		}
	}
}
