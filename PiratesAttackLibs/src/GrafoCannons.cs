using System.Collections.Generic;
using Microsoft.Xna.Framework;
using System;
using System.Globalization;

namespace PiratesAttackLibs
{
    /// <summary>
    /// Clase que modela los caminos posibles de desactivacion de cannons
    /// </summary>
    public class GrafoCannons
    {
        private List<Vector3> _CannonsPosiciones;
        //modelo de grafo
        private List<Vector3>[,] _Grafo;


        /// <summary>
        /// Text form of the graph: one string per origin cannon, each cell prefixed by '|', holding
        /// either "null" or ";x_y_z" points written with en-US culture so the decimal point is
        /// always '.'.
        /// </summary>
        public List<string> Rutas
        {
            get
            {
                List<string> salida = new List<string>();

                for (int i = 0; i < CountCannons; i++)
                {
                    string cadenaCannonsActual = "";

                    for (int j = 0; j < CountCannons; j++)
                    {
                        // Empty edges are written as "null" too, so after a reload an empty edge
                        // comes back as null rather than as an empty list.
                        if (_Grafo[i, j] != null && _Grafo[i, j].Count > 0)
                        {
                            string cadenaPosiciones = "";
                            foreach (Vector3 vector in _Grafo[i, j])
                            {
                                cadenaPosiciones += ";" + vector.X.ToString(new CultureInfo("en-US")) + "_" + vector.Y.ToString(new CultureInfo("en-US")) + "_" + vector.Z.ToString(new CultureInfo("en-US"));
                            }
                            cadenaCannonsActual += "|" + cadenaPosiciones;
                        }
                        else
                            cadenaCannonsActual += "|null";
                    }

                    salida.Add(cadenaCannonsActual);
                }

                return salida;
            }
            set
            {
                List<string> cannonscargados = value;
                if (cannonscargados != null && cannonscargados.Count > 0)
                {
                    // The matrix size comes from the cell count of the first row, and the list
                    // must hold at least that many rows; row i is read as origin cannon i.
                    int counCANNONSvalidos = cannonscargados[0].Split(new char[] { '|' }, StringSplitOptions.RemoveEmptyEntries).Length;
                    _Grafo = new List<Vector3>[counCANNONSvalidos, counCANNONSvalidos];

                    for (int i = 0; i < counCANNONSvalidos; i++)
                    {
                        string cadenaNivel_i = cannonscargados[i];
                        string[] cadenaCannonsActual = cadenaNivel_i.Split(new char[] { '|' }, StringSplitOptions.RemoveEmptyEntries);
                        for (int j = 0; j < counCANNONSvalidos; j++)
                        {
                            // Cells are matched by position, so every row needs exactly as many
                            // '|' cells as the first; RemoveEmptyEntries drops any empty cell and
                            // shifts the rest.
                            if (cadenaCannonsActual[j] != "null")
                            {
                                if(_Grafo[i, j] == null)
                                    _Grafo[i, j] = new List<Vector3>();

                                string cadenaPosiciones = cadenaCannonsActual[j];
                                string[] ArrayPosiciones = cadenaPosiciones.Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries);

                                foreach (string coordenadaPosition in ArrayPosiciones)
                                {
                                    string[] coord = coordenadaPosition.Split(new char[] { '_' }, StringSplitOptions.RemoveEmptyEntries);
                                    // Parsing with en-US keeps '.' as the decimal separator on any
                                    // machine, matching how the getter wrote the values.
                                    _Grafo[i, j].Add(new Vector3(float.Parse(coord[0], new CultureInfo("en-US")), float.Parse(coord[1], new CultureInfo("en-US")), float.Parse(coord[2], new CultureInfo("en-US"))));
                                }
                            }
                        }
                    }
                }
                else
                    _Grafo = new List<Vector3>[1, 1];
            }
        }
        /// <summary>
        /// Devuelve el numero de Cannons que sirve de base para la generacion del grafo
        /// </summary>
        public int CountCannons
        {
            // The matrix is always square, so the square root of the cell count is the side; a 4x4
            // matrix has 16 cells and gives 4.
            get { return (int)Math.Sqrt(_Grafo.Length); }
        }
        /// <summary>
        /// Crea un grafo en base en numero de Cannons existentes
        /// </summary>
        /// <param name="cannonscount">Numero de Cannons existentes</param>
        public GrafoCannons(int cannonscount)
        {
            _Grafo = new List<Vector3>[cannonscount, cannonscount];   
        }
        /// <summary>
        /// Crea un objeto GrafoCannons vacio
        /// </summary>
        public GrafoCannons() : this(1)
        { }

