// A plain stand-in for the Jypeli game library, written from the six games' own calls: it is no
// physics engine. Axis-aligned boxes move one fixed step a frame; contacts fire the games'
// collision handlers; a moving box is pushed out of a static one. Tile maps and explosions too.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Jypeli
{
    public class PhysicsGame : Game
    {
        readonly List<CollisionListener> handlers = new List<CollisionListener>();
        HashSet<(int, int)> contacts = new HashSet<(int, int)>();

        public Vector Gravity { get; set; }

        /// <summary>Fires for every contact of obj that begins, with obj first.</summary>
        public void AddCollisionHandler(PhysicsObject obj, CollisionHandler<PhysicsObject, PhysicsObject> handler)
        {
            handlers.Add(new CollisionListener { Obj = obj, Handler = (a, b) => handler(a, b) });
        }

        /// <summary>Fires only where the other object's Tag equals tag.</summary>
        public void AddCollisionHandler(IPhysicsObject obj, object tag, CollisionHandler<IPhysicsObject, IPhysicsObject> handler)
        {
            handlers.Add(new CollisionListener { Obj = (PhysicsObject)obj, Tag = tag, Handler = (a, b) => handler(a, b) });
        }

        internal override void ClearCollisionHandlers()
        {
            foreach (CollisionListener listener in handlers) listener.Removed = true;
            handlers.Clear();
        }

        internal override void StepPhysics(double seconds)
        {
            PhysicsObject[] bodies = Shown<PhysicsObject>();
            foreach (PhysicsObject body in bodies)
                if (!body.IsStatic) body.Move(Gravity, seconds);

            HashSet<(int, int)> touching = new HashSet<(int, int)>();
            List<(PhysicsObject, PhysicsObject)> begun = new List<(PhysicsObject, PhysicsObject)>();
            for (int i = 0; i < bodies.Length; i++)
            {
                PhysicsObject a = bodies[i];
                if (a.IsStatic) continue;
                for (int j = 0; j < bodies.Length; j++)
                {
                    PhysicsObject b = bodies[j];
                    if (j == i || (!b.IsStatic && j < i) || !a.Overlaps(b)) continue;
                    if (b.IsStatic && !a.IgnoresCollisionResponse && !b.IgnoresCollisionResponse) a.PushOutOf(b);
                    (int, int) pair = (Math.Min(a.Id, b.Id), Math.Max(a.Id, b.Id));
                    touching.Add(pair);
                    if (!contacts.Contains(pair)) begun.Add((a, b));
                }
            }
            contacts = touching;

            foreach ((PhysicsObject a, PhysicsObject b) in begun)
                foreach (CollisionListener listener in handlers.ToArray())
                {
                    if (listener.Removed || a.game != this || b.game != this) continue;
                    if (listener.Obj == a) listener.Fire(a, b);
                    else if (listener.Obj == b) listener.Fire(b, a);
                }
        }

        class CollisionListener
        {
            internal PhysicsObject Obj;
            internal object Tag;
            internal Action<PhysicsObject, PhysicsObject> Handler;
            internal bool Removed;

            internal void Fire(PhysicsObject self, PhysicsObject other)
            {
                if (Tag == null || Equals(Tag, other.Tag)) Handler(self, other);
            }
        }
    }

    /// <summary>Rows of characters; each mapped character becomes an object in its cell.</summary>
    public class TileMap
    {
        readonly string[] rows;
        readonly Dictionary<char, Func<PhysicsObject>> makers = new Dictionary<char, Func<PhysicsObject>>();

        TileMap(string[] rows)
        {
            this.rows = rows;
        }

        public static TileMap FromStringArray(string[] rows) => new TileMap(rows);

        public Func<PhysicsObject> this[char c]
        {
            set => makers[c] = value;
        }

        /// <summary>The level takes the map's size; each object is centred on its width x height cell.</summary>
        public void Insert(double width, double height)
        {
            Game game = Game.Instance;
            game.Level.Width = rows.Max(r => r.Length) * width;
            game.Level.Height = rows.Length * height;
            for (int row = 0; row < rows.Length; row++)
                for (int column = 0; column < rows[row].Length; column++)
                    if (makers.TryGetValue(rows[row][column], out Func<PhysicsObject> make))
                    {
                        PhysicsObject obj = make();
                        obj.Position = new Vector(game.Level.Left + (column + 0.5) * width, game.Level.Top - (row + 0.5) * height);
                        game.Add(obj);
                    }
        }
    }
}

namespace Jypeli.Assets
{
    /// <summary>Shown at its place for half a second; it pushes nothing.</summary>
    public class Explosion : GameObject
    {
        public Explosion(double radius) : base(2 * radius, 2 * radius)
        {
            MaximumLifetime = TimeSpan.FromSeconds(0.5);
        }

        public double Force { get; set; }
    }
}

namespace Jypeli.Effects
{
    /// <summary>Shown where its effect was added, for its particles' longest lifetime.</summary>
    public class ExplosionSystem : GameObject
    {
        public ExplosionSystem(Image particleImage, int maxParticles) : base(0, 0)
        {
            Image = particleImage;
        }

        public Image ParticleImage { get; set; }
        public double MinAcceleration { get; set; }
        public double MaxAcceleration { get; set; }
        public double MinLifetime { get; set; }
        public double MaxLifetime { get; set; } = 1;
        public double MinRotation { get; set; }
        public double MaxRotation { get; set; }
        public double MinRotationSpeed { get; set; }
        public double MaxRotationSpeed { get; set; }
        public double MinScale { get; set; }
        public double MaxScale { get; set; }
        public double MinVelocity { get; set; }
        public double MaxVelocity { get; set; }

        public void AddEffect(Vector position, int count)
        {
            Position = position;
            MaximumLifetime = TimeSpan.FromSeconds(MaxLifetime);
            Age = 0;
        }

        public void AddEffect(double x, double y, int count) => AddEffect(new Vector(x, y), count);
    }
}
