// Stand-in for the libtcod .NET wrapper: the root console, its font and colours, handed on to
// Debian's libtcod1 (libtcod.so.1).
using System;
using System.Runtime.InteropServices;
using System.Text;

namespace libtcodWrapper
{
    [StructLayout(LayoutKind.Sequential)]
    public struct Color
    {
        private byte Red, Green, Blue;

        public static Color FromRGB(byte red, byte green, byte blue)
        {
            Color color = new Color();
            color.Red = red;
            color.Green = green;
            color.Blue = blue;
            return color;
        }
    }

    public static class ColorPresets
    {
        public static readonly Color White = Color.FromRGB(255, 255, 255);
        public static readonly Color Black = Color.FromRGB(0, 0, 0);
        public static readonly Color Red = Color.FromRGB(255, 0, 0);
        public static readonly Color Green = Color.FromRGB(0, 128, 0);
        public static readonly Color Lime = Color.FromRGB(0, 255, 0);
        public static readonly Color Blue = Color.FromRGB(0, 0, 255);
        public static readonly Color LightBlue = Color.FromRGB(173, 216, 230);
        public static readonly Color Yellow = Color.FromRGB(255, 255, 0);
        public static readonly Color Gray = Color.FromRGB(128, 128, 128);
        public static readonly Color DarkGray = Color.FromRGB(169, 169, 169);
        public static readonly Color DarkRed = Color.FromRGB(139, 0, 0);
        public static readonly Color Brown = Color.FromRGB(165, 42, 42);
        public static readonly Color SaddleBrown = Color.FromRGB(139, 69, 19);
    }

    /// <summary>
    /// The values are libtcod's TCOD_bkgnd_flag_t.
    /// </summary>
    public enum BackgroundFlag
    {
        None = 0,
        Set = 1,
        Screen = 5,
        Add = 8
    }

    public class Background
    {
        public static readonly Background Set = new Background(BackgroundFlag.Set);

        internal BackgroundFlag Flag;

        public Background(BackgroundFlag flag)
        {
            Flag = flag;
        }
    }

    public enum LineAlignment
    {
        Left,
        Right,
        Center
    }

    [Flags]
    public enum CustomFontRequestFontTypes
    {
        LayoutAsciiInColumn = 1,
        Grayscale = 4
    }

    public class CustomFontRequest
    {
        internal string File;
        internal CustomFontRequestFontTypes Types;
        internal int CharsHorizontal, CharsVertical;

        public CustomFontRequest(string file, CustomFontRequestFontTypes types, int charsHorizontal, int charsVertical)
        {
            File = file;
            Types = types;
            CharsHorizontal = charsHorizontal;
            CharsVertical = charsVertical;
        }
    }

    /// <summary>
    /// The one root console. The static settings are read by the first GetInstance, which opens
    /// the window; disposing an instance leaves the window open.
    /// </summary>
    public class RootConsole : IDisposable
    {
        public static int Width = 80;
        public static int Height = 50;
        public static string WindowTitle = "";
        public static CustomFontRequest Font;

        private static bool IsFullscreen;
        private static RootConsole Instance;

        private Color DefaultForeground = ColorPresets.White;
        private Color DefaultBackground = ColorPresets.Black;

        public static bool Fullscreen
        {
            get { return IsFullscreen; }
            set
            {
                IsFullscreen = value;
                if (Instance != null)
                {
                    Native.TCOD_console_set_fullscreen(value);
                }
            }
        }

        public static RootConsole GetInstance()
        {
            if (Instance == null)
            {
                if (Font != null)
                {
                    Native.TCOD_console_set_custom_font(Font.File, (int)Font.Types, Font.CharsHorizontal, Font.CharsVertical);
                }
                if (Native.TCOD_console_init_root(Width, Height, WindowTitle, IsFullscreen, Native.RendererSdl2) < 0)
                {
                    throw new InvalidOperationException("libtcod could not open the root console.");
                }
                Native.TCOD_mouse_show_cursor(Mouse.CursorVisible);
                Instance = new RootConsole();
            }
            return Instance;
        }

        public void Dispose()
        {
        }

        public Color ForegroundColor
        {
            get { return DefaultForeground; }
            set
            {
                DefaultForeground = value;
                Native.TCOD_console_set_default_foreground(IntPtr.Zero, value);
            }
        }

        public Color BackgroundColor
        {
            get { return DefaultBackground; }
            set
            {
                DefaultBackground = value;
                Native.TCOD_console_set_default_background(IntPtr.Zero, value);
            }
        }

        public bool IsWindowClosed()
        {
            return Native.TCOD_console_is_window_closed();
        }

        public void Clear()
        {
            Native.TCOD_console_clear(IntPtr.Zero);
        }

        public void Flush()
        {
            Native.TCOD_console_flush();
        }

        public void PutChar(int x, int y, char c)
        {
            Native.TCOD_console_put_char(IntPtr.Zero, x, y, c, BackgroundFlag.None);
        }

        /// <summary>
        /// Draws in the default foreground and leaves the backgrounds as they are.
        /// </summary>
        public void PrintLine(string text, int x, int y, LineAlignment alignment)
        {
            byte[] bytes = Encoding.UTF8.GetBytes(text);
            Native.TCOD_console_printn(IntPtr.Zero, x, y, (UIntPtr)bytes.Length, bytes, ref DefaultForeground, IntPtr.Zero, BackgroundFlag.None, alignment);
        }

        public void PrintLineRect(string text, int x, int y, int width, int height, Background background, LineAlignment alignment)
        {
            byte[] bytes = Encoding.UTF8.GetBytes(text);
            Native.TCOD_console_printn_rect(IntPtr.Zero, x, y, width, height, (UIntPtr)bytes.Length, bytes, ref DefaultForeground, ref DefaultBackground, background.Flag, alignment);
        }

        /// <summary>
        /// Fills the rectangle with the default background, and with spaces too when clear is set.
        /// </summary>
        public void DrawRect(int x, int y, int width, int height, bool clear)
        {
            Native.TCOD_console_rect(IntPtr.Zero, x, y, width, height, clear, BackgroundFlag.Set);
        }

        public void SetCharForeground(int x, int y, Color color)
        {
            Native.TCOD_console_set_char_foreground(IntPtr.Zero, x, y, color);
        }

        public void SetCharBackground(int x, int y, Color color)
        {
            SetCharBackground(x, y, color, Background.Set);
        }

        public void SetCharBackground(int x, int y, Color color, Background background)
        {
            Native.TCOD_console_set_char_background(IntPtr.Zero, x, y, color, background.Flag);
        }
    }
}
