/*
 * Declares one parameterless, void draw call for rendering an object into a shadow depth map.
 */
namespace PiratesAttackLibs.Bases
{
    public interface IShadowObject
    {
        void drawShadowDepthMap();
    }
}
