/*
 * Runs a portrait phone game in which a white square rises under upward gravity and a push every
 * frame, while tilting the phone sets its horizontal position among rows of static blocks built
 * from string maps. Touching a block costs a life, and a screen touch then rebuilds the same map.
 * Reaching the top border raises tasoNr, adds five lives and shows a continue screen. Each screen
 * change starts with ClearAll and ends by binding touch to AloitaPeli, which picks the map by
 * tasoNr. Running out of lives or maps opens the high-score window, whose closing saves the list
 * and starts over.
 */
using System;
using Jypeli;
using Jypeli.Controls;
using Jypeli.Widgets;
using Jypeli.WP7;

public class HardMode : PhysicsGame
{
    /// <summary>
    /// Ten-entry high-score list, each entry starting at zero; Begin replaces it with the list
    /// stored in pisteet.xml.
    /// </summary>
    ScoreList topLista = new ScoreList(10, false, 0.0);



    /// <summary>
    /// The square is recreated on every AloitaPeli call. Update, the tilt handler and the camera
    /// all work on whichever instance this field holds.
    /// </summary>
    public PlatformCharacter hahmo;

    /// <summary>
    /// Level and lives are marked for saving: OnDeactivated stores them and Continue loads them
    /// again after Begin has reset both to their starting values.
    /// </summary>
    [Save]
    public int tasoNr;

    [Save]
    public int elamat;

    Widget aloitusRuutu;

    /// <summary>
    /// Kept so the collision handler can tell the finishing top border apart from any block it
    /// hits.
    /// </summary>
    PhysicsObject ylaReuna;

    public override void Begin()
    {
        Phone.DisplayResolution = DisplayResolution.Large;
        Phone.DisplayOrientation = DisplayOrientation.Portrait;

        NaytaAloitusRuutu();
        // The freshly made list is handed in as the starting value for the stored one.
        topLista = Game.DataStorage.Load<ScoreList>(topLista, "pisteet.xml");

        // These run after the start screen is built, and are only read once the first touch starts
        // a level.
        tasoNr = 0;
        elamat = 5;
		
		PhoneBackButton.Listen(ConfirmExit, "Lopeta peli");
        Keyboard.Listen(Key.Escape, ButtonState.Pressed, ConfirmExit, "Lopeta peli");
    }

