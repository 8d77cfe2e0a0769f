using UnityEngine;

namespace Utils
{
    /// <summary>
    /// This class exposes the GameStates API.
    /// </summary>
    public static class GameStates
    {
        /// <summary>
        /// Current Scene.
        /// </summary>
        public static string GameScene { get; set; }

        /// <summary>
        /// Current Game.
        /// </summary>
        public static string GameName { get; set; }
        
        /// <summary>
        /// Some current Game's option, use will differ between games.
        /// </summary>
        public static int GameOption { get; set; }

        /// <summary>
        /// A word that can be shared between game scenes.
        /// </summary>
        public static string GameWord { get; set; }
    }
}
