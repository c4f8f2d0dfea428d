/*
 * Runs a two-player space duel on the Jypeli physics engine. Begin calls AloitaPeli, which clears
 * the game, resets the tunable values, builds the field, binds keys and adds score counters; F2
 * runs the same sequence again. Keyboard handlers push, turn and fire the ships, while collision
 * handlers settle hits by reading fixed character positions in each object's Tag string. A
 * 0.1-second timer wraps ships across the edges and drops exhaust dots, and edge collision
 * handlers move other objects to the opposite side. Each ship's health lives in a DoubleMeter
 * whose lower-limit event awards a point, destroys the ship and starts a timer that adds the same
 * object back.
 */
using Jypeli;
using Jypeli.Assets;
using Jypeli.Widgets;
using System;

public class Peli : PhysicsGame
{
    /// <summary>
    /// Both ships are created once per game in TeeAlukset and kept across deaths. TuhoaAlus removes
    /// them from the game and ReSpawnp1 or ReSpawnp2 adds the same objects back, so key bindings
    /// made with these references keep working.
    /// </summary>
    PhysicsObject alus1;
    PhysicsObject alus2;

    /// <summary>
    /// The edges are thin static bars placed reunanetaisyysruudusta beyond the screen's half-size.
    /// The wrap code reads their X or Y to move objects to the opposite side.
    /// </summary>
    PhysicsObject vasenReuna;
    PhysicsObject oikeaReuna;
    PhysicsObject alaReuna;
    PhysicsObject ylaReuna;

    /// <summary>
    /// Muuttujat
    /// </summary>
    int siirtymaLaidassa = 80; //Lisätäänkö 80 ruutua laidalta laidalle jotta alus ilmestyisi sinne.
    /// <summary>
    /// Example: a 1024-wide screen puts the left edge at -612 and the right edge at 612.
    /// </summary>
    int reunanetaisyysruudusta = 100; //Kunkin reunan etäisyys keskikohdasta 100 ruutua.

    //Special
    double specialLifeTime = 1.5;
    /// <summary>
    /// Launch speed that LaukaiseSpecial gives a special through Hit; a basic shot uses a fixed
    /// 2500 instead.
    /// </summary>
    int specialNopeus = 500;

    //nopeus ja kääntönopus.
    double p1special_reload_speed = 0.5;
    /// <summary>
    /// Amount added to the special charge on each LataaSpecial call while the key is held, and a
    /// reload pickup adds another 0.5. At 0.5 per call the charge needs 190 calls to climb from 5
    /// to 100.
    /// </summary>
    double p2special_reload_speed = 0.5;
    /// <summary>
    /// Angular velocity set while a turn key is held; a turn pickup adds 1.
    /// </summary>
    int p1kaanto_nopeus = 2;
    int p2kaanto_nopeus = 2;
    /// <summary>
    /// Thrust force passed to Push. NollaaMuuttujat sets it to 1000 at every game start, before any
    /// key is bound, so play begins at 1000, and each speed pickup adds 1000.
    /// </summary>
    int alus1nopeus = 2000;
    int alus2nopeus = 2000;

    Image galaksinKuva = Game.LoadImage("galaksi");
    Image asteroidinKuva = Game.LoadImage("asteroidi");
    /// <summary>
    /// Four frames, cycled at 1 FPS on every pickup spawned by TeeAsteroidi.
    /// </summary>
    Image[] lisaAseenKuvat = LoadImages("lisaase1", "lisaase2", "lisaase3", "lisaase4");
    /// <summary>
    /// Idle frames cycle at 1.5 FPS and thrust frames at 10 FPS; Kaasua swaps the thrust set in and
    /// Eikaasua swaps it back out.
    /// </summary>
    Image[] alus1IdleKuvat = Game.LoadImages("alus12", "alus121", "alus122");
    Image[] alus1KaasuKuvat = Game.LoadImages("alus12", "alus12_kaasuttaa");
    Image[] alus2IdleKuvat = Game.LoadImages("alus22", "alus221", "alus222");
    Image[] alus2KaasuKuvat = Game.LoadImages("alus22", "alus22_kaasuttaa");
    Image[] perusAseKuvat = LoadImages("plasma", "plasma2");
    Image[] specialKuvat = LoadImages("special2", "special22", "special23");

    /// <summary>
    /// Created per ship in TeeAlukset and assigned to the ship's Animation property whenever thrust
    /// starts or stops.
    /// </summary>
    Animation alus1_kaasu_tekst;
    Animation alus2_kaasu_tekst;
    Animation alus1_idle_tekst;
    Animation alus2_idle_tekst;

    /// <summary>
    /// Screen size captured in LuoKentta and used to place and size the edges.
    /// </summary>
    double resolutionX;
    double resolutionY;

    /// <summary>
    /// Period in seconds of UpdateTimer, which runs Paivitys for edge wrapping and exhaust dots.
    /// </summary>
    double updateInterval = 0.1;
    Timer UpdateTimer;

    bool lisaaseita = true; //spawnataanko lisäaseita
    /// <summary>
    /// Side of a basic shot. A 4-wide shot deals (int)(4 / 3) = 1 damage to a ship. The special
    /// meter starts at this value plus one.
    /// </summary>
    int perusAmmusKoko = 4;
    /// <summary>
    /// Full health of each ship, restored on respawn. A health pickup adds half of it (10 / 2 = 5),
    /// and the score counters use it as their maximum.
    /// </summary>
    int AlustenHealth = 10;
    /// <summary>
    /// LinearDamping given to both ships.
    /// </summary>
    double alustenIlmanvastus = 0.999;
    /// <summary>
    /// Set by Kaasua and cleared by Eikaasua. On every tick while it is true, Paivitys spawns an
    /// exhaust dot behind the ship.
    /// </summary>
    bool alus1_kaasuttaa = false;
    bool alus2_kaasuttaa = false;
    int partikkelit = 50; //Partikkelit kun alus tuhotaan.
    int respawntimer = 3; //Aika kun alus ilmestyy takaisin.
    /// <summary>
    /// Respawn timers with an interval of respawntimer seconds, started from Voitto for a single
    /// timeout after a ship is destroyed.
    /// </summary>
    Timer reSpawnTimer1;
    Timer reSpawnTimer2;

