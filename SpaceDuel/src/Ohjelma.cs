/// <summary>
/// Runs a full-screen Peli game, disposing it once Run returns.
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
