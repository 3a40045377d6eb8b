// Stand-in for the libtcod .NET wrapper: keyboard, mouse cursor and clock, handed on to Debian's
// libtcod1 (libtcod.so.1).

namespace libtcodWrapper
{
    /// <summary>
    /// The names the game uses, with the values of libtcod's TCODK_* key codes.
    /// </summary>
    public enum KeyCode
    {
        None = 0,
        Escape = 1,
        Backspace = 2,
        Enter = 4,
        PageUp = 10,
        PageDown = 11,
        Up = 14,
        Left = 15,
        Right = 16,
        Down = 17,
        Keypad1 = 35,
        Keypad2 = 36,
        Keypad3 = 37,
        Keypad4 = 38,
        Keypad6 = 40,
        Keypad7 = 41,
        Keypad8 = 42,
        Keypad9 = 43,
        KeypadDecimal = 48,
        KeypadEnter = 49,
        F4 = 53,
        Space = 64
    }

    public enum KeyPressType
    {
        Pressed = 1
    }

    public class KeyPress
    {
        public KeyCode KeyCode;
        /// <summary>
        /// The typed character, 0 for none.
        /// </summary>
        public byte Character;
        public bool Pressed;
        public bool Alt;

        public KeyPress()
        {
        }

        internal KeyPress(NativeKey key)
        {
            KeyCode = (KeyCode)key.Vk;
            Character = key.C;
            Pressed = key.Pressed != 0;
            Alt = key.LeftAlt != 0 || key.RightAlt != 0;
        }
    }

    /// <summary>
    /// libtcod follows each printable key with a text event of its own that holds the typed
    /// character. That event is merged into the key press before it, so one key press is read
    /// once; a key read while looking for it waits for the next call.
    /// </summary>
    public static class Keyboard
    {
        private static NativeKey? Pending;

        public static KeyPress CheckForKeypress(KeyPressType type)
        {
            return Read(TakePending() ?? Native.TCOD_console_check_for_keypress((int)type));
        }

        public static KeyPress WaitForKeyPress(bool flush)
        {
            return Read(TakePending() ?? Native.TCOD_console_wait_for_keypress(flush));
        }

        private static NativeKey? TakePending()
        {
            NativeKey? key = Pending;
            Pending = null;
            return key;
        }

        private static KeyPress Read(NativeKey key)
        {
            while (key.Vk == Native.KeyText)
            {
                key = Native.TCOD_console_check_for_keypress((int)KeyPressType.Pressed);
            }
            KeyPress press = new KeyPress(key);
            if (key.Vk != 0)
            {
                NativeKey next = Native.TCOD_console_check_for_keypress((int)KeyPressType.Pressed);
                if (next.Vk == Native.KeyText)
                {
                    press.Character = next.FirstTextByte;
                }
                else if (next.Vk != 0)
                {
                    Pending = next;
                }
            }
            return press;
        }
    }

    public static class Mouse
    {
        internal static bool CursorVisible = true;

        /// <summary>
        /// Also kept for the window that the first RootConsole.GetInstance opens.
        /// </summary>
        public static void ShowCursor(bool visible)
        {
            CursorVisible = visible;
            Native.TCOD_mouse_show_cursor(visible);
        }
    }

    public static class TCODSystem
    {
        public static int FPS
        {
            set { Native.TCOD_sys_set_fps(value); }
        }

        public static uint ElapsedMilliseconds
        {
            get { return Native.TCOD_sys_elapsed_milli(); }
        }
    }
}
