using System;
using System.Runtime.InteropServices;
using System.Threading;
using libtcodWrapper;
using Xunit;
using ZDay;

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
    /// Opens the window as the program does: Game.Main shows the title screen, where Escape twice
    /// quits without a game.
    /// </summary>
    public class GameWindow
    {
        public GameWindow()
        {
            Keys.Start();
            Keys.Press(Keys.Escape, Keys.Escape);
            Game.Main();
        }
    }

    [CollectionDefinition("Game")]
    public class GameCollection : ICollectionFixture<GameWindow>
    {
    }
}
