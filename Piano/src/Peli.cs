/*
 * Builds a three-octave on-screen piano. Begin sizes the level to fit 21 white keys, and each
 * octave method loads one sample and creates seven white and five black Kosketin objects. Each key
 * stores its sample and a pitch offset. LisaaKuuntelijat binds a keyboard key, a left mouse click
 * and a touch on the key to the same playing path. Mouse and touch go through a check that skips a
 * white key when the point also lies on a black key, so only the black key sounds. SoitaNuotti
 * greys the key, plays the sample at the stored pitch and schedules VapautaNuotti to restore the
 * key's colour 0.3 seconds later.
 */
using Jypeli;
using Jypeli.Controls;
using Jypeli.WP7;

public class Peli : Jypeli.Game
{
    const int Oktaaveja = 3;

    /// <summary>
    /// A rectangular key. AlkuperainenVari is the colour restored after a press, PerusAani is its
    /// octave's sample, and AanenKorkeus is the pitch set on each playback.
    /// </summary>
    class Kosketin : GameObject
    {
        public Color AlkuperainenVari;
        public SoundEffect PerusAani;
        public double AanenKorkeus;

        public Kosketin(double leveys, double korkeus)
            : base(leveys, korkeus, Shape.Rectangle)
        {
        }
    }

    /// <summary>
    /// White keys are 20 wide with a 1-unit gap, so consecutive keys are 21 units apart. Black keys
    /// are narrower and shorter and sit over the upper part of the whites.
    /// </summary>
    const double ValkoisenLeveys = 20;
    const double ValkoisenKorkeus = 100;
    const double MustanLeveys = 15;
    const double MustanKorkeus = 60;
    const double ValkoistenVali = 1;

    public override void Begin()
    {
        Phone.DisplayOrientation = DisplayOrientation.Landscape;

        // 21 white keys of 20 units with 20 gaps of 1 take 21 × 20 + 20 × 1 = 440 units. The
        // height equals one white key, so ZoomToLevel frames exactly the keyboard.
        Level.Width = 440;
        Level.Height = ValkoisenKorkeus;
        Camera.ZoomToLevel();

        Level.BackgroundColor = Color.Black;

        Mouse.IsCursorVisible = true;

        // The octaves continue the white numbering (0–6, 7–13, 14–20), which places them side by
        // side.
        LisaaOktaavi1();
        LisaaOktaavi2();
        LisaaOktaavi3();

        Keyboard.Listen(Key.F1, ButtonState.Pressed, ShowControlHelp, "Näytä ohjeet");
        Keyboard.Listen(Key.Escape, ButtonState.Pressed, Exit, "Poistu pelistä");
    }

    void LisaaOktaavi1()
    {
        // The second argument is the pitch. Together the white and black values form twelve steps
        // 0, 0.5/6, 1/6 … 5.5/6, evenly 1/12 apart. The 6.0 divisor matters where the numerator is
        // an int literal, since 3/6 would be integer 0.
        SoundEffect perusäänet = LoadSoundEffect("piano2");

        // Valkoisten nappuloiden välimatka keskikohdasta 21 = 20 (palikoiden leveys) + 1 (tyhjä väli)
        LuoValkoinenKosketin(0, 0 / 6.0, perusäänet, Key.Z);
        LuoValkoinenKosketin(1, 1 / 6.0, perusäänet, Key.X);
        LuoValkoinenKosketin(2, 2 / 6.0, perusäänet, Key.C);
        LuoValkoinenKosketin(3, 2.5 / 6.0, perusäänet, Key.V);
        LuoValkoinenKosketin(4, 3.5 / 6.0, perusäänet, Key.B);
        LuoValkoinenKosketin(5, 4.5 / 6.0, perusäänet, Key.N);
        LuoValkoinenKosketin(6, 5.5 / 6.0, perusäänet, Key.M);

        // A black key's number is the white key to its left. Numbers 2 and 6 are skipped because
        // no black key follows those whites.
        LuoMustaKosketin(0, 0.5 / 6, perusäänet, Key.S);
        LuoMustaKosketin(1, 1.5 / 6, perusäänet, Key.D);
        LuoMustaKosketin(3, 3 / 6.0, perusäänet, Key.G);
        LuoMustaKosketin(4, 4 / 6.0, perusäänet, Key.H);
        LuoMustaKosketin(5, 5 / 6.0, perusäänet, Key.J);
    }

