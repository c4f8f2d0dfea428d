using Jypeli;
using Jypeli.Effects;
using Jypeli.Widgets;
using System;
using System.Collections.Generic;

internal static class Kentat
{
    /// <summary>
    /// Kentät joista ensimmäisen on tarkoitus olla testikenttä, jonka tehtävänä
    /// on opettaa pelin peruskonsepti.
    /// </summary>
    public static string[] Kentta1 = new string[]
    {
        "               ",
        "x x x x x x x x",
        " 5 x x x x x x ",
        "x 5 x x x x x x",
        " x x x x x x x ",
        "xxxxxx5xox xxxx",
        "xxxxxxxxxx xxxx",
        "xxxxxxxxxx xxxx",
        "xxxxxxxxxx xxxx",
        "xxxxxxxxx xxxxx",
        "xxxxxxx xxxxxxx",
        "xxxxxx xxxxxxxx",
        "xxxxxxxxxxxxxx ",
        "xxo xxx55xxxxxx",
        "xooo oox xxx  x",
        " xxxxxxxxxxxxx ",
        "x xxx xx xxx  x",
        "x5xxx x xx x5 x",
        " xxx xxxxx xxxx",
        "xxxx xxxxxxo xx",
        "x xxox xxxxx xx",
        "xxxxx xxxxxx xx",
        "xxx x xxxoxx xx",
        " xx xxxxxxxxxxx",
        "xxxxxxxxx xxx x",
        " xxoxoxoxxxxxxx",
        "xxxxxxxxoxxxxx ",
        " xxxxxxxxxxxxxx",
        "xxxxxxxxxxxxxx ",
        "xxxx xxxxx xxxx",
        " xxxxxxxxxxxxx ",
        "xx  xxxxx xxxxx",
        "xxxxxxxxxxxxxxz",

    };

    public static string[] Kentta2 = new string[]
    {
        "               ",
        "xxxxxxxxxxxxxxx",
        "               "

    };
}

internal static class Ohjelma
{
    private static void Main(string[] args)
    {
        using (FallDown peli = new FallDown())
        {
            peli.IsFullScreen = true;
            peli.Run();
        }
    }
}

public class FallDown : PhysicsGame
{
    // Pelin nopeuksia ja tasomuuttujia
    private const double TASOJEN_VALIMATKA = 70;

    private const double LEVEYS = 25;

    private const double KORKEUS = 10;

    private const double kameranNopeus = 0.000004;

    private const double PainoVoima = 200;

    private const double PallonMassa = 2;

    private const double LiikeVoima = 500;

    private const double MaksimiLiikeVoimaKosketusNaytolla = 700;

    private Color TASOJEN_VARI = Color.Blue;

    private Color REUNOJEN_VARI = Color.Blue;

    // Pelin fysiikkaoliot
    private PhysicsObject pallo;

    #region peliMuuttujat
    private List<PhysicsObject> tasot = new List<PhysicsObject>();

    private List<PhysicsObject> esineet = new List<PhysicsObject>();

    private int kenttanro = 1;
    #endregion
    private bool peliKaynnissa = false;

    #region pisteet
    private IntMeter pistelaskuri = new IntMeter(0);

    private Timer pistelaskuriAjastin;

    private Label pisteNaytto;

    private ScoreList topten;
    #endregion


    #region kuvat
    private Image vauhtiKuva = Game.LoadImage("speed");

    private Image maalinKuva = Game.LoadImage("maali");

    private Image plus5Kuva = Game.LoadImage("plus5");

    private Image pallonKuva = Game.LoadImage("pallo");

    private Image aloitusNappulanKuva = Game.LoadImage("aloita");

    private Image aloitusNappulanHoverKuva = Game.LoadImage("aloita_");

    private Image lopetusNappulanKuva = Game.LoadImage("lopeta");

    private Image lopeutusNappulanHoverKuva = Game.LoadImage("lopeta_");

    private Image Tausta = Game.LoadImage("avaruus");

    //Litistysanimaatio
    private Image[] litistysKuvat = Game.LoadImages(
        "squished0",
        "squished1",
        "squished2",
        "squished3",
        "squished4",
        "squished5",
        "squished6",
        "squished7",
        "squished8",
        "squished9"
        );

    #endregion

