// A plain stand-in for the Jypeli game library, written from the six games' own calls: it draws
// and plays nothing. Run() reads the player's input as typed commands from standard input, runs
// the game's own code on a fixed step of 1/60 s, and prints what a player would see and hear.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using Jypeli.Controls;
using Jypeli.Widgets;
using Jypeli.WP7;

namespace Jypeli
{
    public class Game : IDisposable
    {
        internal static Game Instance;
        readonly List<GameObject> objects = new List<GameObject>();
        bool exiting;

        public Game()
        {
            Instance = this;
            DataStorage = new DataStorage(GetType().Name);
            Level = new Level(this);
            Camera = new Camera(this);
            Mouse = new Mouse(this);
            TouchPanel = new TouchPanel(this);
        }

        public static ScreenView Screen { get; } = new ScreenView();
        public static DataStorage DataStorage { get; private set; }

        /// <summary>
        /// Setting this has no effect in this stub; in Jypeli it makes the game window fill the
        /// screen.
        /// </summary>
        public bool IsFullScreen { get; set; }
        public Level Level { get; }
        public Camera Camera { get; }
        public Keyboard Keyboard { get; } = new Keyboard();
        public Mouse Mouse { get; }
        public TouchPanel TouchPanel { get; }
        public Accelerometer Accelerometer { get; } = new Accelerometer();
        public PhoneBackButton PhoneBackButton { get; } = new PhoneBackButton();
        public Phone Phone { get; } = new Phone();
        public MessageDisplay MessageDisplay { get; } = new MessageDisplay();
        public MediaPlayer MediaPlayer { get; } = new MediaPlayer();

        Controller[] Controllers => new Controller[] { Keyboard, Mouse, TouchPanel, Accelerometer, PhoneBackButton };

        /// <summary>
        /// No content file is opened by this method or by LoadSoundEffect; Jypeli loads the named
        /// asset from the game's content and fails when it is missing.
        /// </summary>
        public static Image LoadImage(string name) => new Image(name);

        public static Image[] LoadImages(params string[] names) => names.Select(LoadImage).ToArray();

        public static SoundEffect LoadSoundEffect(string name) => new SoundEffect(name);

        public virtual void Begin() { }

        /// <summary>Runs by default when the phone brings the game back.</summary>
        public virtual void Continue() => Begin();

        /// <summary>
        /// Empty in this stub; in XNA's Game, which Jypeli's Game extends, the base method raises
        /// the Deactivated event.
        /// </summary>
        protected virtual void OnDeactivated(object sender, EventArgs args) { }

        /// <summary>Begin, then one typed command a line until the input ends or the game exits.</summary>
        public void Run()
        {
            Begin();
            string line;
            while (!exiting && (line = Console.ReadLine()) != null)
            {
                line = line.Trim();
                if (line.Length > 0 && !line.StartsWith("#")) Command(line);
            }
        }

        void Command(string line)
        {
            string[] words = line.Split(' ', 2);
            string argument = words.Length > 1 ? words[1].Trim() : "";
            switch (words[0])
            {
                case "key": Tap(down => Keyboard.Hold(Enum.Parse<Key>(argument), down)); break;
                case "hold": Keyboard.Hold(Enum.Parse<Key>(argument), true); break;
                case "release": Keyboard.Hold(Enum.Parse<Key>(argument), false); break;
                case "wait":
                    for (int i = 1; i < Math.Round(double.Parse(argument, CultureInfo.InvariantCulture) * 60); i++) Frame();
                    break;
                case "click": Tap(down => Mouse.Press(Point(argument), down)); break;
                case "move": Mouse.Move(Point(argument)); break;
                case "touch": Tap(down => TouchPanel.Press(Point(argument), down)); break;
                case "tilt": Accelerometer.Tilt(Point(argument)); break;
                case "back": PhoneBackButton.Press(); break;
                case "type": if (TopWindow != null) TopWindow.Typed = argument; break;
                case "ok": TopWindow?.Ok(); break;
                case "no": TopWindow?.Close(); break;
                case "deactivate": OnDeactivated(this, EventArgs.Empty); break;
                case "resume": Continue(); break;
                case "show": Show(); break;
                default: Console.Error.WriteLine("unknown command: " + line); break;
            }
            Frame();
        }

        /// <summary>Presses for one frame and lets go, so Released listeners fire in the next.</summary>
        void Tap(Action<bool> press)
        {
            press(true);
            Frame();
            press(false);
        }

