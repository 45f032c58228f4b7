// Stand-in for Microsoft XNA Framework 3.1 (not available here): keyboard and mouse read from the
// game's window; no gamepad is ever connected.
using System.Collections.Generic;
using System.Windows.Forms;

namespace Microsoft.Xna.Framework.Input
{
    /// <summary>Windows virtual-key codes, as in XNA.</summary>
    public enum Keys
    {
        Back = 8,
        Enter = 13,
        Escape = 27,
        P = 80
    }

    public enum ButtonState { Released, Pressed }

    public enum Buttons { A, Back, Start }

    /// <summary>The keys or buttons held in the game's window, and those pressed since the last poll.</summary>
    internal class Latch<T>
    {
        readonly HashSet<T> held = new HashSet<T>();
        readonly HashSet<T> tapped = new HashSet<T>();

        public void Press(T item)
        {
            held.Add(item);
            tapped.Add(item);
        }

        public void Release(T item)
        {
            held.Remove(item);
        }

        /// <summary>
        /// A key pressed and released between two polls still shows as down in the next poll, and
        /// that poll clears it, so a second GetState in the same frame misses it; XNA reports only
        /// the state at the moment of the call, so such a tap could be missed there instead.
        /// </summary>
        public HashSet<T> Poll()
        {
            var down = new HashSet<T>(held);
            down.UnionWith(tapped);
            tapped.Clear();
            return down;
        }
    }

    public struct KeyboardState
    {
        HashSet<Keys> pressed;

        internal KeyboardState(HashSet<Keys> pressed)
        {
            this.pressed = pressed;
        }

        public bool IsKeyDown(Keys key)
        {
            return pressed != null && pressed.Contains(key);
        }
    }

    public static class Keyboard
    {
        internal static readonly Latch<Keys> Pressed = new Latch<Keys>();

        public static KeyboardState GetState()
        {
            return new KeyboardState(Pressed.Poll());
        }
    }

    public struct MouseState
    {
        public int X { get; internal set; }
        public int Y { get; internal set; }
        public ButtonState LeftButton { get; internal set; }
        public ButtonState RightButton { get; internal set; }
    }

    public static class Mouse
    {
        internal static int X, Y;
        internal static readonly Latch<MouseButtons> Pressed = new Latch<MouseButtons>();

        public static MouseState GetState()
        {
            HashSet<MouseButtons> down = Pressed.Poll();
            return new MouseState
            {
                X = X,
                Y = Y,
                LeftButton = down.Contains(MouseButtons.Left) ? ButtonState.Pressed : ButtonState.Released,
                RightButton = down.Contains(MouseButtons.Right) ? ButtonState.Pressed : ButtonState.Released
            };
        }
    }

    public struct GamePadButtons
    {
        public ButtonState Start { get { return ButtonState.Released; } }
    }

    public struct GamePadTriggers
    {
        public float Left { get { return 0; } }
        public float Right { get { return 0; } }
    }

    public struct GamePadThumbSticks
    {
        public Vector2 Left { get { return Vector2.Zero; } }
    }

    /// <summary>The state of a controller that is not connected: nothing pressed.</summary>
    public struct GamePadState
    {
        public GamePadButtons Buttons { get { return new GamePadButtons(); } }
        public GamePadTriggers Triggers { get { return new GamePadTriggers(); } }
        public GamePadThumbSticks ThumbSticks { get { return new GamePadThumbSticks(); } }

        public bool IsButtonDown(Buttons button)
        {
            return false;
        }
    }

    public struct GamePadCapabilities
    {
        public bool IsConnected { get { return false; } }
    }

    public static class GamePad
    {
        public static GamePadState GetState(PlayerIndex index)
        {
            return new GamePadState();
        }

        public static GamePadCapabilities GetCapabilities(PlayerIndex index)
        {
            return new GamePadCapabilities();
        }
    }
}
