// A plain stand-in for the Jypeli game library, written from the six games' own calls: the
// keyboard, the mouse, the touch screen, the tilt sensor and the back button take the typed
// commands of Game.Run and hand them to the games' listeners.
using System;
using System.Collections.Generic;
using Jypeli.WP7;
using Jypeli.Widgets;

namespace Jypeli
{
    /// <summary>
    /// Only these keys exist in this stub, while Jypeli's Key enumeration covers the whole
    /// keyboard.
    /// </summary>
    public enum Key { A, B, C, D, E, G, H, J, M, N, Q, R, S, T, U, V, W, X, Y, Z, D2, D3, D5, D6, D7, F1, F2, F12, Escape, Tab, Space, Left, Right, Up, Down, LeftShift, RightShift, RightControl }

    public enum ButtonState { Pressed, Released, Down, Up }

    /// <summary>
    /// Only the left button exists in this stub, while Jypeli's MouseButton also has the right and
    /// middle buttons.
    /// </summary>
    public enum MouseButton { Left }

    public class AnalogState
    {
        internal AnalogState(Vector state)
        {
            StateVector = state;
        }

        public Vector StateVector { get; }
    }
}

namespace Jypeli.Controls
{
    /// <summary>One registered handler with its extra arguments already bound.</summary>
    internal class Listener
    {
        internal object Control;
        internal ButtonState State;
        internal GameObject On;
        internal string Help;
        internal Action<object> Handler;
        internal bool Removed;
        internal bool Disabled;
    }

    public abstract class Controller
    {
        internal readonly List<Listener> Listeners = new List<Listener>();

        internal void Add(object control, ButtonState state, string help, Action<object> handler, GameObject on = null)
        {
            Listeners.Add(new Listener { Control = control, State = state, Help = help, Handler = handler, On = on });
        }

        internal void ClearListeners()
        {
            foreach (Listener listener in Listeners) listener.Removed = true;
            Listeners.Clear();
        }

        /// <summary>Disables or enables the listeners registered now that match; later ones are not touched.</summary>
        internal void SetDisabled(Func<Listener, bool> matches, bool disabled)
        {
            foreach (Listener listener in Listeners)
                if (matches(listener)) listener.Disabled = disabled;
        }

        /// <summary>Calls every listener that matches; one removed by an earlier handler is skipped.</summary>
        internal void Fire(Func<Listener, bool> matches, object argument)
        {
            foreach (Listener listener in Listeners.ToArray())
                if (!listener.Removed && !listener.Disabled && matches(listener))
                    listener.Handler(argument);
        }

        internal static bool Matches(ButtonState state, bool down, bool wasDown)
        {
            switch (state)
            {
                case ButtonState.Pressed: return down && !wasDown;
                case ButtonState.Released: return !down && wasDown;
                case ButtonState.Down: return down;
                default: return !down;
            }
        }
    }

    public class Keyboard : Controller
    {
        readonly HashSet<Key> down = new HashSet<Key>();
        HashSet<Key> wasDown = new HashSet<Key>();

        public void Listen(Key key, ButtonState state, Action handler, string help) => Add(key, state, help, _ => handler());

        public void Listen<T>(Key key, ButtonState state, Action<T> handler, string help, T p) => Add(key, state, help, _ => handler(p));

        public void Listen<T1, T2>(Key key, ButtonState state, Action<T1, T2> handler, string help, T1 p1, T2 p2)
        {
            Add(key, state, help, _ => handler(p1, p2));
        }

        public void Disable(Key key) => SetDisabled(l => (Key)l.Control == key, true);

        public void Enable(Key key) => SetDisabled(l => (Key)l.Control == key, false);

        internal void Hold(Key key, bool isDown)
        {
            if (isDown) down.Add(key);
            else down.Remove(key);
        }

        internal void Update()
        {
            Fire(l => Matches(l.State, down.Contains((Key)l.Control), wasDown.Contains((Key)l.Control)), null);
            wasDown = new HashSet<Key>(down);
        }
    }

    public class Mouse : Controller
    {
        readonly Game game;
        Vector cursor;
        bool down, wasDown;

        internal Mouse(Game game)
        {
            this.game = game;
        }

        /// <summary>
        /// Setting this shows or hides nothing in this stub; in Jypeli it decides whether the
        /// system mouse cursor is drawn over the game.
        /// </summary>
        public bool IsCursorVisible { get; set; }

        public Vector PositionOnWorld => game.Camera.ScreenToWorld(cursor);

        public bool IsCursorOn(GameObject obj) => obj.IsAt(cursor);

        public void ListenOn<T>(GameObject obj, MouseButton button, ButtonState state, Action<T> handler, string help, T p)
        {
            Add(button, state, help, _ => handler(p), obj);
        }