    /// <summary>
    /// Score per player, raised in Voitto when the opponent's health meter reaches zero.
    /// </summary>
    IntMeter p1Pisteet;
    IntMeter p2Pisteet;
    /// <summary>
    /// Special charge per player, running from a starting value of 5 up to 100. LaukaiseSpecial
    /// turns it into the projectile's size and then resets it.
    /// </summary>
    DoubleMeter p1specialTeho;
    DoubleMeter p2specialTeho;

    Color p1Color = Color.Red;
    Color p2Color = Color.Blue;

    /// <summary>
    /// Ship health. Reaching MinValue 0 raises LowerLimit, which Voitto handles.
    /// </summary>
    DoubleMeter p1healthmittari;
    DoubleMeter p2healthmittari;

    /// <summary>
    /// True while that player's special is in flight. It blocks both charging and firing until
    /// Rajaytap1Special or Rajaytap2Special clears it.
    /// </summary>
    bool p1specialkentalla = false;
    bool p2specialkentalla = false;

    public override void Begin()
    {
        AloitaPeli();
    }

    void AloitaPeli()
    {
        // ClearAll runs first, so an F2 restart builds everything again from an empty game.
        ClearAll();
        NollaaMuuttujat();
        LuoKentta();
        // Order matters here. The bindings pass alus1 and alus2 as arguments, which are evaluated
        // when Listen is called, so the ships must already exist from LuoKentta.
        AsetaOhjaimet();
        LisaaLaskurit();
    }

    /// <summary>
    /// Nollataan muuttujat varmuuden vuoksi
    /// </summary>
    void NollaaMuuttujat()
    {
        // Pickups raise these fields during play, so each new game returns them to their base
        // values. Meters, timers and objects are instead recreated in LuoKentta.
        p1special_reload_speed = 0.5;
        p2special_reload_speed = 0.5;
        p1kaanto_nopeus = 2;
        p2kaanto_nopeus = 2;
        alus1nopeus = 1000;
        alus2nopeus = 1000;
        alus1_kaasuttaa = false;
        alus2_kaasuttaa = false;
        p1specialkentalla = false;
        p2specialkentalla = false;
    }

    void LuoKentta()
    {

        resolutionX = Game.Screen.Width;
        resolutionY = Game.Screen.Height;
        // The respawn timers are created and wired here but not started.
        reSpawnTimer1 = new Timer();
        reSpawnTimer1.Interval = respawntimer;
        reSpawnTimer1.Timeout += ReSpawnp1;
        reSpawnTimer2 = new Timer();
        reSpawnTimer2.Interval = respawntimer;
        reSpawnTimer2.Timeout += ReSpawnp2;

        TeeGalaksi();
        // Five asteroids at the centre with maxkoko 200. Each size is drawn between 100 and 200,
        // so all five pass the size > 30 test.
        TeeAsteroidi(0, 0, 5, 200);
        TeeAlukset(true, true);

        // The update timer starts before TeeReunat creates the edges that Paivitys reads. Its
        // first tick comes only after this setup has returned, by which time the edges exist.
        UpDate();

        // The special controls bind alus1 and alus2, so this call must follow TeeAlukset.
        TeeSpecial();
        TeeHealth();

        TeeAseidenKuvat();

        Level.Background.CreateStars(3000);

        TeeReunat();

        Camera.ZoomToLevel();

        MessageDisplay.X = 0; //Pelin alussa viestit suoraan keskelle, muuten häiritsee special mittareita.
        MessageDisplay.TextColor = Color.White;
    }

    /// <summary>
    /// Galaksin taustakuva
    /// </summary>
    void TeeGalaksi()
    {
        // A 700×700 background sprite that ignores physics and collisions and turns slowly. Add
        // puts it on layer -1, behind the default layer. AmmusOsuu skips its tag, so shots pass
        // over it.
        PhysicsObject galaksi = new PhysicsObject(700, 700);
        galaksi.Image = galaksinKuva;
        galaksi.IgnoresExplosions = true;
        galaksi.IgnoresCollisionResponse = true;
        galaksi.IgnoresPhysicsLogics = true;
        galaksi.IgnoresGravity = true;
        galaksi.Tag = "galaksi";
        galaksi.AngularVelocity = -0.1;
        Add(galaksi, -1);
    }

    /// <summary>
    /// Asteroidit
    /// </summary>
    void TeeAsteroidi(double x, double y, int lukumaara, double maxkoko)
    {
        // Each of the lukumaara candidates gets a random size between maxkoko / 2 and maxkoko.
        // Sizes above 30 become asteroids, sizes above 20 become pickups when lisaaseita is true,
        // and anything smaller creates nothing. Example: an 80-wide asteroid splits with maxkoko
        // 40, giving sizes from 20 to 40, so some pieces are asteroids and some are pickups.
        for (int i = 0; i < lukumaara; i++)
        {
            double koko = RandomGen.NextDouble(maxkoko / 2, maxkoko);
            if (koko > 30)
            {
                PhysicsObject asteroidi = new PhysicsObject(koko, koko);
                asteroidi.Shape = Shape.Circle;
                asteroidi.Image = asteroidinKuva;
                asteroidi.Mass = koko * 5;
                asteroidi.IgnoresExplosions = false;
                asteroidi.IgnoresCollisionResponse = false;
                asteroidi.IgnoresPhysicsLogics = false;
                asteroidi.IgnoresGravity = false;
                // The starting speed is random, up to 20 times the size, in a random direction,
                // and is applied as an impulse with Hit.
                Vector nopeus = Vector.FromLengthAndAngle(RandomGen.NextDouble(0.0, koko * 20), RandomGen.NextAngle());
                asteroidi.X = x;
                asteroidi.Y = y;
                asteroidi.Hit(nopeus);
                // Character 9 of the tag is the remaining hit count, which AmmusOsuu reads and
                // rewrites; every new asteroid starts at 9. The 's' at index 1 is how AmmusOsuu
                // and ReunaanOsuu recognise an asteroid.
                asteroidi.Tag = "asteroidi9";
                asteroidi.AngularVelocity = RandomGen.NextDouble(-1.0, 1.0);
                // Asteroids handle edge contact themselves in AsteroidiOsuu.
                AddCollisionHandler(asteroidi, AsteroidiOsuu);
                this.Add(asteroidi);
            }
            else if (lisaaseita && koko > 20)
            {
                PhysicsObject lisaase = new PhysicsObject(koko, koko);
                lisaase.Color = Color.White;
                // AlusOsuu recognises this exact tag, and touching the pickup grants a random
                // upgrade.
                lisaase.Tag = "lisaase";
                lisaase.Mass = koko;
                lisaase.Image = lisaAseenKuvat[0];
                lisaase.Animation = new Animation(lisaAseenKuvat);
                lisaase.Animation.FPS = 1;
                lisaase.Animation.Start();
                Vector nopeus = Vector.FromLengthAndAngle(RandomGen.NextDouble(0.0, koko * 20), RandomGen.NextAngle());
                lisaase.Hit(nopeus);
                lisaase.X = x;
                lisaase.Y = y;
                lisaase.AngularVelocity = RandomGen.NextDouble(-3.0, 3.0);
                Add(lisaase);
            }
        }
    }

