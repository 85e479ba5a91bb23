/*
 * Collects compile-time string constants for outbound links: the game's store page, a developer
 * store page and three social network pages, along with a money leaderboard identifier.
 */
namespace Branovia.PotatoBaron.Game
{
    public static class PConstants
    {
        #region Links

        public const string GameUrl               = "https://play.google.com/store/apps/details?id=com.example.potatogame";

        public const string OurBannerUrl          = "https://play.google.com/store/apps/dev?id=DEVELOPER_ID";

        public const string FbUrl                 = "https://www.facebook.com/examplestudio/";

        public const string InstUrl               = "https://www.instagram.com/examplestudio/";

        public const string VkUrl                 = "https://vk.com/examplestudio";

        /// <summary>
        /// Being const, this identifier is copied into every calling assembly at compile time, so
        /// changing it means rebuilding those callers.
        /// </summary>
        public const string LeaderboardMoney      = "LEADERBOARD_MONEY_ID";

        #endregion
    }
}
