namespace Confettis
{
    /// <summary>
    /// The confetti burst of a new highscore.
    /// </summary>
    public class Confetti : ColoredParticles<Confetti>
    {
    }
}
