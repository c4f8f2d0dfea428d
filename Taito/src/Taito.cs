using System;
using Jypeli;
using Jypeli.WP7;
using Jypeli.Widgets;
using Jypeli.Effects;
using Jypeli.Assets;

public class Taito : PhysicsGame
{
	/// <summary>
	/// Marked for saving together with tasoNr and elamat, so that OnDeactivated can store them and
	/// Continue can restore the level and remaining lives.
	/// </summary>
	[Save] public PlatformCharacter hahmo;
	private Image kpiikki = Game.LoadImage("piikki");
	private Widget aloitusRuutu;
	private Widget valiRuutu;
	private PhysicsObject alaReuna;
	private PhysicsObject oikeeReuna;
	private ScoreList topLista = new ScoreList(10, false, 0);
	
	
	// Уровни.
	
	private static readonly string[] taso00 = new string[] 
	{
           "                      ",
        "          p            ",
           "----------------------",
            "                      "
        };

	private static readonly string[] taso11 = new string[] 
	{
            "                              ",
            "                              ",
            "------------        ----------",
            "                              "
        };

	private static readonly string[] taso33 = new string[] 
	{
            "                              ",
            "                              ",
            "------------   pp   ----------",
            "                              "
        };

	private static readonly string[] taso0 = new string[] 
	{
            "                                       n                               ",
            "                    pn              pp ---------              ---------",
            "------------    ----------      ------              --------           ",
            "                                                                       "
        };

	private static readonly string[] taso1 = new string[]
	{
            "                                               pn                        n                                    ----  ",
            "                                         -----------         -------------                     n      ----          ",
            " --------          ----      -------                                             p              n                   ",
            "              -                                                                  ---------                          "
        };

	private static readonly string[] taso3 = new string[]
	{
            "                           ---                           pn                                n     ----  ",
            "                ----                     ----------         ---                    n   p               ",
            " -------                              pp                   p               n   p                       ",
            "                                      --                           ----                                "
        };

	private static readonly string[] taso4 = new string[]
	{
            "                                  n                     pn                                    n                        ",
            "                                             n           pn                                              n             ",
            "                                                   pn                                                                  ",
            "                           n                       pn                          p       n                               ",
            "                                                   pn                                                                  ",
            "                                                                                                                       ",
            "            pp                                         -----        n       ----                                       ",
            " -------------      ----                                     ppppppp ppppppp                                           ",
            "                  p                                                                                                    "
        };

	private static readonly string[] taso5 = new string[]
	{
            "                                                                                     n                        ",
            "                         n                                 pn       pp                          n        n    ",
            "                                    n                  ----------         ---                                 ",
            " -------        n                              n pp                                                           ",
            "         pppppp   pppppp                                                           --                         "
        };

	/// <summary>
	/// Only these five maps are played, in this order; taso00, taso11 and taso33 are never listed
	/// here, so they are never loaded. Adding a map to this array adds a level without any other
	/// change.
	/// </summary>
	private static readonly string[][] tasoLista =
		new string[][] { taso0, taso1, taso3, taso4, taso5 };

	[Save]
	public int tasoNr = 0;

	[Save]
	public int elamat;

	//Запуск программы 
	
	public override void Begin()
	{
		Phone.DisplayResolution = DisplayResolution.Large;
		Phone.DisplayOrientation = DisplayOrientation.LandscapeLeft;

		// загружаем топы

		if (Game.DataStorage.Exists("pisteet.xml"))
		{
			// The stored list replaces the empty ten-entry list made at field creation. Without a
			// file the list stays empty and is only written after the first high-score window
			// closes.
			topLista = Game.DataStorage.Load<ScoreList>(topLista, "pisteet.xml");
		}
		
		// Задаём количество уровней и жизней.
		tasoNr = 0;
		elamat = 3;

		NaytaAloitusruutu();

		// Выход программы по кнопке "Назад" на телефоне и по Esc на клавиатуре ПК.
		PhoneBackButton.Listen(ConfirmExit, "Lopeta peli");
		Keyboard.Listen(Key.Escape, ButtonState.Pressed, ConfirmExit, "Lopeta peli");
	}
	
	// Запуск игры.
	
	private void AloitaPeli(Touch kosketus = null)
	{
		// ClearAll removes the previous level's objects and handlers, which is why the controls,
		// top bar, map, player and borders are all rebuilt on every start and restart.
		ClearAll();
		if (aloitusRuutu != null) aloitusRuutu.Destroy();
		if (valiRuutu != null) valiRuutu.Destroy();

		// Сделали фоном черный цвет.
		Level.BackgroundColor = Color.Black;

		LuoKontrollit();

		Ylareuna();
		if (!LuoKentta()) return;
		LuoPelaaja();
		LuoReunat();

		Camera.Follow(hahmo);

		// Задаём высоту слежения карты за объектом.
		Camera.FollowOffset = new Vector(320, Level.Height * 0.1);
	}
	