    /// <summary>
    /// Alusten luonti
    /// </summary>
    void TeeAlukset(bool p1, bool p2)
    {
        // Each true flag rebuilds one ship, with its idle animation running and its thrust
        // animation prepared but not yet assigned.
        if (p1)
        {
            alus1 = LuoAlus(1, Level.Left + 20, 0);
            alus1.Tag = "alus1";
            alus1.Image = alus1IdleKuvat[0];
            alus1.Color = p1Color;
            alus1_idle_tekst = new Animation(alus1IdleKuvat);
            alus1_idle_tekst.FPS = 1.5;
            alus1.Animation = alus1_idle_tekst;
            alus1.Animation.Start();

            alus1_kaasu_tekst = new Animation(alus1KaasuKuvat);
            alus1_kaasu_tekst.FPS = 10;
            alus1.LinearDamping = alustenIlmanvastus;
        }
        if (p2)
        {
            alus2 = LuoAlus(2, Level.Right - 20, 0);
            alus2.Tag = "alus2";
            alus2.Image = alus2IdleKuvat[0];
            alus2.Color = p2Color;
            alus2_idle_tekst = new Animation(alus2IdleKuvat);
            alus2_idle_tekst.FPS = 1.5;
            alus2.Animation = alus2_idle_tekst;
            alus2.Animation.Start();
            alus2_kaasu_tekst = new Animation(alus2KaasuKuvat);
            alus2_kaasu_tekst.FPS = 10;
            // Player 2 starts on the right, turned a half circle to face player 1.
            alus2.Angle = Angle.StraightAngle;
            alus2.LinearDamping = alustenIlmanvastus;
        }
    }

    /// <summary>
    /// Luo kentän reunat
    /// </summary>
    void TeeReunat()
    {
        //Vasen reuna
        vasenReuna = PhysicsObject.CreateStaticObject(5, resolutionY + 500);
        // The edges are 500 longer than the screen dimension so the corners stay covered.
        // Collision response is off, so nothing bounces off them; ReunaanOsuu and AsteroidiOsuu
        // move whatever touches them to the opposite side.
        vasenReuna.IgnoresPhysicsLogics = true;
        vasenReuna.Color = Color.White;
        vasenReuna.X = -(resolutionX / 2) - reunanetaisyysruudusta;
        vasenReuna.Restitution = 1;
        vasenReuna.IsVisible = true;
        vasenReuna.Tag = "vasenreuna";
        vasenReuna.IgnoresCollisionResponse = true;
        AddCollisionHandler(vasenReuna, ReunaanOsuu);
        Add(vasenReuna);

        //Oikea reuna
        oikeaReuna = PhysicsObject.CreateStaticObject(5, resolutionY + 500);
        oikeaReuna.IgnoresPhysicsLogics = true;
        oikeaReuna.Color = Color.White;
        oikeaReuna.X = resolutionX / 2 + reunanetaisyysruudusta;
        oikeaReuna.Restitution = 1;
        oikeaReuna.IsVisible = true;
        oikeaReuna.Tag = "oikeareuna";
        oikeaReuna.IgnoresCollisionResponse = true;
        AddCollisionHandler(oikeaReuna, ReunaanOsuu);
        Add(oikeaReuna);

        //Yläreuna
        ylaReuna = PhysicsObject.CreateStaticObject(resolutionX + 500, 5);
        ylaReuna.IgnoresPhysicsLogics = true;
        ylaReuna.Color = Color.White;
        ylaReuna.Y = resolutionY / 2 + reunanetaisyysruudusta;
        ylaReuna.Restitution = 0;
        ylaReuna.IsVisible = true;
        ylaReuna.Tag = "ylareuna";
        ylaReuna.IgnoresCollisionResponse = true;
        AddCollisionHandler(ylaReuna, ReunaanOsuu);
        Add(ylaReuna);

        //Alareuna
        alaReuna = PhysicsObject.CreateStaticObject(resolutionX + 500, 5);
        alaReuna.IgnoresPhysicsLogics = true;
        alaReuna.Color = Color.White;
        alaReuna.Y = -(resolutionY / 2) - reunanetaisyysruudusta;
        alaReuna.Restitution = 0;
        alaReuna.IsVisible = true;
        alaReuna.Tag = "alareuna";
        alaReuna.IgnoresCollisionResponse = true;
        AddCollisionHandler(alaReuna, ReunaanOsuu);
        Add(alaReuna);
    }

