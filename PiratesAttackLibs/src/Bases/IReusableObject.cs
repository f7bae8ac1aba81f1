/*
 * Contract for objects that carry an Activo or Inactivo state, with one method that takes a
 * starting position and one that puts the object in its final state.
 */
using Microsoft.Xna.Framework;

namespace PiratesAttackLibs.Bases
{
    public interface IReusableObject
    {
        ReusableObjectStates State { get; set; }
       
        void PonerenEstadoInicial(Vector3 posicion);
        void PonerenEstadoFinal();
    }

    public enum ReusableObjectStates
    {
        Activo,
        Inactivo
    }
}
