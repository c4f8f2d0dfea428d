/// <summary>
/// Runs a full-screen Taito game, disposing it once Run returns.
/// </summary>
static class Ohjelma
{
    static void Main(string[] args)
    {
        using (Taito peli = new Taito())
        {
            peli.IsFullScreen = true;
            peli.Run();
        }
    }
}