        static Vector Point(string text)
        {
            double[] xy = text.Split(' ', StringSplitOptions.RemoveEmptyEntries).Select(w => double.Parse(w, CultureInfo.InvariantCulture)).ToArray();
            return new Vector(xy[0], xy[1]);
        }

        Window TopWindow => objects.OfType<Window>().LastOrDefault();

        void Frame()
        {
            if (!exiting) Update(new Time(TimeSpan.FromTicks(TimeSpan.TicksPerSecond / 60)));
        }

        /// <summary>One frame: input, timers, objects, physics, then the camera.</summary>
        protected virtual void Update(Time time)
        {
            double seconds = time.SinceLastUpdate.TotalSeconds;
            Keyboard.Update();
            Mouse.Update();
            TouchPanel.Update();
            Timer.Tick(seconds);
            foreach (GameObject obj in objects.ToArray())
            {
                if (obj.game != this) continue;
                obj.Age += seconds;
                if (obj.Age >= obj.MaximumLifetime.TotalSeconds)
                {
                    obj.Destroy();
                    continue;
                }
                obj.Animation?.Advance(seconds);
                if (obj.IsUpdated) obj.Update(time);
            }
            StepPhysics(seconds);
            Camera.Update();
        }

        internal virtual void StepPhysics(double seconds) { }

        internal T[] Shown<T>() => objects.OfType<T>().ToArray();

        /// <summary>The game objects (not widgets) whose boxes hold the world point.</summary>
        public List<GameObject> GetObjectsAt(Vector position) => objects.Where(o => !(o is Widget) && o.Contains(position)).ToList();

        public void Add(GameObject obj) => Add(obj, 0);

        /// <summary>Layers order the drawing; an object already in the game stays as it is.</summary>
        public void Add(GameObject obj, int layer)
        {
            if (obj.game == this || obj.IsDestroyed) return;
            obj.game = this;
            obj.Layer = layer;
            obj.Age = 0;
            objects.Add(obj);
            (obj as Window)?.Open();
        }

        public void Remove(GameObject obj)
        {
            if (obj.game != this) return;
            obj.game = null;
            objects.Remove(obj);
        }

        /// <summary>Every object, widget, listener and collision handler goes, and every timer stops.</summary>
        public void ClearAll()
        {
            Timer.StopAll();
            foreach (GameObject obj in objects) obj.game = null;
            objects.Clear();
            ClearControls();
            ClearCollisionHandlers();
        }

        internal virtual void ClearCollisionHandlers() { }

        public void ClearControls()
        {
            foreach (Controller controller in Controllers) controller.ClearListeners();
        }

        /// <summary>
        /// Prints each help text to the console in this stub; Jypeli shows the control help on the
        /// game screen.
        /// </summary>
        public void ShowControlHelp()
        {
            foreach (Controller controller in Controllers)
                foreach (Listener listener in controller.Listeners)
                    if (!string.IsNullOrEmpty(listener.Help))
                        Console.WriteLine("help: " + listener.Control + ": " + listener.Help);
        }

        public void ConfirmExit()
        {
            Add(new MessageWindow("Quit the game?") { OkAction = Exit });
        }

        public void Exit() => exiting = true;

        /// <summary>
        /// Empty in this stub, so the using blocks in the games' Main methods release nothing;
        /// Jypeli's Game, built on XNA's Game, frees its graphics and content resources on Dispose.
        /// </summary>
        public void Dispose() { }

        /// <summary>Stores the game's [Save] fields of simple types.</summary>
        public void SaveGame(string name)
        {
            Dictionary<string, string> values = new Dictionary<string, string>();
            foreach (FieldInfo field in SavedFields())
                values[field.Name] = Convert.ToString(field.GetValue(this), CultureInfo.InvariantCulture);
            DataStorage.Save(values, name);
        }

        public void LoadGame(string name)
        {
            Dictionary<string, string> values = DataStorage.Load(new Dictionary<string, string>(), name);
            foreach (FieldInfo field in SavedFields())
                if (values.TryGetValue(field.Name, out string value))
                    field.SetValue(this, Convert.ChangeType(value, field.FieldType, CultureInfo.InvariantCulture));
        }

        IEnumerable<FieldInfo> SavedFields()
        {
            return GetType().GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                .Where(f => f.IsDefined(typeof(SaveAttribute)) && (f.FieldType.IsPrimitive || f.FieldType == typeof(string)));
        }

