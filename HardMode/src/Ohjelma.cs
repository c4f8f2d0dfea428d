/// <summary>
/// Runs a full-screen HardMode game, disposing it once Run returns.
/// </summary>
static class Ohjelma
{
    static void Main(string[] args)
    {
        using (HardMode peli = new HardMode())
        {
            peli.IsFullScreen = true;
            peli.Run();
        }
    }
}
