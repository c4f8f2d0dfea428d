// A plain stand-in for the Jypeli game library, written from the six games' own calls: it draws
// and plays nothing. Values, pictures, sounds, animations, timers and meters.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

namespace Jypeli
{
    /// <summary>
    /// Image.FromFile only reads the file's bytes and keeps the path as the picture's name; Jypeli
    /// decodes the file into a drawable picture.
    /// </summary>
    public struct Vector
    {
        public double X;
        public double Y;

        public static readonly Vector Zero = new Vector(0, 0);

        public Vector(double x, double y)
        {
            X = x;
            Y = y;
        }

        public static Vector FromLengthAndAngle(double length, Angle angle)
        {
            return new Vector(length * Math.Cos(angle.Radians), length * Math.Sin(angle.Radians));
        }

        public static Vector operator +(Vector a, Vector b) => new Vector(a.X + b.X, a.Y + b.Y);
        public static Vector operator -(Vector a, Vector b) => new Vector(a.X - b.X, a.Y - b.Y);
        public static Vector operator *(Vector a, double k) => new Vector(a.X * k, a.Y * k);
        public static Vector operator /(Vector a, double k) => new Vector(a.X / k, a.Y / k);

        public override string ToString() => "(" + Game.Number(X) + ", " + Game.Number(Y) + ")";
    }

    public struct Angle
    {
        public static readonly Angle Zero = new Angle();
        public static readonly Angle StraightAngle = FromRadians(Math.PI);

        internal double Radians { get; private set; }

        internal static Angle FromRadians(double radians) => new Angle { Radians = radians };

        public static Angle operator +(Angle a, Angle b) => FromRadians(a.Radians + b.Radians);
    }

    public struct Color
    {
        public static readonly Color Black = new Color(0, 0, 0);
        public static readonly Color Blue = new Color(0, 0, 255);
        public static readonly Color Cyan = new Color(0, 255, 255);
        public static readonly Color Gray = new Color(128, 128, 128);
        public static readonly Color Green = new Color(0, 128, 0);
        public static readonly Color LightCyan = new Color(224, 255, 255);
        public static readonly Color MediumPurple = new Color(147, 112, 219);
        public static readonly Color Red = new Color(255, 0, 0);
        public static readonly Color White = new Color(255, 255, 255);
        public static readonly Color Yellow = new Color(255, 255, 0);
        public static readonly Color YellowGreen = new Color(154, 205, 50);

        readonly byte r, g, b, a;

        public Color(int red, int green, int blue, int alpha = 255)
        {
            r = (byte)red;
            g = (byte)green;
            b = (byte)blue;
            a = (byte)alpha;
        }

        public static bool operator ==(Color x, Color y) => x.Equals(y);
        public static bool operator !=(Color x, Color y) => !x.Equals(y);
        public override bool Equals(object obj) => obj is Color c && c.r == r && c.g == g && c.b == b && c.a == a;
        public override int GetHashCode() => (r << 24) | (g << 16) | (b << 8) | a;

        /// <summary>The name of a named colour, else its channels.</summary>
        public override string ToString()
        {
            foreach (FieldInfo field in typeof(Color).GetFields(BindingFlags.Public | BindingFlags.Static))
                if (Equals(field.GetValue(null)))
                    return field.Name;
            return "(" + r + ", " + g + ", " + b + ", " + a + ")";
        }

        internal static Color Between(Color x, Color y, double t)
        {
            return new Color((int)(x.r + (y.r - x.r) * t), (int)(x.g + (y.g - x.g) * t), (int)(x.b + (y.b - x.b) * t), (int)(x.a + (y.a - x.a) * t));
        }
    }

    public enum Shape { Rectangle, Circle, Triangle }

    public enum HorizontalAlignment { Left, Right }

    /// <summary>A picture known by its name: nothing is drawn, so no pixels are kept.</summary>
    public class Image
    {
        internal readonly string Name;

        internal Image(string name)
        {
            Name = name;
        }

        public static Image FromFile(string path)
        {
            File.ReadAllBytes(path);
            return new Image(path);
        }

        /// <summary>
        /// FromColor ignores the width and height and names the picture after the colour, while
        /// Jypeli builds a picture of that size.
        /// </summary>
        public static Image FromColor(int width, int height, Color color) => new Image(color.ToString());

        public override string ToString() => Name;
    }

    public class Animation
    {
        readonly Image[] frames;
        bool running;
        int rounds;
        double time;
        int frame;

        public Animation(Image[] frames)
        {
            this.frames = frames;
        }

        public double FPS { get; set; } = 25;
        public bool StopOnLastFrame { get; set; }

        internal Image CurrentFrame => frames[frame];

        public void Start() => Start(0);

        /// <summary>Plays the frames round after round; a positive count stops it after that many.</summary>
        public void Start(int rounds)
        {
            this.rounds = rounds;
            time = 0;
            frame = 0;
            running = true;
        }

        public void Stop()
        {
            running = false;
            time = 0;
            frame = 0;
        }

        public void Resume() => running = true;

        internal void Advance(double seconds)
        {
            if (!running) return;
            time += seconds;
            int shown = (int)(time * FPS + 1e-9);
            if (rounds > 0 && shown >= rounds * frames.Length)
            {
                running = false;
                frame = StopOnLastFrame ? frames.Length - 1 : 0;
                return;
            }
            frame = shown % frames.Length;
        }
    }