        /// <summary>The camera, the level, then each shown object and widget, back to front.</summary>
        void Show()
        {
            Console.WriteLine("camera: position " + Camera.Position + ", zoom " + Number(Camera.ZoomFactor));
            string level = "level: size " + Number(Level.Width) + " x " + Number(Level.Height) + ", background " + Level.BackgroundColor;
            if (Level.Background.Image != null) level += ", image " + Level.Background.Image;
            if (Level.Background.Stars > 0) level += ", stars " + Level.Background.Stars;
            Console.WriteLine(level);
            foreach (GameObject obj in objects.Where(o => !(o is Widget)).OrderBy(o => o.Layer)) obj.Print("");
            foreach (Widget widget in objects.OfType<Widget>()) widget.Print("");
            Console.WriteLine();
        }

        internal static string Number(double value)
        {
            return (Math.Round(value, 2) + 0.0).ToString("0.##", CultureInfo.InvariantCulture);
        }
    }

    /// <summary>The screen: 1024 x 768, its origin at the centre, y up.</summary>
    public class ScreenView
    {
        /// <summary>
        /// Fixed at these sizes in this stub whatever the display; in Jypeli the screen size
        /// follows the actual window or device.
        /// </summary>
        public double Width => 1024;
        public double Height => 768;
        public double Left => -Width / 2;
        public double Right => Width / 2;
        public double Top => Height / 2;
        public double Bottom => -Height / 2;
        public double RightSafe => Right;
        public double TopSafe => Top;
        public Vector Center => Vector.Zero;
    }

    /// <summary>Maps the world to the screen: screen = (world - Position) * ZoomFactor.</summary>
    public class Camera
    {
        readonly Game game;
        GameObject followed;

        internal Camera(Game game)
        {
            this.game = game;
        }

        public Vector Position;

        public double Y
        {
            get => Position.Y;
            set => Position.Y = value;
        }

        public double ZoomFactor { get; set; } = 1;
        public Vector FollowOffset { get; set; }

        public void Follow(GameObject obj) => followed = obj;

        public void ZoomToLevel()
        {
            followed = null;
            ZoomFactor = Math.Min(Game.Screen.Width / game.Level.Width, Game.Screen.Height / game.Level.Height);
            Position = game.Level.Center;
        }

        public Vector ScreenToWorld(Vector screen) => screen / ZoomFactor + Position;

        internal Vector WorldToScreen(Vector world) => (world - Position) * ZoomFactor;

        internal void Update()
        {
            if (followed != null) Position = followed.Position + FollowOffset;
        }
    }

    public class Background
    {
        internal int Stars;

        public Image Image { get; set; }
        public Vector Size { get; set; }
        /// <summary>
        /// Size and MovesWithCamera are stored and never read in this stub; in Jypeli they set how
        /// the background image is drawn.
        /// </summary>
        public bool MovesWithCamera { get; set; }

        /// <summary>
        /// Only the count is kept, for the show command to print; Jypeli draws that many stars at
        /// random places on the background.
        /// </summary>
        public void CreateStars(int count) => Stars = count;
    }

    /// <summary>The world's extent, centred on the origin; its borders are static thin walls.</summary>
    public class Level
    {
        const double BorderThickness = 10;
        readonly Game game;

        internal Level(Game game)
        {
            this.game = game;
        }

        public double Width { get; set; } = Game.Screen.Width;
        public double Height { get; set; } = Game.Screen.Height;
        public double Left => -Width / 2;
        public double Right => Width / 2;
        public double Top => Height / 2;
        public double Bottom => -Height / 2;
        public Vector Center => Vector.Zero;
        public Color BackgroundColor { get; set; } = Color.Black;
        public Background Background { get; } = new Background();

        public PhysicsObject CreateLeftBorder() => Border(Left - BorderThickness / 2, 0, BorderThickness, Height + 2 * BorderThickness);
        public PhysicsObject CreateRightBorder() => Border(Right + BorderThickness / 2, 0, BorderThickness, Height + 2 * BorderThickness);
        public PhysicsObject CreateBottomBorder() => Border(0, Bottom - BorderThickness / 2, Width + 2 * BorderThickness, BorderThickness);
        public PhysicsObject CreateTopBorder() => Border(0, Top + BorderThickness / 2, Width + 2 * BorderThickness, BorderThickness);

        public PhysicsObject CreateTopBorder(double restitution, bool isVisible)
        {
            PhysicsObject border = CreateTopBorder();
            border.Restitution = restitution;
            border.IsVisible = isVisible;
            return border;
        }

        PhysicsObject Border(double x, double y, double width, double height)
        {
            PhysicsObject border = PhysicsObject.CreateStaticObject(width, height);
            border.Position = new Vector(x, y);
            game.Add(border);
            return border;
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class SaveAttribute : Attribute { }
}
