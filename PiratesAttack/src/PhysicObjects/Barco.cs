/*
 * Models one enemy ship as a pooled physics object. PonerenEstadoInicial activates it, sets its
 * speeds and Vida, and builds or reuses one JigLibX box body around the whole model;
 * PonerenEstadoFinal disables every body and puts it back in the Inactivo state. While it is
 * active, Update runs UpdateIA, which sails toward the game manager's Target, slows and turns
 * broadside within DistBarcosAtaque and fires the cannons on alternating timers; Update then takes
 * damage for each contact with a body whose first primitive is a sphere. When Vida reaches zero,
 * Destruir splits the hull into one body per non-cannon mesh, and Vida steps through 0 (a
 * one-second wait) and -1 (the parts sink until all are disabled). Meshes whose names start with
 * L_ or R_ are never drawn or split; they only locate the cannons. Drawing follows either the hull
 * body or the part bodies, so the matrix chains in ConvertirenPartes, Update and DrawBarco must
 * stay the same.
 */
#region Using Statements

using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using JigLibX.Geometry;
using PiratesAttackLibs.Bases;
using PiratesAttack.Screens;
using PiratesAttack.Particle3D;
using JigLibX.Math;
using JigLibX.Collision;
using JigLibX.Physics;
using Microsoft.Xna.Framework.Design;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Content;
#endregion

namespace PiratesAttack.PhysicObjects
{
    /// <summary>
    /// The ship is pooled through IReusableObject: it stays Inactivo from construction until
    /// PonerenEstadoInicial, and Update and Draw do nothing useful while it is Inactivo.
    /// </summary>
    public class Barco : PhysicObject, IReusableObject
    {
        #region Fields

        // Variables del boss
        public bool IsBoss;

        /// <summary>
        /// Set only by the boss constructor. When not null, meshes named B_ get TextureBoss and
        /// DrawSprites adds the captain name under the health label.
        /// </summary>
        public BarcoBossSetting BossSetting;
        

        /// <summary>
        /// Model-space vertices of every mesh part, collected by the first Convertir call so the
        /// hull bounding box can be measured; later calls reuse the body and do not refill these
        /// lists.
        /// </summary>
        List<Vector3> verticesg = new List<Vector3>();
        List<TriangleVertexIndices> indicesg = new List<TriangleVertexIndices>();

        Vector3 cameraOffsetActual = Vector3.Zero;

         // the list of cannons that have been added to the ship
        List<BarcoCannon> cannons;

        /// <summary>
        /// Becomes true the first time UpdateIA finds the ship within DistBarcosAtaque of the
        /// target; from then on the ship keeps turning broadside and firing. PonerenEstadoInicial
        /// clears it.
        /// </summary>
        bool ModoAtaque;

        // Los parciales para la destrucion
        ParticleSystem smokePlumeParticleSystem;

        /// <summary>
        /// Milliseconds spent with Vida at exactly 0; past 1000 the parts lose water collisions and
        /// Vida moves to -1. PonerenEstadoFinal resets it to zero.
        /// </summary>
        double tiempoparaundirse = 0.0;

        KeyboardState currentKeyboardState;
        KeyboardState oldcurrentKeyboardState;

        #endregion

        #region Properties

        /// <summary>
        /// A private auto-property holding a list of collision skins; no member shown here reads or
        /// assigns it.
        /// </summary>
        private List<CollisionSkin> bolasimpactadas { get; set; }

        #endregion

        #region Initialization

        /// <summary>
        /// Spawn position given to PonerenEstadoInicial. In bonus mode it also fixes the steering
        /// point and the Z at which the ship is retired.
        /// </summary>
        Vector3 posicionInicial;

        /// <summary>
        /// Local axis taken as the ship's bow: transforming it by body.Orientation and normalizing
        /// gives the heading used for velocity.
        /// </summary>
        Vector3 direccion = Vector3.Left;

        /// <summary>
        /// Yaw kept between Orientarce calls so Utils.TurnToFace can continue from the previous
        /// value; the body is rotated by TwoPi minus this angle.
        /// </summary>
        float angle = 0f;


        #region Destruccion

        /// <summary>
        /// Milliseconds since the displayed health last stepped down; it is reset once it passes 5.
        /// </summary>
        double tiempopas = 0.0;
        /// <summary>
        /// Health shown above the ship. It starts equal to Vida and DrawSprites lowers it by one
        /// per step until it matches, so damage counts down on screen rather than jumping.
        /// </summary>
        int vidavaloranimada = 0;
        /// <summary>
        /// Above 0 the ship is alive, 0 means just destroyed and waiting one second, -1 means the
        /// parts are sinking. Update clamps negative damage results to 0 so this sequence is kept.
        /// </summary>
        private int Vida { get; set; }

        /// <summary>
        /// Bodys parciales
        /// </summary>
        public List<Body> bodys;
        /// <summary>
        /// Centre of each part's box at the moment of splitting, index-aligned with bodys.
        /// DrawBarco subtracts it so each mesh is drawn relative to its part body.
        /// </summary>
        private List<Vector3> positions;

        public bool DestruccionCompleta { get; set; }
        public bool ModoDestruccion { get; set; }

        /// <summary>
        /// Selects which GameLevelSettings health value (types 1 to 4) PonerenEstadoInicial uses.
        /// The boss constructor passes 0, which matches no branch, because the boss takes its
        /// health from BossSetting.
        /// </summary>
        private uint BarcoNivelTipo;
        /// <summary>
        /// speedinc is the current cruise speed and speedataqueinc the attack speed; UpdateIA
        /// copies speedataqueinc into speedinc when attack mode starts. PonerenEstadoInicial resets
        /// them to 5 and 2, or to 15 and 15 in bonus levels.
        /// </summary>
        float speedinc = 5f;
        float speedataqueinc = 2f;
        #endregion

        /// <summary>
        /// Chosen in IniciarBarcoLevel from the game manager's normal or bonus value.
        /// </summary>
        private int DistBarcosAtaqueVelLenta;
        /// <summary>
        /// Distance from the game manager's Target at which the ship switches to attack mode. In
        /// bonus levels it also shifts the spawn X.
        /// </summary>
        public int DistBarcosAtaque;

        /// <summary>
        /// Raises each cannon's aim point by 0.09 units above the marker mesh, which tilts the
        /// firing direction slightly upward.
        /// </summary>
        Vector3 elevacioncannon = new Vector3(0, 0.09f, 0);

        #region ModeloCannonBall

        /// <summary>
        /// Used only when the game manager's pool has no inactive enemy cannonball to reuse.
        /// </summary>
        Model cannonBallModel;

        #endregion

        #region TexturaBoss

        /// <summary>
        /// Boss-only assets; their paths are kept so UnloadTexturas can release them from the
        /// content manager.
        /// </summary>
        Texture2D TextureBoss;
        Texture2D Bandera;

        string pathTextureBoss;
        string pathBandera;
        #endregion


        /// <summary>
        /// bodys and positions must exist before PonerenEstadoFinal runs, because it iterates
        /// bodys; with no body and an empty list that call only sets the state to Inactivo.
        /// </summary>
        public Barco(GameScreen screen, Model barcomodel, Model cannonballmodel, Vector3 position,
            uint barcoNivelTipo,int distBarcosAtaqueSelected, IEContentManager content):base(screen, barcomodel)
        {
            // Update never creates more than four cannons, so this capacity is never exceeded.
            cannons = new List<BarcoCannon>(4);

            // indicamos el tipo de barco que va hacer
            BarcoNivelTipo = barcoNivelTipo;

                // One slot per mesh is enough, since ConvertirenPartes adds at most one body for
                // each mesh that is not a cannon marker.
                bodys = new List<Body>(model.Meshes.Count);
                positions = new List<Vector3>(model.Meshes.Count);

            // lo ponemos en su posicion final
                PonerenEstadoFinal();

            // iniciamos las configuraciones
                IniciarBarcoLevel(screen, distBarcosAtaqueSelected);

            cannonBallModel = cannonballmodel;

                // Stored here, but PonerenEstadoInicial overwrites it with the real spawn position
                // each time the ship is reused.
                posicionInicial = position;
        }