        /// <summary>
        /// Añade un array de posiciones a la arista del grafo que conecta los Cannons c1,c2
        /// </summary>
        /// <param name="c1">indice Cannons origen</param>
        /// <param name="c2">indice Cannons destino</param>
        /// <param name="posiciones">lista de posiciones en el trayecto entre Cannons</param>
        public void AddRange(int c1, int c2, List<Vector3> posiciones)
        {
            // Negative or equal indices are ignored silently; indices at or above CountCannons
            // still throw.
            if (!(c1 <= -1 || c2 <= -1 || c1 == c2)) //todos los indices positivos y distintos
            {
                // Stores the caller's list itself, so later changes to that list show up in the
                // graph.
                _Grafo[c1, c2] = posiciones;
            }
        }
        /// <summary>
        /// Añade una posicion a la arista del grafo que conecta los Cannons c1,c2
        /// </summary>
        /// <param name="c1">indice Cannons origen</param>
        /// <param name="c2">indice Cannons destino</param>
        /// <param name="posicion">posicion en el trayecto entre Cannons</param>
        public void Add(int c1, int c2, Vector3 posicion)
        {
            if (!(c1 <= -1 || c2 <= -1 || c1 == c2)) //todos los indices positivos y distintos
            {
                if(_Grafo[c1, c2] == null)
                   _Grafo[c1, c2] = new List<Vector3>();
                _Grafo[c1, c2].Add(posicion);
            }
        }
        
