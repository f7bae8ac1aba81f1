/*
 * Keeps a list of cameras, each named by the key it was added under, and tracks one active camera
 * and its key. The first camera added, or the first after Clear, becomes active automatically.
 * SetActiveCamera switches to another camera by looking it up by name through the indexer. Remove
 * also finds its camera through the indexer. Clear empties the list and resets the active camera
 * to null.
 */
using System.Collections.Generic;

namespace PiratesAttack
{
    public class CameraManager
    {
        /// <summary>
        /// string Activa
        /// </summary>
        private string activeCameraKey;

        /// <summary>
        /// string lo devuelve
        /// </summary>
        public string ActiveCameraKey
        {
            get { return activeCameraKey; }
        }

        /// <summary>
        /// camara Activa
        /// </summary>
        private BaseCamera activeCamera;

        /// <summary>
        /// camara lo devuelve
        /// </summary>
        public BaseCamera ActiveCamera
        {
            get { return activeCamera; }
        }

        //almacena las camaras
        List<BaseCamera> cameras;

        /// <summary>
        /// indice al id hace forech si es el indice actual lo devuelve
        /// </summary>
        public BaseCamera this[string id]
        {
            get
            {
                // Linear search by Name. If names repeat, the first match wins. If nothing
                // matches, i ends equal to the list count and the list indexer throws.
                int i = 0;
                //recorre las camaras
                foreach (BaseCamera cam in this.cameras)
                {
                    //si es la misma se detiene
                    if (cam.Name == id)
                        break;

                    i++;
                }

                //devuelve la camara
                return this.cameras[i];
            }
        }

        /// <summary>
        /// cantidad camaras lo devuelve
        /// </summary>
        public int Count
        {
            get { return this.cameras.Count; }
        }


        /// <summary>
        /// constructuror camarmanager camara administratadpr
        /// </summary>
        public CameraManager()
        {
            // The initial capacity of 4 is only a starting size; the list grows as needed.
            this.cameras = new List<BaseCamera>(4);

            this.activeCameraKey = "";
        }

        /// <summary>
        /// establecelacamara activaa
        /// </summary>
        /// <param name="camerakey"></param>
        public void SetActiveCamera(string camerakey)
        {
            this.activeCameraKey= camerakey;
            // The lookup goes through the indexer, so an unknown key throws.
            this.activeCamera= this [camerakey];
        }

        /// <summary>
        /// limpiar
        /// </summary>
        public void Clear()
        {
            this.cameras.Clear();
            this.activeCamera = null;
            this.activeCameraKey = "";
        }

        /// <summary>
        /// agregar camaras
        /// </summary>
        /// <param name="id"></param>
        /// <param name="camera"></param>
        public void Add(string id, BaseCamera camera)
        {
            // The camera's Name is overwritten with the key, which is what the indexer searches
            // on.
            camera.Name = id;
            this.cameras.Add(camera);

            // Only fills an empty active slot. Later cameras never replace the active one here.
            if (this.activeCamera == null)
            {
                this.activeCamera = camera;
                this.activeCameraKey = id;
            }
        }

        /// <summary>
        /// remueve las camaras
        /// </summary>
        /// <param name="id"></param>
        public void Remove(string id)
        {
            // An unknown id throws in the indexer. Removing the active camera does not change
            // activeCamera or activeCameraKey.
            this.cameras.Remove(this[id]);
        }
    }
}