    void LisaaOktaavi2()
    {
        // Uses the same positions and pitch offsets as the first octave but its own sample, so the
        // octave step comes from the sample rather than the pitch.
        SoundEffect perusäänet = LoadSoundEffect("piano3");

        LuoValkoinenKosketin(7, 0 / 6.0, perusäänet, Key.Q);
        LuoValkoinenKosketin(8, 1 / 6.0, perusäänet, Key.W);
        LuoValkoinenKosketin(9, 2 / 6.0, perusäänet, Key.E);
        LuoValkoinenKosketin(10, 2.5 / 6.0, perusäänet, Key.R);
        LuoValkoinenKosketin(11, 3.5 / 6.0, perusäänet, Key.T);
        LuoValkoinenKosketin(12, 4.5 / 6.0, perusäänet, Key.Y);
        LuoValkoinenKosketin(13, 5.5 / 6.0, perusäänet, Key.U);

        LuoMustaKosketin(7, 0.5 / 6, perusäänet, Key.D2);
        LuoMustaKosketin(8, 1.5 / 6, perusäänet, Key.D3);
        LuoMustaKosketin(10, 3 / 6.0, perusäänet, Key.D5);
        LuoMustaKosketin(11, 4 / 6.0, perusäänet, Key.D6);
        LuoMustaKosketin(12, 5 / 6.0, perusäänet, Key.D7);
    }

    void LisaaOktaavi3()
    {
        SoundEffect perusäänet = LoadSoundEffect("piano4");

        LuoValkoinenKosketin(14, 0 / 6.0, perusäänet, Key.F12);
        LuoValkoinenKosketin(15, 1 / 6.0, perusäänet, Key.F12);
        LuoValkoinenKosketin(16, 2 / 6.0, perusäänet, Key.F12);
        LuoValkoinenKosketin(17, 2.5 / 6.0, perusäänet, Key.F12);
        LuoValkoinenKosketin(18, 3.5 / 6.0, perusäänet, Key.F12);
        LuoValkoinenKosketin(19, 4.5 / 6.0, perusäänet, Key.F12);
        LuoValkoinenKosketin(20, 5.5 / 6.0, perusäänet, Key.F12);

        LuoMustaKosketin(14, 0.5 / 6, perusäänet, Key.F12);
        LuoMustaKosketin(15, 1.5 / 6, perusäänet, Key.F12);
        LuoMustaKosketin(17, 3 / 6.0, perusäänet, Key.F12);
        LuoMustaKosketin(18, 4 / 6.0, perusäänet, Key.F12);
        LuoMustaKosketin(19, 5 / 6.0, perusäänet, Key.F12);
    }

    Kosketin LuoValkoinenKosketin(int numero, double aanenKorkeus, SoundEffect perusAani, Key nappula)
    {
        Kosketin kosketin = new Kosketin(ValkoisenLeveys, ValkoisenKorkeus);
        kosketin.AlkuperainenVari = Color.White;
        kosketin.Color = Color.White;
        kosketin.PerusAani = perusAani;
        kosketin.AanenKorkeus = aanenKorkeus;
        // The centre is the left edge plus half a width, then 21 per key: key 0 at Level.Left +
        // 10, key 1 at Level.Left + 31. Y keeps its default.
        kosketin.X = Level.Left + ValkoisenLeveys / 2 + numero * (ValkoisenLeveys + ValkoistenVali);
        Add(kosketin);

        LisaaKuuntelijat(kosketin, nappula);

        return kosketin;
    }

