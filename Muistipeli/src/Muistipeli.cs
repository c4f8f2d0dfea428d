using System;
using System.Collections.Generic;
using System.IO;
using Jypeli;
using Jypeli.Assets;
using Jypeli.Controls;
using Jypeli.Effects;
using Jypeli.Widgets;

namespace Muistipeli
{
    public class Muistipeli : Game
    {
        // Ihan vain pelin alun ongelmien takia
        private const double aikaaEnnenPiilottamista = 2;

        // Menu

        // Paneelin varaama alue ruudusta
        private List<GameObject> valikonKohdat;

        // Miten monta korttia järjestetään allekkain ja vierekkäin
        private int montakoRivia;
        private int montakoSaraketta;

        // Lista korteista
        private Kortti[,] kortit;

        // Korostettu kortti
        private Paikka korostettuKortti;

        // Kuinka monta korttia on pelissä
        private int montakoKorttia;

        // Merkkaa montako kutakin korttia on tunnus < montakoKorttia/2, koska vain puolet korteista käytetäään
        private int[] montakoKutakinKorttitunnusta;

        // Ottaa siten lukuun, jos näppäimen joutuu painamaan pohjaan jatkuvasti siirtyäkseen. Jos hiirtä pidetään pohjassa, pitäisi valinnan käydä läpi "viimeisiä" suuntia
        private Suunta mihinSuuntaanMenossa;

        // Korosta kuvaa varten
        private GameObject highlighter;

        // Kortein välimatka toisistaan
        private Double korttienVali = 20;

        // Kortin leveys ja korkeus, pääletapauksessa korkeus = 1.4*leveys
        private Double kortinLeveys = 50;
        private Double kortinKorkeus = 70;

        // Käännetyt-lista omistaa ne, mitkä ovat aina joko kahden käännettynä tai niiden kääntymässä esille
        private List<Kortti> kaannetyt;

        // Ajastin sille, että kornttien esille kääntyminen näkyy ihmissilmälle
        private Timer piilotusAjastin;

        // Nimi kortin kuvien säilyttävlle kansiolle
        private String korttisarja;

        // Äänet
        private SoundEffect pariLoytyiAani = LoadSoundEffect("blim");
        private SoundEffect kortinKaantoAani = LoadSoundEffect("blop");
        private SoundEffect liikkumisAani = LoadSoundEffect("brr");
        private SoundEffect vuoroVaihtuuAani = LoadSoundEffect("kolmisointu");

        // Kuvat
        private Image elainKuva = LoadImage("elaimet");
        private Image ihmisKuva = LoadImage("ihmiset");
        private Image highlight1Kuva = LoadImage("highlight1");
        private Image hightlight2Kuva = LoadImage("highlight2");
        private Image takaTekstuuri = LoadImage("taka");
        private Image jypeliLogo = LoadImage("jypeli");
        private Image peliLogo = LoadImage("muistipeli2");
        private Image vahanImage = LoadImage("4");
        private Image sopivastiImage = LoadImage("2");
        private Image paljonImage = LoadImage("1");

        // Näiden aina erottelemiseen
        public enum Suunta { Vasen, Oikea, Ylos, Alas };


        // Palkit ja kaikki
        private Pelaaja pelaaja1;
        private Pelaaja pelaaja2;
        private IntMeter pelaajan1Pisteet;
        private IntMeter pelaajan2Pisteet;
        private Pelaaja vuorossaOlevaPelaaja;
        private Label vuoronaytto;
        private IntMeter korttejaLoydetty;

        public override void Begin()
        {
            LisaaPelaajat(2);
            Valikko();
        }

        public void NaytaJypeli()
        {
            Level.Width = 800;
            Level.Height = 480;
            Level.BackgroundColor = Color.White;

            ExplosionSystem jypeliEffect = new ExplosionSystem(this.jypeliLogo, 1);
            jypeliEffect.ParticleImage = this.jypeliLogo;
            jypeliEffect.MaxAcceleration = 0.0;
            jypeliEffect.MaxLifetime = 5.0;
            jypeliEffect.MaxRotation = 0.0;
            jypeliEffect.MaxRotationSpeed = 0.0;
            // With zero speed and the same size at both limits, the logo stays still at one size
            // for its 5 s life. The menu opens just after, at 5.5 s.
            jypeliEffect.MaxScale = 4e2;
            jypeliEffect.MaxVelocity = 0.0;
            jypeliEffect.MinAcceleration = 0.0;
            jypeliEffect.MinLifetime = 5.0;
            jypeliEffect.MinRotation = 0.0;
            jypeliEffect.MinRotationSpeed = 0.0;
            jypeliEffect.MinScale = 4e2;
            jypeliEffect.MinVelocity = 0.0;
            Add(jypeliEffect);
            jypeliEffect.AddEffect(new Vector(0.0, 0.0), 1);
            Timer.SingleShot(5.5, Valikko);
        }

