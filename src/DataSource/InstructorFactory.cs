/*
 * Builds the fixed set of six workout instructors and hands them out through one shared default
 * instance. Each instructor property creates its sound package and localized text on first read
 * and caches the object. The Instructors list and direct property reads therefore return the same
 * instances. Ids run 0 to 5 in list order, and the two instructors unlocked by default are listed
 * by Id. Helper methods turn a picture stem into asset paths.
 */
using System.Collections.Generic;
using System.Text;
using Windows.ApplicationModel.Resources;

using Seven;
using Seven.Model;

namespace Seven.DataSource
{
  public class InstructorFactory
  {
    /// <summary>
    /// Backing field for Default; stays null until Default is first read.
    /// </summary>
    private static InstructorFactory defaultFactory;

    private IEnumerable<Instructor> instructors;
    private Instructor alliSimposon;
    private Instructor voiceOver;
    private Instructor drillSergeant;
    private Instructor cheerleader;
    private Instructor hippie;
    private Instructor kungFuMaster;

    ResourceLoader resourceLoader = new ResourceLoader();

    /// <summary>
    /// Lazily created shared instance: ?? assigns the new factory on the first read and returns the
    /// stored one afterwards.
    /// </summary>
    public static InstructorFactory Default
    {
      get
      {
        return defaultFactory ?? (defaultFactory = new InstructorFactory());
      }
    }

    /// <summary>
    /// Built once on first read and then cached, so later reads return the same list in the same
    /// order.
    /// </summary>
    public IEnumerable<Instructor> Instructors
    {
      get
      {
        return instructors ?? (instructors= LoadInstructors());
      }
    }

    /// <summary>
    /// Adds in Id order 0, 1, 2, 3, 4, 5. Each add goes through a property getter, so building this
    /// list also creates any instructor not yet made, including its price load where one applies.
    /// </summary>
    private IEnumerable<Instructor> LoadInstructors()
    {
      var retval = new List<Instructor>();

      retval.Add(VoiceOver);
      retval.Add(AlliSimpson);
      retval.Add(DrillSergeant);
      retval.Add(KungFuMaster);
      retval.Add(Cheerleader);
      retval.Add(Hippie);

      return retval;
    }

    /// <summary>
    /// Id 1; its name is a fixed string rather than a resource lookup. Its package uses the same
    /// arguments as the four priced instructors. Unlike those four it never calls LoadPrice,
    /// matching its place in DefaultUnlockedInstructorIds.
    /// </summary>
    public Instructor AlliSimpson
    {
      get
      {
        if (alliSimposon == null)
        {
          var package = SoundPackageLoader.Default.GeneratePackage(
              0,   //   int countdownSounds, 
              6,   //   int startWorkoutSounds, 
              27,  //   int coolDownSounds, 
              14,  //   int halfwayWorkoutSounds, 
              6,   //   int resumeSounds, 
              3,   //   int applauseSounds
              0,   //intwarmupsounds 
              72,  // int packagesizeinmb
              false);
          alliSimposon = new Instructor(1, "Alli Simpson", this.resourceLoader.GetString("AlliSimpsonDescription"), "alli", "alli", package);
        }

        return alliSimposon;
      }

    }

    /// <summary>
    /// Id 0; gets an empty description and a package with much smaller counts and true as the last
    /// argument, unlike every other instructor here.
    /// </summary>
    public Instructor VoiceOver
    {
      get
      {
        if (voiceOver == null)
        {
          var package = SoundPackageLoader.Default.GeneratePackage(
              0,   //   int countdownSounds, 
              1,   //   int startWorkoutSounds, 
              0,  //   int coolDownSounds, 
              0,  //   int halfwayWorkoutSounds, 
              1,   //   int resumeSounds, 
              3,   //   int applauseSounds
              0,   //intwarmupsounds 
              72,  // int packagesizeinmb
              true);
          // The name is looked up by the resource key "Voice Over", while the two later strings
          // are passed literally.
          voiceOver = new Instructor(0, this.resourceLoader.GetString("Voice Over"), string.Empty, "Voice Over", "Voice Over", package);
        }

        return voiceOver;
      }
    }

    /// <summary>
    /// Id 2. As with the other three priced instructors, LoadPrice runs right after construction
    /// and only once, since later reads return the cached object.
    /// </summary>
    public Instructor DrillSergeant
    {
      get
      {
        if (drillSergeant == null)
        {
          var package = SoundPackageLoader.Default.GeneratePackage(
              0,   //   int countdownSounds, 
              6,   //   int startWorkoutSounds, 
              27,  //   int coolDownSounds, 
              14,  //   int halfwayWorkoutSounds, 
              6,   //   int resumeSounds, 
              3,   //   int applauseSounds
              0,   //intwarmupsounds 
              72,  // int packagesizeinmb
              false);
          drillSergeant = new Instructor(2, this.resourceLoader.GetString("Drill Sergeant"), this.resourceLoader.GetString("DrillSergeantDescription"), "drill", "Sergeant", package);
          drillSergeant.LoadPrice();
        }

        return drillSergeant;
      }
    }