    /// <summary>
    /// Aseiden kuvat
    /// </summary>
    void TeeAseidenKuvat()
    {
        //Perusase Vasemmalla
        Widget perusasep1 = new Widget(40, 40);
        // HUD icons are Widgets placed in screen coordinates. The basic-shot icons sit 50 in from
        // each side and the special icons 100 in, above the health and special bars at the same X
        // offsets.
        perusasep1.X = Game.Screen.Left + 50;
        perusasep1.Y = Game.Screen.Top - 50;
        perusasep1.Image = perusAseKuvat[0];
        perusasep1.Animation = new Animation(perusAseKuvat);
        perusasep1.Animation.FPS = 15;
        perusasep1.Animation.Start();
        Add(perusasep1);

        //Perusase Oikealla
        Widget perusasep2 = new Widget(40, 40);
        perusasep2.X = Game.Screen.Right - 50;
        perusasep2.Y = Game.Screen.Top - 50;
        perusasep2.Image = perusAseKuvat[0];
        perusasep2.Animation = new Animation(perusAseKuvat);
        perusasep2.Animation.FPS = 15;
        perusasep2.Animation.Start();
        Add(perusasep2);

        //Special aseen kuva vasemmalla
        Widget specialasep1 = new Widget(40, 40);
        specialasep1.X = Game.Screen.Left + 100;
        specialasep1.Y = Game.Screen.Top - 50;
        specialasep1.Image = specialKuvat[0];
        specialasep1.Animation = new Animation(specialKuvat);
        specialasep1.Animation.FPS = 4;
        specialasep1.Animation.Start();
        Add(specialasep1);

        //Special aseen kuva oikealla
        Widget specialasep2 = new Widget(40 , 40);
        specialasep2.X = Game.Screen.Right - 100;
        specialasep2.Y = Game.Screen.Top - 50;
        specialasep2.Image = specialKuvat[0];
        specialasep2.Animation = new Animation(specialKuvat);
        specialasep2.Animation.FPS = 4;
        specialasep2.Animation.Start();
        Add(specialasep2);
    }


    PhysicsObject LuoAlus(int kumpi, double x, double y)
    {
        // A 60×45 rectangle with mass 10 and full restitution. It gets AlusOsuu for asteroid
        // damage and pickups, and it is added to the game before being returned.
        PhysicsObject alus = new PhysicsObject(60, 45);
        alus.Shape = Shape.Rectangle;
        alus.X = x;
        alus.Y = y;
        alus.Mass = 10;
        alus.Restitution = 1;
        alus.CanRotate = true;
        alus.IgnoresCollisionResponse = false;
        AddCollisionHandler(alus, AlusOsuu);
        Add(alus);
        return alus;
    }

    void LisaaLaskurit()
    {
        //Pisteet
        p1Pisteet = LuoPisteLaskuri(Game.Screen.Left + 75, Game.Screen.Top - 250, p1Color);
        p2Pisteet = LuoPisteLaskuri(Game.Screen.Right - 75, Game.Screen.Top - 250, p2Color);
    }

    IntMeter LuoPisteLaskuri(double x, double y, Color vari)
    {
        // The Label is bound to the meter, so it redraws whenever Voitto changes the value. Only
        // the meter is returned; the label stays in the game.
        IntMeter laskuri = new IntMeter(0);
        laskuri.MaxValue = AlustenHealth;

        Label naytto = new Label();
        naytto.BindTo(laskuri);
        naytto.X = x;
        naytto.Y = y;
        naytto.TextColor = vari;
        Add(naytto);
        return laskuri;
    }


    void AsetaOhjaimet()
    {
        //Pelaaja 1
        Keyboard.Listen(Key.A, ButtonState.Down, KaannaVasen, "käännä alusta vasemmalle", alus1, 1);
        Keyboard.Listen(Key.A, ButtonState.Released, PysaytaPyoriminen, null, alus1, 1);
        Keyboard.Listen(Key.D, ButtonState.Down, KaannaOikea, "käännä alusta oikealle", alus1, 1);
        Keyboard.Listen(Key.D, ButtonState.Released, PysaytaPyoriminen, null, alus1, 1);
        Keyboard.Listen(Key.W, ButtonState.Down, Kaasua, "kaasu", alus1, 1);
        Keyboard.Listen(Key.W, ButtonState.Released, Eikaasua, null, alus1, 1);
        // Firing listens for Pressed, so each key press gives exactly one shot.
        Keyboard.Listen(Key.Tab, ButtonState.Pressed, Ammu, null, alus1, 1);

        //Pelaaja 2
        Keyboard.Listen(Key.Left, ButtonState.Down, KaannaVasen, "käännä alusta vasemmalle", alus2, 1);
        Keyboard.Listen(Key.Left, ButtonState.Released, PysaytaPyoriminen, null, alus2, 1);
        Keyboard.Listen(Key.Right, ButtonState.Down, KaannaOikea, "käännä alusta oikealle", alus2, 1);
        Keyboard.Listen(Key.Right, ButtonState.Released, PysaytaPyoriminen, null, alus2, 1);
        Keyboard.Listen(Key.Up, ButtonState.Down, Kaasua, "kaasu", alus2, 1);
        Keyboard.Listen(Key.Up, ButtonState.Released, Eikaasua, null, alus2, 1);
        Keyboard.Listen(Key.RightShift, ButtonState.Pressed, Ammu, null, alus2, 1);

        //Yleiset komennot
        Keyboard.Listen(Key.F1, ButtonState.Pressed, ShowControlHelp, "Näytä ohjeet");
        Keyboard.Listen(Key.Escape, ButtonState.Pressed, Exit, "Poistu");
        // F2 rebuilds the whole game through AloitaPeli.
        Keyboard.Listen(Key.F2, ButtonState.Pressed, AloitaPeli, "uusi peli");
    }

    /// <summary>
    /// Sets, rather than adds to, the angular velocity with the player's positive turn rate;
    /// KaannaOikea uses the negative of the same rate. A ship tagged neither alus1 nor alus2 is
    /// left unchanged.
    /// </summary>
    private void KaannaVasen(PhysicsObject alus, int nopeus)
    {
        if (alus.Tag.ToString() == "alus1")
        {
            alus.AngularVelocity = p1kaanto_nopeus;
        }
        else if (alus.Tag.ToString() == "alus2")
        {
            alus.AngularVelocity = p2kaanto_nopeus;
        }
    }

    private void KaannaOikea(PhysicsObject alus, int nopeus)
    {
        if (alus.Tag.ToString() == "alus1")
        {
            alus.AngularVelocity = -p1kaanto_nopeus;
        }
        else if (alus.Tag.ToString() == "alus2")
        {
            alus.AngularVelocity = -p2kaanto_nopeus;
        }
    }
    private void PysaytaPyoriminen(PhysicsObject alus, int nopeus)
    {
        // Zeroing on release stops the ship from spinning on after the key is let go.
        alus.AngularVelocity = 0;
    }

