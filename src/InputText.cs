/*
 * Prompts for a line of text: the prompt appears in red at the screen centre, with the typed
 * buffer under it. The constructor draws the first frame, and Process polls input without waiting
 * until HandleInput returns false, then returns the buffer. Accept finishes only when the length
 * is between Min and Max. Printable characters and space are appended while the buffer is under
 * Max, and Backspace removes the last character.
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
            public class InputText : GameState<string>
            {
                private string Prompt;
                private string Buffer = "";
                private bool Cancelable;
                /// <summary>
                /// Inclusive length bounds that Accept enforces; Max also caps typing and sets the
                /// width the field is centred on.
                /// </summary>
                private int Min, Max;
                public InputText(string Prompt, bool Cancelable, int Min, int Max, int x, int y)
                {
                    this.Prompt = Prompt;
                    this.Cancelable = Cancelable;
                    this.Min = Min;
                    this.Max = Max;
                    this.ClearBeforeDrawing = true;
                    Draw();
                }

                public override string Process()
                {
                    do 
                    {

                    } while (HandleInput());

                    return Buffer;
                }

                public static string Run(int x, int y, string Prompt, bool Cancelable, int Min, int Max)
                {
                    return new InputText(Prompt, Cancelable, Min, Max, x, y).Process();
                }

                public override bool HandleInput()
                {
                    if (!base.HandleInput())
                    {
                        return false;
                    }
                    if (Input.Check(Key.Accept))
                    {
                        // Outside the bounds, Accept is ignored and typing goes on, so with Min 1
                        // an empty name cannot be accepted.
                        if (Buffer.Length >= Min && Buffer.Length <= Max)
                        {
                            return false;
                        }
                    }
                    // Space, code 32, is handled here because the printable range below starts
                    // above 32.
                    if (Input.Check(KeyCode.Space))
                    {
                        if (Buffer.Length < Max)
                        {
                            Buffer += " ";
                            Draw();
                        }
                    }
                    if (Input.Check(KeyCode.Backspace))
                    {
                        if (Buffer.Length > 0)
                        {
                            Buffer = Buffer.Remove(Buffer.Length - 1);
                            Draw();
                        }
                    }
                    // A cancel still returns whatever is in the buffer.
                    if (Input.Check(Key.Quit) && Cancelable)
                    {
                        return false;
                    }
                    // Codes 33 to 126 are the printable ASCII characters other than space.
                    if (Input.Character > 32 && Input.Character < 127)
                    {
                        if (Buffer.Length < Max)
                        {
                            Buffer += Convert.ToChar(Input.Character);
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
                        // With an 80 by 50 console, the centre is (40, 25).
                        int ScreenCenterX = Convert.ToInt16(Math.Floor((Convert.ToDouble(RootConsole.Width) / 2)));
                        int ScreenCenterY = Convert.ToInt16(Math.Floor((Convert.ToDouble(RootConsole.Height) / 2)));
                        rc.ForegroundColor = ColorPresets.Red;
                        rc.PrintLine(Prompt, ScreenCenterX, ScreenCenterY, LineAlignment.Center);
                        rc.ForegroundColor = ColorPresets.White;
                        // The buffer starts Max / 2 columns left of centre; with Max 12 and centre
                        // 40, it starts at column 34.
                        rc.PrintLine(Buffer, ScreenCenterX - Max / 2, ScreenCenterY + 1, LineAlignment.Left);
                        // The cursor sits just past the last character (column 39 for 5 characters
                        // in that example) and becomes a blank once Max is reached.
                        rc.PutChar(ScreenCenterX + Buffer.Length - Max / 2, ScreenCenterY + 1,
                            (Buffer.Length < Max ? '_' : ' '));
                        base.EndDraw(rc);
                    }
                }
            }
        }
    }
}