        // Näyttää päävalikon
        public void Valikko()
        {
            // Clears the previous screen's objects and controls before the menu is rebuilt.
            ClearAll();
            Level.Width = 2000;
            Level.Height = 1500;

            valikonKohdat = new List<GameObject>();
            Level.BackgroundColor = Color.White;
            // Bitmapin leveys ja korkeus, scaleroo?
            GameObject elaimet = new GameObject(538, 256);
            elaimet.Image = elainKuva;
            elaimet.Tag = "elaimet";
            elaimet.Y = +elaimet.Height /2 + 10;
            valikonKohdat.Add(elaimet);

            // Scaleroon korkeuden ja leveyden olevan KYTKETTY (proportional on!)
            GameObject ihmiset = new GameObject(538, 256);
            ihmiset.Image = ihmisKuva;
            ihmiset.Tag = "ihmiset";
            ihmiset.Y = - ihmiset.Height/2 - 10;
            valikonKohdat.Add(ihmiset);

            // Otetaan kaikki valikon kohdat suoraan listalta
            foreach (GameObject valikon in valikonKohdat)
            {
                Add(valikon);
                Mouse.ListenOn(valikon, MouseButton.Left, ButtonState.Pressed,KorttisarjaValittu, null, valikon);
            }

            ValikonOhjaimet();

            // Zoom
            Camera.ZoomToLevel();
        }

        public void KorttisarjaValittu(GameObject mitaPainettiin)
        {
            // The clicked item's tag ("elaimet" or "ihmiset") is also used as the folder name for
            // the card pictures.
            korttisarja = mitaPainettiin.Tag.ToString();
            PelinKorttienMaara();
        }

        public void ValikonOhjaimet()
        {
            // Hiiri
            Mouse.IsCursorVisible = true;
            Mouse.ListenMovement(1, ValikossaLiikkuminen, null);
            
            // Escape
            Keyboard.Listen(Key.Escape, ButtonState.Pressed, Lopeta, "");
        }

        public void ValikossaLiikkuminen(AnalogState hiirenTila)
        {
            // Käydään läpi jokainen läpiajettava kohta
            foreach (GameObject valikon in valikonKohdat)
            {
                // Jos kursori on sen yli, niin vaihdetaan lopun _ perusteella images[propertyn tag + _]
                if (Mouse.IsCursorOn(valikon))
                {
                    // Hover picture is the tag with "_" added; anything else loads the normal
                    // picture. Picture files must exist under both names.
                    valikon.Image = LoadImage(valikon.Tag.ToString() + "_");
                }
                else
                {
                    valikon.Image = LoadImage(valikon.Tag.ToString());
                }

            }
        }

        public void PelinKorttienMaara()
        {
            // Needs korttisarja to be set already; it reads how many files are in that folder.
            int montakoKuvaaSarjassa = LataaKuvat();

            // "Nollataan widgetit" - vaikka eipä näissä oo mitään muuta
            ClearAll();
            valikonKohdat.Clear();

            Level.Width = 800;
            Level.Height = 480;
            Level.BackgroundColor = Color.White;

            Label labelvalikonSelite = new Label("Kuinka monta korttia?");
            labelvalikonSelite.Position = new Vector(0,0);
            Add(labelvalikonSelite); // Mahdollisesti turha..

            // Bitmapin leveys ja korkeus, scaleroo?
            GameObject vahan = new GameObject(512, 128);
            vahan.Image = vahanImage;
            vahan.Tag = "4";
            valikonKohdat.Add(vahan);

            // Scaleroon korkeuden ja leveyden olevan KYTKETTY (proportional on!)
            GameObject sopivasti = new GameObject(512, 128);
            sopivasti.Image = sopivastiImage;
            sopivasti.Tag = "2";
            valikonKohdat.Add(sopivasti);

            // Scaleroon korkeuden ja leveyden olevan KYTKETTY (proportional on!)
            GameObject paljon = new GameObject(512, 128);
            paljon.Image = paljonImage;
            paljon.Tag = "1";
            valikonKohdat.Add(paljon);

            int i = 0;
            foreach (GameObject valikon in valikonKohdat)
            {
                Add(valikon);
                // Ensimmäinen kun on valikonKohdat.Count - 0, toinen kun se on valikonKohdat.Count - 1 ja näin edelleen
                valikon.Position = new Vector(0, (valikonKohdat.Count * valikon.Height / 2) - ((valikon.Height + 20) * i) - 10);
                // The picture count is read once before the menu is built and is passed to every
                // handler, so every choice uses the same set.
                Mouse.ListenOn(valikon, MouseButton.Left, ButtonState.Pressed, MaaraValittu, null, valikon, montakoKuvaaSarjassa);
                i++;
            }
            TouchPanel.Listen(ButtonState.Pressed, MaaraValittu, null, montakoKuvaaSarjassa);

            // Ohjaimet, eli lopetuksen voi valita

            ValikonOhjaimet();
            Camera.ZoomToLevel();
        }

