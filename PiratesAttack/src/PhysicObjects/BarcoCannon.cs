/*
 * Holds a ship cannon's key, position, aim target and firing timer values. It gives the shot
 * velocity along the aim, at speed 60, and tests whether a point lies ahead of the aim.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using PiratesAttack.Screens;
using JigLibX.Collision;
using JigLibX.Physics;
using JigLibX.Geometry;
using PiratesAttackLibs;
using System;

namespace PiratesAttack.PhysicObjects
{
    class BarcoCannon
    {
        const float speed = 60;
        public string Key;
        public Vector3 Position;
        public Vector3 Target;
        public Vector3 DireccionDisparo { get { return Vector3.Normalize(Target - Position) * speed; } }
        public bool esperar = false;
        public float IntervaloTiempo;
        public float Tiempo;
        public bool IsInTargetDirection(Vector3 target)
        {
            Vector3 a = Target - Position;
            a.Normalize();
            Vector3 b = target - Position;
            b.Normalize();
            // Both vectors are unit length, so a positive dot means the point is less than 90
            // degrees off the aim line.
            float result = Vector3.Dot(a, b);
            return result > 0;
        }
    }
}
