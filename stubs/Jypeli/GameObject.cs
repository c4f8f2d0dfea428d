// A plain stand-in for the Jypeli game library, written from the six games' own calls: it draws
// and plays nothing. The objects of the world and their plain physics.
using System;

namespace Jypeli
{
    /// <summary>A box in the world; `show` prints it.</summary>
    public class GameObject
    {
        static int created;
        internal readonly int Id = ++created;
        internal Game game;
        internal int Layer;
        internal double Age;
        public bool IsDestroyed { get; private set; }

        public GameObject(double width, double height) : this(width, height, Shape.Rectangle) { }

        public GameObject(double width, double height, Shape shape)
        {
            Size = new Vector(width, height);
            Shape = shape;
        }

        public Vector Position { get; set; }
        public Vector Size { get; set; }
        public Angle Angle { get; set; }
        public Shape Shape { get; set; }
        public Color Color { get; set; } = Color.White;
        public Image Image { get; set; }
        public Animation Animation { get; set; }
        public object Tag { get; set; } = "";
        public bool IsVisible { get; set; } = true;
        public bool IsUpdated { get; set; }
        public TimeSpan MaximumLifetime { get; set; } = TimeSpan.MaxValue;
        public bool IsAddedToGame => game != null;

        public double X
        {
            get => Position.X;
            set => Position = new Vector(value, Position.Y);
        }

        public double Y
        {
            get => Position.Y;
            set => Position = new Vector(Position.X, value);
        }

        public double Width => Size.X;
        public double Height => Size.Y;
        public double Left => X - Width / 2;
        public double Right => X + Width / 2;
        public double Top => Y + Height / 2;
        public double Bottom => Y - Height / 2;

        public virtual void Update(Time time) { }

        public void Destroy()
        {
            IsDestroyed = true;
            game?.Remove(this);
        }

        /// <summary>Whether the screen point lies on this object, which must be in the game.</summary>
        internal virtual bool IsAt(Vector screen) => game != null && Contains(game.Camera.ScreenToWorld(screen));

        /// <summary>
        /// Only the axis-aligned box is tested in this stub, whatever the Shape or Angle; Jypeli
        /// tests the object's real shape.
        /// </summary>
        internal bool Contains(Vector point) => Math.Abs(point.X - X) <= Width / 2 && Math.Abs(point.Y - Y) <= Height / 2;

        internal virtual string Place => "world " + Position + " screen " + game.Camera.WorldToScreen(Position);

        internal virtual string ShownText => null;

        internal virtual void Print(string indent)
        {
            if (!IsVisible) return;
            string line = indent + GetType().Name + " tag \"" + Tag + "\" " + Place + " size " + Game.Number(Width) + " x " + Game.Number(Height);
            if (Angle.Radians != 0) line += " angle " + Game.Number(Angle.Radians * 180 / Math.PI);
            line += " color " + Color;
            Image shown = Animation != null ? Animation.CurrentFrame : Image;
            if (shown != null) line += " image " + shown;
            if (ShownText != null) line += " text \"" + ShownText.Replace("\n", "\\n") + "\"";
            Console.WriteLine(line);
        }
    }

    public interface IPhysicsObject { }

    public delegate void CollisionHandler<O, T>(O collidingObject, T otherObject);

    /// <summary>An axis-aligned box that PhysicsGame moves, one fixed step a frame.</summary>
    public class PhysicsObject : GameObject, IPhysicsObject
    {
        internal bool IsStatic;
        internal bool Standing;
        internal Vector velocity;
        Vector force;

        public PhysicsObject(double width, double height) : base(width, height) { }

        public PhysicsObject(double width, double height, Shape shape) : base(width, height, shape) { }

        public static PhysicsObject CreateStaticObject(double width, double height) => CreateStaticObject(width, height, Shape.Rectangle);

        public static PhysicsObject CreateStaticObject(double width, double height, Shape shape)
        {
            return new PhysicsObject(width, height, shape) { IsStatic = true };
        }

        public double Mass { get; set; } = 1;
        public double Restitution { get; set; } = 0.5;
        public double LinearDamping { get; set; } = 1;
        public double AngularVelocity { get; set; }
        public double AngularAcceleration { get; set; }
        public double KineticFriction { get; set; }
        public bool CanRotate { get; set; } = true;
        public bool IgnoresExplosions { get; set; }
        public bool IgnoresCollisionResponse { get; set; }
        public bool IgnoresPhysicsLogics { get; set; }
        public bool IgnoresGravity { get; set; }

        public Vector Velocity
        {
            get => velocity;
            set => velocity = value;
        }

        public void Hit(Vector impulse) => velocity += impulse / Mass;

        /// <summary>The force acts in the next step.</summary>
        public void Push(Vector force) => this.force += force;

        public void Stop()
        {
            velocity = Vector.Zero;
            AngularVelocity = 0;
        }

        internal void Move(Vector gravity, double seconds)
        {
            Standing = false;
            if (!IgnoresGravity && !IgnoresPhysicsLogics) velocity += gravity * seconds;
            velocity += force / Mass * seconds;
            force = Vector.Zero;
            velocity *= LinearDamping;
            Position += velocity * seconds;
            // The angle turns even when CanRotate is false, and AngularAcceleration,
            // KineticFriction and IgnoresExplosions are never read in this stub; in Jypeli
            // CanRotate false keeps the body from turning.
            Angle += Angle.FromRadians(AngularVelocity * seconds);
        }

        /// <summary>
        /// Bodies collide as axis-aligned boxes in this stub, ignoring Shape and Angle; Jypeli's
        /// physics engine collides their true shapes.
        /// </summary>
        internal bool Overlaps(PhysicsObject other)
        {
            return OverlapX(other) >= -1e-6 && OverlapY(other) >= -1e-6;
        }

        double OverlapX(PhysicsObject other) => (Width + other.Width) / 2 - Math.Abs(X - other.X);
        double OverlapY(PhysicsObject other) => (Height + other.Height) / 2 - Math.Abs(Y - other.Y);

        /// <summary>
        /// Moves this object out of a static one along the axis of least overlap, and turns its
        /// speed along that axis back, times the smaller restitution.
        /// </summary>
        internal void PushOutOf(PhysicsObject wall)
        {
            double overlapX = Math.Max(0, OverlapX(wall));
            double overlapY = Math.Max(0, OverlapY(wall));
            double bounce = this is PlatformCharacter ? 0 : Math.Min(Restitution, wall.Restitution);
            if (overlapX < overlapY)
            {
                double side = X < wall.X ? -1 : 1;
                X += side * overlapX;
                if (velocity.X * side < 0) velocity.X *= -bounce;
            }
            else
            {
                double side = Y < wall.Y ? -1 : 1;
                Y += side * overlapY;
                if (velocity.Y * side < 0) velocity.Y *= -bounce;
                if (side > 0) Standing = true;
            }
        }
    }

    public class PlatformCharacter : PhysicsObject
    {
        public PlatformCharacter(double width, double height) : base(width, height) { }

        public void Walk(double speed) => velocity.X = speed;

        /// <summary>Jumps only when it stood on something in the last step.</summary>
        public void Jump(double speed)
        {
            if (Standing) velocity.Y = speed;
        }
    }
}