    /// <summary>
    /// Called every frame while thrust is held. It pushes along the ship's heading with the
    /// player's thrust value, so speed builds up until damping and release take over. The else
    /// branch treats any ship not tagged alus1 as player 2.
    /// </summary>
    private void Kaasua(PhysicsObject alus, int nopeus)
    {
        Angle kulma = alus.Angle;
        Vector nopeus2;
        if (alus.Tag.ToString() == "alus1")
        {
            nopeus2 = Vector.FromLengthAndAngle(alus1nopeus, kulma);
        }
        else
        {
            nopeus2 = Vector.FromLengthAndAngle(alus2nopeus, kulma);
        }
        alus.Push(nopeus2);
        alus.Animation.Resume();

        // Switches to the thrust animation and raises the flag that Paivitys reads for exhaust
        // dots.
        if (alus.Tag.ToString() == "alus1")
        {
            alus1_kaasuttaa = true;
            alus1.Animation = alus1_kaasu_tekst;
        }
        if (alus.Tag.ToString() == "alus2")
        {
            alus2_kaasuttaa = true;
            alus2.Animation = alus2_kaasu_tekst;
        }
    }

    private void Eikaasua(PhysicsObject alus, int nopeus)
    {
        // Stops the current animation before the idle one is restored, and clears the exhaust
        // flag.
        alus.Animation.Stop();
        if (alus.Tag.ToString() == "alus1")
        {
            alus1_kaasuttaa = false;
            alus1.Animation = alus1_idle_tekst;
        }
        if (alus.Tag.ToString() == "alus2")
        {
            alus2_kaasuttaa = false;
            alus2.Animation = alus2_idle_tekst;
        }
    }

    private void Ammu(PhysicsObject alus, int nopeus)
    {
        // A basic shot spawns at the ship's centre, flies at 2500 along the ship's heading and
        // disappears after 1.5 s.
        PhysicsObject ammus = new PhysicsObject(perusAmmusKoko, perusAmmusKoko);
        ammus.Shape = Shape.Circle;
        ammus.Color = Color.YellowGreen;
        ammus.X = alus.X;
        ammus.Y = alus.Y;
        ammus.Mass = 5;
        // With collision response off, the shot passes through everything and only its handler
        // reacts.
        ammus.IgnoresCollisionResponse = true;
        ammus.IgnoresExplosions = true;
        ammus.MaximumLifetime = TimeSpan.FromSeconds(1.5);
        // The tag is the ship tag plus "ammus", for example "alus1ammus". Character 4 holds the
        // player digit, and character 5 is 'a', which tells it apart from a special.
        ammus.Tag = alus.Tag + "ammus";
        AddCollisionHandler(ammus, AmmusOsuu);
        Add(ammus);
        Angle kulma = alus.Angle;
        Vector nopeus2 = Vector.FromLengthAndAngle(2500, kulma);
        ammus.Hit(nopeus2);
    }

    private void AmmusOsuu(PhysicsObject ammus, PhysicsObject kohde)
    {
        string ammuksenTagi = ammus.Tag.ToString();
        string kohteenTagi = kohde.Tag.ToString();
        // Tags are decoded by position. Character 4 is the owner digit in shot and ship tags, so
        // matching characters mean a player hit their own ship or shot, and nothing happens.
        // Galaxy and exhaust-dot tags are skipped as well.
        if (kohde.Tag.ToString() != "galaksi" && ammuksenTagi[4] != kohteenTagi[4] && kohde.Tag.ToString() != "ajopiste") //Lisätty tarkistus mitä ampuja ampuu, jotta ammukset eivät osu saman pelaajan kohteisiin.
        {
            // Character 5 is 's' for "alusNspecial" and 'a' for "alusNammus". A special detonates
            // through its owner's method, while a basic shot makes a 40-radius explosion.
            if (ammuksenTagi[5] == 's')
            {
                if (ammuksenTagi[4] == '2')
                {
                    Rajaytap2Special(ammus);
                }
                else if (ammuksenTagi[4] == '1')
                {
                    Rajaytap1Special(ammus);
                }
            }
            else
            {
                Explosion rajahdys = new Explosion(40);
                rajahdys.Position = ammus.Position;
                Add(rajahdys);
            }

            //Ammus tuhoutuu kun se osuu johonkin muuhun kuin galaksiin.
            if (kohteenTagi[1] == 's')
            {
                // Character 9 is the remaining count. A basic shot removes 1 and a special removes
                // (int)(width / 3). Example: "asteroidi9" hit by a special charged to 60 (width
                // 20) loses 6, leaving "asteroidi3".
                double asteroidinkoko = Char.GetNumericValue(kohteenTagi[9]);
                if (ammuksenTagi[5] == 's')
                {
                    asteroidinkoko = asteroidinkoko - (int)(ammus.Width / 3);
                }
                else
                {
                    asteroidinkoko--;
                }
                // At zero or below, the asteroid spawns three candidates using half its width as
                // maxkoko and is then destroyed. Otherwise the new count is written back as the
                // tag's last character.
                if (asteroidinkoko <= 0)
                {
                    TeeAsteroidi(kohde.X, kohde.Y, 3, kohde.Width / 2);
                    kohde.Destroy();
                }
                else
                {
                    kohde.Tag = "asteroidi" + asteroidinkoko.ToString()[0];
                }
            }
            if (kohde.Tag.ToString() == "alus2")
            {
                // Ship damage is (int)(width / 3). A basic shot of width 4 deals 1, and a special
                // charged to 100 (width about 33.3) deals 11, more than full health.
                p2healthmittari.Value -= (int)(ammus.Width / 3);
            }
            else if (kohde.Tag.ToString() == "alus1")
            {
                p1healthmittari.Value -= (int)(ammus.Width / 3);
            }
            // Every shot that passed the owner test is destroyed here, including a special that
            // has just detonated.
            ammus.Destroy();
        }
    }

