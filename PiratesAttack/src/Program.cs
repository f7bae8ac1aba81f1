/*
 * Creates the game, runs its loop until it exits, then disposes it.
 */
namespace PiratesAttack
{
    static class Program
    {
        static void Main()
        {
            using (PiratesAttackGame game = new PiratesAttackGame())
                game.Run();
        }
    }
}
