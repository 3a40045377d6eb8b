/*
 * Base class for the screen states. Process runs a state and returns its result of type T, Draw
 * redraws it, and HandleInput reads one round of input, returning false when the state should
 * stop. BeginDraw and EndDraw bracket each frame: BeginDraw clears first when ClearBeforeDrawing
 * is set, and EndDraw flushes at the end. Confirm and Notice open a list prompt on top of the
 * current state.
 */
using System;
using libtcodWrapper;

namespace ZDay
{
    partial class Game
    {
        public static partial class State
        {
            public class GameState<T>
            {
                /// <summary>
                /// Reset by each BeginDraw; EndDraw flushes only while it is false.
                /// </summary>
                public bool Flushed = false;
                public bool ClearBeforeDrawing = false;

                /// <summary>
                /// Screen position that subclasses use to place their output.
                /// </summary>
                public int x = 0, y = 0;

                public virtual T Process()
                {
                    return default(T);
                }

                public virtual void Draw()
                {

                }

                public virtual void BeginDraw(RootConsole rc)
                {
                    Flushed = false;
                    if (ClearBeforeDrawing)
                    {
                        GUI.Clear(rc);
                    }
                }

                public virtual void EndDraw(RootConsole rc)
                {
                    if (!Flushed)
                    {
                        GUI.Flush(rc);
                    }
                }

                public virtual bool HandleInput()
                {
                    return HandleInput(false);
                }

                /// <summary>
                /// Input.Check is called with the wait flag before any key is tested; the
                /// fullscreen toggle and force-quit are handled here for every state that calls the
                /// base method.
                /// </summary>
                public virtual bool HandleInput(bool WaitForPress)
                {
                    Input.Check(WaitForPress); 
                    if (Input.Check(Key.Fullscreen))
                    {
                        RootConsole.Fullscreen = !RootConsole.Fullscreen;
                        Draw();
                    }
                    else if (Input.Check(Key.ForceQuit))
                    {
                        return false;
                    }
                    return true;
                }

                public bool Confirm(string Prompt)
                {
                    // "Yes" is index 0, so converting the chosen index to bool and comparing it
                    // with false returns true only for "Yes".
                    return Convert.ToBoolean(State.SelectFromList<string>.Run(0, 0, Prompt, new string[] {"Yes", "No"}, false, true, 1)) == false;
                }

                public bool Notice(string Prompt)
                {
                    return Convert.ToBoolean(State.SelectFromList<string>.Run(0, 0, Prompt, new string[] { "OK"}, false, true, 1)) == false;
                }
            }
        }
    }
}
