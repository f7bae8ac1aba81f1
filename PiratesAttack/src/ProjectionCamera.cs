using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using PiratesAttackLibs;
using PiratesAttack.Screens;

namespace PiratesAttack
{
    /// <summary>
    /// Cámara para utilizar la proyección y mostrar el mapa como en los Rts
    /// </summary>
    public class ProjectionCamera : BaseCamera
    {
        #region Attribs
        private Transformation _Transformaciones;

        public Transformation Transformaciones
        {
            get { return _Transformaciones; }
            set { _Transformaciones = value; needUpdateView = true; }
        }

        public Vector3 PositionTransf
        {
            // The transformed position is calculated on each read; the view matrix below is built
            // from it and TargetTransf.
            get { return Vector3.Transform(Position,Transformaciones.Matrix); }
        }

        public Vector3 TargetTransf
        {
            get { return Vector3.Transform(Target, Transformaciones.Matrix); }
        }
        #endregion Attribs

        #region Constructors

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="gameM">Manager del juego</param>
        public ProjectionCamera(GameManager gameM)
            : base(gameM)
        {
            _Transformaciones = new Transformation();
            // Default tilt is 45 on X for the overview map; units are as Transformation interprets
            // them.
            _Transformaciones.Rotate = new Vector3(45, 0, 0);
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="cameraPosition">Posición de la cámara</param>
        /// <param name="cameraTarget">Objetivo</param>
        /// <param name="gameM">Manager del juego</param>
        public ProjectionCamera(Vector3 cameraPosition, Vector3 cameraTarget, GameManager gameM)
            : base(gameM)
        {
            _Transformaciones = new Transformation();
            _Transformaciones.Rotate = new Vector3(45, 0, 0);
            SetLookAt(cameraPosition, cameraTarget, UpVector);
        }
        #endregion Constructors

        #region Update

        /// <summary>
        /// Actualiza la cámara
        /// </summary>
        /// <param name="time">GameTime</param>
        public override void Update(GameTime time)
        {
            // Marking the view dirty every frame forces a rebuild even when nothing moved.
            needUpdateView = true;
        }

        /// <summary>
        /// Actualiza la cámara
        /// </summary>
        public override void Update()
        {
            needUpdateView = true;
        }

        /// <summary>
        /// Actualiza la matriz de vista
        /// </summary>
        protected override void UpdateView()
        {
            viewMatrix = Matrix.CreateLookAt(PositionTransf, TargetTransf, UpVector);

            needUpdateView = false;
            // A new view makes the frustum stale, so it is flagged to be recomputed.
            needUpdateFrustum = true;
        }
        #endregion Update
    }
}