        /// <summary>
        /// Chains to the main constructor with ship type 0, then loads the boss textures and takes
        /// its starting health from the setting.
        /// </summary>
        public Barco(GameScreen screen, Model barcomodel, Model cannonballmodel, Vector3 position,
            int distBarcosAtaqueSelected, BarcoBossSetting boss, IEContentManager content)
            : this(screen,barcomodel,cannonballmodel, position,0, distBarcosAtaqueSelected, content)
        {
            // A non-empty pathTextureBoss is also what UpdateIA and UnloadTexturas test to treat
            // this ship as a boss.
            pathTextureBoss = GameAssetsPath.MODELS_PATH + "Barcos/" + boss.Textura;
            pathBandera = GameAssetsPath.TEXTURES_PATH + "ScreenSprites/" + boss.Bandera;
            TextureBoss = content.Load<Texture2D>(pathTextureBoss);
            Bandera = content.Load<Texture2D>(pathBandera);

            BossSetting = boss;
            // Both values start equal so the health label shows the full value without counting
            // down.
            vidavaloranimada = Vida = boss.Vida;
            IsBoss = true;
        }

        /// <summary>
        /// Releases the boss textures by the same paths used to load them; for a regular ship the
        /// path is empty and nothing is unloaded.
        /// </summary>
        public void UnloadTexturas(IEContentManager content)
        {
            if (!String.IsNullOrEmpty(pathTextureBoss))
            {
                content.UnloadAsset(pathTextureBoss);
                content.UnloadAsset(pathBandera);
            }
        }

        /// <summary>
        /// Rebinds the ship to a screen and level: it marks the ship Inactivo, takes the attack
        /// distance and the shared smoke particle system, and chooses the slow-speed distance by
        /// whether the level is a bonus level.
        /// </summary>
        public void IniciarBarcoLevel(GameScreen screen, int distBarcosAtaqueSelected)
        {
            this.State = ReusableObjectStates.Inactivo;
            this.screen = screen;
            DistBarcosAtaque = distBarcosAtaqueSelected;
            smokePlumeParticleSystem = screen.Game_Manager.smokePlumeParticles;

            if (screen.Game_Manager.GameLevelSettings.Bonus)
                DistBarcosAtaqueVelLenta = screen.Game_Manager.DistBarcosVelocidadLentaBonus;
            else
                DistBarcosAtaqueVelLenta = screen.Game_Manager.DistBarcosVelocidadLenta;
        }

        /// <summary>
        /// On the first call (no body yet) it measures the whole model and builds one box body for
        /// the hull. On later calls it keeps that body, refreshes the bone matrices that
        /// ConvertirenPartes overwrote, clears old contacts and moves the body to the new spawn
        /// point.
        /// </summary>
        private void Convertir(Vector3 position)
        {
            if (this.body == null)
            {
                // calcula la transformacion de los huesos
                Matrix[] transforms = new Matrix[model.Bones.Count];
                // Absolute bone transforms place every mesh's vertices in a shared model space, so
                // the bounding box covers the ship as assembled rather than each mesh at its own
                // origin.
                model.CopyAbsoluteBoneTransformsTo(transforms);

                // recorre los meshes y su respectivo padre para guardar la posicion de sus vertices,
                // y sus respectivos indices y triangulos
                foreach (ModelMesh mesh in model.Meshes)
                {                    
                    // Offset of this mesh's first vertex in verticesg, taken once per mesh before
                    // its parts are appended.
                    int indexBase = verticesg.Count;
                    Matrix localWorld = transforms[mesh.ParentBone.Index];
                    
                    foreach (ModelMeshPart mmp in mesh.MeshParts)
                    {
                        Vector3[] vertices = new Vector3[mmp.NumVertices];
                        // Reading with the vertex stride takes the first three floats of each
                        // vertex, which are treated as its position.
                        int stride = mmp.VertexBuffer.VertexDeclaration.VertexStride;
    
                        // The start offset is in bytes: VertexOffset counts vertices, so it is
                        // multiplied by the stride.
                        mmp.VertexBuffer.GetData<Vector3>(mmp.VertexOffset * stride,vertices,0,mmp.NumVertices,stride);

                        for (int i = 0; i < vertices.Length; i++)
                            Vector3.Transform(ref vertices[i], ref localWorld, out vertices[i]); 

                        verticesg.AddRange(vertices);
                        
                        // Extraemos los indices
                        if (mmp.IndexBuffer.IndexElementSize != IndexElementSize.SixteenBits)
                            throw new Exception("Model uses 32-bit indices, " +
                                "which are not supported.");
                            

                        short[] indices = new short[mmp.PrimitiveCount * 3];
                        // Each 16-bit index takes two bytes, so StartIndex is doubled to get the
                        // byte offset; three indices are read per triangle.
                        mmp.IndexBuffer.GetData<short>(mmp.StartIndex * 2, indices,0, mmp.PrimitiveCount * 3);

                        // Extraemos todos los triangulos de los poligonos
                        TriangleVertexIndices[] triangleVertexIndices = new TriangleVertexIndices[mmp.PrimitiveCount];

                        for (int i = 0; i < triangleVertexIndices.Length; i++)
                        {
                            // Each triangle's indices are stored in reverse order (2, 1, 0), which
                            // flips its winding. Adding indexBase makes the index point into
                            // the combined verticesg list rather than into this mesh part's own
                            // buffer.
                            triangleVertexIndices[i].I0 = indices[i * 3 + 2] + indexBase;
                            triangleVertexIndices[i].I1 = indices[i * 3 + 1] + indexBase;
                            triangleVertexIndices[i].I2 = indices[i * 3] + indexBase;
                        }

                        indicesg.AddRange(triangleVertexIndices);
                    }
                }

                // generar el bounding box del barco
                AABox box = new AABox();
                // Grows an axis-aligned box over every collected vertex; its centre and side
                // lengths become the hull's single collision box.
                foreach (Vector3 vertice in verticesg)
                    box.AddPoint(vertice);

                Vector3 size = box.GetSideLengths();
                Box hullBox = new Box(
                    box.GetCentre(),  Matrix.Identity, size);
               
                // generamos el body del barco
                body = new Body();
                // The skin is tied to the body so the physics system can report this hull's
                // contacts through body.CollisionSkin.Collisions, which Update reads.
                CollisionSkin collisionSkin = new CollisionSkin(body);

                // All three material coefficients are zero.
                collisionSkin.AddPrimitive(hullBox, new MaterialProperties(0f, 0f, 0f));
                body.CollisionSkin = collisionSkin;

                // SetMass returns the centre of mass in skin coordinates; shifting the skin by its
                // negative puts the body origin at the centre of mass, which the physics solver
                // needs for correct rotation.
                Vector3 displacement = SetMass(1000f, body, collisionSkin);
                collisionSkin.ApplyLocalTransform(new Transform(-displacement, Matrix.Identity));

                // The body is placed at the hull's model-space centre offset by the spawn
                // position.
                body.MoveTo(box.GetCentre() + position, Matrix.Identity);

                // Hacemos no-colisionable por mapa
                if ((screen as GameplayScreen).terreno != null) 
                (screen as GameplayScreen).terreno.DesactivarBodyCollisionsCon(body);

                // Enabling registers the body with the physics simulation; PonerenEstadoFinal and
                // ConvertirenPartes disable it again.
                body.EnableBody();

                // guardamos la referencia en el objeto body
                body.ExternalData = this;
            }
            else {
                // ConvertirenPartes writes world matrices into boneTransforms, so they are
                // recomputed from the model before the reused hull is drawn or its cannons are
                // located.
                boneTransforms = new Matrix[model.Bones.Count];
                boneCount = model.Bones.Count;
                model.CopyAbsoluteBoneTransformsTo(boneTransforms);
                // Contacts left from the previous life would otherwise be counted as hits on the
                // first Update after respawning.
                body.CollisionSkin.Collisions.Clear();
                // Only the box's half height is added to the spawn position, so the reused hull
                // sits with its centre half a box above that point.
                body.MoveTo(((body.CollisionSkin.GetPrimitiveLocal(0) as Box).GetHalfSideLengths().Y) * Vector3.Up + position, Matrix.Identity);
                body.EnableBody();
            }
            
        }

        

            