    /// <summary>
    /// Id 4; same pattern as DrillSergeant, with name and description both taken from resource
    /// keys.
    /// </summary>
    public Instructor Cheerleader
    {
      get
      {
        if (cheerleader == null)
        {
          var package = SoundPackageLoader.Default.GeneratePackage(
              0,   //   int countdownSounds, 
              6,   //   int startWorkoutSounds, 
              27,  //   int coolDownSounds, 
              14,  //   int halfwayWorkoutSounds, 
              6,   //   int resumeSounds, 
              3,   //   int applauseSounds
              0,   //intwarmupsounds 
              72,  // int packagesizeinmb
              false);
          cheerleader = new Instructor(4, this.resourceLoader.GetString("Cheerleader"), this.resourceLoader.GetString("CheerleaderDescription"), "cheerleader", "Cheerleader", package);
          cheerleader.LoadPrice();
        }

        return cheerleader;
      }
    }

    /// <summary>
    /// Id 5; same lazy build and single LoadPrice call as the other priced instructors.
    /// </summary>
    public Instructor Hippie
    {
      get
      {
        if (hippie == null)
        {
          var package = SoundPackageLoader.Default.GeneratePackage(
              0,   //   int countdownSounds, 
              6,   //   int startWorkoutSounds, 
              27,  //   int coolDownSounds, 
              14,  //   int halfwayWorkoutSounds, 
              6,   //   int resumeSounds, 
              3,   //   int applauseSounds
              0,   //intwarmupsounds 
              72,  // int packagesizeinmb
              false);
          hippie = new Instructor(5, this.resourceLoader.GetString("Hippie"), this.resourceLoader.GetString("HippieDescription"), "hippie", "Hippie", package);
          hippie.LoadPrice();
        }

        return hippie;
      }
    }

    /// <summary>
    /// Id 3; the Instructors list places it between DrillSergeant and Cheerleader, so list order
    /// follows Id order.
    /// </summary>
    public Instructor KungFuMaster
    {
      get
      {
        if (kungFuMaster == null)
        {
          var package = SoundPackageLoader.Default.GeneratePackage(
              0,   //   int countdownSounds, 
              6,   //   int startWorkoutSounds, 
              27,  //   int coolDownSounds, 
              14,  //   int halfwayWorkoutSounds, 
              6,   //   int resumeSounds, 
              3,   //   int applauseSounds
              0,   //intwarmupsounds 
              72,  // int packagesizeinmb
              false);
          kungFuMaster = new Instructor(3, this.resourceLoader.GetString("KungFu Master"), this.resourceLoader.GetString("KungFuDescription"), "kungfu", "KungFu", package);
          kungFuMaster.LoadPrice();
        }

        return kungFuMaster;
      }
    }

    private List<int> defaultUnlockedInstructorIds;
    /// <summary>
    /// Holds Ids 0 and 1, read through the properties, so first access also creates those two
    /// instructors, the ones that skip LoadPrice. The same mutable List is cached and returned, so
    /// changes made by a caller persist for later reads.
    /// </summary>
    public List<int> DefaultUnlockedInstructorIds
    {
      get
      {
        if (defaultUnlockedInstructorIds == null)
        {
          defaultUnlockedInstructorIds = new List<int>
                  {
                      VoiceOver.Id,
                      AlliSimpson.Id
                  }; 
        } // if to see if already loaed once
        return defaultUnlockedInstructorIds; 
      }
    }

    public string GetIconPath(string pictureStemName)
    {
      return string.Format("/Assets/Images/Workout/Instructors/instructor_{0}.png", pictureStemName);
    }

    public string GetLargeIconPath(string pictureStemName)
    {
      return string.Format("/Assets/Images/Workout/Instructors/instructor_{0}@2x.png", pictureStemName);
    }

    /// <summary>
    /// Logo paths use a different folder from icon paths. Stem kungfu gives
    /// /Assets/Images/Instructors/large_kungfu.png, even though this is the non-Large method.
    /// </summary>
    public string GetLogoPath(string pictureStemName)
    {
      return string.Format("/Assets/Images/Instructors/large_{0}.png", pictureStemName);
    }

    public string GetLargeLogoPath(string pictureStemName)
    {
      return string.Format("/Assets/Images/Instructors/large_{0}@2x.png", pictureStemName);
    }

    public string GetUnlockedLogoPath(string pictureStemName)
    {
      return string.Format("/Assets/Images/Instructors/large_{0}_unlocked.png", pictureStemName);
    }

    public string GetLargeUnlockedLogoPath(string pictureStemName)
    {
      return string.Format("/Assets/Images/Instructors/large_{0}_unlocked@2x.png", pictureStemName);
    }
  }
}
