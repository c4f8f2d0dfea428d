// A plain stand-in for the Jypeli game library, written from the six games' own calls: it draws
// and plays nothing. Widgets live on the screen; windows print their text when they open and
// answer the typed commands `type`, `ok` and `no`.
using System;
using System.Collections.Generic;
using Jypeli.Widgets;

namespace Jypeli
{
    public class VerticalLayout
    {
        public double Spacing { get; set; }
        public double TopPadding { get; set; }
        public double BottomPadding { get; set; }
        public double LeftPadding { get; set; }
        public double RightPadding { get; set; }
    }

    /// <summary>A box on the screen: its position is a screen point.</summary>
    public class Widget : GameObject
    {
        readonly List<Widget> children = new List<Widget>();

        public Widget(double width, double height) : base(width, height) { }

        public Widget(VerticalLayout layout) : base(0, 0) { }

        public Color BorderColor { get; set; }

        public void Add(Widget child) => children.Add(child);

        internal override bool IsAt(Vector screen) => game != null && Contains(screen);

        internal override string Place => "screen " + Position;

        internal override void Print(string indent)
        {
            if (!IsVisible) return;
            base.Print(indent);
            foreach (Widget child in children) child.Print(indent + "  ");
        }
    }

    public class Label : Widget
    {
        Func<string> bound;

        public Label() : this("") { }

        public Label(string text) : this(10 * text.Length, 20, text) { }

        public Label(double width, double height) : this(width, height, "") { }

        public Label(double width, double height, string text) : base(width, height)
        {
            Text = text;
        }

        public string Text { get; set; }
        public string Title { get; set; }
        public Color TextColor { get; set; } = Color.Black;
        public Font Font { get; set; }
        public HorizontalAlignment HorizontalAlignment { get; set; }

        /// <summary>From now on the label shows the meter's value.</summary>
        public void BindTo(IntMeter meter) => bound = () => meter.Value.ToString();

        internal override string ShownText => (Title != null ? Title + ": " : "") + (bound != null ? bound() : Text);
    }
}

namespace Jypeli.Widgets
{
    public class BarGauge : Widget
    {
        DoubleMeter meter;

        public BarGauge(double width, double height) : base(width, height) { }

        public Color BarColor { get; set; }

        public void BindTo(DoubleMeter meter) => this.meter = meter;

        internal override string ShownText => meter == null ? null : Game.Number(meter.Value) + "/" + Game.Number(meter.MaxValue);
    }

    /// <summary>A left click on it fires Clicked.</summary>
    public class PushButton : Widget
    {
        public PushButton(double width, double height, Image image) : base(width, height)
        {
            Image = image;
        }

        public Image ImageHover { get; set; }
        public event Action Clicked;

        internal void Click() => Clicked?.Invoke();
    }

    /// <summary>The topmost open window answers `ok` and `no`, and takes `type` into its text field.</summary>
    public class Window : Widget
    {
        internal readonly string Message;
        internal string Typed = "";
        internal Action OkAction;

        internal Window(string message) : base(400, 200)
        {
            Message = message;
        }

        public delegate void WindowHandler(Window sender);

        public event WindowHandler Closed;

        internal override string ShownText => Message;

        internal virtual void Open() => Say(Message);

        internal virtual void Ok()
        {
            OkAction?.Invoke();
            Close();
        }

        internal void Close()
        {
            game?.Remove(this);
            Closed?.Invoke(this);
        }

        internal static void Say(string text)
        {
            foreach (string line in text.Split('\n')) Console.WriteLine("window: " + line);
        }
    }

    public class MessageWindow : Window
    {
        public MessageWindow(string message) : base(message) { }
    }

    /// <summary>
    /// Shows a score list; when the score makes the list it asks for a name, and `ok` enters the
    /// typed name.
    /// </summary>
    public class HighScoreWindow : Window
    {
        readonly string caption, nameMessage;
        readonly ScoreList list;
        readonly double score;

        public HighScoreWindow(string title, string message, ScoreList list, double score) : this(title, null, message, list, score) { }

        public HighScoreWindow(string title, string caption, string message, ScoreList list, double score) : base(title)
        {
            this.caption = caption;
            nameMessage = message;
            this.list = list;
            this.score = score;
        }

        internal override void Open()
        {
            Say(Message);
            if (caption != null) Say(caption);
            if (list.Qualifies(score)) Say(nameMessage.Replace("%p", Game.Number(score)));
            Say(list.ToString());
        }

        internal override void Ok()
        {
            if (list.Qualifies(score))
            {
                list.Add(Typed, score);
                Say(list.ToString());
            }
            Close();
        }
    }
}