        /// <summary>
        /// Replaces the hull with one physics body per mesh that is not a cannon marker. Each
        /// mesh's vertices are put into world space with the same matrix chain DrawBarco uses,
        /// boxed, and given a body that starts tilted and drifting along the ship's heading. Bodies
        /// left from an earlier destruction are reused by index, and the hull body is disabled at
        /// the end.
        /// </summary>
        public void ConvertirenPartes()
        {
            // Counts only the meshes that get a part body, so the same index matches bodys,
            // positions and the loop in DrawBarco, which skips the same meshes in the same order.
            int index = 0;

            // recorre los meshes y su respectivo padre para guardar la posicion de sus vertices,
            // y sus respectivos indices y triangulos
            foreach (ModelMesh mesh in model.Meshes)
            {

                // si lo encuentra lo ignora sino genera el body                  
                if (!mesh.Name.ToUpper().StartsWith("R_") && !mesh.Name.ToUpper().StartsWith("L_"))
                {
                    // nueva matriz de traslacion para cada parte del barco
                    Matrix localWorld = Matrix.Identity;

                    // Bone transform, then a drop of half the hull height, then the skin's local
                    // orientation, the body's orientation and position: the world matrix the mesh
                    // was last drawn with.
                    if (body.CollisionSkin != null)
                        localWorld = boneTransforms[mesh.ParentBone.Index]
                            * Matrix.CreateTranslation(new Vector3(0
                , -(body.CollisionSkin.GetPrimitiveLocal(0) as Box).SideLengths.Y / 2, 0))
                        * body.CollisionSkin.GetPrimitiveLocal(0).Transform.Orientation * body.Orientation * Matrix.CreateTranslation(body.Position);
                    else
                        localWorld = boneTransforms[mesh.ParentBone.Index]
                            * Matrix.CreateTranslation(new Vector3(0
                , -(body.CollisionSkin.GetPrimitiveLocal(0) as Box).SideLengths.Y / 2, 0))
                        * body.Orientation * Matrix.CreateTranslation(body.Position);

                    // The world matrix is stored back into boneTransforms. DrawBarco later
                    // multiplies it by the inverse of the part's start centre and then the part
                    // body's current pose, so each mesh follows its part from where the intact
                    // ship was.
                    boneTransforms[mesh.ParentBone.Index] = localWorld;

                    List<Vector3> verticesparte = new List<Vector3>();
                    List<TriangleVertexIndices> indicesparte = new List<TriangleVertexIndices>();
                
                    // Each mesh builds its own vertex list, so this offset is zero here.
                    int indexBase = verticesparte.Count;
                    
                    foreach (ModelMeshPart mmp in mesh.MeshParts)
                    {
                        Vector3[] vertices = new Vector3[mmp.NumVertices];
                        int stride = mmp.VertexBuffer.VertexDeclaration.VertexStride;

                        mmp.VertexBuffer.GetData<Vector3>(mmp.VertexOffset * stride, vertices, 0,
                            mmp.NumVertices, stride);

                        for (int i = 0; i < vertices.Length; i++)
                            Vector3.Transform(ref vertices[i], ref localWorld, out vertices[i]);

                        verticesparte.AddRange(vertices);

                        // Extraemos los indices
                        if (mmp.IndexBuffer.IndexElementSize != IndexElementSize.SixteenBits)
                            throw new Exception("Model uses 32-bit indices, " +
                                "which are not supported.");

                        short[] indices = new short[mmp.PrimitiveCount * 3];
                        mmp.IndexBuffer.GetData<short>(mmp.StartIndex * 2, indices, 0, mmp.PrimitiveCount * 3);

                        // Extraemos todos los triangulos de los poligonos
                        TriangleVertexIndices[] triangleVertexIndices = new TriangleVertexIndices[mmp.PrimitiveCount];

                        for (int i = 0; i < triangleVertexIndices.Length; i++)
                        {
                            triangleVertexIndices[i].I0 = indices[i * 3 + 2] + indexBase;
                            triangleVertexIndices[i].I1 = indices[i * 3 + 1] + indexBase;
                            triangleVertexIndices[i].I2 = indices[i * 3] + indexBase;
                        }

                        indicesparte.AddRange(triangleVertexIndices);
                    }

                    // generar el bounding box del barco
                    AABox box = new AABox();
                    // The box is measured in world space, so its centre is the part's starting
                    // world position.
                    foreach (Vector3 vertice in verticesparte)
                        box.AddPoint(vertice);

                    Vector3 size = box.GetSideLengths();
                    Box pieceBox = new Box(
                        box.GetCentre(), Matrix.Identity, size);
                    
                    // Referencia temporal
                    Body parte = null;
                    // A body already exists at this index from a previous destruction of this
                    // pooled ship: it is stopped, its old contacts and primitives are removed, and
                    // it gets the new box and mass.
                    if (bodys.Count > index)
                    {
                        parte = bodys[index];

                        parte.Velocity = Vector3.Zero;
                        parte.CollisionSkin.Collisions.Clear();

                        parte.CollisionSkin.RemoveAllPrimitives();
                        parte.CollisionSkin.AddPrimitive(pieceBox, new MaterialProperties(0f, 0f, 0f));

                        Vector3 displacement = SetMass(1000f, parte, parte.CollisionSkin);
                        parte.CollisionSkin.ApplyLocalTransform(new Transform(-displacement, Matrix.Identity));

                        // Moved to the box centre, the same point stored in positions, which
                        // DrawBarco uses to bring the mesh back to the part's origin.
                        parte.MoveTo(box.GetCentre(), Matrix.Identity);

                        positions[index] = box.GetCentre();
                    }
                    else
                    {                   
                        // generamos el body del barco
                        parte = new Body();
                        // New parts are added to bodys and positions in the same order, keeping
                        // the two lists aligned by index.
                        CollisionSkin collisionSkin = new CollisionSkin(parte);

                        collisionSkin.AddPrimitive(pieceBox, new MaterialProperties(0f, 0f, 0f));
                        parte.CollisionSkin = collisionSkin;

                        Vector3 displacement = SetMass(1000f, parte, collisionSkin);
                        parte.CollisionSkin.ApplyLocalTransform(new Transform(-displacement, Matrix.Identity));

                        parte.MoveTo(box.GetCentre(), Matrix.Identity);

                        positions.Add(box.GetCentre());

                        bodys.Add(parte);
                    }

                    // Heading of the intact hull, used so every part keeps drifting the way the
                    // ship was sailing.
                    Vector3 rumbo = Vector3.Transform(direccion, body.Orientation);
                    rumbo.Normalize();


                    // Every part gets the same fixed tilt of 10 degrees about X and about Z.
                    parte.Orientation =  Matrix.CreateRotationX(MathHelper.ToRadians(10f))*
                        Matrix.CreateRotationZ(MathHelper.ToRadians(10f));
                    // Larger pieces drift more slowly: a part of volume 100 moves at 4 - 1 = 3
                    // along the heading, volume 400 gives 0, and anything larger moves backwards.
                    parte.Velocity = rumbo*(4f - box.GetVolume()/100f);

                    // Hacemos no-colisionable por mapa
                    if ((screen as GameplayScreen).terreno != null)
                    (screen as GameplayScreen).terreno.DesactivarBodyCollisionsCon(parte);

                    // Parts would otherwise collide with the terrain; they are then enabled so the
                    // physics system moves them.
                    parte.EnableBody();

                    index++;
                }
            }

            // From here on only the part bodies take part in the simulation; the hull keeps its
            // last position, which the smoke and health label still read.
            body.DisableBody();
        }



