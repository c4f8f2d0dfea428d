/*
 * Row and column of a grid position; Kortti holds one as Paikka.
 */
namespace Muistipeli
{
    public struct Paikka
    {
        public int Rivi;
        public int Sarake;

        public Paikka(int rivi, int sarake)
        {
            Rivi = rivi;
            Sarake = sarake;
        }
    }
}
