/*
 * Moves a player point along a waypoint path while a chase camera follows it, then gives the
 * camera to a destination cannon. SetTrayecto stores the path and cannon, then sets HasCamera,
 * which puts the current camera position at the head of the path and switches to the follow
 * camera. Each Update, while the active camera is a ThirdPersonCamera and HasCamera is true, the
 * point advances toward the next waypoint and the chase position is moved to it. When one point or
 * fewer remains, the walk ends and the cannon takes the camera.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input.Touch;
using PiratesAttackLibs;
using PiratesAttack.Screens;
using System;
using PiratesAttack.PhysicObjects;

namespace PiratesAttack
{
 
    public class Jugador
    {
        private Vector3 _PosicionActual;
        private Vector3 _TargetActual;
        /// <summary>
        /// Null until SetTrayecto runs; it holds the caller's list, and the walk consumes it from
        /// the front.
        /// </summary>
        private List<Vector3> _Trayecto;
        private Cannon _CannonDestino; 
        private bool _HasCamera = false;
        public Vector3 PosicionActual {
            get { return _PosicionActual; }
            set { _PosicionActual = value; }
        }
        public bool HasCamera { 
            get { return _HasCamera; }
            // Only true does work; false just clears the flag and leaves the camera as it is.
            set { 
                _HasCamera = value;
                if (_HasCamera)
                {
                    // The old camera is read before any switch, so the follow camera takes over
                    // its position, target and up vector and the view does not jump.
                    BaseCamera camaraanterior = screen.Camera_Manager.ActiveCamera;
                    Vector3 posicioncamara = camaraanterior.Position;
                    _Trayecto.Insert(0, posicioncamara);
                    if (!(screen.Camera_Manager.ActiveCamera is ThirdPersonCamera))
                        screen.Camera_Manager.SetActiveCamera("followCamera");
                    screen.Camera_Manager.ActiveCamera.Position = posicioncamara;
                    screen.Camera_Manager.ActiveCamera.Target = camaraanterior.Target;
                    screen.Camera_Manager.ActiveCamera.UpVector = camaraanterior.UpVector;
                    (screen.Camera_Manager.ActiveCamera as ThirdPersonCamera).SetChaseParameters(7.0f, 2f, 0.1f, 5.0f);
                }
            }
        }
        private GameScreen screen;
        #region Propierties

        Vector3 position;
        Vector3 cameraOffsetActual = Vector3.Zero;
        private float Speed = 5f;
        Vector3[] ChaseOffsetPosition;
        #endregion


        /// <summary>
        /// ChaseOffsetPosition holds a single offset.
        /// </summary>
        public Jugador(GameScreen screen)
        {
            this.screen = screen;
            ChaseOffsetPosition = new Vector3[1];
            //poner en la posicion 0;
            ChaseOffsetPosition[0] = new Vector3(0.0f, 0.7f, -0.5f);
            transformaciones = new Transformation();
        }
       
        private Transformation transformaciones;
        /// <summary>
        /// Rebinds the screen, so camera lookups go to the new level's camera manager.
        /// </summary>
        public void IniciarJugadorLevel(GameScreen screen)
        {
            this.screen = screen;
      
        }
        /// <summary>
        /// Updates the player's state.
        /// </summary>
        
        public  void Update(GameTime gameTime)
        {
            if (screen.Camera_Manager.ActiveCamera is ThirdPersonCamera)
            {
                if (HasCamera)
                {
                    if (_CannonDestino != null)
                        UpdateMovimientoTrayecto();
                    UpdateCameraPosition();
                }
            }
        }
        private void UpdateMovimientoTrayecto()
        {


            // 15 units per second; at 60 frames per second it gives 0.25 units per frame.
            float paso = PiratesAttackGame.ElapsedTimeThisFrameInSeconds * 15;
            // Needs two points for a segment; once the last waypoint is reached, the else branch
            // ends the walk.
            if (_Trayecto.Count > 1)
            {
                Vector3 currentPosition = _Trayecto[0];
                Vector3 positionDestino = _Trayecto[1];
                // The step follows the segment's direction rather than aiming from the current
                // position, so small drift is not corrected.
                Vector3 direccionmover = positionDestino - currentPosition;
                direccionmover.Normalize();
                // Within step + 2 of the next waypoint, the front point is dropped so the next
                // frame walks the following segment; at 60 fps the step is 0.25, giving a 2.25
                // radius.
                if (Vector3.Distance(_PosicionActual, positionDestino) <= paso + 2)
                {
                    _Trayecto.Remove(currentPosition);
                }
                _PosicionActual += direccionmover * paso;
                _TargetActual = _PosicionActual + direccionmover * paso;
            }
            else
            {
                // Sets the field directly, bypassing the HasCamera setter, so no camera switch
                // happens here; the cannon then takes the camera.
                _HasCamera = false;
                _CannonDestino.SetCamara();
                _CannonDestino = null;
                // This clears the caller's list as well.
                _Trayecto.Clear();
            }
        }
        private void UpdateCameraPosition()
        {
            if (screen.Camera_Manager.ActiveCamera is ThirdPersonCamera)
            {
                ThirdPersonCamera activeThirdPersonCamera = screen.Camera_Manager.ActiveCamera as ThirdPersonCamera;
                if (activeThirdPersonCamera != null)
                {
                    activeThirdPersonCamera.ChasePosition = _PosicionActual + cameraOffsetActual;
                    Vector3 newdirection = activeThirdPersonCamera.Target - activeThirdPersonCamera.Position;
                    newdirection.Normalize();
                    // Keeps the camera facing the way it already looks, from its own target minus
                    // position.
                    activeThirdPersonCamera.ChaseDirection = newdirection;
                }
            }
        }
        
        protected void NormalizeBaseVectors()
        {

        }

        public  void Draw(GameTime gameTime)
        {

        }
        /// <summary>
        /// Empty paths are ignored. The caller's list is kept and changed in place, raised 2.5
        /// units, and then gets the camera position prepended, where the player starts.
        /// </summary>
        public void SetTrayecto(Cannon cannondestino, List<Vector3> trayecto)
        {
            if (trayecto.Count > 0)
            {
                // _Trayecto must be assigned before HasCamera is set, because the setter inserts
                // into it; the lift loop also runs first, so the camera point is not raised.
                _CannonDestino = cannondestino;
                _Trayecto = trayecto;
                for(int i=0;i<_Trayecto.Count;i++)
                {
                    _Trayecto[i] = _Trayecto[i] + Vector3.Up * 2.5f;
                }
                HasCamera = true;
                // The camera position that HasCamera put first is where the walk starts.
                _PosicionActual = _Trayecto[0];
            }
          
          
        }
    }
}
