/*
 * Translates keyboard input into game actions. Press holds the most recent key event. One of the
 * Check overloads without a key argument must refresh it, either polling without blocking or
 * waiting for a key. The overloads that take a Key, character or key code then only compare
 * against that stored event, so several queries in one turn all see the same press.
 */
using libtcodWrapper;

namespace ZDay
{
    public static class Input
    {
        public static KeyPress Press = new KeyPress ();

        public static void Check ()
        {
            // Polling replaces Press on every call, so a press that is not queried before the next
            // poll is lost.
            Press = Keyboard.CheckForKeypress (KeyPressType.Pressed);
        }

        public static void Check (bool WaitForPress)
        {
            if (WaitForPress == true)
            {
                Press = Keyboard.WaitForKeyPress (false);
            }
            else
            {
                Input.Check ();
            }
        }

        /// <summary>
        /// Maps each logical Key to its physical keys; any Key not listed here returns false.
        /// </summary>
        public static bool Check (Key key)
        {
            switch (key)
            {
                case Key.Accept:
                    // Alt is excluded so that Alt+Enter is reported as Fullscreen rather than
                    // Accept.
                    if ((Press.Alt == false) && ((Press.KeyCode == KeyCode.Enter) || (Press.KeyCode == KeyCode.KeypadEnter)))
                        return true;
                    return false;
                case Key.Cancel:
                    return (Press.KeyCode == KeyCode.Space);
                case Key.Quit:
                    return (Press.KeyCode == KeyCode.Escape);
                case Key.ScrollConsoleUp:
                    return (Press.KeyCode == KeyCode.PageUp);
                case Key.ScrollConsoleDown:
                    return (Press.KeyCode == KeyCode.PageDown);
                case Key.Any:
                    return (Press.Pressed);
                case Key.ForceQuit:
                    if ((Press.Alt == true) && (Press.KeyCode == KeyCode.F4))
                        return true;
                    return false;
                case Key.Fullscreen:
                    if ((Press.Alt == true) && ((Press.KeyCode == KeyCode.Enter) || (Press.KeyCode == KeyCode.KeypadEnter)))
                        return true;
                    return false;
                case Key.East:
                    return ((Press.KeyCode == KeyCode.Right) || (Press.KeyCode == KeyCode.Keypad6));
                // Diagonal moves have no arrow-key equivalent and are read only from the numeric
                // keypad.
                case Key.Northeast:
                    return (Press.KeyCode == KeyCode.Keypad9);
                case Key.North:
                    return ((Press.KeyCode == KeyCode.Up) || (Press.KeyCode == KeyCode.Keypad8));
                case Key.Northwest:
                    return (Press.KeyCode == KeyCode.Keypad7);
                case Key.West:
                    return ((Press.KeyCode == KeyCode.Left) || (Press.KeyCode == KeyCode.Keypad4));
                case Key.Southwest:
                    return (Press.KeyCode == KeyCode.Keypad1);
                case Key.South:
                    return ((Press.KeyCode == KeyCode.Down) || (Press.KeyCode == KeyCode.Keypad2));
                case Key.Southeast:
                    return (Press.KeyCode == KeyCode.Keypad3);
                case Key.Drop:
                    return Check ('d');
                case Key.Fire:
                    return Check ('f');
                case Key.Inventory:
                    return Check ('i');
                case Key.Pickup:
                    return Check (',');
                case Key.Throw:
                    return Check ('t');
                case Key.Wait:
                    // Wait accepts either the typed '.' character or the keypad decimal key.
                    return (Check ('.') || (Press.KeyCode == KeyCode.KeypadDecimal));
            }
            return false;
        }

        public static bool Check (char key)
        {
            return (Press.Character == key);
        }

        public static bool Check (KeyCode key)
        {
            return (Press.KeyCode == key);
        }

        public static byte Character
        {
            get { return Press.Character; }
        }
    }
}