	// Параметры верхней области экрана.
	
	private void Ylareuna()
	{
		// Кнопка уничтожения игрока
		var nappi = new Label(85,30,"Destroy");
		nappi.Color = new Color(255, 255, 255, 80);
		nappi.BorderColor = Color.White;
		nappi.TextColor = Color.White;

		nappi.X = Screen.Left + 45;
		nappi.Y = Screen.Top - 15;
		
		Add(nappi);

		// Обработка нажатия на кнопку
		TouchPanel.ListenOn(nappi, ButtonState.Pressed, delegate(Touch kosketus) { Tuhoa(); }, null);

		// Отображаем кол-во жизней
		Label lives = new Label("Lives: " + elamat);
		lives.TextColor = Color.White;
		lives.X = Screen.Left + 130;
		lives.Y = Screen.Top - 15;

		Add(lives);
	}
	
	// Создание невидимых границ - чтобы персонаж не убегал.
	
	private void LuoReunat()
	{
		// Создание невидимых границ.
		alaReuna = Level.CreateBottomBorder();
		alaReuna.Color = Color.Black;

		// Граница через всю карту по вертикали.
		oikeeReuna = Level.CreateRightBorder();
		oikeeReuna.Color = Color.White;
	}
	
	// Прыжок по касанию экрана.
	private void Hyppaa(Touch kosketus)
	{
		// This is the jump force against a gravity of minus 800, set in LuoKentta.
		hahmo.Jump(900);
	}
	
	// Создание уровней для прохождения.
	
	private bool LuoKentta()
	{
		// Гравитация
		Gravity = new Vector(0, -800);

		// Reaching one past the last map means every level was cleared, so the high-score window
		// is shown instead of building a map, and AloitaPeli makes no runner: only the window's
		// touch is left to restart. Each level passed adds one to tasoNr, so clearing all five
		// levels reports 5 to the score list.
		if (tasoNr >= tasoLista.Length)
		{
			TouchPanel.Clear();
			Lopetus();
			return false;
		}

		string[] taso = tasoLista[tasoNr];

		// Создание карты уровня.
		TileMap ruudukko = TileMap.FromStringArray(taso);

		ruudukko['-'] = LuoViiva;
		ruudukko['n'] = LuoNelio;
		ruudukko['p'] = LuoPiikki;

		// Each map character becomes a 50 by 35 tile. A line map cell is 100 wide, so neighbouring
		// line tiles overlap and make a continuous floor.
		ruudukko.Insert(50, 35);  // точка вывода карты на экран
		return true;
	}
	
	// Окно для отображения рекордов.
	
	private void Lopetus()
	{
		HighScoreWindow listaIkkuna = new HighScoreWindow("High score-list", 
														   "Congratulations, you reach level %p! Enter your name:",
														   topLista, tasoNr);

		listaIkkuna.Closed += delegate(Window sender)
		{
			// Сохранение списка рекордов.
			Game.DataStorage.Save<ScoreList>(topLista, "pisteet.xml");
			AloitaPeli();
		};

		Add(listaIkkuna);

		// Сброс уровней и жизней.
		tasoNr = 0;
		elamat = 3;
		// Touch listeners are added on top of whatever is already registered. AloitaPeli clears
		// them through LuoKontrollit before registering the jump handler.
		TouchPanel.Listen(ButtonState.Pressed, AloitaPeli, null);
	}
	
	// Создание препятствий, которые убьют.
	
	private PhysicsObject LuoPiikki()
	{
		PhysicsObject ruutu = PhysicsObject.CreateStaticObject(50,50);
		
		ruutu.Image = kpiikki;
		
		ruutu.Tag = "piikki";
		return ruutu;
	}
	
	// Создание блоков для прохождения уровня.
	
	private PhysicsObject LuoViiva()
	{
		PhysicsObject ruutu = PhysicsObject.CreateStaticObject(100,20);
		ruutu.Color = Color.White;
		ruutu.Tag = "osa";
		return ruutu;
	}
	
	private PhysicsObject LuoNelio()
	{
		PhysicsObject ruutu = PhysicsObject.CreateStaticObject(50, 50);
		ruutu.Color = Color.White;
		ruutu.Tag = "osa";
		return ruutu;
	}
	
	// Создание главного персонажа.
	
	private void LuoPelaaja()
	{
		hahmo = new PlatformCharacter(50, 50);
		hahmo.Shape = Shape.Rectangle;
		hahmo.Color = Color.White;
		// The player starts at the left edge and at half the level height, so it falls onto the
		// first floor of the map.
		hahmo.Position = new Vector(Level.Left, Level.Height/2);
		hahmo.Walk(500);
		// Упругость при столкновениях.
		hahmo.Restitution = 15;
		Add(hahmo);

		// This handler sees every collision of the player, so it must compare against the stored
		// border objects. Spikes are handled separately by tag.
		AddCollisionHandler(hahmo, ReunoillePutoaminen);
		AddCollisionHandler(hahmo, "piikki", delegate { Tuhoa(); });
	}
	
