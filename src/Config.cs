/*
 * Global switches read across the game for cheats, debug display, measurement units and zombie
 * timing; every flag starts off except console debug output.
 */
namespace ZDay
{
    public class Config
    {
        public static bool GodMode = false;
        public static bool NoClip = false;
        public static bool NoTarget = false;
        public static bool ShowAll = false;
        public static bool ShowTargets = false;
        public static bool ShowPaths = false;

        public static bool ShowDebugInGame = false;
        public static bool ShowDebugInConsole = true;

        public static bool ImperialMeasurements = false;
        public static int ZombificationTime = 120;
    }
}