        /// <summary>
        /// For a touch, finds the item under the point by checking its edges, then uses the same
        /// path as a mouse click.
        /// </summary>
        public void MaaraValittu(Jypeli.WP7.Touch kosketus, int montakoKuvaaSarjassa)
        {
            foreach (GameObject valikon in valikonKohdat)
            {
                if (kosketus.PositionOnWorld.X < valikon.Right && kosketus.PositionOnWorld.X > valikon.Left &&
                            kosketus.PositionOnWorld.Y < valikon.Top && kosketus.PositionOnWorld.Y > valikon.Bottom) // Osuukohan tähän?
                {
                    MaaraValittu(valikon, montakoKuvaaSarjassa);
                }
            }
        }

        public void MaaraValittu(GameObject mitaPainettiin, int montakoKuvaaSarjassa)
        {
            // Tag holds a divisor: 1 uses every picture, 2 half, 4 a quarter. With 10 pictures,
            // tag "2" gives 2*floor(0.5*10) = 10 cards, five pairs. The factor 2 keeps the count
            // even so every card has a partner. A set with fewer pictures than the divisor gives 0
            // cards.
            montakoKorttia = 2*((int)Math.Floor(1.0/int.Parse(mitaPainettiin.Tag.ToString())*montakoKuvaaSarjassa));
            AloitaUusiPeli();
        }

        // Pelin käynnistys frame-funktiossa
        public void AloitaUusiPeli()
        {
            // Tyhjennetään ruutu
            ClearAll();

            Level.BackgroundColor = Color.LightCyan;

            // Lisätään ajastin, jolla aletaan aikanaan piilottaa kortit
            LisaaPiilotusajastin();

            // Asetetaan kortit hallitusti
            montakoSaraketta = (int)Math.Sqrt(montakoKorttia);
            montakoSaraketta = (int)Math.Floor(1.5*montakoSaraketta);
            // Rounding up makes room for a partly filled last row. 10 cards in 4 columns leave two
            // empty cells, which stay null.
            montakoRivia = (int)Math.Ceiling((double)montakoKorttia / montakoSaraketta);
            kortit = new Kortti[montakoRivia, montakoSaraketta];

            // Koska puolet korteista on paritettu, niin halutaan nyt envätä montakotakin pareista on käytössä - Lopulta oli parempi kuin se, loops much...
            montakoKutakinKorttitunnusta = new int[montakoKorttia / 2];

            // Lista korteista ja luodaan jokaiselle kortillee tunnus, takana tekstuuri ja asetetaan
            KortitRuudulle();

            // Takaisin pelin pariin
            LisaaLaskurit();

            // Pelaaja 1 aloittaa
            LisaaVuoronaytto();

            // Highlight 
            LisaaHighLighter();

            // Rajojen asettaminen
            Level.Width = montakoSaraketta * (korttienVali + kortinLeveys);
            Level.Height = montakoRivia * (korttienVali + kortinKorkeus);

            // Kamera
            Camera.ZoomToLevel();

            // Lopuksi pelit käyntiin
            PeliKayntiin();

            // Napit
            AsetaNappaimet();
        }

        /// <summary>
        /// Made here but not started. KaannaKortti starts it only when two cards do not match.
        /// </summary>
        public void LisaaPiilotusajastin()
        {
            piilotusAjastin = new Timer();
            piilotusAjastin.Interval = aikaaEnnenPiilottamista;
            piilotusAjastin.Timeout += PiilotaKaannetyt;
        }