    Kosketin LuoMustaKosketin(int numero, double aanenKorkeus, SoundEffect perusAani, Key nappula)
    {
        Kosketin kosketin = new Kosketin(MustanLeveys, MustanKorkeus);
        kosketin.AlkuperainenVari = Color.Black;
        kosketin.Color = Color.Black;
        kosketin.PerusAani = perusAani;
        kosketin.AanenKorkeus = aanenKorkeus;
        // Centres the key in the 1-unit gap after white key numero, whose right edge is Level.Left
        // + 20 + numero × 21. For example, numero 0 lands at Level.Left + 20.5.
        kosketin.X = Level.Left + ValkoisenLeveys + 0.5 + numero * (ValkoisenLeveys + ValkoistenVali);
        // 100/2 − 60/2 = 20, so the top edge sits 50 above the level centre, level with the top of
        // a white key centred there.
        kosketin.Y = Level.Center.Y + ValkoisenKorkeus / 2 - MustanKorkeus / 2;
        Add(kosketin);

        LisaaKuuntelijat(kosketin, nappula);

        return kosketin;
    }

    void LisaaKuuntelijat(Kosketin kosketin, Key nappula)
    {
        // The key itself is passed as the handler argument, so one handler serves every key. Mouse
        // and touch listen on the key object, keyboard on nappula.
        Keyboard.Listen<Kosketin>(nappula, ButtonState.Pressed, SoitaNuotti, null, kosketin);
        Mouse.ListenOn<Kosketin>(kosketin, MouseButton.Left, ButtonState.Pressed, SoitaNuottiHiirella, null, kosketin);
        TouchPanel.ListenOn<Kosketin>(kosketin, ButtonState.Pressed, SoitaNuottiKosketuksella, null, kosketin);
    }

    // Kosketus:
    void SoitaNuottiKosketuksella(Touch kosketus, Kosketin kosketin)
    {
        // Jos kosketetaan valkoisen nappulan "takaosaa", painetaan todellisuudessa mustaa nappulaa
        if (kosketin.AlkuperainenVari == Color.White && OnMustanKorkeudella(kosketus.PositionOnWorld))
            return;

        SoitaNuotti(kosketin);
    }

    // Hiiri:
    void SoitaNuottiHiirella(Kosketin kosketin)
    {
        // Jos kosketetaan valkoisen nappulan "takaosaa", painetaan todellisuudessa mustaa nappulaa
        if (kosketin.AlkuperainenVari == Color.White && OnMustanKorkeudella(Mouse.PositionOnWorld))
            return;

        SoitaNuotti(kosketin);
    }

    /// <summary>
    /// 100/2 − 60 = −10, which matches the black keys' lower edge when Level.Center.Y is 0. Only
    /// points above that height are then searched for a black key.
    /// </summary>
    bool OnMustanKorkeudella(Vector paikka)
    {
        // Shapet eivät ole pyörähtäneitä, joten tämä on yksinkertainen tarkistus; takaosassa on
        // musta nappula vain osalla valkoisista
        return paikka.Y > ValkoisenKorkeus / 2 - MustanKorkeus
            && GetObjectsAt(paikka).Exists(olio => olio is Kosketin musta && musta.AlkuperainenVari == Color.Black);
    }

    void SoitaNuotti(Kosketin kosketin)
    {
        // Grey marks the pressed state until VapautaNuotti puts back AlkuperainenVari.
        kosketin.Color = Color.Gray;

        // Each press creates its own Sound, so the pitch set here applies only to this playback.
        Sound asetukset = kosketin.PerusAani.CreateSound();
        asetukset.Pitch = kosketin.AanenKorkeus; // Korkeus välillä -1...1
        asetukset.Play(); // Ääni toistuu loppuun, vaikka nuotti vapautettaisiin

        // Every press schedules its own restore. Pressing again within 0.3 s lets the earlier
        // timer restore the colour first.
        Timer.SingleShot(0.3, () => VapautaNuotti(kosketin));
    }

    void VapautaNuotti(Kosketin kosketin)
    {
        kosketin.Color = kosketin.AlkuperainenVari;
    }
}
