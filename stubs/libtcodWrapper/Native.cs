// Stand-in for the libtcod .NET wrapper: the declarations through which every call of this
// library is handed on to Debian's libtcod1 (libtcod.so.1).
using System;
using System.Runtime.InteropServices;

namespace libtcodWrapper
{
    /// <summary>
    /// A TCOD_key_t as libtcod returns it: key code, character, 32 bytes of text, then the flags.
    /// </summary>
    [StructLayout(LayoutKind.Explicit, Size = 48)]
    internal struct NativeKey
    {
        [FieldOffset(0)] public int Vk;
        [FieldOffset(4)] public byte C;
        [FieldOffset(5)] public byte FirstTextByte;
        [FieldOffset(37)] public byte Pressed;
        [FieldOffset(38)] public byte LeftAlt;
        [FieldOffset(41)] public byte RightAlt;
    }

    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    internal delegate float NativePathFunction(int xFrom, int yFrom, int xTo, int yTo, IntPtr userData);

    internal static class Native
    {
        private const string Library = "libtcod.so.1";

        public const int RendererSdl2 = 3;
        public const int KeyText = 66;
        public const int NoiseWavelet = 4;

        [DllImport(Library)]
        public static extern int TCOD_console_set_custom_font(string fontFile, int flags, int charsHorizontal, int charsVertical);
        [DllImport(Library)]
        public static extern int TCOD_console_init_root(int width, int height, string title, [MarshalAs(UnmanagedType.I1)] bool fullscreen, int renderer);
        [DllImport(Library)]
        public static extern void TCOD_console_set_fullscreen([MarshalAs(UnmanagedType.I1)] bool fullscreen);
        [DllImport(Library)]
        [return: MarshalAs(UnmanagedType.I1)]
        public static extern bool TCOD_console_is_window_closed();
        [DllImport(Library)]
        public static extern void TCOD_console_clear(IntPtr console);
        [DllImport(Library)]
        public static extern int TCOD_console_flush();
        [DllImport(Library)]
        public static extern void TCOD_console_set_default_foreground(IntPtr console, Color color);
        [DllImport(Library)]
        public static extern void TCOD_console_set_default_background(IntPtr console, Color color);
        [DllImport(Library)]
        public static extern void TCOD_console_put_char(IntPtr console, int x, int y, int c, BackgroundFlag flag);
        [DllImport(Library)]
        public static extern int TCOD_console_printn(IntPtr console, int x, int y, UIntPtr n, byte[] text, ref Color foreground, IntPtr background, BackgroundFlag flag, LineAlignment alignment);
        [DllImport(Library)]
        public static extern int TCOD_console_printn_rect(IntPtr console, int x, int y, int width, int height, UIntPtr n, byte[] text, ref Color foreground, ref Color background, BackgroundFlag flag, LineAlignment alignment);
        [DllImport(Library)]
        public static extern void TCOD_console_rect(IntPtr console, int x, int y, int width, int height, [MarshalAs(UnmanagedType.I1)] bool clear, BackgroundFlag flag);
        [DllImport(Library)]
        public static extern void TCOD_console_set_char_foreground(IntPtr console, int x, int y, Color color);
        [DllImport(Library)]
        public static extern void TCOD_console_set_char_background(IntPtr console, int x, int y, Color color, BackgroundFlag flag);
        [DllImport(Library)]
        public static extern NativeKey TCOD_console_check_for_keypress(int flags);
        [DllImport(Library)]
        public static extern NativeKey TCOD_console_wait_for_keypress([MarshalAs(UnmanagedType.I1)] bool flush);
        [DllImport(Library)]
        public static extern void TCOD_mouse_show_cursor([MarshalAs(UnmanagedType.I1)] bool visible);
        [DllImport(Library)]
        public static extern void TCOD_sys_set_fps(int fps);
        [DllImport(Library)]
        public static extern uint TCOD_sys_elapsed_milli();

        [DllImport(Library)]
        public static extern IntPtr TCOD_random_new(int algorithm);
        [DllImport(Library)]
        public static extern int TCOD_random_get_int(IntPtr random, int min, int max);
        [DllImport(Library)]
        public static extern float TCOD_random_get_float(IntPtr random, float min, float max);

        [DllImport(Library)]
        public static extern IntPtr TCOD_map_new(int width, int height);
        [DllImport(Library)]
        public static extern void TCOD_map_clear(IntPtr map, [MarshalAs(UnmanagedType.I1)] bool transparent, [MarshalAs(UnmanagedType.I1)] bool walkable);
        [DllImport(Library)]
        public static extern void TCOD_map_set_properties(IntPtr map, int x, int y, [MarshalAs(UnmanagedType.I1)] bool transparent, [MarshalAs(UnmanagedType.I1)] bool walkable);
        [DllImport(Library)]
        [return: MarshalAs(UnmanagedType.I1)]
        public static extern bool TCOD_map_is_transparent(IntPtr map, int x, int y);
        [DllImport(Library)]
        [return: MarshalAs(UnmanagedType.I1)]
        public static extern bool TCOD_map_is_walkable(IntPtr map, int x, int y);
        [DllImport(Library)]
        public static extern int TCOD_map_compute_fov(IntPtr map, int x, int y, int radius, [MarshalAs(UnmanagedType.I1)] bool lightWalls, FovAlgorithm algorithm);
        [DllImport(Library)]
        [return: MarshalAs(UnmanagedType.I1)]
        public static extern bool TCOD_map_is_in_fov(IntPtr map, int x, int y);
        [DllImport(Library)]
        public static extern void TCOD_map_delete(IntPtr map);

        [DllImport(Library)]
        public static extern IntPtr TCOD_path_new_using_map(IntPtr map, float diagonalCost);
        [DllImport(Library)]
        public static extern IntPtr TCOD_path_new_using_function(int width, int height, NativePathFunction function, IntPtr userData, float diagonalCost);
        [DllImport(Library)]
        [return: MarshalAs(UnmanagedType.I1)]
        public static extern bool TCOD_path_compute(IntPtr path, int fromX, int fromY, int toX, int toY);
        [DllImport(Library)]
        public static extern int TCOD_path_size(IntPtr path);
        [DllImport(Library)]
        public static extern void TCOD_path_get(IntPtr path, int index, out int x, out int y);
        [DllImport(Library)]
        public static extern void TCOD_path_delete(IntPtr path);

        [DllImport(Library)]
        public static extern IntPtr TCOD_noise_new(int dimensions, float hurst, float lacunarity, IntPtr random);
        [DllImport(Library)]
        public static extern float TCOD_noise_get_turbulence_ex(IntPtr noise, float[] point, float octaves, int type);
    }
}