    private void AlusOsuu(PhysicsObject alus, PhysicsObject kohde)
    {
        // Only tags longer than 8 characters with 'i' at index 8 cost health. Of the tags set in
        // this code, only "asteroidiN" matches, so each asteroid contact removes 1.
        if (kohde.Tag.ToString().Length > 8)
        {
            string kohteenTagi = kohde.Tag.ToString();
            if (alus.Tag.ToString() == "alus2")
            {
                if (kohteenTagi[8] == 'i')
                {
                    p2healthmittari.Value -= 1;
                }
            }
            else if (alus.Tag.ToString() == "alus1")
            {
                if (kohteenTagi[8] == 'i')
                {
                    p1healthmittari.Value -= 1;
                }
            }
        }
        if (kohde.Tag.ToString() == "lisaase")
        {
            // Picks an integer below 5. The value 0 raises the special charge rate, 1 restores
            // half of full health, 2 adds thrust and 3 adds turn rate; a value matching no branch
            // grants nothing. The pickup is destroyed in every case.
            int lisaaseen_valinta = RandomGen.NextInt(5);
            if (lisaaseen_valinta == 0)
            {
                if (alus.Tag.ToString() == "alus1")
                {
                    p1special_reload_speed += 0.5;
                    MessageDisplay.TextColor = p1Color;
                    MessageDisplay.Add("Pelaaja 1 special latausnopeus +");
                }
                if (alus.Tag.ToString() == "alus2")
                {
                    p2special_reload_speed += 0.5;
                    MessageDisplay.TextColor = p2Color;
                    MessageDisplay.Add("Pelaaja 2 special latausnopeus +");
                }
            }
            if (lisaaseen_valinta == 1)
            {
                if (alus.Tag.ToString() == "alus1")
                {
                    p1healthmittari.Value += AlustenHealth / 2;
                    MessageDisplay.TextColor = p1Color;
                    MessageDisplay.Add("Pelaaja 1 health +");
                }
                if (alus.Tag.ToString() == "alus2")
                {
                    p2healthmittari.Value += AlustenHealth / 2;
                    MessageDisplay.TextColor = p2Color;
                    MessageDisplay.Add("Pelaaja 2 health +");
                }
            }
            if (lisaaseen_valinta == 2)
            {
                if (alus.Tag.ToString() == "alus1")
                {
                    alus1nopeus += 1000;
                    MessageDisplay.TextColor = p1Color;
                    MessageDisplay.Add("Pelaaja 1 nopeus +");
                }
                if (alus.Tag.ToString() == "alus2")
                {
                    alus2nopeus += 1000;
                    MessageDisplay.TextColor = p2Color;
                    MessageDisplay.Add("Pelaaja 2 nopeus +");
                }
            }
            if (lisaaseen_valinta == 3)
            {
                if (alus.Tag.ToString() == "alus1")
                {
                    p1kaanto_nopeus += 1;
                    MessageDisplay.TextColor = p1Color;
                    MessageDisplay.Add("Pelaaja 1 kääntönopeus +");
                }
                if (alus.Tag.ToString() == "alus2")
                {
                    p2kaanto_nopeus += 1;
                    MessageDisplay.TextColor = p2Color;
                    MessageDisplay.Add("Pelaaja 2 kääntönopeus +");
                }
            }
            kohde.Destroy();
        }
    }

    void UpDate()
    {
        // A Jypeli Timer repeats until it is stopped, so Paivitys runs every updateInterval
        // seconds for the rest of the game.
        UpdateTimer = new Timer();
        UpdateTimer.Interval = updateInterval;
        UpdateTimer.Timeout += Paivitys;
        UpdateTimer.Start();
    }

    /// <summary>
    /// Backup wrap for the ships: a ship more than 50 past an edge is placed siirtymaLaidassa (80)
    /// inside the opposite edge. Example: with the right edge at 612, a ship at X 663 moves to -612
    /// + 80 = -532.
    /// </summary>
    void Paivitys()
    {
        //Reunojen ohitus
        if (alus1.X < vasenReuna.X - 50)
        {
            alus1.X = oikeaReuna.X - siirtymaLaidassa;
        }
        if (alus2.X < vasenReuna.X - 50)
        {
            alus2.X = oikeaReuna.X - siirtymaLaidassa;
        }
        if (alus1.X > oikeaReuna.X + 50)
        {
            alus1.X = vasenReuna.X + siirtymaLaidassa;
        }
        if (alus2.X > oikeaReuna.X + 50)
        {
            alus2.X = vasenReuna.X + siirtymaLaidassa;
        }
        if (alus1.Y > ylaReuna.Y + 50)
        {
            alus1.Y = alaReuna.Y + siirtymaLaidassa;
        }
        if (alus2.Y > ylaReuna.Y + 50)
        {
            alus2.Y = alaReuna.Y + siirtymaLaidassa;
        }
        if (alus1.Y < alaReuna.Y - 50)
        {
            alus1.Y = ylaReuna.Y - siirtymaLaidassa;
        }
        if (alus2.Y < alaReuna.Y - 50)
        {
            alus2.Y = ylaReuna.Y - siirtymaLaidassa;
        }
        //Tehdään ajopisteet jos alusta kaasutetaan
        if (alus1_kaasuttaa)
        {
            // One dot per tick for each thrusting ship, about ten per second at updateInterval
            // 0.1.
            PhysicsObject ajopiste = teeAjopiste(alus1);
            Add(ajopiste);
        }
        if (alus2_kaasuttaa)
        {
            PhysicsObject ajopiste = teeAjopiste(alus2);
            Add(ajopiste);
        }
    }

    private PhysicsObject teeAjopiste(PhysicsObject alus)
    {
        // A 2×2 dot at the ship's centre that drifts at 50 opposite to the heading and lasts 2 s.
        // Its "ajopiste" tag makes AmmusOsuu ignore it.
        PhysicsObject ajopiste = new PhysicsObject(2, 2);
        ajopiste.Shape = Shape.Circle;
        ajopiste.Color = Color.Yellow;
        ajopiste.IgnoresCollisionResponse = true;
        ajopiste.Tag = "ajopiste";
        ajopiste.X = alus.X;
        ajopiste.Y = alus.Y;
        ajopiste.MaximumLifetime = TimeSpan.FromSeconds(2.0);
        Angle kulma = alus.Angle + Angle.StraightAngle;
        Vector nopeus2 = Vector.FromLengthAndAngle(50, kulma);
        ajopiste.Hit(nopeus2);
        return ajopiste;
    }

