/*
 * Shows a prompt above a vertical list of options and returns the index the player picks. The
 * constructor prepares the options, adding a CANCEL entry when asked, and draws the first frame.
 * Process polls input until HandleInput returns false, then returns Selection. The player can move
 * with North and South (both wrap), press a letter key to pick an option at once, accept the
 * highlighted option, or cancel to the cancel index, and callers test the index against their own
 * option count to tell a pick from a cancel.
 */
using System;
using System.Collections.Generic;
using libtcodWrapper;

namespace ZDay
{
    partial class Game
    {
        public static partial class State
        {
            public class SelectFromList<T> : GameState<T>
            {
                public T[] Options;
                public int Selection = 0;
                public string Prompt;
                public bool UseLetters = false;
                /// <summary>
                /// ManualCancel records that the constructor appended the CANCEL entry itself.
                /// </summary>
                public bool Cancelable = false, ManualCancel = false;
                /// <summary>
                /// Index returned on cancel; -1 asks the constructor to append an entry for it.
                /// </summary>
                public int CancelItem = -1; 

                public SelectFromList(string Prompt, T[] Options, bool UseLetters, bool Cancelable, int CancelItem, int x, int y)
                {
                    this.Cancelable = Cancelable;
                    this.CancelItem = CancelItem;
                    if (this.Cancelable)
                    {
                        // With 3 options and CancelItem -1, Options grows to 4 entries, and slot 3
                        // holds default(T) and becomes CancelItem; Draw labels that slot "CANCEL",
                        // so its default value is never printed.
                        if (this.CancelItem == -1)
                        {
                            this.Options = new T[Options.Length + 1];
                            Options.CopyTo(this.Options, 0);
                            this.Options[this.Options.Length - 1] = default(T);
                            this.CancelItem = this.Options.Length - 1;
                            ManualCancel = true;
                        }
                        else
                        {
                            // The caller's array is used as given, and CancelItem is taken to
                            // point into it.
                            this.Options = Options;
                        }
                    }
                    else
                    {
                        this.Options = Options;
                    }
                    this.Prompt = Prompt;
                    this.Selection = 0;
                    this.UseLetters = UseLetters;
                    this.x = x;
                    this.y = y;
                    Draw();
                }

                public int Process()
                {
                    do
                    {

                    } while (HandleInput());
                    using (RootConsole rc = RootConsole.GetInstance())
                    {
                        rc.ForegroundColor = ColorPresets.White;
                    }
                    return Selection;
                }

                /// <summary>
                /// U is independent of T, so any SelectFromList&lt;X&gt;.Run call builds and runs a
                /// SelectFromList&lt;U&gt; for the options passed.
                /// </summary>
                public static int Run<U>(int x, int y, string Prompt, U[] Options, bool UseLetters, bool Cancelable, int CancelItem)
                {
                    return (new State.SelectFromList<U>(Prompt, Options, UseLetters, Cancelable, CancelItem, x, y)).Process();
                }

                public override bool HandleInput()
                {
                    if (!base.HandleInput())
                    {
                        return false;
                    }

                    // Accept returns the highlighted index.
                    if (Input.Check(Key.Accept))
                    {
                        return false;
                    }
                        
                    // Letter keys cover every option except an appended CANCEL entry, and pick the
                    // option without a separate Accept.
                    for (int i = 0; i < Options.Length - (((Cancelable && ManualCancel) == true) ? 1 : 0); i++)
                    {
                        if (Input.Check(ItemChar(i)))
                        {
                            Selection = i;
                            Draw();
                            return false;
                        }
                    }

                    // The first Cancel press moves the highlight to the cancel entry, and a second
                    // press confirms it.
                    if (Input.Check(Key.Cancel) && Cancelable)
                    {
                        if (Selection == CancelItem)
                        {
                            return false;
                        }
                        Selection = CancelItem;
                        Draw();
                    }
                    // Quit jumps straight to the cancel entry and ends the prompt.
                    if (Input.Check(Key.Quit) && Cancelable)
                    {
                        Selection = CancelItem;
                        Draw();
                        return false;
                    }
                    if (Input.Check(Key.South))
                    {
                        // Movement wraps: South from the last entry goes to 0 and North from 0
                        // goes to the last, so with 4 entries South from index 3 gives 0.
                        Selection++;
                        if (Selection >= Options.Length)
                        {
                            Selection -= Options.Length;
                        }
                        Draw();
                    }
                    if (Input.Check(Key.North))
                    {
                        Selection--;
                        if (Selection < 0)
                        {
                            Selection += Options.Length;
                        }
                        Draw();
                    }
                    return true;
                }

                public override void Draw()
                {
                    using (RootConsole rc = RootConsole.GetInstance())
                    {
                        base.BeginDraw(rc);
                        rc.ForegroundColor = ColorPresets.Red;
                        rc.PrintLine(Prompt, x, y, LineAlignment.Left);
                        
                        // Entry i is printed on row y + 1 + i, below the red prompt; the selected
                        // entry is white and the rest are gray.
                        for (int i = 0; i < Options.Length; i++)
                        {
                            rc.ForegroundColor = ColorPresets.Gray;
                            if (i == Selection)
                            {
                                rc.ForegroundColor = ColorPresets.White;
                            }
                            // Letter labels appear only when both UseLetters and Cancelable are
                            // set, and never on the cancel entry.
                            rc.PrintLine(((UseLetters) && Cancelable && i != CancelItem ? "(" + ItemChar(i) + ") " : "") + (i == (Options.Length - 1) && ManualCancel == true ? "CANCEL" : Options[i].ToString()), x, y + 1 + i, LineAlignment.Left);
                        }
                        base.EndDraw(rc);
                    }
                }

                private char ItemChar(int Item)
                {
                    // Maps 0 to 'a', 1 to 'b' and so on; the letter is both the printed label and
                    // the key tested.
                    return Convert.ToChar('a' + Item);
                }
            }
        }
    }
}
