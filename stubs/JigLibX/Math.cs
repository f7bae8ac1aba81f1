// Stand-in for the JigLibX physics library, written for this project from the game's calls to it.
using Microsoft.Xna.Framework;

namespace JigLibX.Math
{
    /// <summary>
    /// A position and a rotation; points go local to world as p * Orientation + Position.
    /// </summary>
    public struct Transform
    {
        public Vector3 Position;
        public Matrix Orientation;

        public Transform(Vector3 position, Matrix orientation)
        {
            Position = position;
            Orientation = orientation;
        }

        internal Vector3 ToWorld(Vector3 p)
        {
            return Vector3.Transform(p, Orientation) + Position;
        }

        internal Vector3 ToLocal(Vector3 p)
        {
            return Vector3.Transform(p - Position, Matrix.Transpose(Orientation));
        }

        /// <summary>
        /// This transform followed by t, e.g. a primitive's local transform followed by its body's.
        /// </summary>
        internal Transform Then(Transform t)
        {
            return new Transform(t.ToWorld(Position), Orientation * t.Orientation);
        }
    }
}