        public void LisaaLaskurit()
        {

            // Pisteiden näyttö varaamalla, tässä pelaajan 1 pisteet KUN pelaaja 1 käy valinnan
            pelaajan1Pisteet = new IntMeter(0);

            // On siis helvetin vaikeaa saada lyhyeksi, joten katsellaan tässä ihanuutta:
            Label pelaaja1PisteetHeader = new Label(200, 30);
            pelaaja1PisteetHeader.Title = "Pelaaja 1 pisteet";
            pelaaja1PisteetHeader.HorizontalAlignment = HorizontalAlignment.Left;

            // Näytetään pelaajan 1 voitot, tässä pelaajan 1 voitot, KUN pelaaja 1 on voittanut pelin
            Label pelaaja1Voitot = new Label(200, 30, pelaaja1.Pisteet.ToString());
            pelaaja1Voitot.Title = "Pelaaja 1 voitot";
            pelaaja1Voitot.HorizontalAlignment = HorizontalAlignment.Left;

            pelaaja1PisteetHeader.X = Game.Screen.Left + 140;
            pelaaja1PisteetHeader.Y = Game.Screen.Bottom + 70;
            pelaaja1PisteetHeader.TextColor = Color.Blue;

            pelaaja1PisteetHeader.BindTo(pelaajan1Pisteet);

            pelaaja1Voitot.X = Game.Screen.Left + 140;
            pelaaja1Voitot.Y = Game.Screen.Bottom + 40;

            Add(pelaaja1PisteetHeader);
            Add(pelaaja1Voitot);

            pelaajan2Pisteet = new IntMeter(0);

            Label pelaaja2PisteetHeader = new Label(200, 30);
            pelaaja2PisteetHeader.Title = "Pelaaja 2 pisteet";
            pelaaja2PisteetHeader.HorizontalAlignment = HorizontalAlignment.Right;

            // Pelaajan 2 voitot näkyviin, KUN pelaaja 2 on voittanut pelin
            Label pelaaja2Voitot = new Label(200, 30, pelaaja2.Pisteet.ToString());
            pelaaja2Voitot.Title = "Pelaaja 2 voitot";
            pelaaja2Voitot.HorizontalAlignment = HorizontalAlignment.Right;

            // Pelaaja 2:n pisteet oikeaan reunaa asteen lähemmäksi puolta mitä se voi olla
            pelaaja2PisteetHeader.X = Game.Screen.Right - 140;
            pelaaja2PisteetHeader.Y = Game.Screen.Bottom + 70;
            pelaaja2PisteetHeader.TextColor = Color.Red;

            pelaaja2PisteetHeader.BindTo(pelaajan2Pisteet);

            pelaaja2Voitot.X = Game.Screen.Right - 140;
            pelaaja2Voitot.Y = Game.Screen.Bottom + 40;

            Add(pelaaja2PisteetHeader);
            Add(pelaaja2Voitot);

            // Jos Jypeli tunnistaa, että arvo on täydet, niin lähetän jotain komentoa peli päättymiseen
            // En ole varma, voiko levelien arvoja paikata kätevästi, joten otetaanpa MaxValue
            korttejaLoydetty = new IntMeter(0);
            // Must be set after montakoKorttia has its final value, since the limit is what
            // detects the end of the game.
            korttejaLoydetty.MaxValue = montakoKorttia;
            korttejaLoydetty.UpperLimit += KaikkiLoydetty;
        }

        public void PeliKayntiin()
        {

            kaannetyt = new List<Kortti>();

            // Aloitetaan sitten jostain korttista
            korostettuKortti = new Paikka(0, 0);

            // Tämä näyttää korttien etupuolta
            KorostaKortti(new Paikka(0, 0));

            // MessageDisplay, jolla pelaaja 1 aloittaa pelin
            MessageDisplay.Font = Font.DefaultSmall;
            vuorossaOlevaPelaaja = pelaaja1;

            vuoronaytto.Text = "Pelaaja 1";
            MessageDisplay.Add("Pelaaja 1 aloittaa pelin!");
        }

        // Kun kaikki on löydetty -> suurin pistemäärä voittaa
        public void KaikkiLoydetty(int arvo)
        {
            Mouse.IsCursorVisible = true;
            String viesti;

            // Compares the two meters for this round. Only the winner's lasting Pisteet goes up;
            // on a tie neither changes.
            if (pelaajan1Pisteet > pelaajan2Pisteet)
            {
                viesti = "Pelaaja 1 voitti! ";
                pelaaja1.Pisteet++;
            }
            else if (pelaajan2Pisteet > pelaajan1Pisteet)
            {
                viesti = "Pelaaja 2 voitti! ";
                pelaaja2.Pisteet++;
            }
            else viesti = "Tasapeli! ";

                MessageWindow messageWindow = new MessageWindow("Peli päättyi\n" + viesti);
            
            // Windowsin closed funktiolle arvo
            messageWindow.Closed += delegate(Window ikkuna)
            {
                AloitaUusiPeli();
            };

            Add(messageWindow);
        }

        public void OKPainettu()
        {
            AloitaUusiPeli();
        }

        // Pelaaja 1:n ja pelaaja 2:n vuorojen näyttämisen ja vaihtumisen aikaansaaminen, eli ihan helvetin pitkiä koodisnippetejä