        #endregion

        #region Update and Draw
        /// <summary>
        /// Computes mass properties for a hollow (shell) distribution of the given mass over the
        /// skin's primitives, stores the mass and the inertia about the centre of mass on the body,
        /// and returns that centre so the caller can shift the skin onto it.
        /// </summary>
        protected Vector3 SetMass(float mass, Body body, CollisionSkin collision)
        {
            PrimitiveProperties primitiveProperties = new PrimitiveProperties(
                PrimitiveProperties.MassDistributionEnum.Shell, PrimitiveProperties.MassTypeEnum.Mass,
                mass);

            float skinMass;
            Vector3 com;
            Matrix inertiaTensor;
            Matrix inertiaTensorCoM;

            collision.GetMassProperties(primitiveProperties, out skinMass, out com, out inertiaTensor, out inertiaTensorCoM);

            body.BodyInertia = inertiaTensorCoM;
            body.Mass = skinMass;

            return com;
        }
        /// <summary>
        /// While true, DrawBarco also sets the effect's technique, fog, lights, alpha test and boss
        /// texture; it is cleared after the first draw that happens while the ship is visible.
        /// </summary>
        private bool effects1Flag = true;
        public override void ApplyEffects(BasicEffect effect)
        {
        }

        

        /// <summary>
        /// Utils.TurnToFace gets the target point, the ship's X and Z, the current angle and the
        /// given rate; its result becomes the new angle, and the body is rotated about Y by TwoPi
        /// minus it.
        /// </summary>
        void Orientarce(Vector2 destino, float velocidadrot)
        {            
            angle = Utils.TurnToFace(destino, new Vector2(body.Position.X,  body.Position.Z),
                angle, velocidadrot);

            body.Orientation = Matrix.CreateRotationY(MathHelper.TwoPi - angle);
        }

        /// <summary>
        /// Each active frame it runs, in this order: the visibility test, the AI, hit counting, the
        /// sinking steps for Vida 0 and -1, smoke while Vida is between 0 and 50, cannon placement
        /// while alive, and the camera orbit. An inactive ship is only hidden.
        /// </summary>
        public override void Update(GameTime gameTime)
        {
            if (State == ReusableObjectStates.Activo)
            {
                // Pintar is set from the game manager's cone test between the ship and the active
                // camera's position and target, with 50 as the last argument; DrawBarco and
                // DrawSprites do nothing when it is false.
                if (body != null)
                    Pintar = screen.Game_Manager.IsInsideCone(body.Position,
                        screen.Camera_Manager.ActiveCamera.Position,
                        screen.Camera_Manager.ActiveCamera.Target, 50);

                // The AI runs before hit counting, so on a killing frame it still steers and fires
                // once more.
                UpdateIA(gameTime);

                // Actualizar mi situacion ya sea con partes o sin ellas
                if ((body.CollisionSkin.Collisions.Count > 0) && (!ModoDestruccion))
                {
                    // Only contacts whose other skin belongs to a body with a sphere as its first
                    // primitive are counted; contacts with any other body do no damage.
                    int cantcolisiones = 0;
                    // Solo procesar los proyectiles al parecer los otros no interesan
                    foreach (CollisionInfo info in body.CollisionSkin.Collisions)
                    {
                        if ((info.SkinInfo.Skin0 != null) && (info.SkinInfo.Skin0.Owner != null) &&
                            (info.SkinInfo.Skin0.Owner.CollisionSkin.GetPrimitiveLocal(0) is Sphere))
                            cantcolisiones++;
                    }

                    if (cantcolisiones > 0)
                    {
                        // Each counted contact costs the current cannon's Destruccion value: two
                        // contacts with Destruccion 25 take Vida from 100 to 50. In bonus levels
                        // any hit sets Vida to 0 at once.
                        if (!screen.Game_Manager.GameLevelSettings.Bonus)
                            Vida -= cantcolisiones * screen.Game_Manager.CannonSetBuyiedActual.Destruccion;
                        else
                            Vida = 0;
                    }

                    // Clamping to 0 before Destruir lets the Vida == 0 stage below start on this
                    // frame, and the ModoDestruccion flag that Destruir sets keeps this branch
                    // from running again.
                    if (Vida <= 0)
                    {
                        Vida = 0;
                        Destruir();
                    }
                }

                // Actualizar la animacion de la destruccion a partes con la fisica
                if (Vida == 0)
                {
                    // Counts up to one second after destruction; then every part stops colliding
                    // with the water body so the pieces sink, and Vida becomes -1.
                    tiempoparaundirse += gameTime.ElapsedGameTime.TotalMilliseconds;
                    
                    if (tiempoparaundirse > 1000)
                    {
                        tiempoparaundirse = 0;

                        // Desactivar la posibilidad de poder hacer colisiones
                        foreach (Body parte in bodys)
                            GameManager.DisableCollisions(screen.
                                Game_Manager.water.PhysicsBody, parte);

                            // -1 marks the sinking stage, so the one-second wait above does not
                            // run again.
                            Vida = -1;
                    }
                }

                // A part is disabled once it falls to Y = -7 or lower. When every part is
                // disabled, the ship completes, returns to the pool and adds one to the destroyed
                // count; because it turns Inactivo, that count is added only once.
                if (Vida == -1)
                {
                    int cantdestruccion = 0;
                    foreach (Body parte in bodys)
                    {
                        if (parte.Position.Y <= -7)
                        {
                            parte.DisableBody();
                        }

                        if (!parte.IsBodyEnabled)
                            cantdestruccion++;
                    }

                    if (cantdestruccion == bodys.Count)
                    {
                        DestruccionCompleta = true;
                        PonerenEstadoFinal();
                        screen.Game_Manager.BarcosDestruidos += 1;
                    }
                }

                // Hacer el humito cuando uno les va dando
                if ((Vida <= 50) && (Vida >= 0))
                {
                    //Tamaño del barco
                    smokePlumeParticleSystem.AddParticle(body.Position -
                        Vector3.UnitY * (body.CollisionSkin.GetPrimitiveLocal(0) as Box).SideLengths.Y / 1.8f, Vector3.Zero);
                }


                // While alive, the L_ and R_ marker meshes are read every frame to place the
                // cannons. The markers move with the hull, so positions and targets follow the
                // ship's pose.
                if (Vida > 0)
                {
                    // Runs only when the bone matrices match the current model; they are missing
                    // until the first draw or respawn refreshes them.
                    if ((boneTransforms != null) && boneCount == model.Bones.Count)
                    {
                        // recorre los meshes y su respectivo padre para guardar la posicion de sus vertices,
                        // y sus respectivos indices y triangulos
                        foreach (ModelMesh mesh in model.Meshes)
                        {

                            // si lo encuentra lo ignora sino genera el body                           
                            if (mesh.Name.StartsWith("L_") || mesh.Name.StartsWith("R_"))
                            {
                                // nueva matriz de traslacion para cada parte del barco
                                Matrix localWorld = Matrix.Identity;

                                // The same world matrix chain that DrawBarco uses for the hull
                                // meshes, so the cannon points match what is drawn.
                                if (body.CollisionSkin != null)
                                    localWorld = boneTransforms[mesh.ParentBone.Index]
                                        * Matrix.CreateTranslation(new Vector3(0
                            , -(body.CollisionSkin.GetPrimitiveLocal(0) as Box).SideLengths.Y / 2, 0))
                                    * body.CollisionSkin.GetPrimitiveLocal(0).Transform.Orientation *
                                     body.Orientation * Matrix.CreateTranslation(body.Position);
                                else
                                    localWorld = boneTransforms[mesh.ParentBone.Index]
                                        * Matrix.CreateTranslation(new Vector3(0
                            , -(body.CollisionSkin.GetPrimitiveLocal(0) as Box).SideLengths.Y / 2, 0))
                                    * body.Orientation * Matrix.CreateTranslation(body.Position);




                                // Marker names are read as side_kind_id: for example "L_P_1" and
                                // "L_T_1" both give the key "L1", with P marking the muzzle
                                // position and T the aim point.
                                String[] partesNombre = mesh.Name.Split('_');

                                // si tengo menos de 4 creo los objetos de cannon
                                if (cannons.Count < 4)
                                {
                                    // The first time a key is met a cannon is created for it, up
                                    // to four; a name with fewer than three parts would make the
                                    // key lookup throw.
                                    int existente = -1;
                                    for(int i = 0; i < cannons.Count; i++)
                                        if (cannons[i].Key == (partesNombre[0] + partesNombre[2]))
                                        {
                                            existente = i;
                                            break;
                                        }

                                    if (existente == -1)
                                    {
                                        BarcoCannon nuevocan = new BarcoCannon();
                                        nuevocan.Key = partesNombre[0] + partesNombre[2];
                                                        
                                        cannons.Add(nuevocan);
                                                    
                                        // si tengo un múltiplo de dos < - > cañon izquierdo que habilite cada 30 seg.
                                        if ((cannons.Count % 2) > 0)
                                        {
                                            // By creation order, the 1st and 3rd cannons start
                                            // waiting with a 30 s interval and the 2nd and 4th
                                            // start ready with 15 s; UpdateCannonShoot then swaps
                                            // these on each shot.
                                            nuevocan.esperar = true;
                                            nuevocan.IntervaloTiempo = 30 * 1000;
                                        }
                                        else  // sino cañon derecho que habilite cada 15 seg.
                                        {
                                            nuevocan.esperar = false;
                                            nuevocan.IntervaloTiempo = 15 * 1000;
                                        }
                                    }
                                }


                                // Looked up again because the cannon may have been created just
                                // above, or may not exist once four other keys are taken.
                                int indice = -1;
                                for (int i = 0; i < cannons.Count; i++)
                                    if (cannons[i].Key == (partesNombre[0] + partesNombre[2]))
                                    {
                                        indice = i;
                                        break;
                                    }

                                // A marker whose key never got a cannon is ignored.
                                if (indice > -1)
                                {
                                    // sí es la parte de la posicion
                                    if (partesNombre[1] == "P")
                                        cannons[indice].Position = Vector3.Transform(mesh.BoundingSphere.Center, localWorld);
                                    else if (partesNombre[1] == "T")
                                        cannons[indice].Target = Vector3.Transform(mesh.BoundingSphere.Center, localWorld) + elevacioncannon;
                                }
                            }
                        }
                    }
                }

                // si esta siendo usado actualizar il camara
                if (HasCamera)
                {
                    // Only the ship that holds the camera moves it, orbiting the ship each frame.
                    NormalizeBaseVectors();

                    UpdateCameraPosition();
                }
            }
            else
            {
                Pintar = false;
            }
        }

