using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using JigLibX.Collision;
using JigLibX.Physics;
using JigLibX.Geometry;
using JigLibX.Math;
using PiratesAttack.Screens;

namespace PiratesAttack.PhysicObjects
{
    /// <summary>
    /// A box-shaped physics body whose drawn model is scaled by its side lengths and rendered at
    /// 0.3 alpha.
    /// </summary>
    public class BoxObject : PhysicObject
    {
        #region Attributes

        //Box
        protected Model Box;
        /// <summary>
        /// Cached absolute bone transforms for the Box model, reallocated only when the bone count
        /// changes.
        /// </summary>
        protected Matrix[] boneBoxTransforms = null;
        protected int boneBoxCount = 0;

        #endregion

        /// <summary>
        /// Creates a new box
        /// </summary>
        /// <param name="screen">The game screen</param>
        /// <param name="model">the box 3d model</param>
        /// <param name="sideLengths">box's side lengths</param>
        /// <param name="orientation">box's orientation</param>
        /// <param name="position">box's position</param>
        public BoxObject(GameScreen screen, Model model, Vector3 sideLengths,
            Matrix orientation, Vector3 position)
            : base(screen, model)
        {
            // Each setup builds a fresh body and skin, so calling it again replaces any earlier
            // body rather than adding a second primitive to it.
            body = new Body();
            collision = new CollisionSkin(body);

            // Add a box with dimensions and orientation specified.
            // The box is centered around its local origin.
            collision.AddPrimitive(
                new Box(-0.5f * sideLengths, orientation, sideLengths),
                new MaterialProperties(0.8f, 0.8f, 0.7f));           
            
            // The skin must be attached before SetMass, which derives mass and inertia from the
            // body's collision geometry.
            body.CollisionSkin = collision;

            // The box should have a mass of 1.0f.
            // Because this isn't defined by the physics engine, we need
            // to calculate the mass scale ourselves.
            Vector3 com = SetMass(1.0f);

            // Move the body into the right position, and correct its
            // orientation so it doesn't spawn in the floor.
            body.MoveTo(position, Matrix.Identity);

            // Since mass distribution in the body probably isn't around the
            // center (ie, around where the geometry is drawn), we need to
            // translate the displayed mesh to compensate.
            collision.ApplyLocalTransform(new Transform(-com,
                Matrix.Identity));

            // All the collision and mass information is ready, we can now
            // activate the body in the physics system.
            body.EnableBody();
            // The drawn model is scaled by the side lengths, so a unit-sized mesh ends up matching
            // the collision box.
            scale = sideLengths;
        }

        /// <summary>
        /// Leaves the body disabled with an empty skin; BoxingObjeto must be called before the box
        /// collides or has mass.
        /// </summary>
        public BoxObject(GameScreen screen, Model boxphysics)
            : base(screen)
        {
            body = new Body();
            collision = new CollisionSkin(body);

            // Box holds the model used by PintaCajaFisica, separate from the base model this
            // constructor does not receive.
            Box = boxphysics;
        }

        /// <summary>
        /// Creates a new box
        /// </summary>
        /// <param name="sideLengths">box's side lengths</param>
        /// <param name="orientation">box's orientation</param>
        /// <param name="position">box's position</param>
        /// <param name="Mass">box's mass</param>
        public void BoxingObjeto(Vector3 sideLengths, Matrix orientation, Vector3 position,float Mass)
        {
            body = new Body();
            collision = new CollisionSkin(body);

            // Add a box with dimensions and orientation specified.
            collision.AddPrimitive(
                new Box(position, orientation, sideLengths),
                (int)MaterialTable.MaterialID.NormalNormal);

            body.CollisionSkin = collision;

            // The box gets the given mass.
            // Because this isn't defined by the physics engine, we need
            // to calculate the mass scale ourselves.
            Vector3 com = SetMass(Mass);

            // Move the body into the right position, and correct its
            // orientation so it doesn't spawn in the floor.
            body.MoveTo(position, Matrix.Identity);

            // Since mass distribution in the body probably isn't around the
            // center (ie, around where the geometry is drawn), we need to
            // translate the displayed mesh to compensate.
            collision.ApplyLocalTransform(new Transform(-com,
                Matrix.Identity));

            // All the collision and mass information is ready, we can now
            // activate the body in the physics system.
            body.EnableBody();
            // Lets the physics engine put the box to sleep once it comes to rest, and wake it
            // again on contact.
            body.AllowFreezing = true;
            scale = sideLengths;
        }

        public override void ApplyEffects(BasicEffect effect)
        {
        }
        
        /// <summary>
        /// Draws the physic box
        /// </summary>
        protected void PintaCajaFisica()
        {
            // Checking the count as well as null means a model with a different number of bones
            // gets a correctly sized array.
            if (boneBoxTransforms == null || boneBoxCount !=
                Box.Bones.Count)
            {
                boneBoxTransforms = new Matrix[Box.Bones.Count];
                boneBoxCount = Box.Bones.Count;
            }

            // Refreshed every draw so bone animation or hierarchy changes are picked up.
            Box.CopyAbsoluteBoneTransformsTo(boneBoxTransforms);
            BaseCamera viewCamera = screen.Camera_Manager.ActiveCamera;

            // Draw the model. A model can have multiple meshes, so loop.
            for (int i = 0; i < Box.Meshes.Count; i++)
            {
                // This is where the mesh orientation is set, as well 
                // as our camera and projection.
                for (int j = 0; j < Box.Meshes[i].Effects.Count; j++)
                {
                    if (Box.Meshes[i].Effects[j] is BasicEffect)
                    {
                        BasicEffect effect =
                            (BasicEffect)Box.Meshes[i].Effects[j];

                        // With a skin, the first primitive's local orientation is applied too, so
                        // the mesh turns with the collision box and not only with the body.
                        if (body.CollisionSkin != null)
                            effect.World = boneBoxTransforms[Box.Meshes[i].ParentBone.Index]
                            * Matrix.CreateScale(scale)
                            * body.CollisionSkin.GetPrimitiveLocal(0).Transform.Orientation
                            * body.Orientation *
                            Matrix.CreateTranslation(body.Position);
                        else
                     
                        effect.World = boneBoxTransforms[Box.Meshes[i].ParentBone.Index]
                            * Matrix.CreateScale(scale)
                            * body.Orientation *
                            Matrix.CreateTranslation(body.Position);

                        effect.View = viewCamera.View;
                        effect.Projection = viewCamera.Projection;
                        // Alpha 0.3 draws the box semi-transparent; how it blends depends on the
                        // device blend state set by the caller.
                        effect.Alpha = 0.3f;
                        effect.EnableDefaultLighting();
                        effect.PreferPerPixelLighting = true;
                    }
                }

                // Draw the mesh, using the effects set above.
                Box.Meshes[i].Draw();
            }
        }

        public override void Update(GameTime gametime)
        {
        }
    }
}