    private void NaytaValikko()
    {
        ClearAll();
        MediaPlayer.Play("musa1");
        Level.Background.Image = Tausta;
        Level.Background.Size = new Vector(Jypeli.Game.Screen.Width, Jypeli.Game.Screen.Height);
        PushButton aloitusNappula = new PushButton(200, 60, aloitusNappulanKuva);
        aloitusNappula.ImageHover = aloitusNappulanHoverKuva;
        aloitusNappula.X = 0;
        aloitusNappula.Y = 50;
        aloitusNappula.Clicked += AloitaPeliAlusta;
        // Touch presses first show the hover image, then start after 0.2 s through the overload
        // taking a touch and a button. Mouse clicks start at once.
        TouchPanel.ListenOn(aloitusNappula, ButtonState.Pressed, AloitaPeliAlusta, null, aloitusNappula);
        this.Add(aloitusNappula);

        PushButton lopetusNappula = new PushButton(200, 60, lopetusNappulanKuva);
        lopetusNappula.ImageHover = lopeutusNappulanHoverKuva;
        lopetusNappula.X = 0;
        lopetusNappula.Y = -50;
        lopetusNappula.Clicked += Exit;
        TouchPanel.ListenOn(lopetusNappula, ButtonState.Pressed, Lopeta, null, lopetusNappula);
        this.Add(lopetusNappula);

        Label teksti = new Label();
        teksti.TextColor = Jypeli.Color.Green;
        teksti.Text = "Tekijät:\nOhjelmointi ja grafiikka: Teppo Testaaja\nMusiikki: Maija Mallikas";
        teksti.X = Jypeli.Game.Screen.Center.X+250;
        teksti.Y = Jypeli.Game.Screen.Center.Y-300;
        this.Add(teksti);
        
        Mouse.IsCursorVisible = true;
    }

    private void AloitaPeliAlusta(Jypeli.WP7.Touch kosketus, PushButton aloitusNappula)
    {
        aloitusNappula.Image = aloitusNappulanHoverKuva;
        // The short delay lets the pressed image be drawn before ClearAll removes the menu.
        Timer.SingleShot(0.2,AloitaPeliAlusta);
    }

    private void Lopeta(Jypeli.WP7.Touch kosketus, PushButton lopetusNappula)
    {
        lopetusNappula.Image = lopeutusNappulanHoverKuva;
        Timer.SingleShot(0.5, Exit);
    }

    /// <summary>
    /// Avaa topteniklistan
    /// </summary>
    private void NaytaTopTen()
    {
        HighScoreWindow ikk = new HighScoreWindow(
           "Parhaat pisteet",
           "Kymmenen parasta pelaajaa",
           "Pistemääräsi oli %p, jolla pääset parhaiden pelaajien joukkoon!",
           topten, pistelaskuri.Value);
        ikk.Closed += new Window.WindowHandler(ToptenSuljettu);
        Add(ikk);
    }

    /// <summary>
    /// Kun topteniklstan ikkuna suljettlaan tallennetaan se ja palataan päävalikkoon
    /// </summary>
    /// <param name="sender"></param>
    private void ToptenSuljettu(Window sender)
    {
        // The list is saved on every close of the window, whether or not a new score was entered.
        DataStorage.Save<ScoreList>(topten, "topten");
        NaytaValikko();
    }

    /// <summary>
    /// Lataa toptenlistan ja luo valikon
    /// </summary>
    public override void Begin()
    {
        Phone.DisplayOrientation = Jypeli.WP7.DisplayOrientation.Portrait;
        // If nothing is stored yet, a new empty ten-entry list is used.
        topten = DataStorage.Load<ScoreList>(new ScoreList(10, false, 0.0), "topten");
        MediaPlayer.Volume = 0.2;
        MediaPlayer.IsRepeating = true;
        NaytaValikko();
    }

    /// <summary>
    /// Alustetaan koko peli
    /// </summary>
    private void AloitaPeliAlusta()
    {
        ClearAll();
        MediaPlayer.Play("musa2");
        pistelaskuri.Reset();
        TeePisteNaytto();
        kenttanro = 1;
        AlustaSeuraavaKentta();
        AloitaKenttaAlusta();
    }

    private void AloitaKenttaAlusta(Jypeli.WP7.Touch kosketus)
    {
        AloitaKenttaAlusta();
    }