        /// <summary>
        /// Steers and moves the ship only while it is active and not yet split. Outside bonus
        /// levels it sails along its heading toward the game manager's Target and switches to
        /// attack mode within DistBarcosAtaque. In bonus levels it just crosses the map and retires
        /// itself.
        /// </summary>
        private void UpdateIA(GameTime gametime)
        {
            if ((!ModoDestruccion) && (State == ReusableObjectStates.Activo))
            {
                float velocidad = speedinc;
                float velataque = speedataqueinc;

                // In bonus levels the ship does not attack; it steers toward a fixed point set
                // from its spawn position.
                if (!screen.Game_Manager.GameLevelSettings.Bonus)
                {
                    // obtener la direccion a la que apunta el barco                 
                    Vector3 rumbo = Vector3.Transform(direccion, this.body.Orientation);
                    rumbo.Normalize();

                    // si r alcanzado la distancia para cambiar de modo 
                    if ((Vector3.Distance(body.Position,
             screen.Game_Manager.Target) <= DistBarcosAtaque)
             && (velocidad > velataque))
                    {
                        // Cambiar de modo cambiando la velocidad
                        speedinc = speedataqueinc;
                        // The switch needs velocidad > velataque, so it happens only once: after
                        // it, speedinc equals speedataqueinc. The local velocidad was copied
                        // before the change, so this frame still moves at 5 and the slower speed
                        // (2) starts on the next frame.
                        ModoAtaque = true;
                        if (!String.IsNullOrEmpty(pathTextureBoss))
                            screen.Game_Manager.screenSprites.SetAlertaPiratas(Bandera);
                        else
                            screen.Game_Manager.screenSprites.SetAlertaPiratas();

                        // If the terrain camera is active and the island still has lives, the view
                        // is handed to the selected cannon's camera so the player can fire back.
                        if ((screen as GameplayScreen).terreno.HasCamera &&  
                            (screen.Game_Manager.CantidadVidasIsla > 0))
                        {
                            (screen as GameplayScreen).terreno.HasCamera = false;
                            (screen as GameplayScreen).CannonSelected.SetCamara();
                        }
                    }

                    // Mientras no se alcance la distancia del plano de batalla, mantengase en este estado
                    if (Vector3.Distance(body.Position,
             screen.Game_Manager.Target) > DistBarcosAtaque)
                    {
                        // Outside the attack distance the ship keeps its full cruise speed along
                        // its current heading.
                        body.Velocity = rumbo * velocidad;
                    }

                    // Si esta en modo ataque busque la direccion y su enfoque para
                    // dar en los cañones
                    if (ModoAtaque)
                    {
                        // In attack mode the ship keeps moving at the current speed while it
                        // turns, so it circles the target instead of stopping.
                        body.Velocity = rumbo * velocidad;

                        // para posiciones relativas
                        Vector3 dir = body.Position - screen.Game_Manager.Target;
                        dir.Normalize();

                        // Crossing the direction from the target with the up axis gives a
                        // horizontal sideways vector. For a ship at (0,0,10) and a target at the
                        // origin, dir is (0,0,1), the cross product is (-1,0,0) and the aim point
                        // is (1,0,10), so the bow turns to +X, broadside to the target.
                        Vector3 targetintero = body.Position - Vector3.Cross(dir, Vector3.UnitY);


                        float cantidadaradanear = screen.Game_Manager.GameLevelSettings.Bonus ? 0.01f : 0.001f;

                        // A small turn rate makes the swing to broadside gradual.
                        Orientarce(new Vector2(targetintero.X, targetintero.Z), cantidadaradanear);

                        if (!screen.Game_Manager.GameLevelSettings.Bonus)
                        {
                            // A cannon's timer advances only while IsInTargetDirection reports it
                            // pointing the right way, so a cannon facing away never fires.
                            foreach(BarcoCannon can in cannons)
                            if (can.IsInTargetDirection(Vector3.Zero))
                            {
                                    // updates time remaining until shell can then be fired
                                can.Tiempo += (float)gametime.ElapsedGameTime.TotalMilliseconds;            
                                // checks if enough time has elapsed since last shot, then fires shell
                                UpdateCannonShoot(can);
                            }

                        }
                    }

                }
                else // si estoy en el modo bonus soy autonomo, avanzo por mi cuenta
                {
                    // The ship turns straight toward a point mirrored at -2 times its start Z,
                    // with a turn step of one full circle.
                    Orientarce(new Vector2(posicionInicial.X, 
                        -2.0f * posicionInicial.Z), MathHelper.TwoPi);

                    // obtener la direccion a la que apunta el barco                 
                    Vector3 rumbo = Vector3.Transform(direccion, this.body.Orientation);
                    rumbo.Normalize();

                    // Example: a spawn Z of -100 gives an end line at Z = 200; once the ship
                    // reaches it, it is deactivated back to the pool rather than moved.
                    body.Velocity = rumbo * velocidad;
                    // si llega a su final reniciarlo a su posicion inicial
                    if (body.Position.Z >= -2.0f*posicionInicial.Z)
                        PonerenEstadoFinal();
                }
            }
        }