        public void ListenOn<T1, T2>(GameObject obj, MouseButton button, ButtonState state, Action<T1, T2> handler, string help, T1 p1, T2 p2)
        {
            Add(button, state, help, _ => handler(p1, p2), obj);
        }

        /// <summary>
        /// The trigger is ignored in this stub, so every move command fires the handler; Jypeli
        /// calls it only when the mouse has moved more than the trigger.
        /// </summary>
        public void ListenMovement(double trigger, Action<AnalogState> handler, string help)
        {
            Add("Mouse movement", ButtonState.Down, help, state => handler((AnalogState)state));
        }

        internal void Press(Vector screen, bool isDown)
        {
            cursor = screen;
            down = isDown;
        }

        internal void Move(Vector screen)
        {
            AnalogState movement = new AnalogState(screen - cursor);
            cursor = screen;
            Fire(l => l.Control is string, movement);
        }

        internal void Update()
        {
            if (down && !wasDown)
                foreach (PushButton button in game.Shown<PushButton>())
                    if (button.IsAt(cursor)) button.Click();
            Fire(l => l.Control is MouseButton && Matches(l.State, down, wasDown) && (l.On == null || l.On.IsAt(cursor)), null);
            wasDown = down;
        }
    }

    public class TouchPanel : Controller
    {
        readonly Game game;
        Touch touch;
        bool down, wasDown;

        internal TouchPanel(Game game)
        {
            this.game = game;
        }

        public void Listen(ButtonState state, Action<Touch> handler, string help) => Add("Touch", state, help, t => handler((Touch)t));

        public void Listen<T>(ButtonState state, Action<Touch, T> handler, string help, T p) => Add("Touch", state, help, t => handler((Touch)t, p));

        public void ListenOn(GameObject obj, ButtonState state, Action<Touch> handler, string help)
        {
            Add("Touch", state, help, t => handler((Touch)t), obj);
        }

        public void ListenOn<T>(GameObject obj, ButtonState state, Action<Touch, T> handler, string help, T p)
        {
            Add("Touch", state, help, t => handler((Touch)t, p), obj);
        }

        public void Disable(ButtonState state) => SetDisabled(l => l.State == state, true);

        public void Enable(ButtonState state) => SetDisabled(l => l.State == state, false);

        public void Clear() => ClearListeners();

        internal void Press(Vector screen, bool isDown)
        {
            if (isDown) touch = new Touch(screen, game.Camera.ScreenToWorld(screen));
            down = isDown;
        }

        internal void Update()
        {
            Fire(l => Matches(l.State, down, wasDown) && (l.On == null || l.On.IsAt(touch.PositionOnScreen)), touch);
            wasDown = down;
        }
    }

    public class Accelerometer : Controller
    {
        public Vector Reading { get; private set; }
        public AccelerometerCalibration Calibration { get; set; }

        /// <summary>
        /// Direction and sensitivity are ignored in this stub, so the handler runs on every tilt
        /// command; Jypeli fires it only for a tilt past the sensitivity in the given direction.
        /// </summary>
        public void Listen(AccelerometerDirection direction, AccelerometerSensitivity sensitivity, Action handler, string help)
        {
            Add("Accelerometer", ButtonState.Down, help, _ => handler());
        }

        public void ListenAnalog(AccelerometerSensitivity sensitivity, Action<AnalogState> handler, string help)
        {
            Add("Accelerometer", ButtonState.Down, help, state => handler((AnalogState)state));
        }

        internal void Tilt(Vector reading)
        {
            Reading = reading;
            Fire(l => true, new AnalogState(reading));
        }
    }

    public class PhoneBackButton : Controller
    {
        public void Listen(Action handler, string help) => Add("Back", ButtonState.Pressed, help, _ => handler());

        internal void Press() => Fire(l => true, null);
    }
}

namespace Jypeli.WP7
{
    public enum DisplayOrientation { Landscape, LandscapeLeft, Portrait }

    public enum DisplayResolution { Large }

    public enum AccelerometerDirection { AllDirections }

    public enum AccelerometerSensitivity { Low, Sensitive }

    public enum AccelerometerCalibration { Automatic }

    public class Touch
    {
        internal readonly Vector PositionOnScreen;

        internal Touch(Vector screen, Vector world)
        {
            PositionOnScreen = screen;
            PositionOnWorld = world;
        }

        public Vector PositionOnWorld { get; }
    }

    /// <summary>The phone around the game: its settings are plain and it does not vibrate.</summary>
    public class Phone
    {
        /// <summary>
        /// Setting the orientation or resolution changes nothing in this stub; in Jypeli they set
        /// how the phone's screen is laid out.
        /// </summary>
        public DisplayOrientation DisplayOrientation { get; set; }
        public DisplayResolution DisplayResolution { get; set; }

        public void Vibrate(int milliseconds) { }
    }
}