    private void ReunaanOsuu(PhysicsObject reuna, PhysicsObject osuja)
    {
        // Moves an object that touches an edge to siirtymaLaidassa inside the opposite edge. Ship,
        // shot, pickup, debris and dot tags all have a character other than 's' at index 1, so all
        // of these are moved here.
        string osujanTagi = osuja.Tag.ToString();
        if (osujanTagi[1]!='s') //Asteroidit siirretään omassa käsittelijässään.
        {
            if (reuna.Tag.ToString() == "ylareuna")
            {
                osuja.Y = alaReuna.Y + siirtymaLaidassa;
            }
            if (reuna.Tag.ToString() == "alareuna")
            {
                osuja.Y = ylaReuna.Y - siirtymaLaidassa;
            }
            if (reuna.Tag.ToString() == "vasenreuna")
            {
                osuja.X = oikeaReuna.X - siirtymaLaidassa;
            }
            if (reuna.Tag.ToString() == "oikeareuna")
            {
                osuja.X = vasenReuna.X + siirtymaLaidassa;
            }
        }
    }

    void TeeHealth()
    {
        // Each bar is bound to a meter that starts full at AlustenHealth with a range of 0 to
        // AlustenHealth. Both meters share Voitto as their LowerLimit handler, and Voitto checks
        // both meters itself.
        BarGauge p1healthPalkki = new BarGauge(40, 100);
        p1healthmittari = new DoubleMeter(AlustenHealth);
        p1healthmittari.MaxValue = AlustenHealth;
        p1healthmittari.MinValue = 0;
        p1healthmittari.LowerLimit += Voitto;
        p1healthPalkki.BindTo(p1healthmittari);
        p1healthPalkki.BarColor = p1Color;
        p1healthPalkki.X = Game.Screen.Left + 50;
        p1healthPalkki.Y = Game.Screen.Top - 150;
        Add(p1healthPalkki);

        BarGauge p2healthPalkki = new BarGauge(40, 100);
        p2healthmittari = new DoubleMeter(AlustenHealth);
        p2healthmittari.MaxValue = AlustenHealth;
        p2healthmittari.MinValue = 0;
        p2healthmittari.LowerLimit += Voitto;
        p2healthPalkki.BindTo(p2healthmittari);
        p2healthPalkki.BarColor = p2Color;
        p2healthPalkki.X = Game.Screen.Right - 50;
        p2healthPalkki.Y = Game.Screen.Top - 150;
        Add(p2healthPalkki);
    }

    void TeeSpecial()
    {
        LisaaSpecialOhjaimet();
        LisaaSpecialMittarit();
    }

    void LisaaSpecialOhjaimet()
    {
        //Pelaaja 1
        Keyboard.Listen(Key.LeftShift, ButtonState.Down, LataaSpecial, "Special lataus", alus1, 1);
        // Holding the key charges the special through repeated Down calls, and releasing it fires.
        // A quick tap therefore fires a special at about the starting charge of 5.
        Keyboard.Listen(Key.LeftShift, ButtonState.Released, LaukaiseSpecial, "laukaise special", alus1, 1);

        //Pelaaja 2
        Keyboard.Listen(Key.RightControl, ButtonState.Down, LataaSpecial, "Special lataus", alus2, 1);
        Keyboard.Listen(Key.RightControl, ButtonState.Released, LaukaiseSpecial, "laukaise special", alus2, 1);
    }

    void LisaaSpecialMittarit()
    {
        // The special meter starts at 5, which is perusAmmusKoko + 1; a special is a third of its
        // charge wide.
        p1specialTeho = new DoubleMeter(perusAmmusKoko+1);
        // Capping the charge at 100 gives the largest possible special: width about 33.3 and
        // explosion radius 100.
        p1specialTeho.MaxValue = 100;
        p2specialTeho = new DoubleMeter(perusAmmusKoko+1);
        p2specialTeho.MaxValue = 100;

        BarGauge specialBarGauge1 = new BarGauge(40, 100);
        specialBarGauge1.BarColor = p1Color;
        specialBarGauge1.BindTo(p1specialTeho);
        specialBarGauge1.X = Game.Screen.Left + 100;
        specialBarGauge1.Y = Game.Screen.Top - 150;
        Add(specialBarGauge1);

        BarGauge specialBarGauge2 = new BarGauge(40, 100);
        specialBarGauge2.BarColor = p2Color;
        specialBarGauge2.BindTo(p2specialTeho);
        specialBarGauge2.X = Game.Screen.Right - 100;
        specialBarGauge2.Y = Game.Screen.Top - 150;
        Add(specialBarGauge2);
    }

    void LataaSpecial(PhysicsObject alus, int nopeus)
    {
        // No charge is added while that player's special is still in flight.
        if (alus.Tag.ToString() == "alus1" && !p1specialkentalla)
        {
            p1specialTeho.Value += p1special_reload_speed;
        }
        if (alus.Tag.ToString() == "alus2" && !p2specialkentalla)
        {
            p2specialTeho.Value += p2special_reload_speed;
        }
    }

    void LaukaiseSpecial(PhysicsObject alus, int nopeus)
    {
        if (alus.Tag.ToString() == "alus1" && !p1specialkentalla)
        {
            // A special is sized as its charge / 3, the same for both players.
            PhysicsObject ammus = new PhysicsObject((double)p1specialTeho / 3, (double)p1specialTeho / 3);
            ammus.Shape = Shape.Circle;
            ammus.Color = p1Color;
            ammus.X = alus.X;
            ammus.Y = alus.Y;
            ammus.IgnoresCollisionResponse = true;
            // The tag "alusNspecial" has 's' at index 5, which sends hits to the owner's
            // detonation method in AmmusOsuu.
            ammus.Tag = alus.Tag + "special";
            AddCollisionHandler(ammus, AmmusOsuu);
            ammus.Image = specialKuvat[0];
            ammus.CanRotate = true;
            ammus.AngularVelocity = 3;
            Add(ammus);
            Angle kulma = alus.Angle;
            Vector nopeus2 = Vector.FromLengthAndAngle(specialNopeus, kulma);
            // A special travels at specialNopeus, much slower than a basic shot's 2500.
            ammus.Hit(nopeus2);
            // Set right after launch, so further charging and firing are blocked until the special
            // detonates.
            p1specialkentalla = true;
            // The timer detonates the special after specialLifeTime if it hits nothing, which
            // also clears the in-flight flag; a special that already blew up on a hit is left alone.
            Timer.SingleShot(specialLifeTime, () => { if (!ammus.IsDestroyed) Rajaytap1Special(ammus); });
            // The charge goes back to its starting value of 5.
            p1specialTeho.Reset();
        }
        if (alus.Tag.ToString() == "alus2" && !p2specialkentalla)
        {
            // Mirrors player 1's launch, using alus2's colour, flag, meter and detonation method.
            PhysicsObject ammus = new PhysicsObject((double)p2specialTeho / 3, (double)p2specialTeho / 3);
            ammus.Shape = Shape.Circle;
            ammus.Color = p2Color;
            ammus.X = alus.X;
            ammus.Y = alus.Y;
            ammus.IgnoresCollisionResponse = true;
            ammus.MaximumLifetime = TimeSpan.FromSeconds(specialLifeTime);
            ammus.Tag = alus.Tag + "special";
            AddCollisionHandler(ammus, AmmusOsuu);
            ammus.Image = specialKuvat[0];
            ammus.CanRotate = true;
            ammus.AngularVelocity = 3;
            Add(ammus);
            Angle kulma = alus.Angle;
            Vector nopeus2 = Vector.FromLengthAndAngle(specialNopeus, kulma);
            ammus.Hit(nopeus2);
            p2specialkentalla = true;
            Timer.SingleShot(specialLifeTime, () => { if (!ammus.IsDestroyed) Rajaytap2Special(ammus); });
            p2specialTeho.Reset();
        }
    }

