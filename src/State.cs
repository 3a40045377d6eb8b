/*
 * Starts play only when the title screen returns 0, the NEW GAME entry, and then runs character
 * setup followed by the main play loop.
 */
using libtcodWrapper;

namespace ZDay
{
    partial class Game
    {
        public static partial class State
        {
            public static void Initialize()
            {
                if (TitleScreen.Run() != 0)
                {
                    return;
                }
                Game.Initialize();
                new Default().Process();
            }
        }
    }
}
