/// <summary>
/// Starts the Peli game full screen and disposes it after Run returns.
/// </summary>
static class Ohjelma
{
    static void Main(string[] args)
    {
        using (Peli peli = new Peli())
        {
            peli.IsFullScreen = true;
            peli.Run();
        }
    }
}
