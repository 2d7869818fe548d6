/*
 * Holds one achievement's display data: name, description, icon and category, plus whether the
 * user has earned it. IconUrl is not stored and is recomputed from IconName through
 * AchievementFactory.GetIconPath on every read.
 */
using Seven.DataSource;
using Windows.Storage;

namespace Seven.Achievements
{
    public class AchievementInfo
    {
        public int Id { get; private set; }

        public string Name { get; private set; }

        public string Description { get; private set; }

        public string IconName { get; private set; }

        public string Category { get; internal set; }

        public AchievementCategoryId CategoryId { get; set; }

        public string IconUrl { get { return AchievementFactory.GetIconPath(IconName); } }

        public bool IsAwarded { get; internal set; }

        public override string ToString()
        {
            return string.Format("Name: {0}, Description: {1}, Category: {2}", Name, Description, Category);
        }

        public AchievementInfo(int id, string name, string description, string iconName,
            string category, AchievementCategoryId categoryId)
        {
            Id = id;
            Name = name;
            Description = description;
            IconName = iconName;
            Category = category;
            // Every info starts as not awarded. Because the setter is internal, only code in this
            // assembly can mark it awarded later.
            IsAwarded = false;
            CategoryId = categoryId;
        }
    }
}
