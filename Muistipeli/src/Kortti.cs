/*
 * Implements a memory-game card that turns over by animating its width. Kaanna only sets the
 * animation phase; each Update call then narrows the card by 3 units until it is 3 wide or less,
 * swaps the displayed image to the other side, and widens it by 3 units per frame back to the
 * width given at construction. The phase field is the state shared between Kaanna, Update and
 * OnkoLiikkeessa, so callers can poll whether a turn is still running. The two constructors differ
 * only in where the picture-side image comes from.
 */
using System;
using Jypeli;

namespace Muistipeli
{
    public class Kortti : GameObject
    {
        public enum PuoliEsilla { Kuva, Taka };

        private enum LiikkeenTila { Pysahtynyt, Pienentyy, Suurentuu };

        /// <summary>
        /// Width the widening phase grows back to; Update compares Width against its X each frame.
        /// </summary>
        protected Vector alkuperainenKoko;
        /// <summary>
        /// Current turning phase; only Pysahtynyt counts as not moving in OnkoLiikkeessa.
        /// </summary>
        private LiikkeenTila liikkeenTila;

        /// <summary>
        /// Side currently shown; AsetaPuoli keeps it and Image in step.
        /// </summary>
        private PuoliEsilla puoliEsilla;

        private Image kuvapuoliTekstuuri;
        public Image KuvaPuoliTekstuuri
        {
            get { return kuvapuoliTekstuuri; }
            set { kuvapuoliTekstuuri = value; }
        }
        private Image takapuoliTekstuuri;

        private Paikka paikka;
        public Paikka Paikka
        {
            get { return paikka; }
            set { paikka = value; }
        }

        // Onko kortti poistettu pelistä
        private bool poistettuPelista;
        public bool PoistettuPelista
        {
            get { return poistettuPelista; }
            set { poistettuPelista = value; }
        }

        // Kortin tunniste
        private int tunniste;
        public int Tunniste { get { return tunniste; } }

        public Kortti(double leveys, double korkeus, bool kuvapuoliEsilla, Image kuvapuoliTekstuuri, Image takapuoliTekstuuri, int tunnus)
            : base(leveys, korkeus, Shape.Rectangle)
        {
            this.kuvapuoliTekstuuri = kuvapuoliTekstuuri;
            this.takapuoliTekstuuri = takapuoliTekstuuri;
            liikkeenTila = LiikkeenTila.Pysahtynyt;

            poistettuPelista = false;

            // Jos kortti alussa kuvapuoli esillä, muuten taka.
            if (kuvapuoliEsilla)
            {
                // Going through AsetaPuoli sets both the side flag and the drawn Image, so the
                // card appears correctly before any animation.
                AsetaPuoli(PuoliEsilla.Kuva);
            }
            else
            {
                AsetaPuoli(PuoliEsilla.Taka);
            }
            // Makes the game call this object's Update each frame, without which the turning
            // animation never advances.
            this.IsUpdated = true;
            this.alkuperainenKoko = new Vector(leveys, korkeus);
            tunniste = tunnus;
        }

        /// <summary>
        /// Builds a plain white picture side sized to the floored dimensions, e.g. 100.7 by 150.2
        /// gives a 100 by 150 image.
        /// </summary>
        public Kortti(double leveys, double korkeus, bool kuvapuoliEsilla, Image takapuoliTekstuuri, int tunnus)
            : base(leveys, korkeus, Shape.Rectangle)
        {
            // Jos kuvapuolen tekstuuria ei anneta, kuvapuoli piirretään valkoisena.

            kuvapuoliTekstuuri = Image.FromColor((int)Math.Floor(leveys), (int)Math.Floor(korkeus), Color.White);
            this.takapuoliTekstuuri = takapuoliTekstuuri;
            liikkeenTila = LiikkeenTila.Pysahtynyt;

            poistettuPelista = false;

            // Jos kortti alussa kuvapuoli esillä, muuten taka.
            if (kuvapuoliEsilla)
            {
                AsetaPuoli(PuoliEsilla.Kuva);
            }
            else
            {
                AsetaPuoli(PuoliEsilla.Taka);
            }
            this.IsUpdated = true;
            this.alkuperainenKoko = new Vector(leveys, korkeus);
            tunniste = tunnus;
        }

        /// <summary>
        /// Just starts the narrowing phase. Called mid-turn, it restarts narrowing from the current
        /// width, so the card turns once more.
        /// </summary>
        public void Kaanna()
        {
            liikkeenTila = LiikkeenTila.Pienentyy;
        }

        public bool OnkoLiikkeessa()
        {
            if (liikkeenTila == LiikkeenTila.Pysahtynyt)
            {
                return false;
            }
            else
                return true;
        }

        public PuoliEsilla KumpiPuoliEsilla()
        {
            return puoliEsilla;
        }

        /// <summary>
        /// The switch keeps the drawn image matched to the recorded side.
        /// </summary>
        private void AsetaPuoli(PuoliEsilla puoli)
        {
            puoliEsilla = puoli;
            switch (puoli)
            {
                case Kortti.PuoliEsilla.Kuva:
                    {
                        Image = kuvapuoliTekstuuri;
                        break;
                    }
                case Kortti.PuoliEsilla.Taka:
                    {
                        Image = takapuoliTekstuuri;
                        break;
                    }
            }
        }

        /// <summary>
        /// Example with width 100: it narrows 97, 94, ... 4, and the next frame takes it to 1. In
        /// that same call the side swaps and widening starts at once, giving 4. Then 7, 10, ... up
        /// to 100, where the phase returns to Pysahtynyt.
        /// </summary>
        public override void Update(Time time)
        {
            if (liikkeenTila == LiikkeenTila.Pienentyy)
            {
                if (this.Width > 3)
                {
                    this.Size = new Vector(Width - 3, Height);
                }
                // A separate if rather than else, so the swap happens in the same frame the width
                // drops to 3 or less, and also when a card already starts that narrow.
                if (this.Width <= 3)
                {
                    if (puoliEsilla == PuoliEsilla.Kuva)
                    {
                        AsetaPuoli(PuoliEsilla.Taka);
                    }
                    else
                    {
                        AsetaPuoli(PuoliEsilla.Kuva);
                    }
                    liikkeenTila = LiikkeenTila.Suurentuu;
                }
            }
            // Also not an else, so widening begins in the very frame the side was swapped.
            if (liikkeenTila == LiikkeenTila.Suurentuu)
            {
                if (this.Width < alkuperainenKoko.X)
                {
                    this.Size = new Vector(Width + 3, Height);
                }
                if (this.Width >= alkuperainenKoko.X)
                {
                    liikkeenTila = LiikkeenTila.Pysahtynyt;
                }
            }
            base.Update(time);
        }
    }
}