        /// <summary>
        /// Fires once the cannon's timer reaches its interval, then swaps the cannon between its
        /// waiting and ready modes. A cannon starting at 30 s fires, drops to 15 s and becomes
        /// ready; after its next shot it goes back to 30 s, so each cannon alternates between long
        /// and short waits.
        /// </summary>
        void UpdateCannonShoot(BarcoCannon cannon)
        {
            // if enough time has elapsed to shoot out a shell
            if (cannon.Tiempo >= cannon.IntervaloTiempo)
            {
                // Hacer que el cañon que se activa cambie y que en el otro tiempo sea mayor
                if (cannon.esperar)
                {
                    // Halving and doubling keep the two intervals at the same pair of values;
                    // starting at 15 s gives 30 s next, then 15 s again.
                    cannon.esperar = false;
                    cannon.IntervaloTiempo /= 2; // rapido
                }
                else
                {
                    cannon.esperar = true;
                    cannon.IntervaloTiempo *= 2; // tranquilo
                }

                // creates a shell and sets it's world and velocity
                // and values, then adds to the shell list
                
                BallProjectile ball = screen.Game_Manager.
                    GetInactiveBallBarcosProyectilObject();

                // An inactive pooled ball is reused when one exists; otherwise a new one is built
                // from the stored model and added to the shared pool.
                if (ball == null)
                {
                    ball = new BallProjectile(screen, cannonBallModel, 0.1f,
                        Matrix.Identity, cannon.Position);

                    screen.Game_Manager.BallBarcosProyectiles.Add(ball);
                    // Like the pooled ones, the new ball passes through every ship, the boss too.
                    foreach (Barco barco in screen.Game_Manager.Barcos)
                        GameManager.DisableCollisions(barco.PhysicsBody, ball.PhysicsBody);
                }

                // The ball is reset at the muzzle before the timer is cleared and the ball is
                // launched along the cannon's firing direction.
                ball.PonerenEstadoInicial(cannon.Position);

                cannon.Tiempo = 0f;
                                
                ball.Lanzar(cannon.DireccionDisparo);

                // The explosion sound is played with the muzzle's distance from the active camera.
                float distancia = Vector3.Distance(cannon.Position, screen.Camera_Manager.ActiveCamera.Position);
                screen.Game_Manager.PlaySound3D("Large Explosion", distancia);
            }
        }
        /// <summary>
        /// Draws with the active camera's matrices; DrawClip draws the same ship with
        /// caller-supplied view and projection matrices.
        /// </summary>
        public override void Draw(GameTime gameTime)
        {
            BaseCamera camera = screen.Camera_Manager.ActiveCamera;
            DrawBarco(gameTime, camera.View, camera.Projection, camera.Position);
        }

        /// <summary>
        /// Draws visible active ships only. Each non-marker mesh gets its world matrix either from
        /// its part body (after destruction) or from the hull body, and a non-BasicEffect effect
        /// gets its camera matrices. The static shader parameters are set only while effects1Flag
        /// is still true.
        /// </summary>
        private void DrawBarco(GameTime gameTime, Matrix View, Matrix Projection, Vector3 CameraPosition)
        {
            if (Pintar && (State == ReusableObjectStates.Activo))
            {
                // Back-face culling is turned off on the shared graphics device, so both sides of
                // every triangle are drawn, and the setting stays on the device after this ship is
                // drawn.
                screen.Screen_Manager.GraphicsDevice.RasterizerState = RasterizerState.CullNone;
                if (model != null)
                {
                    Matrix localWorld = Matrix.Identity;

                    // Bone matrices are created on first use or when the model's bone count
                    // changes; Update's cannon placement waits for this.
                    if ((boneTransforms == null) || (boneCount != model.Bones.Count))
                    {
                        boneTransforms = new Matrix[model.Bones.Count];
                        boneCount = model.Bones.Count;
                        model.CopyAbsoluteBoneTransformsTo(boneTransforms);
                    }

                    // recorre el conjunto de meshes
                    // y crea su matriz de mundo con una traslacion
                    
                    int index = 0;
                    // The marker test matches the one in ConvertirenPartes, so index stays aligned
                    // with bodys and positions.
                    foreach (ModelMesh mesh in model.Meshes)
                    {
                        // si lo encuentra lo ignora sino genera el body                           
                        if (!mesh.Name.ToUpper().StartsWith("R_") 
                            && !mesh.Name.ToUpper().StartsWith("L_"))
                        {
                            // The start centre is subtracted so the mesh is relative to its part's
                            // origin, and the part's skin orientation, body orientation and
                            // position then place it where physics has moved the piece.
                            if (ModoDestruccion)
                            {
                                if (bodys[index].CollisionSkin != null)
                                    localWorld = boneTransforms[mesh.ParentBone.Index]
                                            * Matrix.Invert(Matrix.CreateTranslation(
                                             positions[index]))
                                            * bodys[index].CollisionSkin.GetPrimitiveLocal(0).
                                             Transform.Orientation * bodys[index].Orientation *
                                                                Matrix.CreateTranslation(bodys[index].Position);
                                else
                                    localWorld = boneTransforms[mesh.ParentBone.Index]
                                            * Matrix.Invert(Matrix.CreateTranslation(
                                             positions[index]))
                                       * bodys[index].Orientation * Matrix.CreateTranslation(bodys[index].Position);
                                
                                index++;
                            }

                            else
                            {
                                // Without a hull body there is no world matrix, and the mesh is
                                // drawn with the identity matrix set above.
                                if (body != null)
                                {
                                    if (body.CollisionSkin != null)
                                        localWorld = boneTransforms[mesh.ParentBone.Index]
                                            * Matrix.CreateTranslation(new Vector3(0
                            , -(body.CollisionSkin.GetPrimitiveLocal(0) as Box).SideLengths.Y / 2, 0))
                                    * body.CollisionSkin.GetPrimitiveLocal(0).Transform.Orientation *
                                     body.Orientation * Matrix.CreateTranslation(body.Position);
                                    else
                                        localWorld = boneTransforms[mesh.ParentBone.Index]
                                            * Matrix.CreateTranslation(new Vector3(0
                            , -(body.CollisionSkin.GetPrimitiveLocal(0) as Box).SideLengths.Y / 2, 0))
                                    * body.Orientation * Matrix.CreateTranslation(body.Position);
                                }
                            }

                            foreach (Effect effect in mesh.Effects)
                            {
                                // Meshes that still use BasicEffect get no parameters here and
                                // draw with whatever the effect already holds.
                                if (effect is BasicEffect)
                                {
                                    // hay q hacer un efecto personalizado.
                                }
                                else
                                {
                                    if (effects1Flag)
                                    {
                                        // The shader must expose the Diffuse technique and every
                                        // parameter named below; a missing name would cause a null
                                        // reference.
                                        effect.CurrentTechnique = effect.Techniques["Diffuse"];

                                        effect.Parameters["FogEnabled"].SetValue(screen.Game_Manager.niebla.FogEnabled ? 1 : 0);
                                        effect.Parameters["FogStart"].SetValue(screen.Game_Manager.niebla.FogStart);
                                        effect.Parameters["FogEnd"].SetValue(screen.Game_Manager.niebla.FogEnd);
                                        effect.Parameters["FogColor"].SetValue(screen.Game_Manager.niebla.FogColor.ToVector3());

                                        effect.Parameters["LightPos1"].SetValue(screen.Game_Manager.sun.sunPosition);
                                        // The second light sits 500 units further along +X than
                                        // the sun, since subtracting (-500,0,0) adds 500 to X.
                                        effect.Parameters["LightPos2"].SetValue(screen.Game_Manager.sun.sunPosition - new Vector3(-500f, 0f, 0f));
                                        effect.Parameters["AlphaTest"].SetValue(true);
                                        effect.Parameters["AlphaTestGreater"].SetValue(true);

                                        // Only meshes named B_ take the boss texture, and only on
                                        // boss ships; other meshes keep their own texture.
                                        if (mesh.Name.StartsWith("B_"))
                                        {
                                            if (BossSetting != null)
                                                effect.Parameters["Texture"].SetValue(TextureBoss);
                                        }

                                        effect.Parameters["ambientColor"].SetValue(new Vector4(1.1f, 1.1f, 1.1f, 1f));
                                    }
                                    
                                    // These four values change every frame and are set on every
                                    // draw, unlike the one-time values above.
                                    effect.Parameters["EyePosition"].SetValue(CameraPosition);
                                    effect.Parameters["World"].SetValue(localWorld);
                                    effect.Parameters["View"].SetValue(View);
                                    effect.Parameters["Projection"].SetValue(Projection);
                                }
                            }

                            mesh.Draw();
                        }
                    }

                    // After the first draw with the ship visible, the one-time shader setup is
                    // skipped for the rest of this object's life.
                    if (effects1Flag && Pintar)
                        effects1Flag = false;
                }
            }
        }