        public void LisaaVuoronaytto()
        {
            Label vuoronaytto_header = new Label("Vuorossa nyt");
            vuoronaytto_header.X = 0;
            vuoronaytto_header.Y = Game.Screen.Bottom + 70;

            vuoronaytto = new Label();
            vuoronaytto.X = 0;
            vuoronaytto.Y = vuoronaytto_header.Y - 30;

            vuoronaytto_header.X = -40;
            vuoronaytto_header.Y = Game.Screen.Bottom + 20;
            vuoronaytto.X = 60;
            vuoronaytto.Y = vuoronaytto_header.Y;

            vuoronaytto.Font = Font.DefaultSmall;
            vuoronaytto_header.Font = Font.DefaultSmall;

            Add(vuoronaytto_header);
            Add(vuoronaytto);
        }

        //Korosta highlightia -Image!
        private void LisaaHighLighter()
        {
            highlighter = new GameObject(kortinLeveys, kortinKorkeus);
            highlighter.Image = highlight1Kuva;
            // Layer 1 keeps the highlighter drawn above the cards.
            this.Add(highlighter, 1); // Piirretään highlighter eteenpäin!
        }

        // Korttien määrä palauttaa parin korttijoukkojen määrän, ei siis laske montako korttia yhteensä on näytettävänä
        private int LataaKuvat()
        {
            // Lista initilataan kuvien nimille
            List<string> kuvatNimet = new List<string>();

            // Haetaan tiedostot
            String[] kuvatTiedostoissa = Directory.GetFiles(korttisarja);
       
            // Palautetaan kuvien määrä
            return kuvatTiedostoissa.Length;
        }

        private void LisaaPelaajat(int montakoPelaajaa)
        {
            // Pelaajien taulusto, id 1 -> vaalean sininen (Color.Cyan), id2 -> violetti
            pelaaja1 = new Pelaaja("", 1, Color.Cyan);
            pelaaja2 = new Pelaaja("", 2, Color.MediumPurple);
        }

        private void AsetaNappaimet()
        {
            // Nuolinäppäimet -> kortin valinta kerrallaan, tutkitaan miten milliläkin näppäimellä siirrytään siinä tilamuuttujan hyödyntäen
            Keyboard.Listen(Key.Left, ButtonState.Pressed, KortinValinta, null, Suunta.Vasen);
            Keyboard.Listen(Key.Right, ButtonState.Pressed, KortinValinta, null, Suunta.Oikea);
            Keyboard.Listen(Key.Up, ButtonState.Pressed, KortinValinta, null, Suunta.Ylos);
            Keyboard.Listen(Key.Down, ButtonState.Pressed, KortinValinta, null, Suunta.Alas);

            // Välilyöntinäppäin - kääntää kortin
            Keyboard.Listen(Key.Space, ButtonState.Pressed, KaannaKortti, null);
            TouchPanel.Listen(ButtonState.Pressed, KortinValinta, null);

            // Escape - lopettaa tai takaisin menu-tilaan
            Keyboard.Listen(Key.Escape, ButtonState.Pressed, Valikko, null);
        }

        private void Lopeta()
        {
            Exit();
        }

        // Korostaa yhden kortin niin, että siinä on glowy ja sen korttitekstuuria näytetään
        private void KorostaKortti(Paikka korostettavaKortti)
        {
            // Aluksi huoli kortin sijainnista (ettei meneillä vaan uudestaan alkuunsa)
            korostettavaKortti = TarkistaKortinNro(korostettavaKortti);

            // Hanki korostettavan kortin paikka
            highlighter.Position = new Vector(KortinX(korostettavaKortti.Sarake), /* x */
                                              KortinY(korostettavaKortti.Rivi)); /* y */ 

            // Esittele kumpi puoli esillä laittamalla tai näyttämällä kortin pohja
            kortit[korostettavaKortti.Rivi, korostettavaKortti.Sarake].KumpiPuoliEsilla();

            korostettuKortti = korostettavaKortti;
            liikkumisAani.Play();
        }

        // Tällä tarkistetan, että kortin nro sisältää vain muistipelin sallitut arvot
        private Paikka TarkistaKortinNro(Paikka paikka)
        {
            // Moving past any edge wraps to the opposite side, so arrow keys cycle around the
            // grid.
            if (paikka.Rivi >= montakoRivia)
            {
                paikka.Rivi = 0; // päästy loppuun!
            }
            if (paikka.Sarake >= montakoSaraketta)
            {
                paikka.Sarake = 0; // päästy loppuun!
            }
            if (paikka.Rivi < 0)
            {
                paikka.Rivi = montakoRivia - 1; // päästy taakse!
            }
            if (paikka.Sarake < 0)
            {
                paikka.Sarake = montakoSaraketta - 1; // Päästy taakse!
            }
            // Wrapping can land on an empty cell in the short last row. The direction of travel
            // decides where the highlight jumps instead.
            if (kortit[paikka.Rivi, paikka.Sarake] == null)
            {
                paikka = TultiinNullViitteeseen(paikka); // IT WORKS!
            }


            return paikka;
        }