    public class Font
    {
        /// <summary>
        /// Font is an empty class here, so DefaultSmall carries no typeface or size.
        /// </summary>
        public static readonly Font DefaultSmall = new Font();
    }

    public class Time
    {
        internal Time(TimeSpan sinceLastUpdate)
        {
            SinceLastUpdate = sinceLastUpdate;
        }

        public TimeSpan SinceLastUpdate { get; }
    }

    /// <summary>Runs on game time: the game's loop ticks every started timer once a frame.</summary>
    public class Timer
    {
        static readonly List<Timer> running = new List<Timer>();
        double elapsed;
        int timesLeft;

        public double Interval { get; set; } = 1;
        public event Action Timeout;

        public void Start() => Start(0);

        /// <summary>Starts the timer; a positive count stops it after that many timeouts.</summary>
        public void Start(int times)
        {
            timesLeft = times;
            elapsed = 0;
            if (!running.Contains(this)) running.Add(this);
        }

        public void Stop() => running.Remove(this);

        internal static void StopAll() => running.Clear();

        public static void SingleShot(double seconds, Action action)
        {
            Timer timer = new Timer { Interval = seconds };
            timer.Timeout += action;
            timer.Start(1);
        }

        internal static void Tick(double seconds)
        {
            foreach (Timer timer in running.ToArray())
            {
                if (!running.Contains(timer)) continue;
                timer.elapsed += seconds;
                if (timer.elapsed + 1e-9 < timer.Interval) continue;
                timer.elapsed -= timer.Interval;
                if (timer.timesLeft > 0 && --timer.timesLeft == 0) timer.Stop();
                timer.Timeout?.Invoke();
            }
        }
    }

    public static class RandomGen
    {
        static readonly Random random = new Random();

        public static double NextDouble(double min, double max) => min + random.NextDouble() * (max - min);
        public static int NextInt(int max) => random.Next(max);
        public static int NextInt(int min, int max) => random.Next(min, max);
        public static bool NextBool() => random.Next(2) == 0;
        public static Angle NextAngle() => Angle.FromRadians(NextDouble(0, 2 * Math.PI));
        public static Color NextColor(Color first, Color second) => Color.Between(first, second, random.NextDouble());
    }

    /// <summary>A sound known by its name: playing it prints the name.</summary>
    public class SoundEffect
    {
        readonly string name;

        internal SoundEffect(string name)
        {
            this.name = name;
        }

        /// <summary>
        /// Play writes the name to the console instead of playing audio, and CreateSound only
        /// copies the name.
        /// </summary>
        public void Play() => Console.WriteLine("sound: " + name);

        public Sound CreateSound() => new Sound(name);
    }

    public class Sound
    {
        readonly string name;

        internal Sound(string name)
        {
            this.name = name;
        }

        public double Pitch { get; set; }

        /// <summary>
        /// Play writes the name and pitch instead of sounding the effect.
        /// </summary>
        public void Play() => Console.WriteLine("sound: " + name + " pitch " + Game.Number(Pitch));
    }

    public class MediaPlayer
    {
        /// <summary>
        /// Volume and IsRepeating are stored but never read, and Play only prints the song name.
        /// </summary>
        public double Volume { get; set; } = 1;
        public bool IsRepeating { get; set; }

        public void Play(string song) => Console.WriteLine("music: " + song);
    }

    public class MessageDisplay
    {
        public double X { get; set; }
        public Color TextColor { get; set; }
        public Font Font { get; set; }

        /// <summary>
        /// Add writes the message to the console, so X, TextColor and Font never change anything.
        /// </summary>
        public void Add(string message) => Console.WriteLine("message: " + message);
    }

    /// <summary>A value kept between MinValue and MaxValue that tells when it comes to either.</summary>
    public class Meter<T> where T : struct, IComparable<T>
    {
        readonly T initial;
        T value, min, max;

        protected Meter(T initial, T min, T max)
        {
            this.initial = value = initial;
            this.min = min;
            this.max = max;
        }

        public event Action<T> UpperLimit;
        public event Action<T> LowerLimit;

        public T MinValue
        {
            get => min;
            set { min = value; Value = this.value; }
        }

        public T MaxValue
        {
            get => max;
            set { max = value; Value = this.value; }
        }

        public T Value
        {
            get => value;
            set
            {
                if (value.CompareTo(max) > 0) value = max;
                if (value.CompareTo(min) < 0) value = min;
                if (value.Equals(this.value)) return;
                this.value = value;
                if (value.Equals(max)) UpperLimit?.Invoke(value);
                if (value.Equals(min)) LowerLimit?.Invoke(value);
            }
        }

        public void Reset() => Value = initial;
    }

    public class IntMeter : Meter<int>
    {
        public IntMeter(int value) : base(value, 0, int.MaxValue) { }

        public static implicit operator int(IntMeter meter) => meter.Value;
    }

    public class DoubleMeter : Meter<double>
    {
        public DoubleMeter(double value) : base(value, 0, double.MaxValue) { }

        public static implicit operator double(DoubleMeter meter) => meter.Value;
    }
}