        /// <summary>
        /// Devuelve la arista del grafo entre los Cannons c1,c2
        /// </summary>
        /// <param name="c1">indice Cannons origen</param>
        /// <param name="c2">indice Cannons destino</param>
        /// <returns>lista de posiciones de los sticks entre los Cannons c1,c2</returns>
        public List<Vector3> Get(int c1, int c2)
        {
            // Returns a copy, so callers may change the result without touching the edge; null
            // means no edge was ever made, and an empty list is returned for invalid index pairs.
            if (!(c1 <= -1 || c2 <= -1 || c1 == c2))
            {
                List<Vector3> copia = null;
                if (_Grafo[c1, c2] != null)
                    copia = new List<Vector3>(_Grafo[c1, c2]);
                return copia;
            }
            else
            {
                return new List<Vector3>();
            }
        }
        /// <summary>
        /// Limpiar datos en la arista del grafo entre los Cannons c1,c2
        /// </summary>
        /// <param name="c1">indice Cannons origen</param>
        /// <param name="c2">indice Cannons destino</param>
        public void Clear(int c1, int c2)
        {
            if (!(c1 <= -1 || c2 <= -1 || c1 == c2))
            {
                if (_Grafo[c1, c2] != null)
                    _Grafo[c1, c2].Clear();
            }
        }
        /// <summary>
        /// Eliminar una posicion (stick) del grafo entre los Cannons c1, c2
        /// </summary>
        /// <param name="c1">indice Cannons origen</param>
        /// <param name="c2">indice Cannons destino</param>
        /// <param name="stick">posicion a borrar entre Cannons origen y destino</param>
        public void QuitStick(int c1, int c2, Vector3 stick)
        {
            if (!(c1 <= -1 || c2 <= -1 || c1 == c2))
            {
                if (_Grafo[c1, c2] != null)
                {
                    _Grafo[c1, c2].Remove(stick);
                }
            }
        }
        /// <summary>
        /// Obtiene la ruta mas corta entre los Cannons origen y destino
        /// </summary>
        /// <param name="origen">Index Cannon origen</param>
        /// <param name="destino">Index Cannon destino</param>
        /// <param name="cannonsPosiciones">Posiciones de los Cannons</param>
        /// <returns>La lista con las posiciones con la ruta mas corta</returns>
        public List<Vector3> GetShortWay(int origen, int destino, List<Vector3> cannonsPosiciones)
        {
            // Repeatedly asks for a new cannon chain, each search skipping chains already found,
            // until a search finds no new chain to the destination.
            List<List<int>> caminosFinalesPosibles = new List<List<int>>();
            while (true)
            {
                List<int> CannonsCamino = new List<int>();
                if (GetCannonsWay(origen, destino, ref CannonsCamino, caminosFinalesPosibles))
                {
                    caminosFinalesPosibles.Add(CannonsCamino);
                }
                else
                    break;
            }

            List<Vector3> posicionesMejomRuta = null;
            // Starts at the float maximum so the first candidate is always taken; if no chain is
            // found the method returns null.
            float distanciaMenorEncontrada = float.MaxValue;
            List<Vector3> trayectoRapido;
            //analizar camino finales y seleccionar el mejor camino
            foreach (List<int> camino in caminosFinalesPosibles)
            {
                float distancia = DistanciaTotal(camino, cannonsPosiciones, out trayectoRapido);

                if (distanciaMenorEncontrada > distancia)
                {
                    distanciaMenorEncontrada = distancia;
                    posicionesMejomRuta = new List<Vector3>(trayectoRapido);
                }

                trayectoRapido.Clear();
            }
           
            caminosFinalesPosibles.Clear();

            return posicionesMejomRuta;
        }
        /// <summary>
        /// Devuelve la lista de Cannons que conforman un trayecto entre Cannons inicial y final
        /// </summary>
        /// <param name="origen">Cannon indice origen</param>
        /// <param name="destino">Cannon indice destino </param>
        /// <param name="camino">lista de Cannons en el camino a devolver</param>
        /// <param name="caminosencontrados">lista de caminos en el camino a devolver</param>
        /// <returns>verdadero si encuentra camino, falso en caso contrario</returns>
        private bool GetCannonsWay(int origen, int destino, ref List<int> camino, List<List<int>> caminosencontrados)
        {
            bool found = false;
            if (camino.Count == 0)
                camino.Add(origen);
            for (int i = 0; i < CountCannons; i++)
            {
                List<Vector3> cambios = Get(origen, i);
                // An edge may be stored only as (i, origen), so the reverse cell is read too.
                if (cambios == null)//caso en los que el flujo sea hacia atras
                    cambios = Get(i, origen);

                if (cambios != null && cambios.Count > 0)
                {
                    // Skipping cannons already in the chain prevents cycles and endless recursion.
                    if (!camino.Contains(i))
                    {
                        camino.Add(i); //camino posible hasta el momento

                        //quitar solo  si es igual a todos los cannon desde el cual se inicia
                        //asi obtener los caminos finales minimizando tiempo de calculo
                        if (ExistCannonsWay(camino, caminosencontrados))
                        {
                            camino.Remove(i); //quitar
                            continue; //continuar procesando caminos
                        }

                        // Stops at the first chain that reaches the destination, so one call finds
                        // at most one new chain.
                        if (i == destino) //a llegado al destino, no hay que seguir mirando
                        {
                            found = true; //ver camino final a procesar
                            break;//romper el ciclo
                        }
                        else
                        {
                            //seguir probando siguiente cannon
                            found = GetCannonsWay(i, destino, ref camino, caminosencontrados);
                            if (found)//acabar con ciclo si se ecnontro el camino final
                                break;
                            camino.Remove(i); //sin salida al destino, quitar
                        }
                    }

                }
            }
            return found;
        }
        /// <summary>
        /// Devuelve si existe la cadena de cannons en el parametro de datos de trayectos 
        /// de cannon origen a cannon destino
        /// </summary>
        /// <param name="camino">lista de cannons a analizar</param>
        /// <param name="caminos">lista de trayectos de cannons a usar para analizar</param>
        /// <returns>verdadero si camino esta contenido en caminos, falso en caso contrario</returns>
        private bool ExistCannonsWay(List<int> camino, List<List<int>> caminos)
        {
            bool encontrado = false;

            if (camino.Count > 1)
            {
                foreach (List<int> cannons in caminos)
                {
                    //comprobar si hasta donde va la coincidencia son equivalentes
                    for (int i = 1; i < cannons.Count; i++)
                    {
                        // Only a chain equal to a stored one in every cannon is a repeat; one that
                        // merely starts like it may still go on to another route.
                        if (camino.Count == cannons.Count && camino[i] == cannons[i])
                        {
                            if (i == cannons.Count - 1)
                                encontrado = true;//hay coincidencia hasta el final
                            continue;
                        }
                        else
                        {
                            break;
                        }
                    }
                }
            }

            return encontrado;
        }

