/*
 * Declares a store that saves and returns one HypercubeDetails value.
 */
namespace Assets.Scripts.Game.Hypercube.Details
{
     public interface HypercubeStorage
    {
        void Put(HypercubeDetails details);
        HypercubeDetails Get();
    }
}
