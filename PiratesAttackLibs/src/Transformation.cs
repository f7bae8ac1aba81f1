/*
 * Holds an object's translation, its rotation in degrees and its scale, and builds matrices from
 * them lazily. Setters only store the value and raise dirty flags. The Matrix and MatrixRotacion
 * getters rebuild their cached matrix on the first read after a change, then clear the flag.
 * Matrix combines scale, rotation and translation, while MatrixRotacion holds only the rotation
 * part.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace PiratesAttackLibs
{
    /// <summary>
    /// Esta clase contiene las matrices de transformacion de cualquier objeto del mundo 3D
    /// </summary>
    public class Transformation
    {
        #region Variables Privadas 
        /// <summary>
        /// Vector que contiene las traslaciones en cada eje
        /// </summary>
        private Vector3 translate;

        /// <summary>
        /// Vector que contiene las rotaciones en cada eje
        /// </summary>
        private Vector3 rotate;

        /// <summary>
        /// Vector que contiene el redimensionado para cada eje
        /// </summary>
        private Vector3 scale;

        /// <summary>
        /// Si es true es necesario actualizar la matriz de transformaciones
        /// </summary>
        private bool needUpdate;

        /// <summary>
        /// Si es true es necesario actualizar la matriz de rotacion
        /// </summary>
        private bool needUpdateRotacion;

        /// <summary>
        /// Matriz de transformaciones que se usara si se actualizan las variables de rotacion,
        /// traslacion y redimensiones
        /// </summary>
        private Matrix matrix;

        /// <summary>
        /// Matriz de transformaciones rotacion cuando se necesites
        /// </summary>
        private Matrix matrixRotacion;
        #endregion
        #region Propiedades
        /// <summary>
        /// Propiedad traslacion que marca si es necesario actualizar la matriz de transformaciones,
        /// puede ser utilizada de forma totalmente transparente
        /// </summary>
        public Vector3 Translate
        {
            get { return this.translate; }
            // Marking the matrix dirty defers the rebuild to the next read of Matrix, so several
            // setters in a row cost one rebuild.
            set { this.translate = value; this.needUpdate = true; }
        }

        /// <summary>
        /// Propiedad rotacion que marca si es necesario actualizar la matriz de transformaciones,
        /// puede ser utilizada de forma totalmente transparente
        /// </summary>
        public Vector3 Rotate
        {
            get { return this.rotate; }
            // Rotation feeds both matrices, so this setter alone raises both flags; translation
            // and scale changes leave the cached rotation matrix valid.
            set { this.rotate = value; this.needUpdate = true; this.needUpdateRotacion = true; }
        }

        /// <summary>
        /// Propiedad scale que marca si es necesario actualizar la matriz de transformaciones,
        /// puede ser utilizada de forma totalmente transparente
        /// </summary>
        public Vector3 Scale
        {
            get { return this.scale; }
            set { this.scale = value; this.needUpdate = true; }
        }

        /// <summary>
        /// Propiedad final que actualiza la matriz de transformaciones si es necesario
        /// en caso contrario lo en vuelve inmediatamente.
        /// </summary>
        public Matrix Matrix
        {
            get
            {
                if (this.needUpdate)
                {
                    // XNA uses row vectors, so the product applies left to right: scale first,
                    // then rotations about X, Y and Z, then translation. Angles are converted from
                    // degrees here; rotate (0,90,0) turns +X toward -Z.
                    this.matrix = Matrix.CreateScale(scale) *
                    Matrix.CreateRotationX(MathHelper.ToRadians(this.rotate.X)) *
                    Matrix.CreateRotationY(MathHelper.ToRadians(this.rotate.Y)) *
                    Matrix.CreateRotationZ(MathHelper.ToRadians(this.rotate.Z)) *
                    Matrix.CreateTranslation(this.translate);
                    // With the flag cleared, later reads return the cached matrix without
                    // rebuilding it.
                    this.needUpdate = false;
                }
                return this.matrix;
            }
        }

        public Matrix MatrixRotacion
        {
            get
            {
                if (this.needUpdateRotacion)
                {
                    // Same rotation order as Matrix, without scale or translation, so it can turn
                    // directions without moving or stretching them.
                    this.matrixRotacion =
                    Matrix.CreateRotationX(MathHelper.ToRadians(this.rotate.X)) *
                    Matrix.CreateRotationY(MathHelper.ToRadians(this.rotate.Y)) *
                    Matrix.CreateRotationZ(MathHelper.ToRadians(this.rotate.Z));
                    this.needUpdateRotacion = false;
                }
                return this.matrixRotacion;
            }
        }
        #endregion

        #region Inicializadores
        /// <summary>
        /// Constructor que inicializa todo a ZERO
        /// </summary>
        public Transformation():this(Vector3.Zero,Vector3.Zero,Vector3.One)
        {
            // The chained constructor already stored zero translation and rotation with unit
            // scale; identity is exactly what those values produce, so marking the matrix clean
            // skips a rebuild. The rotation flag stays raised, so MatrixRotacion is built on its
            // first read.
            this.matrix = Matrix.Identity;
            this.needUpdate = false;
        }

        /// <summary>
        /// Matrix returns this matrix unchanged until a setter runs. The component fields keep
        /// their default zero values, scale included, so once any setter runs the matrix is rebuilt
        /// from them and the given matrix is dropped; set all three components in that case.
        /// </summary>
        public Transformation(Matrix transformations)
        {
            this.matrix = transformations;
            this.needUpdate = false;
        }

        /// <summary>
        /// Constructor que le pasamos los valores de trans,rotacion y redimensionado
        /// directamente por parametros.
        /// </summary>
        /// <param name="translate">Vector que contiene la traslacion por cada eje</param>
        /// <param name="rotate">Variable que contiene la rotacion por cada eje</param>
        /// <param name="scale">Vector que contiene el redimensionado por cada eje</param>
        public Transformation(Vector3 translate, Vector3 rotate, Vector3 scale)
        {
            this.translate = translate;
            this.rotate = rotate;
            this.scale = scale;
            this.needUpdate = true;
            // Both flags start raised, so each matrix is built from these values on its first
            // read.
            this.needUpdateRotacion = true;
            this.matrix = Matrix.Identity;
        }
        #endregion
    }
}