        /// <summary>
        /// Calcula la distancia total que debe seguirse para recorrer los Cannons
        /// del array de indices del parametro cannons
        /// </summary>
        /// <param name="cannons">Lista de Cannons de los que calcular la distancia entre ellos</param>
        /// <param name="cannonsPosiciones">Posiciones de los Cannons</param>
        /// <param name="posicionesOrigenDestino">en devuelve cada los cannons origen y destino entre los que se hace el cáculo de distancia y el stick elegido para ir entre ellos </param>
        /// <returns>el valor de la distancia en float</returns>
        private float DistanciaTotal(List<int> cannons, List<Vector3> cannonsPosiciones, out List<Vector3> posicionesOrigenDestino)
        {
            // Walks consecutive cannon pairs; each leg goes from the origin cannon to its nearest
            // stick, then hops greedily to the nearest remaining stick until none are left.
            posicionesOrigenDestino = new List<Vector3>(); //iniicalizar 
            float distancia = 0;
            for (int iNodo = 0; iNodo < cannons.Count - 1; iNodo++)
            {
                // Get returns a copy, so removing sticks here leaves the graph unchanged.
                List<Vector3> trayecto = Get(cannons[iNodo], cannons[iNodo + 1]);
                if (trayecto == null)
                    trayecto = Get(cannons[iNodo + 1], cannons[iNodo]); //comprobar sentido contrario

                // A pair with no stored edge in either direction adds nothing to the distance.
                if (trayecto != null)
                {
                    //obtener posicion del stick mas cercano con respecto al cannon origen
                    Vector3 posicionStick = GetPosicionMasCercana(cannonsPosiciones[cannons[iNodo]], trayecto);

                    distancia += Vector3.Distance(posicionStick, cannonsPosiciones[cannons[iNodo]]);

                    //mientras exista un trayecto de regreso en los sticks calcular
                    //distancia por trayecto en los cannons origen destino
                    while(true)
                    {
                        posicionesOrigenDestino.Add(posicionStick);

                        // Remove drops only the first equal point, so duplicate sticks are visited
                        // once per copy.
                        trayecto.Remove(posicionStick);
                        if (trayecto.Count > 0)
                        {
                            Vector3 posRegreso = GetPosicionMasCercana(posicionStick, trayecto);
                            distancia += Vector3.Distance(posicionStick, posRegreso);
                            posicionStick = posRegreso;
                        }
                        else
                            break;
                    }

                }
                
                //liberar la memoria asociado al trayecto
                if (trayecto != null)
                    trayecto.Clear();
            }

            return distancia;
        }
        /// <summary>
        /// Calcula la posicion mas cercana a la posisicion posicion
        /// </summary>
        /// <param name="pos">posicion de la que calcular distancia</param>
        /// <param name="trayecto">puntos en el espacio a evaluar</param>
        /// <returns>el punto mas cercano a pos en la lista trayecto</returns>
        private Vector3 GetPosicionMasCercana(Vector3 pos, List<Vector3> trayecto)
        {
            // Points equal to pos are skipped; if none remain, the zero vector is returned.
            Vector3 posicionMasCercana = new Vector3();
            if (trayecto != null)
            {
                float distanciaMenorEncontrada = float.MaxValue;

                for (int i = 0; i < trayecto.Count; i++)
                {
                    if (pos != trayecto[i])
                    {
                        float distancia = Vector3.Distance(pos, trayecto[i]);
                        if (distanciaMenorEncontrada > distancia)
                        {
                            distanciaMenorEncontrada = distancia;
                            posicionMasCercana = trayecto[i];
                        }
                    }
                }
            }

            return posicionMasCercana;
        }
    }
}