        private Paikka TultiinNullViitteeseen(Paikka kortinPaikka)
        {
            if (mihinSuuntaanMenossa == Suunta.Vasen)
            {
                // Moving left into an empty cell goes to the last filled column of that row, which
                // is (cards % columns) - 1. 10 cards in 4 columns: 10 % 4 - 1 = column 1.
                return new Paikka(kortinPaikka.Rivi, (montakoKorttia % montakoSaraketta) - 1); // Sarakkeet suurempi kuin kortteja, joita riittää vain muutamalle
            }
            else if (mihinSuuntaanMenossa == Suunta.Oikea)
            {
                return new Paikka(kortinPaikka.Rivi, 0); // Palataan alkuun!
            }
            else if (mihinSuuntaanMenossa == Suunta.Ylos)
            {
                // Moving up from the top wraps to the last row. If that cell is empty, this goes
                // to the row above it instead, which is always full.
                return new Paikka(montakoRivia - 2, kortinPaikka.Sarake); // Sarakkeet suurempi kuin kortteja, josta vähennetään se verran paljon kuin sarakkeet pienempi kuin kortteja
            }
            else
            {
                // Moving down or right into an empty cell goes back to the start of that row or
                // column.
                return new Paikka(0, kortinPaikka.Sarake); // Palataan alkuun!
            }
        }

        // Valitaan kortti jolla nyt ollaan
        // Kuinka monella tavalla tätä yleistetään...
        private void KortinValinta(Jypeli.WP7.Touch kosketus)
        {
            // Pelin ensimmäisessä versiossa touch toimii kahdella napolla
            // Jäännössä siinä olisi yksi :)
            for (int i = 0; i < kortit.GetLength(0); i++)
            {
                for (int j = 0; j < kortit.GetLength(1); j++)
                {
                    if (kortit[i, j] != null &&                               // Onko suurempi ja pienempi, että ottaa mukaan tprno myös :O
                        kosketus.PositionOnWorld.X < kortit[i, j].Right && kosketus.PositionOnWorld.X > kortit[i, j].Left &&
                            kosketus.PositionOnWorld.Y < kortit[i, j].Top && kosketus.PositionOnWorld.Y > kortit[i, j].Bottom) // Osuukohan tähän?
                    {
                        KorostaKortti(kortit[i, j].Paikka); // Valitaan tämä kortti!
                        KaannaKortti(); // Kun kaksi klikkausta, niin käännä kortti!
                    }
                }
            }
        }

        /// <summary>
        /// Remembers the direction first, because TultiinNullViitteeseen needs it when a move ends
        /// on an empty cell.
        /// </summary>
        private void KortinValinta(Suunta suunta)
        {
            mihinSuuntaanMenossa = suunta;

            if (mihinSuuntaanMenossa == Suunta.Vasen)
            {
                KorostaKortti(new Paikka(korostettuKortti.Rivi, korostettuKortti.Sarake - 1));
            }
            if (mihinSuuntaanMenossa == Suunta.Oikea)
            {
                KorostaKortti(new Paikka(korostettuKortti.Rivi, korostettuKortti.Sarake + 1));
            }
            if (mihinSuuntaanMenossa == Suunta.Ylos)
            {
                KorostaKortti(new Paikka(korostettuKortti.Rivi - 1, korostettuKortti.Sarake));
            }
            if (mihinSuuntaanMenossa == Suunta.Alas)
            {
                KorostaKortti(new Paikka(korostettuKortti.Rivi + 1, korostettuKortti.Sarake));
            }
        }

        // Voiko kortin kääntää?
        public Boolean VoikoKorttiaKaantaa(Kortti kortti)
        {
            // Liikkeessä, että ei kääntele jo alaspäin menevää korttia
            Boolean liikkuukoKortti = kortti.OnkoLiikkeessa();

            // Jos on jo kerran löydetty, niin ei toisteta tätä kierrosta!
            Boolean loytyykoPari = kortit[korostettuKortti.Rivi, korostettuKortti.Sarake].PoistettuPelista;

            // Kohdassa 1. Ei ole vielä yhtään käännettynä UUDESTI; 
            // Tai 2. Ensimmäisen kortin tunnus on eri kuin listalla oo
            if (kaannetyt.Count == 0 || kortit[korostettuKortti.Rivi, korostettuKortti.Sarake] != kaannetyt[0])
            {
                // Ja näissä kun ei ole hengissä, niin
                if (loytyykoPari == false && liikkuukoKortti == false)
                {
                    return true; // Voidaan kääntää kortti!
                }
            }

            return false;
        }

