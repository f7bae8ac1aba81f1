using Microsoft.Xna.Framework;

namespace PiratesAttack
{
    /// <summary>
    /// Base de las camaras: posicion, objetivo y vector arriba; la vista se rehace al cambiarlos.
    /// </summary>
    public abstract class BaseCamera
    {
        protected GameManager gameManager;
        protected Matrix viewMatrix;
        protected Matrix projectionMatrix;
        protected bool needUpdateView = true;
        protected bool needUpdateFrustum = true;

        Vector3 position;
        Vector3 target = Vector3.Forward;
        Vector3 upVector = Vector3.Up;

        public string Name { get; set; }

        public Vector3 Position
        {
            get { return position; }
            set { position = value; needUpdateView = true; }
        }

        public Vector3 Target
        {
            get { return target; }
            set { target = value; needUpdateView = true; }
        }

        public Vector3 UpVector
        {
            get { return upVector; }
            set { upVector = value; needUpdateView = true; }
        }

        public Matrix View
        {
            get
            {
                if (needUpdateView)
                    UpdateView();
                return viewMatrix;
            }
        }

        public Matrix Projection
        {
            get { return projectionMatrix; }
        }

        protected BaseCamera(GameManager gameM)
        {
            gameManager = gameM;
        }

        public void SetLookAt(Vector3 pos, Vector3 target, Vector3 up)
        {
            Position = pos;
            Target = target;
            UpVector = up;
        }

        /// <summary>
        /// Proyeccion en perspectiva; el campo de vision va en grados.
        /// </summary>
        public void SetPerspectiveFov(float fovDegrees, float aspectRatio, float nearPlane, float farPlane)
        {
            projectionMatrix = Matrix.CreatePerspectiveFieldOfView(MathHelper.ToRadians(fovDegrees), aspectRatio, nearPlane, farPlane);
            needUpdateFrustum = true;
        }

        public virtual void Update(GameTime time) { }

        public virtual void Update() { }

        protected virtual void UpdateView()
        {
            viewMatrix = Matrix.CreateLookAt(position, target, upVector);
            needUpdateView = false;
            needUpdateFrustum = true;
        }
    }

    /// <summary>
    /// Camara en primera persona: la colocan quienes la usan (cannons, terreno, barcos).
    /// </summary>
    public class FirstPersonCamera : BaseCamera
    {
        public FirstPersonCamera(GameManager gameM)
            : base(gameM)
        { }
    }

    /// <summary>
    /// Camara que sigue a un objeto: se acerca a su sitio detras de ChasePosition, a lo largo de
    /// ChaseDirection, y mira en esa direccion.
    /// </summary>
    public class ThirdPersonCamera : BaseCamera
    {
        Vector3 chasePosition;
        Vector3 chaseDirection = Vector3.Forward;
        float distance = 7f;
        float height = 2f;
        float stiffness = 1f;
        float lookAhead = 5f;

        public ThirdPersonCamera(GameManager gameM)
            : base(gameM)
        { }

        public Vector3 ChasePosition
        {
            set { chasePosition = value; Chase(); }
        }

        public Vector3 ChaseDirection
        {
            set { chaseDirection = value; Chase(); }
        }

        /// <summary>
        /// Distancia detras del objeto, altura sobre el, fraccion del camino hasta su sitio que la
        /// camara recorre en cada cambio (1 la pone de golpe) y cuanto por delante del objeto mira.
        /// </summary>
        public void SetChaseParameters(float distance, float height, float stiffness, float lookAhead)
        {
            this.distance = distance;
            this.height = height;
            this.stiffness = MathHelper.Clamp(stiffness, 0f, 1f);
            this.lookAhead = lookAhead;
        }

        void Chase()
        {
            Vector3 desired = chasePosition - chaseDirection * distance + UpVector * height;
            Position = Vector3.Lerp(Position, desired, stiffness);
            Target = Position + chaseDirection * (distance + lookAhead);
        }
    }
}
