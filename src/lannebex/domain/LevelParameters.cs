/*
 * Carries five integer settings of a level: base score, per-item score, base time, maximum item
 * count and items to find. The constructor sets them together, and each can be changed afterwards.
 */
namespace lannebex.domain
{
    public class LevelParameters
    {
        public LevelParameters(int baseScore, int baseTime, int itemScore, int maxItems, int itemsToFind)
        {
            this.BaseScore = baseScore;
            this.ItemScore = itemScore;
            this.BaseTime = baseTime;
            this.MaxItems = maxItems;
            this.ItemsToFind = itemsToFind;
        }

        public int BaseScore { get; set; }
        public int ItemScore { get; set; }
        public int BaseTime { get; set; }
        public int MaxItems { get; set; }
        public int ItemsToFind { get; set; }
 
    }
}
