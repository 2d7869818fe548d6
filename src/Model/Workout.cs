/*
 * Represents one workout that notifies bindings when its values change, holding a name,
 * description, category and an observable list of exercises. Lock state comes from User.Default,
 * and icon paths come from WorkoutFactory.Default each time they are read. Setting Id also fixes
 * storageId, and equality and hashing rest on storageId alone. Replacing Exercises moves the
 * change subscription to the new collection so ExercisesCount stays current. LoadPrice fills
 * FormattedPrice in the background, and Refresh re-announces properties that depend on outside
 * state.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GalaSoft.MvvmLight;
using Seven.Common;
using Seven.DataSource;
using Windows.ApplicationModel.Resources;
using System.Collections.Specialized;

namespace Seven.Model
{
    using System.Collections.ObjectModel;

    public class Workout : ObservableObject, IEquatable<Workout>
    {
        /// <summary>
        /// Assigns the id field directly rather than through Id, so storageId stays null until
        /// StorageId is set, and such a workout equals no other instance.
        /// </summary>
        public Workout()
        {
            Exercises = new ObservableCollection<Exercise>();
            id = WorkoutId.Custom;
        }

        public Workout(WorkoutId id, string name, string description, string iconName, IEnumerable<Exercise> exercises)
        {
            // Going through the Id setter seeds storageId with the enum's integer value.
            Id = id;
            Name = name;
            Description = description;
            IconName = iconName;

            if (exercises == null)
            {
                this.Exercises = new ObservableCollection<Exercise>();
            }
            else
            {
                // Copies the items into a new collection, so later changes to the passed sequence
                // are not seen here.
                this.Exercises = new ObservableCollection<Exercise>(exercises);   
            }
        }

        /// <summary>
        /// Being async void, callers cannot await it, and every exception is swallowed. Without a
        /// connection, FormattedPrice keeps its previous value.
        /// </summary>
        public async void LoadPrice()
        {
            try
            {
                if (HelperExtensions.IsInternetAvailable())
                {
                    var price = await InAppPurchaseManager.Instance.GetProductPrice(InAppPurchaseProductToken);
                    this.FormattedPrice = price;
                }
            }
            catch (Exception) { }
        }

        private void Exercises_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            this.RaisePropertyChanged(() => this.ExercisesCount);
        }

        WorkoutId id;

        readonly ResourceLoader resourceLoader = new ResourceLoader(); 

        public WorkoutId Id
        {
            get
            {
                return this.id;
            }

            // Only the first assignment seeds storageId, so later Id changes leave equality and
            // the hash unchanged. The setter raises no change notification.
            set
            {
                this.id = value;
                if (this.storageId == null)
                {
                    this.storageId = (int)Id;
                }
            }
        }

        public bool IsRandom
        {
            get { return Id == WorkoutId.RandomAll; }
        }

        public string InAppPurchaseProductToken
        {
            get
            {
                // Interpolating the enum gives its member name, or the number when the value has
                // no named member.
                var token = $"S_{this.Id}";
                return token;
            }
        }

        public bool IsCustom
        {
            get { return Id == WorkoutId.Custom; }
        }

        string category;

        public string Category
        {
            get
            {
                // Custom workouts always report the localized "My Own" string, whatever value was
                // stored.
                return this.IsCustom ? this.resourceLoader.GetString("My Own") : this.category;
            }
            set
            {
                this.Set(nameof(this.Category), ref this.category, value);
            }
        }

        public bool IsGeneralCategory
        {
            // Compares against localized text, so the result follows the current resource
            // language.
            get { return this.Category == this.resourceLoader.GetString("General"); }
        }

        string name;

        public string Name
        {
            get
            {
                return this.name;
            }

            set
            {
                this.Set(nameof(Name), ref this.name, value);
            }
        }

        string description;

        public string Description
        {
            get
            {
                return this.description;
            }

            set
            {
                this.Set(nameof(Description), ref this.description, value);
            }
        }

        ObservableCollection<Exercise> exercises;

        public virtual ObservableCollection<Exercise> Exercises
        {
            get
            {
                return this.exercises;
            }

            set
            {
                // Unsubscribes from the old collection first so it no longer raises ExercisesCount
                // after being replaced.
                if (this.exercises != null)
                    this.exercises.CollectionChanged -= this.Exercises_CollectionChanged;
                this.Set(nameof(this.Exercises), ref this.exercises, value);
                if (this.exercises != null)
                    this.exercises.CollectionChanged += this.Exercises_CollectionChanged;
                // Raised even when the same instance is assigned again.
                this.RaisePropertyChanged(() => this.ExercisesCount);
            }
        }

        public bool IsLocked
        {
            get
            {
                // Custom workouts are never locked; every other workout asks the user's unlock
                // state.
                if(IsCustom)
                {
                    return false;
                }

                return !User.Default.IsWorkoutUnlocked(this);
            }
        }

        string formattedPrice;

        public string FormattedPrice
        {
            get
            {
                return this.formattedPrice;
            }
            set
            {
                this.Set(nameof(this.FormattedPrice), ref this.formattedPrice, value);
            }
        }

        public string IconPath
        {
            get
            {
                // Computed on every read and never cached, so a binding sees a new value only when
                // a change notification is raised.
                var iconPath = WorkoutFactory.Default.GetIconPath(this.IconName, IsLocked);
                return iconPath;
            }
        }

        public string StateDependentLearnIconPath
        {
            get
            {
                if (this.IsLocked)
                {
                    // A locked workout shows the shared lock icon in place of its own learn icon.
                    return WorkoutFactory.Default.GetLockedWorkoutIconPath();
                }

                return this.LearnIconPath;
            }
        }

        public string StateDependentLargeLearnIconPath
        {
            get
            {
                if (this.IsLocked)
                {
                    return WorkoutFactory.Default.GetLockedWorkoutIconPath();
                }

                return this.LearnLargeIconPath;
            }
        }

        public string LargeIconPath
        {
            get
            {
                var iconPath = WorkoutFactory.Default.GetLargeIconPath(this.IconName, IsLocked);
                return iconPath;
            }
        }
        public string LearnIconPath
        {
            get
            {
                var iconPath = WorkoutFactory.Default.GetLearnIconPath(this.IconName, IsLocked);
                return iconPath;
            }
        }

        public string LearnLargeIconPath
        {
            get
            {
                var iconPath = WorkoutFactory.Default.GetLearnLargeIconPath(this.IconName, IsLocked);
                return iconPath;
            }
        }

        public string ExercisesCount
        {
            get
            {
                // The count is shown over a fixed 12; five exercises give "5/12".
                return string.Format("{0}/12", this.Exercises.Count);
            }
        }

        public string IconName { get; set; }

        /// <summary>
        /// Null until Id or StorageId is assigned; StorageId reads 0 while it is null.
        /// </summary>
        int? storageId;
        public int StorageId
        {
            get { return this.storageId ?? default(int); }
            set { this.storageId = value; }
        }

        public bool Equals(Workout other)
        {
            if (ReferenceEquals(null, other)) return false;
            if (ReferenceEquals(this, other)) return true;
            // Two distinct instances are equal only when both hold the same non-null storageId, so
            // two unset workouts never match.
            return storageId == other.storageId && storageId != null;
        }

        public override string ToString()
        {
            // Exercises is formatted with the collection's own ToString.
            return $"Id: {this.Id}, Name: {this.Name}, Description: {this.Description}, Exercises: {this.Exercises}, IsLocked: {this.IsLocked}";
        }

        public override bool Equals(object obj)
        {
            if (ReferenceEquals(null, obj)) return false;
            if (ReferenceEquals(this, obj)) return true;
            // Requires the exact runtime type, so a derived instance never equals a base Workout
            // through this overload.
            if (obj.GetType() != this.GetType()) return false;
            return Equals((Workout)obj);
        }

        public override int GetHashCode()
        {
            // Agrees with Equals because equal instances share a storageId. Changing StorageId
            // while the object sits in a hashed collection breaks lookups.
            return this.StorageId;
        }

        /// <summary>
        /// Call after the name, description or unlock state changes outside this object so that
        /// bindings read these values again.
        /// </summary>
        public void Refresh()
        {
            this.RaisePropertyChanged(() => this.Name);
            this.RaisePropertyChanged(() => this.Description);
            this.RaisePropertyChanged(() => this.IsLocked);
            this.RaisePropertyChanged(() => this.StateDependentLearnIconPath);
            this.RaisePropertyChanged(() => this.StateDependentLargeLearnIconPath);
        }

        public static bool operator ==(Workout left, Workout right)
        {
            // The static object.Equals handles nulls first and then calls the override, so two
            // null operands compare equal.
            return Equals(left, right);
        }

        public static bool operator !=(Workout left, Workout right)
        {
            return !Equals(left, right);
        }
    }
}