    private void Rajaytap1Special(PhysicsObject ammus)
    {
        // The explosion radius is three times the special's width, which equals the charge at
        // launch: a charge of 60 gives width 20 and radius 60. Clearing the flag lets the player
        // charge again.
        Explosion rajahdys = new Explosion(ammus.Width * 3);
        rajahdys.Position = ammus.Position;
        rajahdys.Force = 10;
        Add(rajahdys);
        ammus.Destroy();
        p1specialkentalla = false;
    }
    private void Rajaytap2Special(PhysicsObject ammus)
    {
        Explosion rajahdys = new Explosion(ammus.Width * 3);
        rajahdys.Position = ammus.Position;
        rajahdys.Force = 10;
        Add(rajahdys);
        ammus.Destroy();
        p2specialkentalla = false;
    }

    void Voitto(double laskuri)
    {
        // Both meters are checked, so if both reach 0 on the same tick, both players score and
        // both respawn; a ship already blown up and awaiting its respawn is not counted again.
        if (p2healthmittari <= 0 && alus2.IsAddedToGame)
        {
            MessageDisplay.TextColor = p1Color;
            MessageDisplay.Add("Pelaaja 1 voitti erän!");
            p1Pisteet.Value += 1;
            TuhoaAlus(alus2);
            // Start(1) runs the timer for a single timeout, so ReSpawnp2 runs once after
            // respawntimer seconds.
            reSpawnTimer2.Start(1);
        }
        if (p1healthmittari <= 0 && alus1.IsAddedToGame)
        {
            MessageDisplay.TextColor = p2Color;
            MessageDisplay.Add("Pelaaja 2 voitti erän!");
            p2Pisteet.Value += 1;
            TuhoaAlus(alus1);
            reSpawnTimer1.Start(1);
        }
    }

    void AsteroidiOsuu(PhysicsObject asteroidi, PhysicsObject kohde)
    {
        //Asteroidit voi aina törmätä ilman ammusta reunoihin
        if (kohde.Tag.ToString() == "vasenreuna")
        {
            // The asteroid is placed its own width away from the opposite edge, so a large body
            // starts clear of that edge.
            asteroidi.X = oikeaReuna.X - asteroidi.Width;
        }
        if (kohde.Tag.ToString() == "oikeareuna")
        {
            asteroidi.X = vasenReuna.X + asteroidi.Width;
        }
        if (kohde.Tag.ToString() == "ylareuna")
        {
            asteroidi.Y = alaReuna.Y + asteroidi.Width;
        }
        if (kohde.Tag.ToString() == "alareuna")
        {
            asteroidi.Y = ylaReuna.Y - asteroidi.Width;
        }
    }

    void TuhoaAlus(PhysicsObject alus)
    {
        // A 250-radius explosion plus partikkelit debris pieces of random size, shape and colour.
        // Each piece lives 1 s and ignores collisions, explosions and physics logic.
        Explosion rajahdys = new Explosion(250);
        rajahdys.X = alus.X;
        rajahdys.Y = alus.Y;
        Add(rajahdys);

        for (int i = 0; i < partikkelit; i++)
        {
            PhysicsObject jamaa = new PhysicsObject(RandomGen.NextInt(1, 20), RandomGen.NextInt(1, 10));
            bool valinta = RandomGen.NextBool();
            if (valinta == true)
            {
                jamaa.Shape = Shape.Rectangle;
            }
            else
            {
                jamaa.Shape = Shape.Triangle;
            }
            valinta = RandomGen.NextBool();
            if (valinta == true)
            {
                jamaa.Color = RandomGen.NextColor(Color.Red, Color.Yellow);
            }
            else
            {
                jamaa.Color = alus.Color;
            }
            jamaa.X = alus.X;
            jamaa.Y = alus.Y;

            Vector nopeus = Vector.FromLengthAndAngle(RandomGen.NextDouble(0.0, 100.0), RandomGen.NextAngle());
            jamaa.MaximumLifetime = TimeSpan.FromSeconds(1.0);
            jamaa.Tag = "jamaa";
            jamaa.IgnoresCollisionResponse = true;
            jamaa.IgnoresExplosions = true;
            jamaa.IgnoresGravity = true;
            jamaa.IgnoresPhysicsLogics = true;
            jamaa.KineticFriction = 0.5;
            jamaa.LinearDamping = 0.99;
            jamaa.Hit(nopeus);
            this.Add(jamaa);
        }
        // Stop clears the ship's motion, so it does not carry its old velocity into the respawn.
        alus.Stop();
        Remove(alus); //alus poistetaan kentältä, olio jää talteen uudelleenlisäystä varten
    }

    void ReSpawnp1()
    {
        // Puts the stored ship back at its start point with full health. The ship's angle is left
        // as it was when it died.
        alus1.X = Level.Left + 20;
        alus1.Y = 0;
        p1healthmittari.Value = AlustenHealth;
        Add(alus1);
    }
    void ReSpawnp2()
    {
        // Mirrors ReSpawnp1 at the right edge for player 2.
        alus2.X = Level.Right - 20;
        alus2.Y = 0;
        p2healthmittari.Value = AlustenHealth;
        Add(alus2);
    }
}