        public void DrawClip(GameTime gameTime, Matrix View, Matrix Projection, Vector3 CameraPosition)
        {
            DrawBarco(gameTime, View, Projection, CameraPosition);
        }

        /// <summary>
        /// Turns the clip plane on for every mesh part when a plane is given and off when it is
        /// null, setting only parameters the effect exposes. Skipped while the ship is not visible.
        /// </summary>
        public void SetClipPlane(Vector4? Plane)
        {
            if (Pintar)
            {
                foreach (ModelMesh mesh in model.Meshes)
                {
                    foreach (ModelMeshPart part in mesh.MeshParts)
                    {
                        // Enabling and setting the plane are separate checks, so an effect with
                        // only one of the two parameters still receives that one.
                        if (part.Effect.Parameters["ClipPlaneEnabled"] != null)
                            part.Effect.Parameters["ClipPlaneEnabled"].SetValue(Plane.HasValue);

                        if (Plane.HasValue)
                            if (part.Effect.Parameters["ClipPlane"] != null)
                                part.Effect.Parameters["ClipPlane"].SetValue(Plane.Value);
                    }
                }
            }
        }

        public void DrawSprites(GameTime gametime)
        {
            if (Pintar)
            {
                // The label is shown only while displayed health is above zero and the ship is
                // within 180 units of the world origin.
                if ((vidavaloranimada > 0) &&
                    Vector3.Distance(Vector3.Zero, body.Position) <= 180)
                {
                    tiempopas += gametime.ElapsedGameTime.TotalMilliseconds;
                    // At most one point is removed per frame once over 5 ms have passed; at 60
                    // frames a second (about 16.7 ms each) a drop of 50 points takes about 50
                    // frames to show.
                    if (tiempopas > 5)
                    {
                        tiempopas = 0.0;
                        if (vidavaloranimada > Vida)
                            vidavaloranimada--;
                    }


                    BaseCamera camera = screen.Camera_Manager.ActiveCamera;

                    // The label anchor is a point above the hull centre by two-thirds of the box
                    // height, projected to screen coordinates with the active camera.
                    Vector3 ScreenPosition = this.screen.Screen_Manager.Game.GraphicsDevice.Viewport.Project(body.Position + Vector3.UnitY * (body.CollisionSkin.GetPrimitiveLocal(0) as Box).SideLengths.Y / 1.5f,
                        camera.Projection, camera.View, Matrix.Identity);


                    screen.Screen_Manager.SpriteBatch.DrawString(screen
                        .Screen_Manager.Font, vidavaloranimada +"", new Vector2(ScreenPosition.X,
                            ScreenPosition.Y), Color.Black);

                    // The captain name is drawn 10 pixels left and 30 pixels above the health
                    // number.
                    if (BossSetting != null)
                    screen.Screen_Manager.SpriteBatch.DrawString(screen
                        .Screen_Manager.Font, BossSetting.NombreCapitan, new Vector2(ScreenPosition.X - 10,
                            ScreenPosition.Y - 30), Color.Black);
                }
            }
        }

        #endregion

        #region Modo Camara

        /// <summary>
        /// Gives the camera to this ship so the player watches it sink, but only when the player's
        /// own object does not hold the camera.
        /// </summary>
        private void SetCamara()
        {
            // All other cameras are released first, so only this ship updates the view.
            if (!screen.Game_Manager.jugador.HasCamera)
            {
                (screen as GameplayScreen).DesactivarCamaras();

                HasCamera = true;

                BaseCamera lastCamera = screen.Camera_Manager.ActiveCamera;

                // The view switches to the first-person camera when needed and keeps the previous
                // camera's position and up vector, so only the look target jumps to the ship.
                if (!(screen.Camera_Manager.ActiveCamera is FirstPersonCamera))
                        screen.Camera_Manager.SetActiveCamera("fpCamera");

                screen.Camera_Manager.ActiveCamera.Position =
            lastCamera.Position;
                screen.Camera_Manager.ActiveCamera.Target =
                 body.Position;
                screen.Camera_Manager.ActiveCamera.UpVector =
                 lastCamera.UpVector;
            }
        }

