/*
 * Builds and draws grass as textured quads that turn to face the camera, one quad at each position
 * the caller supplies. SetPosiciones copies the positions, gives each a random half size and
 * builds a BillBoard with four corners, two triangles and the local corners kept for later.
 * Update, called each frame with the active camera, marks only the quads inside the view cone and
 * within 30 units, and turns those toward the camera around the vertical axis. Draw then sends the
 * marked quads through the cloned effect, with wind settings and a scaled time. SetPosiciones has
 * to run before Update, Draw or UnLoad, because it creates the lists they walk.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Input.Touch;
using PiratesAttack.Screens;
using PiratesAttackLibs;
using System;
using System.Collections.Generic;
using System.Linq;

namespace PiratesAttack
{
    /// <summary>
    /// Manager que se encarga de inicializar y dibujar la hierba
    /// </summary>
    public class GrassManager
    {
        #region attribs
        Effect effect;
        Vector3 normal = Vector3.Backward; // Normal de la cara
        Random random;
        Boolean effects1Flag = true;
        GameScreen screen;
        int maxLength;
        int minLength;
        Game game;
        Texture2D texture;

        List<Vector3> posiciones;
        List<float> randoms;
        List<BillBoard> billboards;
        #endregion attribs

        #region Constructor
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="billbeffect">Efecto de las hojas</param>
        /// <param name="screen">Pantalla a la que pertenece el objeto</param>
        /// <param name="texture">Textura de la hierba</param>
        /// <param name="minLength">Tamaño minimo de la cara</param>
        /// <param name="maxLength">Tamaño máximo de la cara</param>
        public GrassManager(Effect billbeffect, GameScreen screen, Texture2D texture, float minLength, float maxLength)
        {
            this.screen = screen;
            // Effect.Clone gives this manager its own effect, so the parameters set in
            // DrawImposterSprites do not change the effect passed in.
            effect = billbeffect.Clone();
            this.texture = texture;
            // Sizes are stored as tenths in integers for Random.Next; the cast truncates, so 0.25
            // becomes 2, which is 0.2 after the later division.
            this.maxLength = (int)(maxLength * 10);
            this.minLength = (int)(minLength * 10);
        }

        #endregion Constructor

        #region Public Methods

        /// <summary>
        /// Expects SetPosiciones to have run, since the three lists it clears are created there;
        /// the effect it disposes is the clone made in the constructor.
        /// </summary>
        public void UnLoad()
        {
            posiciones.Clear();
            randoms.Clear();
            billboards.Clear();
            effect.Dispose();
        }
        /// <summary>
        /// Asignamos las posiciones en las que se van a situar las caras
        /// </summary>
        /// <param name="pposiciones"> Posiciones indicadas por el mapa</param>
        public void SetPosiciones(List<Vector3> pposiciones)
        {
            // Copying the list means later changes to the caller's list do not add or remove quads
            // here.
            posiciones = new List<Vector3>(pposiciones);
            random = new Random();

            randoms = new List<float>(posiciones.Count);
            billboards = new List<BillBoard>(posiciones.Count);

            foreach (Vector3 posicion in posiciones) //Generamos un numero aleatorio para cada cara (para darle veriabilidad al tamaño)
            {
                // Random.Next excludes its upper bound; with min 0.5 and max 1.5 it picks 5 to 14,
                // giving half sizes 0.5 to 1.4. Random.Next throws if min is above max.
                randoms.Add(random.Next(minLength, maxLength) / 10f);
            }

            if (posiciones != null && posiciones.Count > 0)
            {
                // Precalculates the vertex and index buffers.
                Vector3 target = screen.Camera_Manager.ActiveCamera.Target;
                // The camera at load time only sets the first orientation; Update recomputes it
                // every frame for visible quads.
                Vector3 position = screen.Camera_Manager.ActiveCamera.Position;
                int j = 0;
                foreach(Vector3 posicion in posiciones)
                {
                    int i = 0;
                    BillBoard bb = new BillBoard();

                    bb.vertices = new VertexPositionNormalTexture[4];
                    bb.verticesbasicos = new Vector3[4];

                    // j walks the positions in step with this foreach, so each quad gets the size
                    // generated for its own position.
                    float randomHalfLength = randoms.ElementAt(j);
                    float rValue1 = -randomHalfLength;

                    j++;

                    // The centre is raised by the half size, so the bottom edge rests on the given
                    // Y; with Y 2 and half size 0.8 the quad spans 2.0 to 3.6.
                    bb.Traslation = new Vector3(posicion.X, posicion.Y + randomHalfLength, posicion.Z);

                    // The billboard turns only around Vector3.Up to face the camera position, so
                    // the grass stays upright; the camera forward direction is the fallback axis.
                    Matrix matrix = Matrix.CreateConstrainedBillboard(bb.Traslation, position, Vector3.Up, Vector3.Normalize(target - position), null);

                    Vector3 normalRotada = Vector3.TransformNormal(normal, matrix);
                    // Corners go top right, top left, bottom left, bottom right, in local space
                    // around the centre; the texture is mapped with U running from right to left.
                    bb.verticesbasicos[i] = new Vector3(randomHalfLength, randomHalfLength, 0);
                    bb.vertices[i].Position = Vector3.Transform(bb.verticesbasicos[i], matrix);
                    bb.vertices[i].Normal = normalRotada;
                    bb.vertices[i++].TextureCoordinate = new Vector2(0f, 0f);

                    bb.verticesbasicos[i] = new Vector3(-randomHalfLength, randomHalfLength, 0);
                    bb.vertices[i].Position = Vector3.Transform( bb.verticesbasicos[i], matrix);
                    bb.vertices[i].Normal = normalRotada;
                    bb.vertices[i++].TextureCoordinate = new Vector2(1f, 0f);

                    bb.verticesbasicos[i] = new Vector3(-randomHalfLength, rValue1, 0);
                    bb.vertices[i].Position = Vector3.Transform(bb.verticesbasicos[i], matrix);
                    bb.vertices[i].Normal = normalRotada;
                    bb.vertices[i++].TextureCoordinate = new Vector2(1f, 1f);

                    bb.verticesbasicos[i] = new Vector3(randomHalfLength, rValue1, 0);
                    bb.vertices[i].Position = Vector3.Transform(bb.verticesbasicos[i], matrix);
                    bb.vertices[i].Normal = normalRotada;
                    bb.vertices[i++].TextureCoordinate = new Vector2(0f, 1f);

                    // Calculates the index values.
                    bb.indices = new short[6];

                    // Indices 0,1,2 and 0,2,3 split the quad into two triangles sharing the
                    // diagonal from corner 0 to corner 2.
                    short b = 0;
                    int ib = 0;
                    bb.indices[ib++] = b;
                    bb.indices[ib++] = (short)(b + 1);
                    bb.indices[ib++] = (short)(b + 2);
                    bb.indices[ib++] = b;
                    bb.indices[ib++] = (short)(b + 2);
                    bb.indices[ib++] = (short)(b + 3);

                    billboards.Add(bb);
                }
            }
        }

        /// <summary>
        /// Actualiza los billboards que se pintaran o no
        /// </summary>
        /// <param name="gameTime">GameTime</param>
        public void Update(GameTime gameTime, BaseCamera ActiveCamera)
        {

            
            // The cone angle of 50 and the distance limit of 30 both have to pass for a quad to be
            // drawn; all others are skipped by DrawImposterSprites.
            foreach (BillBoard bb in billboards)
            {
                if (screen.Game_Manager.IsInsideCone(bb.Traslation, ActiveCamera.Position, ActiveCamera.Target, 50) && Vector3.Distance(bb.Traslation, ActiveCamera.Position) < 30)
                {
                    bb.Pintar = true;
                    int i = 0;
                    // Only positions and normals are rebuilt from verticesbasicos; texture
                    // coordinates keep the values set in SetPosiciones.
                    Matrix matrix = Matrix.CreateConstrainedBillboard(bb.Traslation, ActiveCamera.Position, Vector3.Up, Vector3.Normalize(ActiveCamera.Target - ActiveCamera.Position), null);

                    Vector3 normalRotada = Vector3.TransformNormal(normal, matrix);

                    bb.vertices[i].Position = Vector3.Transform(bb.verticesbasicos[i], matrix);
                    bb.vertices[i++].Normal = normalRotada;

                    bb.vertices[i].Position = Vector3.Transform(bb.verticesbasicos[i], matrix);
                    bb.vertices[i++].Normal = normalRotada;

                    bb.vertices[i].Position = Vector3.Transform(bb.verticesbasicos[i], matrix);
                    bb.vertices[i++].Normal = normalRotada;

                    bb.vertices[i].Position = Vector3.Transform(bb.verticesbasicos[i], matrix);
                    bb.vertices[i].Normal = normalRotada;

                }
                else bb.Pintar = false;
            }
            
        }

        /// <summary>
        /// Dibuja la hierba
        /// </summary>
        /// <param name="gameTime">GameTime</param>
        public void Draw(GameTime gameTime)
        {
            if (posiciones != null && posiciones.Count > 0)
            {
                // Scaling by 0.333 makes the wind animation run at about a third of real time.
                float time = (float)gameTime.TotalGameTime.TotalSeconds * 0.333f;

                drawOpaquePixels(time);

                // Restaura el estado de profundidad por defecto.
                screen.Screen_Manager.GraphicsDevice.DepthStencilState = DepthStencilState.Default;
                
            }
        }


        /// <summary>
        /// Helper for drawing textured quads.
        /// </summary>
        void DrawImposterSprites(float time, bool AlphaTest, bool AlphaTestGreater)
        {
            Vector3 position = screen.Camera_Manager.ActiveCamera.Position;
            Matrix view = screen.Camera_Manager.ActiveCamera.View;
            Matrix projection = screen.Camera_Manager.ActiveCamera.Projection;
            
            // The technique and the alpha, colour and texture parameters are set only on the first
            // call, so the shadow setting and alpha flags in place then stay for later frames.
            if (effects1Flag)
            {
                if (GameManager.ShadowsActive)
                    effect.CurrentTechnique = effect.Techniques["BillboardsWithShadow"];
                else
                    effect.CurrentTechnique = effect.Techniques["Billboards"];

                    // Set the values of parameters.

                    effect.Parameters["ambientColor"].SetValue(new Vector4(2,2,2,1));
                    effect.Parameters["AlphaTest"].SetValue(AlphaTest);
                    effect.Parameters["AlphaTestGreater"].SetValue(AlphaTestGreater);
                    effect.Parameters["Texture"].SetValue(texture);
                
            }

            // Wind values, time, eye position and camera matrices are set on every call so the
            // grass moves and follows the camera.
            effect.Parameters["WindDirection"].SetValue(screen.Game_Manager.Viento.WindDirection);
            effect.Parameters["WindWaveSize"].SetValue(screen.Game_Manager.Viento.WindWaveSize);
            effect.Parameters["WindRandomness"].SetValue(screen.Game_Manager.Viento.WindRandomness);
            effect.Parameters["WindSpeed"].SetValue(screen.Game_Manager.Viento.WindSpeed);
            effect.Parameters["WindAmount"].SetValue(screen.Game_Manager.Viento.WindAmount);
            effect.Parameters["WindTime"].SetValue(time);
            effect.Parameters["EyePosition"].SetValue(position);
            effect.Parameters["View"].SetValue(view);
            effect.Parameters["Projection"].SetValue(projection);

            foreach (EffectPass pass in effect.CurrentTechnique.Passes)
            {
                pass.Apply();
                // The whole list is walked for each pass, drawing each marked quad as its own
                // two-triangle call.
                foreach (BillBoard bb in billboards) //Solo dibuja en caso de que el booleano Pintar sea verdadero
                {
                    if (bb.Pintar)
                        screen.Screen_Manager.GraphicsDevice.DrawUserIndexedPrimitives<VertexPositionNormalTexture>(PrimitiveType.TriangleList, bb.vertices, 0, 4, bb.indices, 0, 2);
                }
            }
            if (effects1Flag)
            {
                effects1Flag = false;
            }
            
        }


        /// <summary>
        /// Dibua los píxeles visibles
        /// </summary>
        /// <param name="time">Tiempo</param>
        void drawOpaquePixels(float time)
        {
            // Set renderstates for drawing fully opaque pixels.
            screen.Screen_Manager.GraphicsDevice.DepthStencilState = DepthStencilState.Default;
            // Both alpha flags are true here, and on the first call these values stay in the
            // effect.
            DrawImposterSprites(time, true, true);
        }
        /// <summary>
        /// Dibuja los pixeles transparentes
        /// </summary>
        /// <param name="time">Tiempo</param>
        void drawTransparentPixels(float time)
        {
            // Set renderstates for drawing semi-transparent layers.
            screen.Screen_Manager.GraphicsDevice.DepthStencilState = DepthStencilState.DepthRead;
            DrawImposterSprites(time, false, false);
        }
        #endregion Public Methods
    }

    /// <summary>
    /// Cara de un billboard.
    /// </summary>
    class BillBoard
    {
        /// <summary>
        /// Set by Update: true when the quad is in view and near enough to draw.
        /// </summary>
        public bool Pintar;
        /// <summary>
        /// Corners around the centre before rotation, kept so each Update can rotate them again.
        /// </summary>
        public Vector3[] verticesbasicos;
        public VertexPositionNormalTexture[] vertices;
        public short[] indices;
        /// <summary>
        /// World position of the quad centre, already raised by the half size.
        /// </summary>
        public Vector3 Traslation;
    }
}
