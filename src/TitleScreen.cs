/*
 * Shows the title screen: a logo and a NEW GAME / QUIT menu over an animated green noise
 * background, with a line of text on the bottom row. It reuses SelectFromList for the options and
 * selection. Unlike the base, it polls input without waiting and redraws on every poll, so the
 * background keeps moving while the menu waits. Process returns the selected index, 0 for NEW GAME
 * and 1 for QUIT.
 */
using System;
using libtcodWrapper;

namespace ZDay
{
    partial class Game
    {
        public static partial class State
        {
            public class TitleScreen : State.SelectFromList<string>
            {
                float noise_dx, noise_dy;
                float noise_zoom = 3f;
                TCODNoise noise = new TCODNoise(2);

                /// <summary>
                /// CancelItem 1 points at QUIT, so no CANCEL entry is appended; x 4 and y 23 place
                /// the logo and menu.
                /// </summary>
                public TitleScreen()
                    : base("", new string[] {"NEW GAME", "QUIT"}, false, true, 1, 4, 23)
                {
                    Selection = 0;
                    Draw();
                }

                public int Process()
                {
                    do
                    { }
                    while (HandleInput());
                    return Selection;
                }

                public static int Run()
                {
                    return (new State.TitleScreen()).Process();
                }

                public override bool HandleInput()
                {
                    // Polls without waiting, so the loop keeps redrawing the animated background.
                    if (!base.HandleInput(false))
                    {
                        return false;
                    }
                    Draw();
                    if (Input.Check(Key.Accept))
                    {
                        return false;
                    }
                    // The first Quit moves the highlight to QUIT, and a second Quit while it is
                    // highlighted returns, giving 1.
                    if (Input.Check(Key.Quit))
                    {
                        if (Selection == CancelItem)
                        {
                            return false;
                        }
                        Selection = CancelItem;
                    }
                    // Same wrapping movement as in SelectFromList, over the two entries.
                    if (Input.Check(Key.South))
                    {
                        Selection++;
                        if (Selection >= Options.Length)
                        {
                            Selection -= Options.Length;
                        }
                    }
                    if (Input.Check(Key.North))
                    {
                        Selection--;
                        if (Selection < 0)
                        {
                            Selection += Options.Length;
                        }
                    }
                    return true;
                }

                public override void Draw()
                {
                    using (RootConsole rc = RootConsole.GetInstance())
                    {
                        base.BeginDraw(rc);
                        // Options start 4 rows below the top of the logo, which puts them on rows
                        // 27 and 28 here.
                        int Spacing = 4;
                        rc.ForegroundColor = ColorPresets.Red;
                        string[] Logo = { "__   _        ", 
                                                " /__| \\ /\\\\_/ ", 
                                                "/_  |_//--\\|  " };
                        for (int i = 0; i < Logo.Length; i++)
                        {
                            rc.PrintLine(Logo[i], x, y + i, LineAlignment.Left);
                        }

                        for (int i = 0; i < Options.Length; i++)
                        {
                            rc.ForegroundColor = ColorPresets.Gray;
                            if (i == Selection)
                            {
                                rc.ForegroundColor = ColorPresets.White;
                            }
                            rc.PrintLine((i == (Options.Length - 1) && ManualCancel == true ? "CANCEL" : Options[i].ToString()), x, y + Spacing + i, LineAlignment.Left);
                        }
                        rc.ForegroundColor = ColorPresets.Gray;
                        // This is the background colour that the Add flag below blends into the
                        // bottom row.
                        rc.BackgroundColor = Color.FromRGB(15, 20, 10);
                        // Drawn after the logo and menu, changing only cell backgrounds, so their
                        // text stays.
                        RenderNoise(rc);
                        // Printed on row 49, the last of the 50 rows, across 64 columns.
                        rc.PrintLineRect("Copyright (C) 2009 Garvelio. All rights reserved.", 0, 49, 64, 1, new Background(BackgroundFlag.Add), LineAlignment.Left);
                        base.EndDraw(rc);
                    }
                }
                public void RenderNoise(RootConsole rc)
                {
                    float noise_octaves = 4f;
                    // The x offset drifts by 0.005 each frame, scrolling the pattern.
                    noise_dx += 0.005f;
                    // Both the zoom and dy swing between 2 and 4 with the elapsed time; the zoom's
                    // sine repeats about every 62.8 seconds and dy's about every 31.4.
                    noise_zoom = 3f - (float)System.Math.Sin(0.0001 * TCODSystem.ElapsedMilliseconds);
                    noise_dy = 3f + (float)System.Math.Sin(0.0002 * TCODSystem.ElapsedMilliseconds);
                    for (int y = 0; y < RootConsole.Height; y++)
                    {
                        for (int x = 0; x < RootConsole.Width; x++)
                        {
                            float[] f = new float[2];
                            float value = 0f;
                            byte c;
                            Color col = new Color();
                            f[0] = noise_zoom * x / RootConsole.Width + noise_dx;
                            f[1] = noise_zoom * y / RootConsole.Height + noise_dy;
                            value = noise.GetWaveletTurbulence(f, noise_octaves);
                            // Maps turbulence -1..1 onto 0..255 with no fade; a value of 0.2 gives
                            // 153.
                            c = (byte)((value + 1.0f) / 2.0f * 255.0f);
                            // Fixed weights give a dark green; c = 200 yields (36, 60, 10).
                            col = Color.FromRGB((byte)(c * 0.18), (byte)(c * 0.3), (byte)(c * 0.05));
                            rc.SetCharBackground(x, y, col, Background.Set);
                        }
                    }
                }
            }
        }
    }
}