	// Уничтожение при столкновении с препятствиями (повтор текущего уровня).
	
private void Tuhoa()
	{
		// The player is destroyed before lives are checked, so a touch restarts the same level
		// with one life less. At zero lives the counters are reset in Lopetus. A player already
		// destroyed costs no more lives.
		if (hahmo.IsDestroyed) return;
		hahmo.Destroy();
		elamat--;

		// Если закончились жизни - выводим таблицу рекордов.
		if (elamat <= 0)
		{
			Lopetus();
			return;
		}

		TouchPanel.Listen(ButtonState.Pressed, AloitaPeli, null);
	}
	
	// Реализация столкновений персонажа с границами уровня.
	
	private void ReunoillePutoaminen(PhysicsObject hahmo, PhysicsObject pinta)
	{
		// Если дотронулись до нижней границы - убиваем персонажа.
		if (pinta == alaReuna) Tuhoa();

		// The right border marks the end of the map. Touching it advances the level instead of
		// costing a life.
		if (pinta == oikeeReuna)
		{
			hahmo.Destroy();
			VoititPelin();
		}
	}
	// Конец уровня.
	
private void VoititPelin()
	{
		// The level number is raised before the next level is built, so the next AloitaPeli loads
		// the following map or ends the game.
		tasoNr++;

		VerticalLayout layout = new VerticalLayout()
		{
			Spacing = 50,
			TopPadding = 50,
			BottomPadding = 50,
			LeftPadding = 50,
			RightPadding = 50
		};

		valiRuutu = new Widget(layout)
		{
			Color = new Color(200, 200, 200),
			BorderColor = Color.Black
		};

		Add(valiRuutu);

		valiRuutu.Add(new Label("You completed level"));
		valiRuutu.Add(new Label("Press screen to continue"));

		TouchPanel.Listen(ButtonState.Pressed, AloitaPeli, null);
	}
	
	private void PeliLoppu()
	{
		TouchPanel.Listen(ButtonState.Pressed, AloitaPeli, null);;
	}
	
	// Создание элементов управления.
	
	private void LuoKontrollit()
	{
		// Clearing removes the start-screen and restart listeners, so afterwards a touch only
		// makes the player jump. The exit handlers are then set again because clearing removed
		// them too.
		TouchPanel.Clear(); 
		TouchPanel.Listen(ButtonState.Pressed, Hyppaa, null);
		
		//  выход программы
		PhoneBackButton.Listen(ConfirmExit, "Lopeta peli");
		Keyboard.Listen(Key.Escape, ButtonState.Pressed, ConfirmExit, "Lopeta peli");
	}
	
	// Создание стартового экрана. На нем выводим правила игры. Игра запускается по касанию.
	
	private void NaytaAloitusruutu()
	{
		// Фоновый черный экран.
		Level.BackgroundColor = Color.Black;

		VerticalLayout layout = new VerticalLayout()
		{
			Spacing = 50,
			TopPadding = 50,
			BottomPadding = 50,
			LeftPadding = 50,
			RightPadding = 50
		};

		aloitusRuutu = new Widget(layout)
		{
			Color = new Color(255, 255, 255),
			BorderColor = Color.Black
		};

		Add(aloitusRuutu);

		aloitusRuutu.Add(new Label("You need survive as long as you can. Jump by touch the screen."));
		aloitusRuutu.Add(new Label("Click screen to start..."));

		TouchPanel.Listen(ButtonState.Pressed, AloitaPeli, null);
	}
	
	// Окончание сессии.
	
	protected override void OnDeactivated(object sender, EventArgs args)
	{
		base.OnDeactivated(sender, args);
		// Saves the fields marked for saving, so that Continue can resume at the same level with
		// the same lives.
		SaveGame("tilanne.xml");
	}

	public override void Continue()
	{
		if (Game.DataStorage.Exists("tilanne.xml"))
		{
			// The saved fields are loaded first, so AloitaPeli builds the saved level. Without a
			// save the game starts over from the title screen.
			LoadGame("tilanne.xml");
			AloitaPeli();
		}
		else
		{
			Begin();
		}
	}

	// Обновление экрана - скорость движения персонажа.
	
	protected override void Update(Time gameTime)
	{
		// The player is null only before the first level is built. After a death the destroyed
		// object is still referenced here, so Walk keeps being called on it.
		if (hahmo != null)
		{
			// This sets the walking speed every frame, which overrides the 500 given when the
			// player is created.
			hahmo.Walk(300);
		}

		base.Update(gameTime);
	}
}
