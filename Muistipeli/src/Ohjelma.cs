namespace Muistipeli
{
#if WINDOWS || XBOX
    static class Ohjelma
    {
        /// <summary>
        /// Pääohjelma. Luo uuden pelin-instanssin ja käynnistää sen.
        /// </summary>
        static void Main(string[] args)
        {
            using (Muistipeli peli = new Muistipeli())
            {
                peli.IsFullScreen = true;
                peli.Run();
            }
        }
    }
#endif
}