    /// <summary>
    /// Aloitutaan kenttä alusta
    /// </summary>
    private void AloitaKenttaAlusta()
    {
        pallo.Stop();
        // The ball starts inside the first, empty row, below the top border and above the first
        // platform row 70 units lower.
        pallo.Y = Level.Top - 52.5;
        pallo.X = Level.Left + pallo.Width;
        pallo.Image = pallonKuva;
        pallo.Mass = PallonMassa;
        // Items are rebuilt on every restart so collected ones reappear. Platforms are built only
        // once, in AlustaSeuraavaKentta.
        LueKentta(false, true);
        Camera.Y = Level.Top;
        // The zoom fits the level width to 95% of the screen width. With Kentta1 that is 15
        // columns, 375 units.
        Camera.ZoomFactor = Jypeli.Game.Screen.Width / (Level.Width) * 0.95;
        AsetaPeliKontrollit();
        peliKaynnissa = true;
    }

    /// <summary>
    /// Palauttaa jonkalaisen kentän pitäisi luoda
    /// </summary>
    /// <returns></returns>
    private string[] NykyinenKentta()
    {

        if (kenttanro == 1)
        {
            return Kentat.Kentta1;
        }
        else
        {
            return Kentat.Kentta2;
        }
    }

    /// <summary>
    /// Alustetaan seuraava kenttä. Määritetään kentän leveys su korkeus ja asetetaan reunat
    /// Alustetaan myös taustaa
    /// </summary>
    private void AlustaSeuraavaKentta()
    {
        // ClearAll removes every object, widget and control and stops every timer, so the ball,
        // borders, platforms and background must all be recreated here, and the score display
        // added and its timer started again. The items are not created here; AloitaKenttaAlusta
        // creates them afterwards.
        ClearAll();
        this.Add(pisteNaytto);
        pistelaskuriAjastin.Start();
        MessageDisplay.TextColor = Color.White;
        string[] kentta = NykyinenKentta();
        // Each character is one 25-wide cell, and each row is 70 units of height. Kentta1 is
        // therefore 375 by 33*70 = 2310 units.
        Level.Width = kentta[0].Length * LEVEYS;
        Level.Height = kentta.Length * TASOJEN_VALIMATKA;
        LueKentta(true, false);
        //Reunat
        PhysicsObject vasenReuna = Level.CreateLeftBorder();
        vasenReuna.Color = REUNOJEN_VARI;
        PhysicsObject oikeaReuna = Level.CreateRightBorder();
        oikeaReuna.Color = REUNOJEN_VARI;
        PhysicsObject alaReuna = Level.CreateBottomBorder();
        alaReuna.Color = REUNOJEN_VARI;
        PhysicsObject ylaReuna = Level.CreateTopBorder();
        ylaReuna.Color = REUNOJEN_VARI;

        //Taustaa
        Level.Background.Image = Tausta;
        Level.Background.Size = new Vector(Level.Width, Level.Height);
        Level.Background.MovesWithCamera = false;

        TeePeliPallo();
        Gravity = new Vector(0, -PainoVoima);

    }

    /// <summary>
    /// Lisätään pisteitä "pistelaskurin" pitää ne sitten päivittämiddään.
    /// </summary>
    /// <param name="montako">Montako pistettä lisätään</param>
    private void PisteitaLisaa(int montako)
    {
        pistelaskuri.Value += montako;
    }

    /// <summary>
    /// Lisätään peliin näkyvä piste naytto joka kertoo pistemäärän. Ajastin lisää myös vähitellen lisää pisteitä jää henkiin.
    /// </summary>
    private void TeePisteNaytto()
    {
        pisteNaytto = new Label();
        pisteNaytto.TextColor = Color.White;
        pisteNaytto.BindTo(pistelaskuri);
        // PainoVoima (200) is used here only as a screen offset from the right edge.
        pisteNaytto.X = Screen.RightSafe - PainoVoima;
        pisteNaytto.Y = Screen.TopSafe - 2 * pisteNaytto.Height;
        this.Add(pisteNaytto);

        pistelaskuriAjastin = new Timer();
        pistelaskuriAjastin.Interval = 0.5;
        // The player earns one point for every half second survived, on top of bonus items.
        pistelaskuriAjastin.Timeout += () => PisteitaLisaa(1);
        pistelaskuriAjastin.Start();
        
    }

