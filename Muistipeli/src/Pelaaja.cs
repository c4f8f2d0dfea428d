/*
 * Player record with number, name, colour and score; the constructor starts every player at zero
 * points.
 */
using Jypeli;

namespace Muistipeli
{
    public struct Pelaaja
    {
        public int Numero;
        public string Nimi;
        public int Pisteet;
        public Color Vari;

        public Pelaaja(string nimi, int numero, Color vari)
        {
            Numero = numero;
            Nimi = nimi;
            Pisteet = 0;
            Vari = vari;
        }
    }
}
