/*
 * Shows the game-over screen: "GAME OVER" centred over an animated noise background that first
 * zooms and drifts while shifting from green toward red, then fades to black. The constructor
 * draws one cleared frame. Process then polls input without waiting and redraws on every poll, so
 * each poll advances the animation one frame, until Quit or a force-quit ends it.
 */
using System;
using libtcodWrapper;

namespace ZDay
{
    partial class Game
    {
        public static partial class State
        {
            public class GameOver : GameState<bool>
            {
                /// <summary>
                /// noise_m rises from 0 to 1 and drives the first phase and the colour blend;
                /// noise_f is a brightness factor that falls to 0 in the second phase.
                /// </summary>
                float noise_dx, noise_dy, noise_m;
                float noise_f = 1f;
                float noise_zoom = 3f;
                TCODNoise noise = new TCODNoise(2);

                public GameOver()
                {
                    ClearBeforeDrawing = true;
                    Draw();
                }

                public override bool Process()
                {
                    // Later frames are not cleared; RenderNoise sets the background of every cell
                    // on each frame.
                    ClearBeforeDrawing = false;
                    do
                    { }
                    while (HandleInput());
                    return true;
                }

                public static bool Run()
                {
                    return (new State.GameOver()).Process();
                }

                public override bool HandleInput()
                {
                    if (!base.HandleInput())
                    {
                        return false;
                    }
                    Draw();
                    if (Input.Check(Key.Quit))
                    {
                        return false;
                    }
                    return true;
                }

                public override void Draw()
                {
                    using (RootConsole rc = RootConsole.GetInstance())
                    {
                        base.BeginDraw(rc);
                        rc.BackgroundColor = ColorPresets.Black;
                        rc.ForegroundColor = ColorPresets.White;
                        // The text is printed before the noise, which sets only cell backgrounds,
                        // so the text stays visible.
                        rc.PrintLine("GAME OVER", RootConsole.Width / 2, RootConsole.Height / 2, LineAlignment.Center);
                        RenderNoise(rc);
                        base.EndDraw(rc);
                    }
                }

                public void RenderNoise(RootConsole rc)
                {
                    float noise_octaves = 4f;
                    // noise_m rises by 0.005 per frame and is clamped to exactly 1f, so the
                    // equality test below becomes true after about 200 frames.
                    noise_m = Math.Min(1f, noise_m + 0.005f);
                    if (noise_m == 1f)
                    {
                        // Second phase: noise_f drops by 0.009 per frame and reaches 0 after about
                        // 112 frames, and the zoom shrinks faster as the brightness falls.
                        noise_dx -= 0.02f * (0.6f - noise_zoom);
                        noise_dy -= 0.01f * (1f - noise_zoom);
                        noise_f = System.Math.Max(0f, noise_f - 0.009f);
                        noise_zoom = System.Math.Max(0f, noise_zoom - 0.35f * (1f - noise_f));
                    }
                    else
                    {
                        // First phase: the zoom grows by less each frame as noise_m nears 1, while
                        // the sampling offsets drift.
                        noise_zoom += 0.025f * System.Math.Abs(1f - noise_m);
                        noise_dx -= 0.002f * noise_zoom * (1f - noise_zoom);
                        noise_dy -= 0.003f * noise_zoom;
                    }
                    for (int y = 0; y < RootConsole.Height; y++)
                    {
                        for (int x = 0; x < RootConsole.Width; x++)
                        {
                            float[] f = new float[2];
                            float value = 0f;
                            byte c;
                            Color col = new Color();
                            // Sampling coordinates run from the offset to the offset plus the zoom
                            // across the console, so a larger zoom shows more of the noise field.
                            f[0] = noise_zoom * x / RootConsole.Width + noise_dx;
                            f[1] = noise_zoom * y / RootConsole.Height + noise_dy;
                            value = noise.GetWaveletTurbulence(f, noise_octaves);
                            // Maps a turbulence value of -1..1 onto 0..255, scaled by noise_f; a
                            // value of 0 at full brightness gives 127.
                            c = (byte)((value + 1.0f) / 2.0f * 255.0f * noise_f);
                            // The channel weights move from (0.18, 0.3, 0.05) at noise_m 0, a dark
                            // green, to (0.30, 0.02, 0.01) at noise_m 1, a dark red; for c = 200
                            // at the end, the colour is (60, 4, 2).
                            col = Color.FromRGB((byte)(c * (0.18 + 0.12 * noise_m)), (byte)(c * (0.3 - 0.28 * noise_m)), (byte)(c * (0.05 - 0.04 * noise_m)));
                            rc.SetCharBackground(x, y, col, Background.Set);
                        }
                    }
                }
            }
        }
    }
}