    /// <summary>
    /// Luetaan kentäasetukset staattisesta muuttujasta
    /// </summary>
    /// <param name="luoTasot">Luodaanko tasot</param>
    /// <param name="luoEsineet">Luodaanko vain esineet</param>
    private void LueKentta(bool luoTasot, bool luoEsineet)
    {
        PhysicsObject nopeudenKasvattaja;
        PhysicsObject plus5;
        PhysicsObject maali;

        if (luoTasot)
        {
            foreach (var t in tasot)
            {
                t.Destroy();
            }
            tasot.Clear();
        }

        if (luoEsineet)
        {
            foreach (var e in esineet)
            {
                e.Destroy();
            }
            esineet.Clear();
        }



        string[] kentta = NykyinenKentta();
        int leveys = kentta[0].Length;
        int rivinAlkukohta = -1;
        // Each run of consecutive non-blank cells in a row becomes one platform. A run ends at a
        // blank cell or at the row's end. Item cells ('5', 'o', 'z') also count as platform cells,
        // so items sit on top of the platform rather than in a gap. For example, "xxxx xxx" gives
        // two platforms spanning columns 0–4 and 5–8.
        for (int i = 0; i < kentta.Length; i++)
        {
            rivinAlkukohta = -1;
            // The width comes from the first row. Every row must be at least that long, or the
            // indexing throws.
            for (int j = 0; j < leveys; j++)
            {
                char kohde = kentta[i][j];
                bool onkoTyhja = char.IsWhiteSpace(kohde);
                if (!onkoTyhja)
                {
                    if (rivinAlkukohta < 0)
                    {
                        rivinAlkukohta = j;
                    }
                    switch (kohde)
                    {
                        case '5':
                            if (luoEsineet)
                            {
                                plus5 = TeePlusPiste();
                                // The item is centred in its 25-wide cell (12.5 is half of LEVEYS)
                                // and placed one platform height above the row's platform line.
                                plus5.X = j * LEVEYS + Level.Left + 12.5;
                                plus5.Y = Level.Top - i * TASOJEN_VALIMATKA + KORKEUS;
                            }
                            continue;
                        case 'o':

                            if (luoEsineet)
                            {
                                nopeudenKasvattaja = TeeNopeudenkasvattaja();
                                nopeudenKasvattaja.X = j * LEVEYS + Level.Left + 12.5;
                                nopeudenKasvattaja.Y = Level.Top - i * TASOJEN_VALIMATKA + KORKEUS;
                            }
                            continue;
                            // The goal is an item: made with the items and tracked in esineet.
                            case 'z':
                            if (luoEsineet)
                            {
                                maali = TeeMaali(10);
                                maali.X = j * LEVEYS + Level.Left + 12.5;
                                maali.Y = Level.Top - i * TASOJEN_VALIMATKA + KORKEUS;
                            }
                            continue;
                        default:
                            continue;
                    }
                }
                // Jos rivin loppuun tultiin tai vastaan tuli tyhjä kohta
                if (rivinAlkukohta >= 0)
                {
                    if (luoTasot)
                    {
                        TeeTaso(i, rivinAlkukohta, j);
                        rivinAlkukohta = -1;
                    }
                }
            }
            // This closes a run that reaches the last column.
            if (rivinAlkukohta >= 0)
            {
                if (luoTasot)
                {
                    TeeTaso(i, rivinAlkukohta, kentta[i].Length);
                }
            }
        }

    }

    /// <summary>
    /// Tekee tason annetusta kohdasta.
    /// </summary>
    private void TeeTaso(int rivi, int alkuSarake, int loppuSarake)
    {
        PhysicsObject taso = TeeTaso(
            (loppuSarake - alkuSarake) * LEVEYS, KORKEUS);
        // The centre X is the middle of the column span. Columns 5..8 (width 3) give Left + 6.5 *
        // 25.
        taso.X = Level.Left + (alkuSarake + ((loppuSarake - alkuSarake) / 2.0)) * LEVEYS;
        taso.Y = Level.Top - rivi * TASOJEN_VALIMATKA;
        tasot.Add(taso);
    }

    /// <summary>
    /// Tekee palikka olion Annetuilla mitoilla.
    /// </summary>
    private PhysicsObject TeeTaso(double leveys, double korkeus)
    {
        PhysicsObject taso = PhysicsObject.CreateStaticObject(
            leveys,
            korkeus, Shape.Rectangle);
        taso.Color = TASOJEN_VARI;
        taso.Restitution = 0.1;

        this.Add(taso);
        taso.Tag = "Taso";
        return taso;
    }