    /// <summary>
    /// One cell per character, ten columns per row; 'n' becomes a block and a space stays empty.
    /// </summary>
    private static readonly string[] taso0 =
	{
		"          ",
		"  nn  nn  ",
		"          ",
		"          ",
		"          ",
		"nn  nn    ",
		"          ",
        "          ",
		"          ",
		"   nn  nnn",
        "          ",
		"          ",
		"          ",
		"nnn   nn  ",
		"          ",
		"          ",
		"          ",
		"   nnnn   ",
		"          ",
        "          ",
		"          ",
		" nn  nn   ",
		"          ",
		"          ",
		"          ",
		"  nn  nn  ",
		"          ",
		"          ",
		"          ",
		"nn  nn    ",
		"          ",
		"          ",
		"          ",
		"  nn   nnn",
		"          ",
		"          ",
		"          ",
		"nn   nn   ",
		"          ",
		"          ",
		"          ",
		" nn   nn  ",
		"          ",
		"          ",
		"          ",
		"   nn   nn",
		"          ",
		"          ",
		"          ",
		"nn   nn   ",
		"          ",
		"          ",
		"          ",
		"   nn   nn",
		"          ",
		"          ",
		"          ",
		"nnn    nnn",
		"          ",
		"          ",
		"          ",
		"          ",
		"          ",
		"          "
	};
    private static readonly string[] taso1 =
	{
		"          ",
		"  nn  nn  ",
		"          ",
		"          ",
		"          ",
		"   nnnn   ",
		"          ",
        "          ",
		"          ",
		"nn  nn  nnn",
        "          ",
		"          ",
		"          ",
		"n nn    nn",
		"    n     ",
		"          ",
		"          ",
		"nn    nnn ",
		"          ",
        "          ",
		"          ",
		"n n n n n ",
		"          ",
		"          ",
		"          ",
		" n n n n n",
		"          ",
		"          ",
		"          ",
		"nn   nnnn ",
		"          ",
		"          ",
		"          ",
		"  nn   nnn",
		"          ",
		"          ",
		"          ",
		"nn  nnnnn ",
		"          ",
		"          ",
		"          ",
		" nnn  nnnn",
		"          ",
		"          ",
		"          ",
		"  nnn   nn",
		"          ",
		"          ",
		"          ",
		"nn  nnnn  ",
		"          ",
		"          ",
		"          ",
		"   nn     ",
		"          ",
		"          ",
		"          ",
		"nnn    nnn",
		"          ",
		"          ",
		"          ",
		"          ",
		"          ",
		"          "
	};
    private static readonly string[] taso2 =
	{
		"          ",
		"  nn  nn  ",
		"          ",
		"          ",
		"          ",
		"   nnnn   ",
		"          ",
        "          ",
		"          ",
		"nn  nn  nn",
        "          ",
		"          ",
		"          ",
		"n nn    nn",
		"    n     ",
		"          ",
		"          ",
		"n  nnnnnnn",
		"          ",
        "          ",
		"          ",
		"n  nnnnnnn",
		"          ",
		"          ",
		"          ",
		"nnnnnnn  n",
		"          ",
		"          ",
		"          ",
		"nn  nnnnnn",
		"          ",
		"          ",
		"          ",
		"nnnnn  nnn",
		"          ",
		"          ",
		"          ",
		"nn  nnnnn ",
		"          ",
		"          ",
		"          ",
		" nnnn   nn",
		"          ",
		"          ",
		"          ",
		"n  nnn  nn",
		"          ",
		"          ",
		"          ",
		"nn  nnnn  ",
		"          ",
		"          ",
		"          ",
		"  nnnnnn  ",
		"          ",
		"          ",
		"          ",
		"nnn    nnn",
		"          ",
		"          ",
		"          ",
		"          ",
		"          ",
		"          "
	};
    private static readonly string[] taso3 =
	{
        "          ",
		"nnnn  nnnn",
		"          ",
		"          ",
		"          ",
		"n n n n n ",
        "          ",
		"          ",
		"          ",
		"  nnnnnn  ",
		"          ",
		"          ",
		"          ",
		"n        n",
		" n      n ",
		"  n    n  ",
		"   n  n   ",
		"nnnn  nnnn",
		"          ",
        "          ",
		"          ",
		"n n n n n ",
		"          ",
		"          ",
		"          ",
		"   nnnnnnn",
		"     n    ",
		"       n  ",
		"         n",
		"          ",
		"   n      ",
		"  n     n ",
		" n     n  ",
		"n    n    ",
		"    n     ",
		"   n      ",
		"  n       ",
		" n        ",
		"  n       ",
		"   n      ",
		"    n     ",
		"     n    ",
		"      n   ",
		"       n  ",
		"        n ",
		"nn  nn  nn",
		"          ",
		"          ",
		"   n  n   ",
		"  n    n  ",
		" n      n ",
		"n        n",
		"          ",
		"    nn    ",
		"          ",
		"          ",
		"   n  n   ",
		"nnn    nnn",
		"          ",
		"          ",
		"          ",
		"          ",
		"          ",
		"          "
	};

    /// <summary>
    /// Indexed by tasoNr, so its length is the number of levels before the game ends.
    /// </summary>
    private static readonly string[][] tasoLista = new string[][] { taso0, taso1, taso2, taso3 };

