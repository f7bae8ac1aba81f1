/*
 * A camera that stays where it is placed. The three-argument constructor sets its position and
 * target once through SetLookAt, using the base UpVector. Both Update overloads are empty, so the
 * view never changes frame to frame.
 */
using PiratesAttack.Screens;
using Microsoft.Xna.Framework;

namespace PiratesAttack
{
    public class FixedCamera : BaseCamera
    {
        public FixedCamera(GameManager gameM)
            : base(gameM)
        { }
        public FixedCamera(Vector3 cameraPosition, Vector3 cameraTarget, GameManager gameM)
            : base(gameM)
        {
            // Store the camera position and target.
            SetLookAt(cameraPosition, cameraTarget, UpVector);
        }
        public override void Update(GameTime time)
        {
        }
        public override void Update() { }
    }
}