    /// <summary>
    /// Lisätään pelialueelle Nopeuden kasvattava koriste. Se ei estä palloa liikkumasta koskaan.
    /// </summary>
    private PhysicsObject TeeNopeudenkasvattaja()
    {
        PhysicsObject nop = TeePallo(KORKEUS, 5);
        nop.Image = vauhtiKuva;
        nop.Tag = "Nopeudenkasvattaja";
        this.Add(nop);
        esineet.Add(nop);
        return nop;
    }

    /// <summary>
    /// Luo uuden Pallon jolle ei ole reaktiota koskaan.
    /// </summary>
    /// <param name="sade"></param>
    /// <returns></returns>
    private PhysicsObject TeePallo(double massa, double sade)
    {
        PhysicsObject pallo = PhysicsObject.CreateStaticObject(
            sade * 2,
            sade * 2);
        pallo.Shape = Shape.Circle;
        // Items report collisions but do not block the ball.
        pallo.IgnoresCollisionResponse = true;

        return pallo;
    }

    /// <summary>
    /// Lisää kentälle esineen joka antaa 5 pistettä.
    /// </summary>
    private PhysicsObject TeePlusPiste()
    {
        PhysicsObject plus5 = TeePallo(KORKEUS, 5);
        plus5.Tag = 5;
        plus5.Image = plus5Kuva;
        this.Add(plus5);
        esineet.Add(plus5);

        return plus5;
    }

    /// <summary>
    /// Lisää pelialueelle pallon joka tuo pelin valmiiksi kyseiseltä kentältä.
    /// </summary>
    /// <param name="sade">Palllon säde</param>
    private PhysicsObject TeeMaali(double sade)
    {
        PhysicsObject maali = PhysicsObject.CreateStaticObject(sade * 2, sade * 2);
        maali.Shape = Shape.Circle;
        maali.Tag = "maali";
        maali.Image = maalinKuva;
        this.Add(maali);
        esineet.Add(maali);

        return maali;
    }

    /// <summary>
    /// Pallon tästöön reagoiminen riippuu siitä mikä pallo on kyseessä
    /// </summary>
    /// <param name="pallo">Pelipallo</param>
    /// <param name="kohde">Pallon kosketuksiseen se joutui</param>
    private void PalloTormasi(PhysicsObject pallo, PhysicsObject kohde)
    {
        // Every object the ball touches carries a tag: borders have a null Tag only if the engine
        // leaves it unset, while platforms are tagged "Taso" and bonus items an int. The string
        // cases cover the speed item and the goal; any other tag falls through to the int check
        // below.
        switch (kohde.Tag.ToString())
        {
            case "Nopeudenkasvattaja":
                MessageDisplay.Add("Nopeus kasvoi");
                // Halving the mass doubles the acceleration from the same push force in
                // AsetaNopeus. Picking up a second boost before the first expires halves it again,
                // and each timer later doubles it back once.
                pallo.Mass = pallo.Mass / 2;
                kohde.Destroy();
                Phone.Vibrate(150);
                // After 5 seconds the mass is doubled back. A new game or the next level goes
                // through ClearAll, which stops this timer, so it never doubles a new ball's mass.
                Timer.SingleShot(5, PalautaMassaJaVari);
                break;
            case "maali":
                MessageDisplay.Add("Pääsit tämän kentän loppuun, hyvä!");
                kenttanro++;
                // This rebuilds the level from the next layout and starts it, as AloitaPeliAlusta
                // does. Every kenttanro above 1 yields Kentta2.
                AlustaSeuraavaKentta();
                AloitaKenttaAlusta();
                break;
        }
        // Plus-point items store their point value in Tag as a boxed int, so the tag itself is the
        // amount added.
        if (kohde.Tag is int)
        {
            // The tag is read before Destroy and still used after it, since the object's fields
            // remain readable.
            MessageDisplay.Add("Sait " + kohde.Tag.ToString() + " lisäpistettä");
            kohde.Destroy();
            Phone.Vibrate(100);
            PisteitaLisaa((int)kohde.Tag);
        }
        
    }

    /// <summary>
    /// Palauttaa pallon massa ja värin kun tehostaja on loppunut
    /// </summary>
    private void PalautaMassaJaVari()
    {
        MessageDisplay.Add("Nopeus palautettu");
        pallo.Mass = pallo.Mass * 2;
    }

    /// <summary>
    /// Tekee pallon pelikenttään
    /// </summary>
    private void TeePeliPallo()
    {
        pallo = new PhysicsObject(KORKEUS, KORKEUS, Shape.Circle);
        pallo.Mass = PallonMassa;
        pallo.Image = pallonKuva;
        this.Add(pallo);
        pallo.KineticFriction = 0.1;
        // Heavy damping makes speed decay quickly once pushes stop.
        pallo.LinearDamping = 0.99;
        AddCollisionHandler(pallo, PalloTormasi);
        
        
    }