    void NaytaAloitusRuutu()
    {
        Level.BackgroundColor = Color.Black;
        VerticalLayout layout = new VerticalLayout
        {
            Spacing = 50,
            TopPadding = 50,
            BottomPadding = 50,
            LeftPadding = 50,
            RightPadding = 50,
        };

        aloitusRuutu = new Widget(layout)
        {
            Color = new Color(255, 255, 255),
            BorderColor = Color.Black,
        };
        Add(aloitusRuutu);

        aloitusRuutu.Add(new Label("You need survive as long as you can."));
        aloitusRuutu.Add(new Label("Click screen to start..."));

        // The first touch calls AloitaPeli, whose ClearAll removes this start widget.
        TouchPanel.Listen(ButtonState.Pressed, AloitaPeli, null);
    }

    void AloitaPeli(Touch kosketus = null)
    {
        // Removes the previous screen, objects and controls; everything the level needs is rebuilt
        // below.
        ClearAll();
        this.Level.BackgroundColor = Color.Black;

        // Past the last map LuoKentta opens the high-score window and the game ends there: no
        // level runs behind it, and only the controls are set again.
        if (!LuoKentta())
        {
            LuoKontrollit();
            return;
        }
        LuoReunat();
        LuoHahmo();
        LuoKontrollit();
        AsetaKamerat();
    }

    void AsetaKamerat()
    {
        Camera.Follow(hahmo);
        // A positive y offset centres the view above the rising square, so more of the way ahead
        // is visible.
        Camera.FollowOffset = new Vector(0, Level.Height * 0.05);
    }

    /// <summary>
    /// Called from the top-border collision, so it runs while the level is still live; ClearAll
    /// tears it down before the next map is chosen.
    /// </summary>
    void TasoLapaisty()
    {
        ClearAll();
        tasoNr++;
        // A bonus on top of the lives left, e.g. 2 left becomes 7.
        elamat = elamat + 5;

        this.Level.BackgroundColor = Color.Black;
        VerticalLayout layout = new VerticalLayout
        {
            Spacing = 50,
            TopPadding = 50,
            BottomPadding = 50,
            LeftPadding = 50,
            RightPadding = 50,
        };

        aloitusRuutu = new Widget(layout)
        {
            Color = new Color(255, 255, 255),
            BorderColor = Color.Black,
        };
        Add(aloitusRuutu);

        aloitusRuutu.Add(new Label("You completed level."));
        aloitusRuutu.Add(new Label("Press screen to continue."));

        // The next touch builds the map for the raised tasoNr, or ends the game if none is left.
        TouchPanel.Listen(ButtonState.Pressed, AloitaPeli, null);      
        PhoneBackButton.Listen(ConfirmExit, "Lopeta peli");
        Keyboard.Listen(Key.Escape, ButtonState.Pressed, ConfirmExit, "Lopeta peli");
    }

    bool LuoKentta()
    {
        // Positive y pulls upward, toward the top border that completes the level.
        Gravity = new Vector(0, 550);  

		// Running past the last layout ends the game instead of indexing out of range.
		if (tasoNr >= tasoLista.Length)
		{
			PeliLoppu();
			return false;
		}

		string[] taso = tasoLista[tasoNr];

        TileMap ruudukko = TileMap.FromStringArray(taso);
		ruudukko['n'] = LuoNelio;

		// Cells are 100 by 50, so a ten-column row spans 1000 units.
		ruudukko.Insert(100, 50);
        return true;
    }

    void LuoReunat()
    {
        // An invisible border with full bounce; reaching it is the level's win condition.
        ylaReuna = Level.CreateTopBorder(1, false);
    }

    PhysicsObject LuoNelio()
    {
        // The size matches the cell size passed to Insert, so adjacent 'n' cells form solid bars
        // with no gaps.
        PhysicsObject nelio = PhysicsObject.CreateStaticObject(100, 50);
        nelio.Color = Color.White;
        
        // The collision handler in LuoHahmo matches blocks by this tag.
        nelio.Tag = "nelio";
        return nelio;
    }