        private void KaannaKortti()
        {
            if (VoikoKorttiaKaantaa(kortit[korostettuKortti.Rivi, korostettuKortti.Sarake]) == true)
            {
                kortit[korostettuKortti.Rivi, korostettuKortti.Sarake].Kaanna();
                kaannetyt.Add(kortit[korostettuKortti.Rivi, korostettuKortti.Sarake]);
                kortinKaantoAani.Play();

                // A turn ends when exactly two cards are face up. On a match they leave play and
                // the same player goes on. On a miss they are turned back later and the turn
                // passes.
                if (kaannetyt.Count == 2)
                {
                    if (kaannetyt[0].Tunniste == kaannetyt[1].Tunniste) // Parit!!
                    {
                        // Onhan pari! Huehue
                        foreach (var kortti in kaannetyt)
                        {
                            RajaytaKortti(kortti);
                            // Poistetaan sitten pelista, kortit joiden nämd oli lisätty
                            kortti.PoistettuPelista = true;
                        }
                        PariLoytyi(); // Uusi pari löydetty!
                    }
                    else
                    {
                        // Nyt ei löyty pari, joten pieni väliaika, ettei korttien näyttämistä pystytä seuraamaan - fyi enemmän tuo debugaus higlightim highlight?
                        Keyboard.Disable(Key.Space); // Jos spacella skippaa pelin, niin se lisäisi käännetyt, vaikka ei pitäisi edes päästä pistoksiin!
                        // Fires once after aikaaEnnenPiilottamista seconds so the players can see
                        // the two mismatched cards.
                        piilotusAjastin.Start(1); // Koska ei löydy, niin sitten vaan turpaan
                        TouchPanel.Disable(ButtonState.Pressed); // Ei saa kääntää enää uudestaan
                    }
                }
            }
        }

        /// <summary>
        /// Turns both mismatched cards face down again, empties the list, gives the input back, and
        /// only then passes the turn.
        /// </summary>
        private void PiilotaKaannetyt()
        {
            foreach (Kortti kortti in kaannetyt)
            {
                kortti.Kaanna();
            }
            kaannetyt.Clear();

            // Jos ei löytynyt eli kortteja ei piilotettu, niin nämä otetaan takaisin täyteen käyttöön
            Keyboard.Enable(Key.Space);
            TouchPanel.Enable(ButtonState.Pressed);
            VuoroVaihtuu();
        }

        public void PariLoytyi()
        {
            pariLoytyiAani.Play();
            // Poistetaan käännetyt listalta
            kaannetyt.Clear(); // Tyhjennetään lista ;)

            // Jos pari löytyy, niin tilastoidaan jotenkin!
            if (vuorossaOlevaPelaaja.Equals(pelaaja1))
            {
                pelaajan1Pisteet.Value++;
            }
            else if (vuorossaOlevaPelaaja.Equals(pelaaja2))
            {
                pelaajan2Pisteet.Value++;
            }

            // Nollataan kahta korttia parittoman kohdalta!
            korttejaLoydetty.Value += 2;
        }

        public void RajaytaKortti(Kortti kortti)
        {
            Image etupuoli = kortti.KuvaPuoliTekstuuri;
            ExplosionSystem suolaa = new ExplosionSystem(etupuoli, 10);

            suolaa.MinLifetime = 0.3;
            suolaa.MaxLifetime = 1.5;
            suolaa.MinVelocity = 1;
            suolaa.MaxVelocity = 300;
            suolaa.MinScale = 6;
            suolaa.MaxScale = 30;
            Add(suolaa);
            suolaa.AddEffect(kortti.Position, 10);
        }

        /// <summary>
        /// Swaps the player and the highlighter colour together, so the highlight colour always
        /// shows whose turn it is.
        /// </summary>
        public void VuoroVaihtuu()
        {
            vuoroVaihtuuAani.Play();
            // Itse asiassa tämä nyt piirtää highlighterin sen oikeaan väriin, ja muuttuja vuorossaOlevaPelaaja hoitaa parinmuodostuksen!
            if (vuorossaOlevaPelaaja.Equals(pelaaja1))
            {
                vuorossaOlevaPelaaja = pelaaja2;
                highlighter.Image = hightlight2Kuva;
                vuoronaytto.Text = "Pelaaja 2";
                VuoronVaihtumisEfekti("pelaaja2");
            }
            else if (vuorossaOlevaPelaaja.Equals(pelaaja2))
            {
                vuorossaOlevaPelaaja = pelaaja1;
                highlighter.Image = highlight1Kuva;
                vuoronaytto.Text = "Pelaaja 1";
                VuoronVaihtumisEfekti("pelaaja1");
            }
        }