        float anglecam = 0f;
        /// <summary>
        /// Orbits the first-person camera around the ship and copies its pose to the follow camera.
        /// When the ship's destruction completes, it hands the camera back to the selected cannon.
        /// </summary>
        private void UpdateCameraPosition()
        {
            // The orbit angle grows by 10 degrees a second.
            float alpha = PiratesAttackGame.ElapsedTimeThisFrameInSeconds * 10;

            // The orbit only runs while the first-person camera is the active one.
            if (screen.Camera_Manager.ActiveCamera is FirstPersonCamera)
            {
                FirstPersonCamera firstperson =
                    screen.Camera_Manager.ActiveCamera as FirstPersonCamera;

                if (firstperson != null)
                {
                    anglecam += alpha;
                    // The angle is in degrees and keeps growing; the rotation wraps it naturally.
                    Matrix rot = Matrix.CreateFromYawPitchRoll(MathHelper.ToRadians(anglecam), 0, 0);
                    // Yawing the offset (0,5,30) keeps the camera 30 units out and 5 units up as
                    // it circles the ship.
                    Vector3 posicionatras = Vector3.Transform(new Vector3(0, 5, 30), rot);

                    firstperson.Position = body.Position + posicionatras;

                    firstperson.Target = body.Position;
                    firstperson.UpVector = Vector3.Up;

                    // The follow camera is kept at the same pose so switching to it does not jump.
                    screen.Camera_Manager["followCamera"].Position = firstperson.Position;
                    screen.Camera_Manager["followCamera"].Target = firstperson.Target;
                    screen.Camera_Manager["followCamera"].UpVector = firstperson.UpVector;
                }
            }


            // In the frame where the last part sinks, Update sets DestruccionCompleta before
            // calling this, so the camera is returned in that same frame, before the ship stops
            // updating.
            if (DestruccionCompleta && HasCamera)
            {
                HasCamera = false;
                (screen as GameplayScreen).CannonSelected.SetCamara();
            }
        }

        public void UpdateInput(InputState input, PlayerIndex? controllingPlayer)
        {
            if (HasCamera)
            {
                PlayerIndex playerIndex;

                // Space or the right trigger lets the player leave the sinking-ship view early and
                // return to the selected cannon.
                if (input.IsNewKeyPress(Keys.Space, controllingPlayer, out playerIndex) ||
                    input.IsNewButtonPress(Buttons.RightTrigger, controllingPlayer, out playerIndex))
                {
                    HasCamera = false;
                    (screen as GameplayScreen).CannonSelected.SetCamara();
                }
            }
        }

        #endregion


        #region IReusable Object
        /// <summary>
        /// Defaults to Activo, but the constructor sets it to Inactivo through PonerenEstadoFinal.
        /// </summary>
        ReusableObjectStates state = ReusableObjectStates.Activo;

        public ReusableObjectStates State
        {
            get { return state; }
            set { state = value; }
        }
            
        /// <summary>
        /// Respawns the ship at a position. The order matters: speeds, flags and health are reset
        /// first, Convertir then creates or moves the hull body, and only after that can Orientarce
        /// turn it, since it writes body.Orientation.
        /// </summary>
        public void PonerenEstadoInicial(Vector3 position)
        {
            posicionInicial = position;

            speedinc = 5f;
            speedataqueinc = 2f;

            // In bonus levels cruise and attack speeds are both 15, so the ship keeps one speed as
            // it crosses.
            if (screen.Game_Manager.GameLevelSettings.Bonus)
            {
                speedinc = 15f;
                speedataqueinc = 15f;
            }

            ModoAtaque = false;
            ModoDestruccion = false;
            DestruccionCompleta = false;

            // Contacts from the previous life are cleared before the ship becomes active, so they
            // cannot count as hits.
            if (body != null)
                body.CollisionSkin.Collisions.Clear();

            this.State = ReusableObjectStates.Activo;
            // Bosses take health from their setting and other ships from the level's value for
            // their type; a type outside 1 to 4 keeps the previous Vida.
            if (IsBoss)
                Vida = vidavaloranimada = BossSetting.Vida;
            else if (BarcoNivelTipo == 1)
                Vida = vidavaloranimada = 
                    (int)screen.Game_Manager.
                        GameLevelSettings.VidaBarcosNivelTipo1;
            else if (BarcoNivelTipo == 2)
                Vida = vidavaloranimada = 
                    (int)screen.Game_Manager.
                        GameLevelSettings.VidaBarcosNivelTipo2;
            else if (BarcoNivelTipo == 3)
                Vida = vidavaloranimada = 
                    (int)screen.Game_Manager.
                        GameLevelSettings.VidaBarcosNivelTipo3;
            else if (BarcoNivelTipo == 4)
                Vida = vidavaloranimada =
                    (int)screen.Game_Manager.
                        GameLevelSettings.VidaBarcosNivelTipo4;


            // Bonus ships spawn shifted along X by the attack distance; position is a copy, so the
            // caller's value is unchanged.
            if (screen.Game_Manager.GameLevelSettings.Bonus)
                position.X +=  DistBarcosAtaque;

            // posicionInicial keeps the unshifted value, which bonus steering uses.
            Convertir(position);

            
            // A rate of TwoPi turns the ship to face the origin at once at spawn; bonus ships are
            // instead steered every frame in UpdateIA.
            if (!screen.Game_Manager.GameLevelSettings.Bonus)
                Orientarce(Vector2.Zero, MathHelper.TwoPi);

            // en caso de ser el boss
            if (IsBoss)
            {
                // A boss reused on a later level flies the flag of its new setting.
                pathBandera = GameAssetsPath.TEXTURES_PATH + "ScreenSprites/" + BossSetting.Bandera;
                Bandera = screen.Game_Manager.Content.Load<Texture2D>(pathBandera);

                // Boss ships ignore collisions with every enemy cannonball that is in the pool at
                // spawn time; a cannonball created later is excluded where it is made.
                for (int i = 0; i < screen.Game_Manager.BallBarcosProyectiles.Count; i++)
                    GameManager.DisableCollisions(PhysicsBody,
                     screen.Game_Manager.BallBarcosProyectiles[i].PhysicsBody);
            }
        }
 
        /// <summary>
        /// Returns the ship to the pool: it resets the sink timer, marks it Inactivo, and disables
        /// the hull and every part body after clearing their contacts. It also runs from the
        /// constructor, where there is no body and no parts yet.
        /// </summary>
        public void PonerenEstadoFinal()
        {
            tiempoparaundirse = 0.0;

            State = ReusableObjectStates.Inactivo;

            if (body != null)
            {
                body.DisableBody();
                body.CollisionSkin.Collisions.Clear();
            }

            // Parts kept from an earlier destruction are disabled too, so none remain in the
            // simulation while the ship waits in the pool.
            foreach (Body parte in bodys)
            {
                parte.DisableBody();
                parte.CollisionSkin.Collisions.Clear();
            }
        }
        #endregion

        #region Inicializar cuando se destruye
        /// <summary>
        /// Switches the ship to its destroyed form and rewards the player. ModoDestruccion is set
        /// first so that UpdateIA and hit counting stop and DrawBarco draws the parts created by
        /// ConvertirenPartes.
        /// </summary>
        private void Destruir()
        {
            ModoDestruccion = true;

            // This also disables the hull body; its last position stays valid and is still used
            // for the sound distance below.
            ConvertirenPartes();

            // si el jugador no tiene camara hacerlo lur
            if (!screen.Game_Manager.GameLevelSettings.Bonus)
            {
                if (!screen.Game_Manager.jugador.HasCamera)
                    SetCamara();
            }

            // Both sounds use the distance from the hull's last position to the active camera.
            float distancia = Vector3.Distance(body.Position, screen.Camera_Manager.ActiveCamera.Position);
            screen.Game_Manager.PlaySound3D("Explosion", distancia);

            // meter oro y puntos por haber destruido un barco.
            screen.Game_Manager.screenSprites.
               EntrarOro(10);
            // Each destroyed ship adds 10 gold and 10 points.
            screen.Game_Manager.screenSprites.
                   EntrarScore(10);

            screen.Game_Manager.PlaySound3D("Barco Destruccion F", distancia);
        }
        #endregion
    }
}