    /// <summary>
    /// Mitä tehdään pallolle kun se on kuollut (putosi alemmalle tasolle)
    /// </summary>
    private void Kuolema()
    {
        pallo.Angle = Angle.Zero;
        pallo.Stop();

        // Lisätään litistetty animaatio kentälle

        pallo.Animation = new Animation(litistysKuvat);
        pallo.Animation.FPS = 15;
        pallo.Animation.StopOnLastFrame = true;
        pallo.Animation.Start(1);

        // The score is frozen before the top-ten window reads pistelaskuri.Value.
        pistelaskuriAjastin.Stop();
        MessageDisplay.Add("Pisteesi olivat: "+pistelaskuri.Value);
        peliKaynnissa = false;
        // Controls are cleared so the dead ball cannot be pushed while the high-score window is
        // open.
        ClearControls();
        NaytaTopTen();
    }

    protected override void Update(Time gameTime)
    {
        if (peliKaynnissa)
        {
            // Scrolling speed scales with elapsed ticks, so the view falls at the same rate
            // regardless of frame rate. One tick is 100 ns, so a 1/60 s frame (about 166,667
            // ticks) moves the camera down by about 0.67 units.
            Camera.Position.Y -= gameTime.SinceLastUpdate.Ticks * kameranNopeus;

            // The ball is crushed once the world point at the top edge of the screen drops below
            // the ball's top edge. Kuolema sets peliKaynnissa to false, so this check fires only
            // once per run.
            if (Camera.ScreenToWorld(new Vector(0, Jypeli.Game.Screen.Top)).Y < pallo.Y + pallo.Height / 2)
            {
                Kuolema();
            }
        }
        base.Update(gameTime);
    }

    /// <summary>
    /// Pelin kontollien asettaminen eli emulaattorilla toimivat näppäimet ja kiihtyvyysmittarin toiminta
    /// </summary>
    private void AsetaPeliKontrollit()
    {
        ClearControls();
        Keyboard.Listen(Key.Left, ButtonState.Down, AsetaNopeus, "Liikkuu vasemmalle", new Vector(-LiikeVoima, 0.0));
        Keyboard.Listen(Key.Left, ButtonState.Up, AsetaNopeus, null, Vector.Zero);
        Keyboard.Listen(Key.Right, ButtonState.Down, AsetaNopeus, "Liikkuu oikealle", new Vector(LiikeVoima, 0.0));
        Keyboard.Listen(Key.Right, ButtonState.Up, AsetaNopeus, null, Vector.Zero);
        //Kiihtyvyysmittari
        Accelerometer.Listen(Jypeli.WP7.AccelerometerDirection.AllDirections, Jypeli.WP7.AccelerometerSensitivity.Sensitive, AsetaNopeus, null);
    }

    /// <summary>
    /// Asettaa painevoiman joka vaikuttaa palloon sen mukaan mihin suuntaan kiihtyvyysmittaria liikautetaan.
    /// </summary>
    private void AsetaPainovoima()
    {
        Gravity = Accelerometer.Reading * PainoVoima;
    }

    /// <summary>
    /// Säätää pallon nopeutta tässä tapauksessa X nopeutta kosketus näytön painovoiman XY mittausten perusteelä
    /// </summary>
    private void AsetaNopeus()
    {
        // The horizontal push is proportional to the tilt's X reading, up to 700.
        double x = Accelerometer.Reading.X * MaksimiLiikeVoimaKosketusNaytolla;
        



        AsetaNopeus(new Vector(x, 0.0));
    }

    /// <summary>
    /// Asettaa pallon nopeuden niin että se ei reaktioi enää kun pallon reuna osuu lavaan.
    /// </summary>
    /// <param name="voima"></param>
    private void AsetaNopeus(Vector voima)
    {

        // A push is not allowed to add to outward motion once the ball's centre is past a side
        // edge. Its velocity is zeroed first, then the push is applied as usual.
        if (voima.X< 0 && pallo.X < Level.Left)
        {
            pallo.Velocity = Vector.Zero;
        }
        if (voima.X > 0 && pallo.X > Level.Right)
        {
            pallo.Velocity = Vector.Zero;
        }
        pallo.Push(voima);
    }
    
}
