/*
 * Builds a fixed catalogue of 72 exercises from localized resource strings and hands it out
 * through a shared Default instance. AllExercises is built once by GetExercises, which pairs the
 * name list and the description list by position and gives each exercise an Id one higher than its
 * position. Every category property then picks 12 entries from that cached list by 0-based
 * position and keeps its own list. GetRandomExercises draws from the exercises of the user's
 * unlocked workouts. The path methods turn an Id into an image location, either bundled with the
 * app for Ids up to 12 or in local app data.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Seven.Common;
using Seven.Model;
using Windows.ApplicationModel.Resources;

namespace Seven.DataSource
{
    /// <summary>
    /// The constructor is public, so other instances can exist beside Default. Each one has its own
    /// ResourceLoader and its own set of lazily filled caches.
    /// </summary>
    public class ExerciseFactory
    {
        /// <summary>
        /// Serves both the display-name keys in GetExerciseNames and the dN description keys in
        /// GetExerciseDescriptions.
        /// </summary>
        private readonly ResourceLoader resourceLoader =new ResourceLoader();

        // ReSharper disable once InconsistentNaming
        private static readonly Random randomizer = new Random();

        // ReSharper disable once InconsistentNaming
        private static readonly ExerciseFactory defaultFactory = new ExerciseFactory();

        /// <summary>
        /// The instance is created when the type is initialised. Its caches fill on first read and
        /// then serve every caller that goes through Default.
        /// </summary>
        public static ExerciseFactory Default
        {
            get { return defaultFactory; }
        }

        /// <summary>
        /// Category caches stay null until their property is first read. After that each holds 12
        /// entries chosen from AllExercises.
        /// </summary>
        private List<Exercise> cardioExercises;
        private List<Exercise> coreExercises;
        // ReSharper disable once InconsistentNaming
        private List<Exercise> exercises;
        /// <summary>
        /// Typed IEnumerable, but the getter always stores a List here, as it does for
        /// strengthExercises.
        /// </summary>
        private IEnumerable<Exercise> explosiveExercises;
        private List<Exercise> fatBurnExercises;
        private List<Exercise> fullBodyExercises;
        private List<Exercise> lowerBodyExercises;
        private IEnumerable<Exercise> strengthExercises;
        private List<Exercise> stretchExercises;
        private List<Exercise> upperBodyExercises;

        public List<Exercise> AllExercises
        {
            get
            {
                // The first read runs GetExercises and keeps the result. Later reads return the
                // same list object, so a caller that adds or removes items shifts the positions
                // that any category built afterwards will pick.
                return exercises ?? (exercises = GetExercises());
            }
        }

        public List<Exercise> FullBodyExercises
        {
            get
            {
                // Positions 0 to 11 are Ids 1 to 12, the same Ids that the path methods serve from
                // packaged assets.
                return fullBodyExercises ?? (fullBodyExercises
                    = AllExercises.Take(12).ToList());
            }
        }

        public List<Exercise> UpperBodyExercises
        {
            get
            {
                if (upperBodyExercises == null)
                {
                    // These numbers are 0-based positions, matching the // N markers in
                    // GetExerciseNames, not Ids. Position 12 is Chest expanders with Id 13.
                    // Positions 6, 2 and 10 are reused from the full-body set.
                    upperBodyExercises = new List<Exercise> {AllExercises.ElementAt(12),
                        AllExercises.ElementAt(13),
                        AllExercises.ElementAt(6),
                        AllExercises.ElementAt(14),
                        AllExercises.ElementAt(15),
                        AllExercises.ElementAt(16),
                        AllExercises.ElementAt(2),
                        AllExercises.ElementAt(17),
                        AllExercises.ElementAt(18),
                        AllExercises.ElementAt(10),
                        AllExercises.ElementAt(19),
                        AllExercises.ElementAt(20)};
                }

                return upperBodyExercises;
            }
        }

        public List<Exercise> CoreExercises
        {
            get
            {
                if (coreExercises == null)
                {
                    // Adds positions 21 to 29 to Plank (7), Crunches (3) and Side plank (11) from
                    // the full-body set. A position of 72 or more would throw
                    // ArgumentOutOfRangeException on the first read.
                    coreExercises = new List<Exercise>
                    {
                        AllExercises.ElementAt(21),
                        AllExercises.ElementAt(22),
                        AllExercises.ElementAt(7),
                        AllExercises.ElementAt(3),
                        AllExercises.ElementAt(23),
                        AllExercises.ElementAt(24),
                        AllExercises.ElementAt(25),
                        AllExercises.ElementAt(11),
                        AllExercises.ElementAt(26),
                        AllExercises.ElementAt(27),
                        AllExercises.ElementAt(28),
                        AllExercises.ElementAt(29)
                    };
                }

                return coreExercises;
            }
        }

        public List<Exercise> LowerBodyExercises
        {
            get
            {
                if (lowerBodyExercises == null)
                {
                    // Positions 30 to 37 plus 5, 1, 8 and 9 from the full-body set. Positions 8
                    // and 37 also appear in Cardio and FatBurn, so one catalogue entry can belong
                    // to several categories.
                    lowerBodyExercises = new List<Exercise> {AllExercises.ElementAt(30),
                        AllExercises.ElementAt(31),
                        AllExercises.ElementAt(32),
                        AllExercises.ElementAt(5),
                        AllExercises.ElementAt(33),
                        AllExercises.ElementAt(34),
                        AllExercises.ElementAt(1),
                        AllExercises.ElementAt(8),
                        AllExercises.ElementAt(35),
                        AllExercises.ElementAt(36),
                        AllExercises.ElementAt(9),
                        AllExercises.ElementAt(37)};
                }

                return lowerBodyExercises;
            }
        }

        public List<Exercise> CardioExercises
        {
            get
            {
                if (cardioExercises == null)
                {
                    // Holds positions 45 to 50 together with Jumping jacks (0), 8, 31, 37, 41 and
                    // 43. Several of these are also in FatBurnExercises.
                    cardioExercises = new List<Exercise>
                    {
                        AllExercises.ElementAt(45),
                        AllExercises.ElementAt(41),
                        AllExercises.ElementAt(8),
                        AllExercises.ElementAt(46),
                        AllExercises.ElementAt(37),
                        AllExercises.ElementAt(31),
                        AllExercises.ElementAt(47),
                        AllExercises.ElementAt(43),
                        AllExercises.ElementAt(48),
                        AllExercises.ElementAt(49),
                        AllExercises.ElementAt(50),
                        AllExercises.ElementAt(0)
                    };
                }

                return cardioExercises;
            }
        }

        public List<Exercise> FatBurnExercises
        {
            get
            {
                if (fatBurnExercises == null)
                {
                    // Positions 38 to 44 plus entries that other categories also use: 0, 5, 8, 31
                    // and 37.
                    fatBurnExercises = new List<Exercise> {AllExercises.ElementAt(0),
                        AllExercises.ElementAt(38),
                        AllExercises.ElementAt(31),
                        AllExercises.ElementAt(39),
                        AllExercises.ElementAt(37),
                        AllExercises.ElementAt(40),
                        AllExercises.ElementAt(41),
                        AllExercises.ElementAt(8),
                        AllExercises.ElementAt(42),
                        AllExercises.ElementAt(43),
                        AllExercises.ElementAt(5),
                        AllExercises.ElementAt(44)};
                }

                return fatBurnExercises;
            }
        }

        public IEnumerable<Exercise> ExplosiveExercises
        {
            get
            {
                if (explosiveExercises == null)
                {
                    // Positions 57, 58 and 59 appear only in this category. The other nine
                    // positions are shared with Cardio, Lower, Core or Upper.
                    explosiveExercises = new List<Exercise>
                    {
                        AllExercises.ElementAt(45),
                        AllExercises.ElementAt(57),
                        AllExercises.ElementAt(49),
                        AllExercises.ElementAt(58),
                        AllExercises.ElementAt(21),
                        AllExercises.ElementAt(48),
                        AllExercises.ElementAt(35),
                        AllExercises.ElementAt(47),
                        AllExercises.ElementAt(59),
                        AllExercises.ElementAt(10),
                        AllExercises.ElementAt(37),
                        AllExercises.ElementAt(50)
                    };
                }

                return explosiveExercises;
            }
        }

        public IEnumerable<Exercise> StrengthExercises
        {
            get
            {
                if (strengthExercises == null)
                {
                    // Positions 51 to 56 plus Wall sit (1), Push-ups (2), Crunches (3), Squats
                    // (5), Diamond push-ups (17) and Six inch hold (29).
                    strengthExercises = new List<Exercise> {AllExercises.ElementAt(5),
                        AllExercises.ElementAt(51),
                        AllExercises.ElementAt(2),
                        AllExercises.ElementAt(3),
                        AllExercises.ElementAt(52),
                        AllExercises.ElementAt(53),
                        AllExercises.ElementAt(1),
                        AllExercises.ElementAt(29),
                        AllExercises.ElementAt(17),
                        AllExercises.ElementAt(54),
                        AllExercises.ElementAt(55),
                        AllExercises.ElementAt(56)};
                }

                return strengthExercises;
            }
        }

        public List<Exercise> StretchExercises
        {
            get
            {
                // Skipping the first 60 positions leaves positions 60 to 71, which are Ids 61 to
                // 72. Inserting a new exercise anywhere before position 60 in both source lists
                // would push the last non-stretch exercise into this set and shift every
                // category's positions.
                return stretchExercises ?? (stretchExercises
                    = AllExercises.Skip(60).ToList());
            }
        }

        /// <summary>
        /// Gets 12 exercises taken from the unlocked workouts other than Random All.
        /// If exactly 12 exercises are available, they are shuffled.
        /// Otherwise, 12 distinct ones are picked at random.
        /// </summary>
        public IEnumerable<Exercise> GetRandomExercises()
        {
            // Keeps every unlocked workout except RandomAll and folds their exercise lists
            // together with Union, so an exercise found in several workouts is kept once under
            // Exercise's default equality. Aggregate has no seed and throws
            // InvalidOperationException if no workout is left after the filter.
            var unlockedExercises = new List<Exercise>(User.Default.UnlockedWorkouts
                .Where(w => w.Id != WorkoutId.RandomAll).Select(w => w.Exercises.AsEnumerable()).Aggregate((e1, e2) => e1.Union(e2)).ToList());

            // With exactly 12 candidates the whole pool is used, reordered in place by the Shuffle
            // extension.
            if (unlockedExercises.Count == 12)
            {
                unlockedExercises.Shuffle();

                // Returns the pool list itself rather than a copy.
                return unlockedExercises;
            }

            var randomExercises = new List<Exercise>();

            // i counts only accepted draws, not attempts. For example, with 20 candidates the loop
            // runs at least 12 times and returns 12 distinct exercises in the order they were
            // drawn.
            for (int i = 0; i < 12; )
            {
                // Next(0, Count) yields a position from 0 to Count - 1, so every candidate is
                // equally likely on each draw.
                var exerciseToAdd =
                    unlockedExercises.ElementAt(randomizer.Next(0, unlockedExercises.Count()));

                // A repeat draw is thrown away without advancing i, which is what keeps the 12
                // results distinct under Exercise's equality.
                if (!randomExercises.Contains(exerciseToAdd))
                {
                    i++;
                    randomExercises.Add(exerciseToAdd);
                }
            }

            return randomExercises;
        }

        /// <summary>
        /// Holds 1-based Ids, each one more than the position in GetExerciseNames; for example, Id
        /// 12 is Side plank at position 11. Each read builds a new list.
        /// </summary>
        private IEnumerable<int> GetSwitchSideExercisesIds
        {
            get
            {
                var switchSidesExercises = new List<int>();
                // side plank
                switchSidesExercises.Add(12);
                // side push-ups
                switchSidesExercises.Add(16);
                // side bridges
                switchSidesExercises.Add(26);
                // side leg raises
                switchSidesExercises.Add(34);
                // rear lunge to high knee
                switchSidesExercises.Add(39);
                // stutter steps
                switchSidesExercises.Add(43);
                // rear lunge to kick
                switchSidesExercises.Add(50);

                // Stretches:

                // chest stretch
                switchSidesExercises.Add(61);
                // shoulder stretch
                switchSidesExercises.Add(62);
                // tricep stretch
                switchSidesExercises.Add(63);
                // bicep stretch
                switchSidesExercises.Add(64);
                // side stretch
                switchSidesExercises.Add(66);
                // quadricep stretch
                switchSidesExercises.Add(67);
                // calf stretch
                switchSidesExercises.Add(68);
                // adductor stretch
                switchSidesExercises.Add(69);
                // hamstring stretch
                switchSidesExercises.Add(70);
                // glute stretch
                switchSidesExercises.Add(71);

                return switchSidesExercises;
            }
        }

        /// <summary>
        /// Pairs names and descriptions by position, so the two lists must share one order. The
        /// loop length comes from the descriptions, so the names list must be at least as long or
        /// ElementAt throws.
        /// </summary>
        public List<Exercise> GetExercises()
        {
            var exercises = new List<Exercise>();

            var exerciseNames = GetExerciseNames();
            var exerciseDescriptions = GetExerciseDescriptions();

            // Runs 72 times with the current lists, giving Ids 1 to 72.
            for (int i = 0; i < exerciseDescriptions.Count; i++)
            {
                // For example, position 11 gets Id 12, and because 12 is in the switch-side list
                // its IsSwitchSides is true. IsCountDown is set to true for every exercise.
                var exercise = new Exercise
                {
                    Id = i + 1,
                    Description = exerciseDescriptions.ElementAt(i),
                    Name = exerciseNames.ElementAt(i),
                    IsCountDown = true,
                    IsSwitchSides = GetSwitchSideExercisesIds.Any(id => id == i + 1)
                };

                exercises.Add(exercise);
            }

            return exercises;
        }

        /// <summary>
        /// Ids of 12 and below, the full-body set, resolve to images packaged with the app; larger
        /// Ids resolve to the Illustrations folder in local app data. Id 7 gives 7Thumb.png in the
        /// package and Id 13 gives 13Thumb.png in local storage. Ids of zero or below also take the
        /// packaged branch.
        /// </summary>
        public string GetThumbnailPath(int id)
        {
            var thumbnailPath = string.Empty;

            if (id <= 12)
            {
                thumbnailPath = "/Assets/Images/Illustrations/{0}Thumb.png";
            }
            else
            {
                thumbnailPath = "ms-appdata:///local/Illustrations/{0}Thumb.png";
            }

            // The {0} placeholder receives the Id itself, not the 0-based position.
            return string.Format(thumbnailPath, id);
        }

        public string GetLargeThumbnailPath(int id)
        {
            var thumbnailPath = string.Empty;

            if (id <= 12)
            {
                thumbnailPath = "/Assets/Images/Illustrations/{0}Thumb@2x.png";
            }
            else
            {
                thumbnailPath = "ms-appdata:///local/Illustrations/{0}Thumb@2x.png";
            }

            return string.Format(thumbnailPath, id);
        }

        /// <summary>
        /// The resource keys are the names as written here. The // N markers give the 0-based
        /// positions that the category properties use, each one less than the matching Id.
        /// </summary>
        public List<string> GetExerciseNames()
        {
            return new List<string>
            {
                // 0
                resourceLoader.GetString("Jumping jacks"),
                // 1
                resourceLoader.GetString("Wall sit"),
                // 2
                resourceLoader.GetString("Push-ups"),
                // 3
                resourceLoader.GetString("Crunches"),
                // 4
                resourceLoader.GetString("Step-ups"),
                // 5
                resourceLoader.GetString("Squats"),
                // 6
                resourceLoader.GetString("Triceps dips"),
                // 7
                resourceLoader.GetString("Plank"),
                // 8
                resourceLoader.GetString("High knees running in place"),
                // 9
                resourceLoader.GetString("Lunges"),
                // 10
                resourceLoader.GetString("Push-ups with rotation"),
                // 11
                resourceLoader.GetString("Side plank"),
                // 12
                resourceLoader.GetString("Chest expanders"),
                // 13
                resourceLoader.GetString("Overhead presses"),
                // 14
                resourceLoader.GetString("Wind mill"),
                // 15
                resourceLoader.GetString("Side push-ups"),
                // 16
                resourceLoader.GetString("Shoulder taps"),
                // 17
                resourceLoader.GetString("Diamond push-ups"),
                // 18
                resourceLoader.GetString("Triceps lifts"),
                // 19
                resourceLoader.GetString("T-Raises"),
                // 20
                resourceLoader.GetString("Arm circles"),
                // 21
                resourceLoader.GetString("Steam engine"),
                // 22
                resourceLoader.GetString("Leg spreaders"),
                // 23
                resourceLoader.GetString("Reverse plank"),
                // 24 
                resourceLoader.GetString("Quadraplex"),
                // 25
                resourceLoader.GetString("Side bridges"),
                // 26
                resourceLoader.GetString("Leg lifts"),
                // 27
                resourceLoader.GetString("Supermans"),
                // 28
                resourceLoader.GetString("Scissor kicks"),
                // 29
                resourceLoader.GetString("Six inch hold"),
                // 30
                resourceLoader.GetString("Side knee lifts"),
                // 31
                resourceLoader.GetString("Butt kickers"),
                // 32
                resourceLoader.GetString("Rear lunges"),
                // 33
                resourceLoader.GetString("Side leg raises"),
                // 34
                resourceLoader.GetString("Calf raises"),
                // 35
                resourceLoader.GetString("Front kicks"),
                // 36
                resourceLoader.GetString("Genie sit"),
                // 37
                resourceLoader.GetString("Mountain climbers"),
                // 38
                resourceLoader.GetString("Rear lunge to high knee"),
                // 39 
                resourceLoader.GetString("Criss cross jumps"),
                // 40
                resourceLoader.GetString("Pendulum swings"),
                // 41
                resourceLoader.GetString("Lateral skaters"),
                // 42
                resourceLoader.GetString("Stutter steps"),
                // 43
                resourceLoader.GetString("Plank jacks"),
                // 44
                resourceLoader.GetString("Jumping oblique twists"),
                // 45
                resourceLoader.GetString("Toe touch jacks"),
                // 46
                resourceLoader.GetString("Frog jumps"),
                // 47
                resourceLoader.GetString("Plank with side jumps"),
                // 48
                resourceLoader.GetString("Pop squats"),
                // 49
                resourceLoader.GetString("Rear lunge to kick"),
                // 50
                resourceLoader.GetString("Split jumps"),
                // 51
                resourceLoader.GetString("Downward dog push-ups"),
                // 52
                resourceLoader.GetString("Arm haulers"),
                // 53
                resourceLoader.GetString("Side knee tucks"),
                // 54
                resourceLoader.GetString("Lateral lunges"),
                // 55
                resourceLoader.GetString("Hand walkouts"),
                // 56
                resourceLoader.GetString("Knee to nose"),
                // 57
                resourceLoader.GetString("Toe touch push-ups"),
                // 58
                resourceLoader.GetString("Burpees"),
                // 59
                resourceLoader.GetString("Plank frog jumps"),

                // stretches

                // 60
                resourceLoader.GetString("Chest Stretch"),
                // 61
                resourceLoader.GetString("Shoulder Stretch"),
                // 62
                resourceLoader.GetString("Triceps Stretch"),
                // 63
                resourceLoader.GetString("Biceps Stretch"),
                // 64
                resourceLoader.GetString("Shoulder Pull"),
                // 65
                resourceLoader.GetString("Side Stretch"),
                // 66
                resourceLoader.GetString("Quadriceps Stretch"),
                // 67
                resourceLoader.GetString("Calf Stretch"),
                // 68
                resourceLoader.GetString("Adductor Stretch"),
                // 69
                resourceLoader.GetString("Hamstring Stretch"),
                // 70
                resourceLoader.GetString("Glute Stretch"),
                // 71
                resourceLoader.GetString("Abdominal Stretch")
            };
        }

        /// <summary>
        /// Keys run from d1 to d72 and match Ids, so key dN belongs to position N - 1; d12, for
        /// example, describes Side plank at position 11.
        /// </summary>
        public List<string> GetExerciseDescriptions()
        {
            var jumpingJacksDescription = resourceLoader.GetString("d1");
            var wallSitDescription = resourceLoader.GetString("d2");
            var pushUpsDescription = resourceLoader.GetString("d3");
            var crunchesDescription = resourceLoader.GetString("d4");
            var stepUpsDescription = resourceLoader.GetString("d5");
            var squatsDescription = resourceLoader.GetString("d6");
            var triceptDipsDescription = resourceLoader.GetString("d7");
            var plankDescription = resourceLoader.GetString("d8");
            var highKneesDescription = resourceLoader.GetString("d9");
            var lungesDescription = resourceLoader.GetString("d10");
            var pushUpsTwistsDescription = resourceLoader.GetString("d11");
            var sidePlankDescription = resourceLoader.GetString("d12");
            var chestExpandersDescription = resourceLoader.GetString("d13");
            var overheadPressesDescription = resourceLoader.GetString("d14");
            var windMillDescription = resourceLoader.GetString("d15");
            var sidePushUpsDescription = resourceLoader.GetString("d16");
            var shoulderTapsDescription = resourceLoader.GetString("d17");
            var diamondPushUpsDescription = resourceLoader.GetString("d18");
            var triceptsLiftsDescription = resourceLoader.GetString("d19");
            var tRaisesDescription = resourceLoader.GetString("d20");
            var armCirclesDescription = resourceLoader.GetString("d21");
            var steamEngineDescription = resourceLoader.GetString("d22");
            var legSpreaders = resourceLoader.GetString("d23");
            var reversePlank = resourceLoader.GetString("d24");
            var quadraplex = resourceLoader.GetString("d25");
            var sideBridgesDescription = resourceLoader.GetString("d26");
            var legLiftsDescription = resourceLoader.GetString("d27");
            var supermanDescription = resourceLoader.GetString("d28");
            var scissorKicksDescription = resourceLoader.GetString("d29");
            var sixInchHold = resourceLoader.GetString("d30");
            var sideKneeLiftsDescription = resourceLoader.GetString("d31");
            var buttKickersDescription  = resourceLoader.GetString("d32");
            var rearLungesDescription = resourceLoader.GetString("d33");
            var sideLegRaisesDescription = resourceLoader.GetString("d34");
            var calfRaisesDescription = resourceLoader.GetString("d35");
            var frontKicksDescription = resourceLoader.GetString("d36");
            var genieSitDescription = resourceLoader.GetString("d37");
            var mountainClimbersDescription = resourceLoader.GetString("d38");
            var rearLungesToHighKneeDescription = resourceLoader.GetString("d39");
            var crissCrossJumpsDescription = resourceLoader.GetString("d40");
            var pendulumSwingsDescription = resourceLoader.GetString("d41");
            var lateralSkatersDescription = resourceLoader.GetString("d42");
            var stutterStepsDescription = resourceLoader.GetString("d43");
            var plankJacksDescription = resourceLoader.GetString("d44");
            var jumpingObliqueTwistsDescription = resourceLoader.GetString("d45");
            var toeTouchJacksDescription = resourceLoader.GetString("d46");
            var frogJumpsDescription = resourceLoader.GetString("d47");
            var plankWithSideJumpsDescription = resourceLoader.GetString("d48");
            var popSquatsDescription = resourceLoader.GetString("d49");
            var rearLungeToKickDescription = resourceLoader.GetString("d50");
            var splitJumpsDescription = resourceLoader.GetString("d51");
            var downwardDogDescription = resourceLoader.GetString("d52");
            var armHaulersDescription = resourceLoader.GetString("d53");
            var sideKneeTucksDescription = resourceLoader.GetString("d54");
            var lateralLungesDescription = resourceLoader.GetString("d55");
            var handWalkoutsDescription = resourceLoader.GetString("d56");
            var kneeToNoseDescription = resourceLoader.GetString("d57");
            var toeTouchPushups = resourceLoader.GetString("d58");
            var burpeesDescription = resourceLoader.GetString("d59");
            var frogJumpsWithPlank = resourceLoader.GetString("d60");



            // stretches:
            var chestStretchDescription = resourceLoader.GetString("d61");
            var shoulderStretchDescription = resourceLoader.GetString("d62");
            var triceptsStretchDescription = resourceLoader.GetString("d63");
            var bicepsStretchDescription = resourceLoader.GetString("d64");
            var shoulderPullDescription = resourceLoader.GetString("d65");
            var sideStretchDescription = resourceLoader.GetString("d66");
            var quadricepsStretchDescription = resourceLoader.GetString("d67");
            var calfStretchDescription = resourceLoader.GetString("d68");
            var adductorStretchDescription = resourceLoader.GetString("d69");
            var hamstringStretchDescription = resourceLoader.GetString("d70");
            var gluteStretchDescription = resourceLoader.GetString("d71");
            var abdominalStretchDescription = resourceLoader.GetString("d72");

            // This order is what GetExercises pairs with the names position by position, so it
            // must follow GetExerciseNames exactly. The last twelve entries are the stretches that
            // StretchExercises selects by skipping 60.
            return new List<string>
            {
                jumpingJacksDescription,
                wallSitDescription,
                pushUpsDescription,
                crunchesDescription,
                stepUpsDescription,
                squatsDescription,
                triceptDipsDescription,
                plankDescription,
                highKneesDescription,
                lungesDescription,
                pushUpsTwistsDescription,
                sidePlankDescription,
                chestExpandersDescription,
                overheadPressesDescription,
                windMillDescription,
                sidePushUpsDescription,
                shoulderTapsDescription,
                diamondPushUpsDescription,
                triceptsLiftsDescription,
                tRaisesDescription,
                armCirclesDescription,
                steamEngineDescription,
                legSpreaders,
                reversePlank,
                quadraplex,
                sideBridgesDescription,
                legLiftsDescription,
                supermanDescription,
                scissorKicksDescription,
                sixInchHold,
                sideKneeLiftsDescription,
                buttKickersDescription,
                rearLungesDescription,
                sideLegRaisesDescription,
                calfRaisesDescription,
                frontKicksDescription,
                genieSitDescription,
                mountainClimbersDescription,
                rearLungesToHighKneeDescription,
                crissCrossJumpsDescription,
                pendulumSwingsDescription,
                lateralSkatersDescription,
                stutterStepsDescription,
                plankJacksDescription,
                jumpingObliqueTwistsDescription,
                toeTouchJacksDescription,
                frogJumpsDescription,
                plankWithSideJumpsDescription,
                popSquatsDescription,
                rearLungeToKickDescription,
                splitJumpsDescription,
                downwardDogDescription,
                armHaulersDescription,
                sideKneeTucksDescription,
                lateralLungesDescription,
                handWalkoutsDescription,
                kneeToNoseDescription,
                toeTouchPushups,
                burpeesDescription,
                frogJumpsWithPlank,
        
                // stretches
                chestStretchDescription,
                shoulderStretchDescription,
                triceptsStretchDescription,
                bicepsStretchDescription,
                shoulderPullDescription,
                sideStretchDescription,
                quadricepsStretchDescription,
                calfStretchDescription,
                adductorStretchDescription,
                hamstringStretchDescription,
                gluteStretchDescription,
                abdominalStretchDescription
            };
        }

        public string GetLargeIllustrationPath(int id)
        {
            var illustrationPath = string.Empty;

            if (id <= 12)
            {
                illustrationPath = "/Assets/Images/Illustrations/{0}@2x.png";
            }
            else
            {
                illustrationPath = "ms-appdata:///local/Illustrations/{0}@2x.png";
            }

            return string.Format(illustrationPath, id);
        }

        /// <summary>
        /// Id 30 gives 30.png in the local app data Illustrations folder, and Id 12 gives 12.png in
        /// the package.
        /// </summary>
        public string GetIllustrationPath(int id)
        {
            var illustrationPath = string.Empty;

            if (id <= 12)
            {
                illustrationPath = "/Assets/Images/Illustrations/{0}.png";
            }
            else
            {
                illustrationPath = "ms-appdata:///local/Illustrations/{0}.png";
            }

            return string.Format(illustrationPath, id);
        }

        /// <summary>
        /// Builds the same string as GetLargeThumbnailPath for every Id.
        /// </summary>
        public string GetLargeIconPath(int id)
        {
            var iconPath = string.Empty;

            if (id <= 12)
            {
                iconPath = "/Assets/Images/Illustrations/{0}Thumb@2x.png";
            }
            else
            {
                iconPath = "ms-appdata:///local/Illustrations/{0}Thumb@2x.png";
            }

            return string.Format(iconPath, id);
        }

        /// <summary>
        /// Builds the same string as GetThumbnailPath for every Id. Id 12 gives the packaged
        /// 12Thumb.png and Id 13 the local 13Thumb.png.
        /// </summary>
        public string GetIconPath(int id)
        {
            var iconPath = string.Empty;

            if (id <= 12)
            {
                iconPath = "/Assets/Images/Illustrations/{0}Thumb.png";
            }
            else
            {
                iconPath = "ms-appdata:///local/Illustrations/{0}Thumb.png";
            }

            return string.Format(iconPath, id);
        }
    }
}
