/*
 * Angle helpers, in radians, for steering objects toward targets. The TurnToFace overloads find
 * the heading toward a point with Atan2, take the shortest signed difference from the current
 * heading and limit it to turnSpeed, so calling them every frame turns gradually. The Vector3
 * overload measures headings on the X-Z ground plane. The dot-product helpers return the unsigned
 * angle between two directions.
 */
using System;
using System.Linq;
using Microsoft.Xna.Framework;

namespace PiratesAttackLibs.Bases {
    public class Utils
    {
        public static float TurnToFace(Vector2 position, Vector2 faceThis,
    float currentAngle, float turnSpeed)
    {
        // consider this diagram:
        //         C
        //        /|
        //      /  |
        //    /    | y
        //  / O    |
        // S--------
        //    x
        // And assume that we want to face from S to C.
        // O is the angle we need to turn.
        // the width of the triangle is: x = C.X - S.X
        // the height of the triangle is y = C.Y - S.Y
        // so Tan(O) = y/x.
        float x = faceThis.X - position.X;
        float y = faceThis.Y - position.Y;
        // we'll use the Atan2 function. Atan would only
        // give us answers between -90 and +90; Atan2 will
        // return answers in the full -180 to +180 range.
        float desiredAngle = (float)Math.Atan2(y, x);
        // Wrapping picks the short way round: current 3.0 and desired -3.0 differ by -6.0, which
        // wraps to about 0.28, so the turn goes forward through pi instead of back through zero.
        float difference = WrapAngle(desiredAngle - currentAngle);
        // Clamping caps the step per call: current 0, desired pi/2 and turnSpeed 0.1 return 0.1.
        difference = MathHelper.Clamp(difference, -turnSpeed, turnSpeed);
        return WrapAngle(currentAngle + difference);
    }

    public static float TurnToFace(Vector3 position, Vector3 faceThis,
    float currentAngle, float turnSpeed)
    {
        // consider this diagram:
        //         C
        //        /|
        //      /  |
        //    /    | y
        //  / O    |
        // S--------
        //    x
        // And assume that we want to face from S to C.
        // O is the angle we need to turn.
        // the width of the triangle is: x = C.X - S.X
        // the height of the triangle is y = C.Y - S.Y
        // so Tan(O) = y/x.
        float x = faceThis.X - position.X;
        // The second axis is Z, so height in Y is ignored and the heading lies in the X-Z plane.
        float y = faceThis.Z - position.Z;
        // we'll use the Atan2 function. Atan would only
        // give us answers between -90 and +90; Atan2 will
        // return answers in the full -180 to +180 range.
        float desiredAngle = (float)Math.Atan2(y, x);
        float difference = WrapAngle(desiredAngle - currentAngle);
        difference = MathHelper.Clamp(difference, -turnSpeed, turnSpeed);
        return MathHelper.WrapAngle(currentAngle + difference);
    }

        /// <summary>
        /// The angle, in radians, between vector 1 and vector2
        /// </summary>
        /// <param name="vdir1"></param>
        /// <param name="vdir2"></param>
        /// <returns></returns>
        public static float TurnToFace_xDot(Vector3 vdir1, Vector3 vdir2,
    float currentAngle, float turnSpeed)
    {
        float dot, angle;
        // Both are normalized whatever their length, so the dot product is the cosine.
        vdir1.Normalize();
        vdir2.Normalize();
        dot = Vector3.Dot(vdir1, vdir2);
        // Clamping keeps rounding from pushing the dot product just past ±1, where Acos would
        // return NaN.
        dot = MathHelper.Clamp(dot, -1, 1);
        angle = (float)Math.Acos(dot);
        return angle;
    }

        /// <summary>
        /// The angle, in radians, between vector 1 and vector2
        /// </summary>
        /// <param name="vdir1"></param>
        /// <param name="vdir2"></param>
        /// <returns></returns>
        public static float GetAngle(Vector3 vdir1, Vector3 vdir2)
    {
        float dot, angle;
        vdir1.Normalize();
        vdir2.Normalize();
        // Example: (1,0,0) and (0,1,0) give dot 0 and an angle of pi/2; the result lies in [0, pi]
        // and carries no sign, so it cannot tell left from right.
        dot = Vector3.Dot(vdir1, vdir2);
        dot = MathHelper.Clamp(dot, -1, 1);
        angle = (float)Math.Acos(dot);
        angle = MathHelper.WrapAngle(angle);
        return angle;

    }

        /// <summary>
        /// The angle, in radians, between vector 1 and vector2
        /// </summary>
        /// <param name="vdir1"></param>
        /// <param name="vdir2"></param>
        /// <returns></returns>
        public static float GetAngle(Vector2 vdir1, Vector2 vdir2)
        {
            float dot, angle;
            vdir1.Normalize();
            vdir2.Normalize();
            // Same computation as the Vector3 overload, in two dimensions.
            dot = Vector2.Dot(vdir1, vdir2);
            dot = MathHelper.Clamp(dot, -1, 1);
            angle = (float)Math.Acos(dot);
            angle = MathHelper.WrapAngle(angle);
            return angle;

        }



        /// <summary>
        /// Return an angle in the range (-pi, pi].
        /// </summary>
        private static float WrapAngle(float radians)
        {
            // Loops rather than a single step, so values several turns away are brought back: 7.0
            // becomes 7.0 - 2pi, about 0.72.
            while (radians < -MathHelper.Pi)
            {
                radians += MathHelper.TwoPi;
            }
            while (radians > MathHelper.Pi)
            {
                radians -= MathHelper.TwoPi;
            }
            return radians;
        }
    }
    
}
