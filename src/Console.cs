/*
 * Keeps an in-game message log and draws it as a framed panel at the top of the root console,
 * mirroring messages to the system console. WriteLine and WriteDebugLine push onto a shared stack,
 * so the newest line is always first in Buffer.ToArray(). Draw reads that order from Offset
 * onward, and ScrollUp and ScrollDown move Offset within the buffer. Writing any line resets
 * Offset to 0, so the view snaps back to the newest message.
 */
using System;
using System.Collections.Generic;
using libtcodWrapper;

namespace ZDay
{
    public class Console
    {
        public const int Height = 8;
        /// <summary>
        /// A stack, so ToArray returns lines newest first; index 0 is the latest message.
        /// </summary>
        public static Stack<Line> Buffer = new Stack<Line>();
        /// <summary>
        /// How many of the newest lines are skipped when drawing; 0 shows the latest line at the
        /// bottom row.
        /// </summary>
        public static int Offset = 0;

        public class Line
        {
            public enum Types
            {
                Normal,
                Debug
            }
            public string Value;
            public Types Type;

            public Line(string Value, Types Type)
            {
                this.Value = Value;
                this.Type = Type;
            }
        }

        public static void WriteLine(string Value)
        {
            Buffer.Push(new Line(Value, Line.Types.Normal));
            System.Console.WriteLine(Value);
            Offset = 0;
        }

        public static void WriteDebugLine(string Value)
        {
            // Debug lines are only stored while ShowDebugInGame is on, so toggling it later does
            // not bring back lines written while it was off.
            if (Config.ShowDebugInGame)
                Buffer.Push(new Line(Value, Line.Types.Debug));

            // The colour is set and reset even when the line is not printed, leaving the system
            // console in its default colour either way.
            System.Console.ForegroundColor = System.ConsoleColor.DarkGray;
            if (Config.ShowDebugInConsole)
                System.Console.WriteLine(Value);
            System.Console.ResetColor();

            Offset = 0;
        }

        public static void Draw(RootConsole rc) {
            rc.BackgroundColor = ColorPresets.Black;
            // Clears rows 0 to 9 across the full width before the frame and text are drawn over
            // them.
            rc.DrawRect(0, 0, RootConsole.Width, 10, true);

            for (int i = 1; i < RootConsole.Width - 1; i++)
            {
                rc.PutChar(i, 0, Convert.ToChar(205));
                rc.PutChar(i, 9, Convert.ToChar(205));
            }

            for (int i = 1; i < 9; i++)
            {
                rc.PutChar(0, i, Convert.ToChar(186));
                rc.PutChar(RootConsole.Width - 1, i, Convert.ToChar(186));
            }

            rc.PutChar(RootConsole.Width - 1, 0, Convert.ToChar(187));
            rc.PutChar(RootConsole.Width - 1, 9, Convert.ToChar(188));
            rc.PutChar(0, 0, Convert.ToChar(201));
            rc.PutChar(0, 9, Convert.ToChar(200));

            Line[] Lines = Buffer.ToArray();

            // Row for line i is Height - i, so with Offset 2 the third-newest line lands on row 8
            // and older lines climb upward to row 1.
            for (int i = 0; i < Height; i++)
            {
                int LineIndex = i + Offset;
                if (LineIndex < Lines.Length) {
                    switch (Lines[LineIndex].Type) {
                        case Line.Types.Normal:
                            rc.ForegroundColor = ColorPresets.White;
                            break;
                        case Line.Types.Debug:
                            rc.ForegroundColor = ColorPresets.DarkGray;
                            break;
                    }
                    // A debug line stored earlier is skipped while ShowDebugInGame is off, but its
                    // row stays blank rather than being filled by the next line.
                    if (!(Lines[LineIndex].Type == Line.Types.Debug && !Config.ShowDebugInGame))
                        rc.PrintLine(Lines[LineIndex].Value, 1, Height - i, LineAlignment.Left);
                }
                    
            }
        }

        public static bool ScrollUp()
        {
            // Offset stops at Count - 1, so at least the oldest line stays on screen; with 5 lines
            // the largest Offset is 4.
            if (Offset < Buffer.Count - 1)
            {
                Offset++;
                return true;
            }
            return false;
        }

        public static bool ScrollDown()
        {
            if (Offset > 0)
            {
                Offset--;
                return true;
            }
            return false;
        }
    }
}
