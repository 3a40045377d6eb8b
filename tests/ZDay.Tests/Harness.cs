using System;
using System.Globalization;
using System.Runtime.InteropServices;
using libtcodWrapper;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace ZDay.Tests
{
    /// <summary>
    /// Key presses pushed onto SDL's event queue, which libtcod reads as if they were typed.
    /// </summary>
    public static class Keys
    {
        public const int Return = 13, Escape = 27, Backspace = 8, Space = 32;
        public const int Right = 0x4000004F, Left = 0x40000050, Down = 0x40000051, Up = 0x40000052;
        public const int PageUp = 0x4000004B, PageDown = 0x4000004E;
        public const int Keypad1 = 0x40000059, Keypad2 = 0x4000005A, Keypad3 = 0x4000005B, Keypad4 = 0x4000005C;
        public const int Keypad6 = 0x4000005E, Keypad7 = 0x4000005F, Keypad8 = 0x40000060, Keypad9 = 0x40000061;
        public const int KeypadPeriod = 0x40000063;

        [StructLayout(LayoutKind.Explicit, Size = 56)]
        private struct KeyEvent
        {
            [FieldOffset(0)] public uint Type;
            [FieldOffset(12)] public byte State;
            [FieldOffset(16)] public int Scancode;
            [FieldOffset(20)] public int Sym;
        }

        [DllImport("libSDL2-2.0.so.0")]
        private static extern int SDL_PushEvent(ref KeyEvent e);
        [DllImport("libSDL2-2.0.so.0")]
        private static extern int SDL_InitSubSystem(uint flags);
        [DllImport("libSDL2-2.0.so.0")]
        private static extern int SDL_SetHint(string name, string value);
        [DllImport("libSDL2-2.0.so.0")]
        private static extern int SDL_GetScancodeFromKey(int key);

        /// <summary>
        /// Runs SDL without a display and starts its event queue, so keys can wait there for the
        /// window that Game.Main opens.
        /// </summary>
        public static void Start()
        {
            SDL_SetHint("SDL_VIDEODRIVER", "dummy");
            SDL_InitSubSystem(0x4000);
        }

        public static void Press(params object[] keys)
        {
            foreach (object key in keys)
            {
                if (key is string text)
                {
                    foreach (char c in text)
                    {
                        Push(c);
                    }
                }
                else
                {
                    Push(Convert.ToInt32(key));
                }
            }
        }

        private static void Push(int sym)
        {
            KeyEvent e = new KeyEvent { Type = 0x300, State = 1, Scancode = SDL_GetScancodeFromKey(sym), Sym = sym };
            Assert.Equal(1, SDL_PushEvent(ref e));
        }

        /// <summary>
        /// Reads away whatever is left, so each test starts with no keys waiting.
        /// </summary>
        public static void Drain()
        {
            while (Keyboard.CheckForKeypress(KeyPressType.Pressed).Pressed)
            {
            }
        }
    }

    /// <summary>
    /// Reaches Game's protected members, as the screens nested in Game do.
    /// </summary>
    internal class GameAccess : Game
    {
        public static void StartNewGame()
        {
            Initialize();
        }

        public static void StepWorld()
        {
            Step();
        }

        public static bool Ended
        {
            get { return End; }
            set { End = value; }
        }
    }

    public static class Setup
    {
        [DllImport("libtcod.so.1")]
        private static extern int TCOD_console_get_char(IntPtr console, int x, int y);

        /// <summary>
        /// Empties the static world and puts every setting back, with no keys waiting.
        /// </summary>
        public static void Reset()
        {
            Keys.Drain();
            CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
            Creature.List.Clear();
            Creature.DeadList.Clear();
            Item.List.Clear();
            Item.DeadList.Clear();
            Terrain.List.Clear();
            Debris.List.Clear();
            Light.List.Clear();
            ZDay.Console.Buffer.Clear();
            ZDay.Console.Offset = 0;
            Time.Seconds = 0;
            Config.GodMode = false;
            Config.ImperialMeasurements = false;
            Director.Enabled = true;
            World.Visibility = 16;
            GameAccess.Ended = false;
            Game.Player = null;
        }

        /// <summary>
        /// A new game named bob as the program starts it after the title screen, without the
        /// random zombies, drawn once as the main loop does before its first key.
        /// </summary>
        public static void NewGame()
        {
            Reset();
            Director.Enabled = false;
            Keys.Press("bob", Keys.Return);
            GameAccess.StartNewGame();
            Draw();
        }

        /// <summary>
        /// Draws the turn as the main loop does, from a cleared screen.
        /// </summary>
        public static void Draw()
        {
            new Game.State.Default { ClearBeforeDrawing = true }.Draw();
        }

        /// <summary>
        /// An open world of floor, width by height, with the player at (x, y).
        /// </summary>
        public static void OpenWorld(int width, int height, int x, int y)
        {
            Reset();
            World.Width = width;
            World.Height = height;
            for (int i = 0; i < width; i++)
            {
                for (int j = 0; j < height; j++)
                {
                    Terrain.Create(i, j, TerrainType.Floor);
                }
            }
            Game.Player = new Creature(x, y, CreatureType.Player);
            Game.Player.UpdateFOV();
        }

        /// <summary>
        /// Moves the player and draws the turn, so the view and field of view follow it.
        /// </summary>
        public static void Place(int x, int y)
        {
            Game.Player.x = x;
            Game.Player.y = y;
            Game.Player.ActionTimer = 0;
            Draw();
        }

        /// <summary>
        /// Presses the keys, then lets the main loop read one turn's input and step the world.
        /// </summary>
        public static bool Turn(params object[] keys)
        {
            Game.Player.ActionTimer = 0;
            Keys.Press(keys);
            bool Going = new Game.State.Default().HandleInput();
            GameAccess.StepWorld();
            return Going;
        }

        public static string LastLine()
        {
            return ZDay.Console.Buffer.Peek().Value;
        }

        /// <summary>
        /// The text drawn on row y of the side panel, inside its borders.
        /// </summary>
        public static string PanelRow(int y)
        {
            char[] row = new char[RootConsole.Width - GUI.Window.Width - 2];
            for (int i = 0; i < row.Length; i++)
            {
                row[i] = (char)TCOD_console_get_char(IntPtr.Zero, GUI.Window.Width + 1 + i, y);
            }
            return new string(row).Trim();
        }
    }

    /// <summary>
    /// Opens the window as the program does: Game.Main shows the title screen, where Escape twice
    /// quits without a game.
    /// </summary>
    public class GameWindow
    {
        public GameWindow()
        {
            Keys.Start();
            CultureInfo.DefaultThreadCurrentCulture = CultureInfo.InvariantCulture;
            Keys.Press(Keys.Escape, Keys.Escape);
            Game.Main();
        }
    }

    [CollectionDefinition("Game")]
    public class GameCollection : ICollectionFixture<GameWindow>
    {
    }
}