        public void VuoronVaihtumisEfekti(String kuvanNimi)
        {
            // One particle that does not move, lasting one second, so it shows as a still picture
            // of the new player for that time.
            ExplosionSystem effect = new ExplosionSystem(Game.LoadImage(kuvanNimi), 1);
            Add(effect);
            effect.MinAcceleration = 0.0;
            effect.MaxAcceleration = 0.0;
            effect.MinLifetime = 1.0;
            effect.MaxLifetime = 1.0;
            effect.MinVelocity = 0.0;
            effect.MaxVelocity = 0.0;
            effect.MinRotationSpeed = 0.0;
            effect.MaxRotationSpeed = 0.0;
            effect.MinRotation = 0.0;
            effect.MaxRotation = 0.0;
            effect.AddEffect(0, 0, 1);
        }

        // Ruudulla olevat kortit aletaan laittamaan ruudulle ja niille alustetaan ne palat, mitä joudutaan ruudulle laittamaan
        private void KortitRuudulle()
        {

            // Nämä lasketaan montakotakinTunnusta -tyyliin, oma idea :]
            int korttien = 0;
            for (int i = 0; i < kortit.GetLength(0); i++)
            {
                for (int j = 0; j < kortit.GetLength(1); j++)
                {
                    // Jaa floatingpoint -> int parennuksen kanssa voi tulla aika huhhhhhhhhh
                    // Tulee pyöristellä positive cure
                    if (montakoKorttia == korttien)
                    {
                        kortit[i, j] = null;
                    }
                    else
                    {
                        kortit[i, j] = TeeKortti();
                        kortit[i, j].Paikka = new Paikka(i, j); // Nyt voidaan hyödyntää tätä myöhemmin ;), eli aletaan korostamaan
                        // Picture file is "<set folder>/<id>.jpg", so a set folder is expected to
                        // hold files named 0.jpg, 1.jpg and so on, one for each pair id in use.
                        kortit[i, j].KuvaPuoliTekstuuri = Image.FromFile(korttisarja + "/" + kortit[i, j].Tunniste.ToString() + ".jpg");
                        Add(kortit[i, j]); // Lisätään ruudulle
                        kortit[i, j].X = KortinX(j);
                        kortit[i, j].Y = KortinY(i);
                        korttien++;
                    }
                }
            }
        }

        // Oma kortin x- ja y- arvoja laskeva metodinsa, josta lisäilemällä esim. 100 saadaan vaikka kaksi korttia rinnan handagee
        public Double KortinX(int sarake)
        {
            /* Oikean korttijoukon saralla -> -yhden kortin leveys + montako saraketta/2
            * minus tämä siinä mielessä, että ei kasvata hierorsti ruudun yli
            * Sitten eka sarake + kunkin kortin etäisyys toisistaan, toisella 2* säteen lisä, kolmannella 3*säteen lisä
            * Puhtaasta nollasta keskitetty kun montakoSaraketta*monta sarakettaRuudussa/2 + 3*korttienVali, ei ihan food for thought, mutta ihan fuental
            */
            return ((-(montakoSaraketta * (kortinLeveys + korttienVali)) / 2) + ((sarake) * (kortinLeveys + korttienVali))) + (korttienVali * 2);
        }

        // Rivi + rivin pituus + korttien välit, korttien välit lisätään vielä, koska ekasta riviä verrataan nollaan
        public Double KortinY(int rivi)
        {
            // Mirror of KortinX: row 0 is at the top and each row below is one card height plus
            // gap lower. With 3 rows, row 0 sits at 135 - 40 = 95.
            return (montakoRivia * (kortinKorkeus + korttienVali)) / 2 - (((rivi) * (kortinKorkeus + korttienVali))) - (korttienVali * 2);
        }

        public Kortti TeeKortti()
        {
            int tunniste = AnnaTunniste();

            Kortti kortti = new Kortti(kortinLeveys, kortinKorkeus, false, takaTekstuuri, tunniste); // Ensimmäiseen tekstuurin 
            return kortti;
        }

        private int AnnaTunniste()
        {

            // Otetaan, että olleen tunnus < montakoKorttia/2 = montakoKutakinKorttitunnusta.Length
            int tunniste;
            do
            {
                // Draws an id in [0, montakoKorttia/2) and retries any id already used twice, so
                // each id ends up on exactly two cards. The loop only finishes because
                // KortitRuudulle asks for exactly montakoKorttia cards, two per id.
                tunniste = RandomGen.NextInt(0, montakoKutakinKorttitunnusta.Length);
            } while (montakoKutakinKorttitunnusta[tunniste] >= 2);

            // Counts this use so the same id is never handed out a third time.
            montakoKutakinKorttitunnusta[tunniste]++; // Montako on ja pienempi ja useammin :)

            // lisätään sitten sopiva määrätunniste
            return tunniste;
        }
    }
}