    void LuoHahmo()
    {
        hahmo = new PlatformCharacter(50, 50);
        hahmo.Shape = Shape.Rectangle;
        hahmo.Color = Color.White;
        // Starts at the bottom-left edge, 100 units above the bottom, below the first rows of
        // blocks.
        hahmo.Position = new Vector(Level.Left, Level.Bottom + 100);
        hahmo.AngularAcceleration = 0;
        // Bounces fully off anything that doesn't destroy it.
        hahmo.Restitution = 1;
        hahmo.Tag = "hahmo";
       
        Add(hahmo);

        // Fires for every collision; ReunoillePutoaminen reacts only to the top border.
        AddCollisionHandler(hahmo, ReunoillePutoaminen);
        // Any touch with a tagged block costs a life at once; the character is destroyed in Tuhoa,
        // so at most one life is lost, even where it touches two blocks in the same step.
        AddCollisionHandler(hahmo, "nelio", delegate(IPhysicsObject nelio, IPhysicsObject hahmo) { Tuhoa();});
    }

    /// <summary>
    /// Retry without a level change: tasoNr stays the same, so the next touch rebuilds the same map
    /// with the lives left.
    /// </summary>
    void Tuhoa()
    {
        if (hahmo.IsDestroyed) return;
        hahmo.Destroy();
        elamat--;

		// With 1 life left, one hit brings elamat to 0 and ends the game here.
		if (elamat <= 0)
		{
			PeliLoppu();
			return;
		}

        TouchPanel.Listen(ButtonState.Pressed, AloitaPeli, null);
    }

    void PeliLoppu()
    {
        // The level reached is the score, so a player who clears all four maps enters 4.
        HighScoreWindow hswindow = new HighScoreWindow("High score-list", "Congratulations, you reach level %p! Enter your name:", topLista, tasoNr);
        // Closing saves the list and calls AloitaPeli, which uses the values reset below and
        // starts again from the first map.
        hswindow.Closed += delegate(Window w) { Game.DataStorage.Save(topLista, "pisteet.xml"); AloitaPeli(null); };
        Add(hswindow);

		tasoNr = 0;
		// A restart after game over begins with three lives, not the five Begin sets.
		elamat = 3;

        TouchPanel.Listen(ButtonState.Pressed, AloitaPeli, null);  
    }

    void ReunoillePutoaminen(PhysicsObject hahmo, PhysicsObject reuna)
    {
        if ( reuna == ylaReuna)
        {
            TasoLapaisty();
        }
    }

    void LuoKontrollit()
    {
        Accelerometer.Calibration = AccelerometerCalibration.Automatic;
        // The tilt handler is bound only after LuoHahmo, so it always has a square to move.
        Accelerometer.ListenAnalog(AccelerometerSensitivity.Low, LiikutaHahmoa, "Tekee jotain");

        TouchPanel.Listen(ButtonState.Pressed, AloitaPeli, null);

        PhoneBackButton.Listen(ConfirmExit, "Lopeta peli");
        Keyboard.Listen(Key.Escape, ButtonState.Pressed, ConfirmExit, "Lopeta peli");
    }

    private void LiikutaHahmoa(AnalogState kallistus)
    {
        // Sets the position directly rather than applying force; a tilt of 0.4 puts the square at
        // x = 200.
        hahmo.X = kallistus.StateVector.X * 500;
    }

    protected override void Update(Time gameTime)
    {
        // Adds a steady upward push on top of gravity each frame. The check keeps the start
        // screen, which runs before any square exists, from failing.
        if (hahmo != null)
            hahmo.Push(new Vector(0, 500));
        base.Update(gameTime);
    }

    protected override void OnDeactivated(object sender, EventArgs args)
    {
        base.OnDeactivated(sender, args);
        // Writes the fields marked [Save] so Continue can restore them.
        SaveGame("tilanne.xml");
    }

    public override void Continue()
    {
        this.Begin();
        // Runs after Begin so the saved level and lives overwrite the values Begin resets.
        LoadGame("tilanne.xml");
    }



}
