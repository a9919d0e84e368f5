using Confettis;

namespace LevelUpDashs
{
    /// <summary>
    /// The particle dash of a level up.
    /// </summary>
    public class LevelUpParticle : ColoredParticles<LevelUpParticle>
    {
    }
}
