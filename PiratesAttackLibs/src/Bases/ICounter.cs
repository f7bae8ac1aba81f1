/*
 * Declares a single method that returns an integer count; each implementer decides how it is
 * computed.
 */
namespace PiratesAttackLibs.Bases
{
    public interface ICounter
    {
        int CalcularNumPrimitivas();
    }
}
