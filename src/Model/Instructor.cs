/*
 * Represents a purchasable instructor for data binding. Its asset paths are computed on each read
 * from StemName through InstructorFactory, and its lock state comes from User.Default. Its price
 * is fetched asynchronously through InAppPurchaseManager, using a product token built from
 * IAPSuffix. IsLocked and StateDependentLargeLogoPath are computed, so callers must call Refresh
 * after an unlock for bound views to re-read them.
 */
using GalaSoft.MvvmLight;
using Seven.Common;
using Seven.DataSource;
using System;

namespace Seven.Model
{
    public class Instructor : ObservableObject
    {
        public int Id;
        public Instructor()
        {
        }

        /// <summary>
        /// The caller cannot await this method. The price is requested only when the internet check
        /// passes, and any exception is caught and discarded, so on failure FormattedPrice keeps
        /// its old value, which is null at first.
        /// </summary>
        public async void LoadPrice()
        {
            try
            {
                if (HelperExtensions.IsInternetAvailable())
                {
                    string price = await InAppPurchaseManager.Instance.GetProductPrice(InAppPurchaseProductToken);
                    FormattedPrice = price;
                }
            }
            catch (Exception)
            {
            }
            
        }

        private string formattedPrice;
        public string FormattedPrice
        {
            get { return formattedPrice; }
            set
            {
                // Set raises PropertyChanged for FormattedPrice only when the new value differs
                // from the stored one.
                Set(ref formattedPrice, value);
            }
        }

        public string Name { get; set; }

        public string Description { get; set; }

        public string IconPath { get { return InstructorFactory.Default.GetIconPath(StemName); } }

        public string LogoPath { get { return InstructorFactory.Default.GetLogoPath(StemName); } }

        public string LargeIconPath { get { return InstructorFactory.Default.GetLargeIconPath(StemName); } }

        public string LargeLogoPath { get { return InstructorFactory.Default.GetLargeLogoPath(StemName); } }

        public string UnlockedLogoPath { get { return InstructorFactory.Default.GetUnlockedLogoPath(StemName); } }

        public string UnlockedLargeLogoPath { get { return InstructorFactory.Default.GetLargeUnlockedLogoPath(StemName); } }

        public string StateDependentLargeLogoPath
        {
            // A locked instructor shows LargeLogoPath, and once User.Default reports it unlocked
            // it shows UnlockedLargeLogoPath.
            get { return IsLocked ? LargeLogoPath : UnlockedLargeLogoPath; }
        }

        public bool IsEmptyPrice { get { return string.IsNullOrWhiteSpace(FormattedPrice); } }

        public bool IsLocked
        {
            get { return !User.Default.IsInstructorUnlocked(this); }
        }

        public string StemName { get; private set; }

        public SoundPackage Sounds { get; private set; }

        /// <summary>
        /// With StemName "coach" this yields Assets/Audio/Demo/demo1_coach.mp3, and the demo2 and
        /// demo3 paths follow the same pattern.
        /// </summary>
        public string Demo1SoundPath { get { return string.Format("Assets/Audio/Demo/demo1_{0}.mp3", StemName); } }

        public string Demo2SoundPath { get { return string.Format("Assets/Audio/Demo/demo2_{0}.mp3", StemName); } }

        public string Demo3SoundPath { get { return string.Format("Assets/Audio/Demo/demo3_{0}.mp3", StemName); } }

        public string InAppPurchaseProductToken { get {
                // An IAPSuffix of "basic" gives the token "S_basic", and a null suffix gives just
                // "S_".
                string temp = "S_" + IAPSuffix;
                return temp;
        } }

        public string IAPSuffix { get; private set; }

        public Instructor(int id, string name, string description, string stemName, string iapSuffix, SoundPackage sounds)
        {
            Id = id;
            Name = name;
            Description = description;
            Sounds = sounds;
            IAPSuffix = iapSuffix;
            StemName = stemName;
        }

        public override string ToString()
        {
            return this.Name;
        }

        public void Refresh()
        {
            // Computed properties raise no notifications of their own, so this pushes both to
            // bindings after the unlock state changes.
            RaisePropertyChanged(() => IsLocked);
            RaisePropertyChanged(() => StateDependentLargeLogoPath);
        }
    }
}
