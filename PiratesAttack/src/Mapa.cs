/*
 * Draws a minimap in the bottom-right corner of the screen that shows the cannons, the active
 * boats and the active camera, and lets the player choose which cannon to move to. Update projects
 * the world X/Z positions of cannons, boats and camera onto minimap rectangles and caches them in
 * MapaItem lists. UpdateInput moves a preselection ring among the cannon markers and, on confirm,
 * hands the camera over to another cannon along a path. Draw only renders the cached rectangles,
 * so Update must run before Draw each frame for the markers to follow the world. IniciarMapLevel
 * empties the caches when a new level starts.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using PiratesAttack.Screens;
using PiratesAttack.PhysicObjects;
using PiratesAttackLibs.Bases;

namespace PiratesAttack
{
    public class Mapa
    {

      #region Campos

        GameScreen screen;

        /// <summary>
        /// The frame texture mapabase is drawn plainly behind mapa. cannon and cannonB are the
        /// unselected and selected cannon icons. cannonbasesel and cannonbasePreSel are the rings
        /// drawn under selected and preselected cannons. barcop is the boat icon and jugador is the
        /// camera marker.
        /// </summary>
        private Texture2D mapa, mapabase, cannon, cannonB, jugador, barcop, cannonbasesel, cannonbasePreSel;

        /// <summary>
        /// Angle in radians that Draw advances by 5 degrees on every call and wraps to zero once it
        /// passes about 2π.
        /// </summary>
        float baserotRad;

        /// <summary>
        /// Effect whose DrawMap technique is applied to the map image and the cannon icons in Draw.
        /// </summary>
        Effect posteffect;

        /// <summary>
        /// Pixel margins from the bottom-right screen corner. The constructor adds the extra values
        /// once, so marcoX becomes 90 and marcoY becomes 60, and that shift is used for the map
        /// image and every marker. marcoextraX/Y alone place the frame texture.
        /// </summary>
        int marcoX = 40, marcoY = 50, marcoextraX = 50, marcoextraY = 10;

        //Modificadores de coordenadas relativas de vectores posición con puntos del mapa.
        int rot = 0, incx = 200, incz = 70;


        /// <summary>
        /// World extent and minimum of the terrain on X and Z. Together with incx/incz they scale
        /// world positions into minimap pixels.
        /// </summary>
        float distTerrenoX, distTerrenoZ, minTerrenoX, minTerrenoZ;


        /// <summary>
        /// Keys of the previously selected and the newly selected cannon at the last confirm. The
        /// arrow-key handlers use locals of the same names instead.
        /// </summary>
        int oldselkey = -1, selkey = -1;

        /// <summary>
        /// Cannon keys in the order their markers were first created, used to cycle the
        /// preselection left and right.
        /// </summary>
        List<int> keyscannons;
        /// <summary>
        /// One marker per cannon. Each Key equals the cannon's index in the list passed to Update
        /// and also its position in this list, so lookups through items[Key] and mapacannons[key]
        /// reach that cannon's marker.
        /// </summary>
        List<MapaItem> mapacannons;
        /// <summary>
        /// One marker per boat, addressed by the boat's position in the barcos list.
        /// </summary>
        List<MapaItem> mapabarcos;
        Rectangle jugadorRec;
        Rectangle rectMap;
        /// <summary>
        /// Cannon world positions captured on the first Update after construction or
        /// IniciarMapLevel, and passed to the path search on confirm.
        /// </summary>
        List<Vector3> cannonsPositions;
        Vector3 barcoBossPosition;

        /// <summary>
        /// Extra world X shift added before every position is scaled onto the minimap: 75 on bonus
        /// levels, otherwise 0.
        /// </summary>
        int desplazamientoBonus;

      #endregion

      #region Constructores

        /// <summary>
        /// Keeps the textures and terrain bounds, places rectMap at the map texture's size against
        /// the viewport's bottom-right corner, and folds the extra margins into marcoX and marcoY.
        /// </summary>
        public Mapa(GameplayScreen gameplayScreen, Texture2D mapbasesp,Texture2D mapsp, Texture2D barcosp, Texture2D cannonspSel, Texture2D cannonbasePreSel,
            Texture2D jugadorsp, Texture2D cannonsp, Texture2D cannonspB, Effect postEffect, float distTerrenoX, float distTerrenoZ, float minterrenox, float minterrenoz)
        {
            screen = gameplayScreen;
            mapa = mapsp;
            mapabase = mapbasesp;
            barcop = barcosp;
            cannon = cannonsp;
            cannonB = cannonspB;
            cannonbasesel = cannonspSel;
            this.cannonbasePreSel = cannonbasePreSel;
            jugador = jugadorsp;
            posteffect = postEffect;
            this.distTerrenoX = distTerrenoX;
            this.distTerrenoZ = distTerrenoZ;
            minTerrenoX = minterrenox;
            minTerrenoZ = minterrenoz;

            mapacannons = new List<MapaItem>(20);
            keyscannons = new List<int>(10);

            if (screen.Game_Manager.GameLevelSettings.Bonus)
                desplazamientoBonus = 75;
            else
                desplazamientoBonus = 0;

            cannonsPositions = new List<Vector3>(10);

            rectMap = new Rectangle(screen.Screen_Manager.GraphicsDevice.Viewport.Width - mapa.Width, screen.Screen_Manager.GraphicsDevice.Viewport.Height - mapa.Height, mapa.Width, mapa.Height);

            mapabarcos = new List<MapaItem>(10);
            marcoX += marcoextraX;
            marcoY += marcoextraY;
        }

        /// <summary>
        /// Reuses the instance for a new level by swapping in the new screen, map texture and
        /// terrain bounds. Every cached list is emptied so the next Update rebuilds the markers and
        /// the cannon positions, and rectMap and the bonus shift are recomputed. The margins keep
        /// the values set by the constructor.
        /// </summary>
        public void IniciarMapLevel(GameScreen screen, Texture2D mapsp, float distTerrenoX, float distTerrenoZ, float minterrenox, float minterrenoz)
        {
            this.screen = screen;
            mapa = mapsp;           
            keyscannons.Clear();
            mapacannons.Clear();
            mapabarcos.Clear();
            cannonsPositions.Clear();
            this.distTerrenoX = distTerrenoX;
            this.distTerrenoZ = distTerrenoZ;
            minTerrenoX = minterrenox;
            minTerrenoZ = minterrenoz;
            rectMap = new Rectangle(screen.Screen_Manager.GraphicsDevice.Viewport.Width - mapa.Width, screen.Screen_Manager.GraphicsDevice.Viewport.Height - mapa.Height, mapa.Width, mapa.Height);

            if (screen.Game_Manager.GameLevelSettings.Bonus)
                desplazamientoBonus = 75;
            else
                desplazamientoBonus = 0;
        }
      
      #endregion

      #region Métodos

        /// <summary>
        /// Rebuilds the minimap rectangles from world state. Boat markers are created only once and
        /// then addressed by position, so the barcos list must keep the same size and order between
        /// calls.
        /// </summary>
        public void Update(GameTime gameTime, List<Cannon> cannons, List<Barco> barcos)
        {
            //Almacenar las posiciones estáticas de los cañones.
            if (cannonsPositions.Count == 0)
                foreach (Cannon c in cannons)
                    cannonsPositions.Add(c.Position);

            //Crear los elementos del mapa para los barcos.
            if (mapabarcos.Count == 0)
            {
                int key = 0;
                foreach (Barco b in barcos)
                {
                    mapabarcos.Add(new MapaItem
                    {
                        Key = key,
                        Item = new Rectangle(),
                        RotacionRads = 0.0f,
                        ItemBase = new Rectangle()
                    });
                    key++;
                }
            }


            int count = 0;
            foreach (Barco b in barcos)
            {
                // An inactive boat is hidden but keeps its slot, so later boats still line up with
                // their markers.
                if(b.State == ReusableObjectStates.Inactivo)
                {
                    mapabarcos[count].Pintar = false;
                    count++;
                    continue;
                }

                // The X offset shifts the terrain so that its minimum, widened by incx/2 (100 by
                // integer division), maps to zero; the result is then scaled over distTerrenoX +
                // incx. Example: minTerrenoX -500, distTerrenoX 1000, map width 260, bonus 0 and a
                // boat at X 0 give |−500−100| = 600, so posx = 600·260/1200 = 130.
                float minXvalue = Math.Abs(minTerrenoX - incx / 2) + b.PhysicsBody.Position.X + desplazamientoBonus;
                float minZvalue = Math.Abs(minTerrenoZ - incz / 2) + b.PhysicsBody.Position.Z;

                int posx = (int)(minXvalue * rectMap.Width / (distTerrenoX + incx));
                int posy = (int)(minZvalue * rectMap.Height / (distTerrenoZ + incz));

                // The boat rectangle is 5 pixels larger than its texture on each axis. The same
                // marco shift used for the map image keeps it over the drawn map.
                Rectangle barcomapa = new Rectangle(rectMap.X + posx, rectMap.Y + posy, barcop.Width + 5, barcop.Height + 5);

                barcomapa.Y -= marcoY;
                barcomapa.X -= marcoX;

                mapabarcos[count].Item = barcomapa;

                // A boat is hidden only when its centre lies left of or above the drawn map's
                // top-left corner. Positions past the right or bottom edge are still drawn.
                if (barcomapa.Center.X < rectMap.X - marcoX || barcomapa.Center.Y < rectMap.Y - marcoY)
                    mapabarcos[count].Pintar = false;
                else
                    mapabarcos[count].Pintar = true;

                count++;

            }

            int j = 0;

            foreach (Cannon c in cannons)
            {

                float minXvalue = Math.Abs(minTerrenoX - incx / 2) + c.Position.X + desplazamientoBonus;
                float minZvalue = Math.Abs(minTerrenoZ - incz / 2) + c.Position.Z;

                int posx = (int)(minXvalue * rectMap.Width / (distTerrenoX + incx));
                int posy = (int)(minZvalue * rectMap.Height / (distTerrenoZ + incz));

                // The heading comes from the cannon's Right vector projected onto the XZ plane,
                // and Utils.TurnToFace turns it into the icon's rotation.
                Vector2 direccion = new Vector2(c.Orientation.Right.X, c.Orientation.Right.Z);

                float cannonrot = Utils.TurnToFace(Vector2.Zero, direccion, 0.0f, 180.0f);

                Rectangle mapaRectCannon = new Rectangle(rectMap.X + posx, rectMap.Y + posy, cannon.Width, cannon.Height);
                // Rectangle sized for the selected icon; it is swapped in below when this cannon
                // holds the camera.
                Rectangle mapaRectCannonB = new Rectangle(rectMap.X + posx, rectMap.Y + posy, cannonB.Width, cannonB.Height);

                Rectangle mapaRectCannonBase = new Rectangle(rectMap.X + posx, rectMap.Y + posy, cannonbasesel.Width, cannonbasesel.Height);


                mapaRectCannon.Y -= marcoY;
                mapaRectCannon.X -= marcoX;

                mapaRectCannonB.Y -= marcoY;
                mapaRectCannonB.X -= marcoX;

                mapaRectCannonBase.Y -= marcoY;
                mapaRectCannonBase.X -= marcoX;

                
                // Looks for an existing marker with this key. The first pass over the cannons
                // creates the markers and records their keys, and later passes only refresh
                // position, rotation and the base ring.
                MapaItem elementover = null;

                foreach (MapaItem i in mapacannons)
                    if (i.Key == j)
                    {
                        elementover = i;
                        break;
                    }

                if (elementover != null)
                {
                    elementover.Item = mapaRectCannon;
                    elementover.RotacionRads = cannonrot;
                    elementover.ItemBase = mapaRectCannonBase;
                }
                else
                {
                    mapacannons.Add(new MapaItem
                    {
                        Key = j,
                        Item = mapaRectCannon,
                        RotacionRads = cannonrot,
                        ItemBase = mapaRectCannonBase
                    });

                    keyscannons.Add(j);
                }

                
                

                // The cannon holding the camera is flagged as selected and gets the selected-icon
                // rectangle. Update never clears Seleccionado; UpdateInput does that on confirm.
                if(c.HasCamera)
                {
                    foreach (MapaItem i in mapacannons)
                        if (i.Key == j)
                        {
                            i.Seleccionado = true;
                            i.Item = mapaRectCannonB; //Cambia la imagen de la balsa.
                            break;
                        }
                }

                j++;

            }

            // The camera marker uses the same projection, applied to the active camera's position.
            BaseCamera cam = screen.Camera_Manager.ActiveCamera;

            float camOffsetX = Math.Abs(minTerrenoX - incx / 2) + cam.Position.X + desplazamientoBonus;
            float camOffsetZ = Math.Abs(minTerrenoZ - incz / 2) + cam.Position.Z;

            int jposx = (int)(camOffsetX * rectMap.Width / (distTerrenoX + incx));
            int jposy = (int)(camOffsetZ * rectMap.Height / (distTerrenoZ + incz));

            jugadorRec = new Rectangle(rectMap.X + jposx, rectMap.Y + jposy, jugador.Width, jugador.Height);

            jugadorRec.Y -= marcoY;

            jugadorRec.X -= marcoX;

        }

        /// <summary>
        /// Handles minimap cannon selection only while some cannon holds the camera. Left/DPadLeft
        /// and Right/DPadRight move the preselection, and Enter/A confirms it. The confirm check is
        /// a separate if, so a move and a confirm in the same frame both take effect.
        /// </summary>
        public void UpdateInput(InputState input, PlayerIndex? controllingPlayer, List<Cannon> cannons)
        {
            
            PlayerIndex playerCont;

            bool hascamera = false;

            foreach (Cannon c in cannons)
                if (c.HasCamera)
                {
                    hascamera = true;
                    break;
                }

            if (hascamera)
            {
                if (input.IsNewKeyPress(Keys.Left, controllingPlayer, out playerCont) ||
                  input.IsNewButtonPress(Buttons.DPadLeft, controllingPlayer, out playerCont))
                {
                    // Moves from the preselected cannon, or from the selected one when nothing is
                    // preselected yet.
                    MapaItem preselitem = GetItemPreSeleccionado(mapacannons);

                    if (preselitem == null)
                        preselitem = GetItemSeleccionado(mapacannons);

                    if (preselitem != null)
                    {
                        int oldselkey = preselitem.Key;

                        int index = keyscannons.IndexOf(oldselkey);
                        preselitem.PreSeleccionado = false;

                        int selkey = oldselkey;

                        // Left steps forward through keyscannons and wraps to the first key after
                        // the last. With keys 0, 1, 2 and key 2 preselected, key 0 becomes
                        // preselected.
                        if (index == keyscannons.Count - 1)
                            selkey = keyscannons[0];
                        else
                            selkey = keyscannons[index + 1];

                        mapacannons[selkey].PreSeleccionado = true;

                    }

                }
                else if (input.IsNewKeyPress(Keys.Right, controllingPlayer, out playerCont) ||
    input.IsNewButtonPress(Buttons.DPadRight, controllingPlayer, out playerCont))
                {

                    MapaItem preselitem = GetItemPreSeleccionado(mapacannons);

                    if (preselitem == null)
                        preselitem = GetItemSeleccionado(mapacannons);

                    if (preselitem != null)
                    {
                        int oldselkey = preselitem.Key;

                        int index = keyscannons.IndexOf(oldselkey);

                        preselitem.PreSeleccionado = false;

                        int selkey = oldselkey;

                        // Right steps backward through keyscannons and wraps from the first key to
                        // the last.
                        if (index == 0)
                            selkey = keyscannons[keyscannons.Count - 1];
                        else
                            selkey = keyscannons[index - 1];

                        mapacannons[selkey].PreSeleccionado = true;

                    }

                }
                 if (input.IsNewKeyPress(Keys.Enter, controllingPlayer, out playerCont) ||
                  input.IsNewButtonPress(Buttons.A, controllingPlayer, out playerCont))
                {

                    MapaItem preselitem = GetItemPreSeleccionado(mapacannons);
                    MapaItem selitem = GetItemSeleccionado(mapacannons);

                    // Confirm needs both a selected and a preselected cannon. Picking the cannon
                    // that is already selected changes nothing and leaves its preselection ring
                    // shown.
                    if (selitem != null && preselitem != null)
                    {
                        oldselkey = selitem.Key;
                        selkey = preselitem.Key;

                        if (oldselkey != selkey)
                        {
                            // The old cannon gives up the camera and the new marker becomes
                            // selected. The new marker keeps its preselected flag.
                            mapacannons[oldselkey].Seleccionado = false;
                            cannons[oldselkey].HasCamera = false;

                            mapacannons[selkey].Seleccionado = true;

                            // Sends the player toward the new cannon along the route GetShortWay
                            // returns between the two cannon keys, using the positions stored on
                            // the first Update.
                            screen.Game_Manager.jugador.SetTrayecto(cannons[selkey], screen.Game_Manager.GameLevelSettings.GrafoCaminosXcannons.GetShortWay(oldselkey, selkey, cannonsPositions));
                        }
                    }


                }
            }

        }


        /// <summary>
        /// Returns the first marker flagged as selected, or null. It fetches the marker by Key,
        /// relying on keys matching list positions.
        /// </summary>
        MapaItem GetItemSeleccionado(List<MapaItem> items)
        {
            int index = -1;

            foreach (MapaItem item in items)
                if (item.Seleccionado)
                {
                    index = item.Key;
                    break;
                }

            return index > -1 ? items[index] : null;
        }

        /// <summary>
        /// Same lookup as GetItemSeleccionado, but for the preselected flag.
        /// </summary>
        MapaItem GetItemPreSeleccionado(List<MapaItem> items)
        {
            int index = -1;

            foreach (MapaItem item in items)
                if (item.PreSeleccionado)
                {
                    index = item.Key;
                    break;
                }

            return index > -1 ? items[index] : null;
        }

        /// <summary>
        /// Draws in three batches. The frame texture goes first with default settings. The map and
        /// cannon icons follow in immediate mode with alpha blending and the DrawMap effect. Boats
        /// and the camera marker come last with default settings, so they appear over the cannons
        /// and bypass the effect.
        /// </summary>
        public void Draw(GameTime gameTime)
        {
            baserotRad += MathHelper.ToRadians(5.0f);


           
            if(baserotRad >  6.28)
                baserotRad = 0.0f;

            // Places the map image at rectMap's spot shifted up and left by marcoX/marcoY, the
            // same shift Update applies to every marker.
            Rectangle mapbaseposition = new Rectangle(screen.Screen_Manager.GraphicsDevice.Viewport.Width - mapa.Width - marcoX, screen.Screen_Manager.GraphicsDevice.Viewport.Height - mapa.Height - marcoY, mapa.Width, mapa.Height);

            Rectangle mapbase2position = new Rectangle(screen.Screen_Manager.GraphicsDevice.Viewport.Width - mapabase.Width - marcoextraX, screen.Screen_Manager.GraphicsDevice.Viewport.Height - mapabase.Height - marcoextraY, mapabase.Width, mapabase.Height);

            posteffect.CurrentTechnique = posteffect.Techniques["DrawMap"];

            screen.Screen_Manager.SpriteBatch.Begin();

            // Now the image will be drawn to fit on that rectangle
            screen.Screen_Manager.SpriteBatch.Draw(mapabase, mapbase2position, Color.White);

            screen.Screen_Manager.SpriteBatch.End();

            if (mapa != null)
            {
                screen.Screen_Manager.SpriteBatch.Begin(SpriteSortMode.Immediate, BlendState.AlphaBlend, null, null, null, posteffect);

                // Now the image will be drawn to fit on that rectangle
                screen.Screen_Manager.SpriteBatch.Draw(mapa, mapbaseposition, Color.White);

                foreach (MapaItem i in mapacannons)
                {

                    // The rings are centred on the marker, and a cannon that is both preselected
                    // and selected shows both rings.
                    if(i.PreSeleccionado)
                    screen.Screen_Manager.SpriteBatch.Draw(cannonbasePreSel, i.ItemBase, null,
                    Color.White, 0.0f, new Vector2(i.ItemBase.Width * 0.5f, i.ItemBase.Height * 0.5f), SpriteEffects.None, 1.0f);
                    
                    if(i.Seleccionado)
                        screen.Screen_Manager.SpriteBatch.Draw(cannonbasesel, i.ItemBase, null,
                    Color.White, 0.0f, new Vector2(i.ItemBase.Width * 0.5f,i.ItemBase.Height * 0.5f), SpriteEffects.None, 1.0f);

                    // Cannon icons rotate about a point 60% down their height, the same origin
                    // used for boats.
                    if(i.Seleccionado)
                        screen.Screen_Manager.SpriteBatch.Draw(cannonB, i.Item, null,
                        Color.White, i.RotacionRads, new Vector2(i.Item.Width * 0.5f, i.Item.Height * 0.6f), SpriteEffects.None, 1.0f);
                    else

                    screen.Screen_Manager.SpriteBatch.Draw(cannon, i.Item, null,
                        Color.White,i.RotacionRads, new Vector2(i.Item.Width * 0.5f, i.Item.Height * 0.6f), SpriteEffects.None, 1.0f);

                }

                

                screen.Screen_Manager.SpriteBatch.End();

                screen.Screen_Manager.SpriteBatch.Begin();

                if (mapabarcos != null)
                    foreach (MapaItem b in mapabarcos)
                    {
                        if (b.Pintar)
                        {
                            screen.Screen_Manager.SpriteBatch.Draw(barcop, b.Item, null,
                        Color.White, b.RotacionRads, new Vector2(b.Item.Width * 0.5f, b.Item.Height * 0.6f), SpriteEffects.None, 1.0f);
                        }
                    }


                // The camera marker is drawn centred on its rectangle with no rotation.
                screen.Screen_Manager.SpriteBatch.Draw(jugador, jugadorRec, null,
    Color.White, 0.0f, new Vector2(jugadorRec.Width * 0.5f, jugadorRec.Height * 0.5f), SpriteEffects.None, 1.0f);

               

               screen.Screen_Manager.SpriteBatch.End();
            }

        }

     

      #endregion

    }

    /// <summary>
    /// Per-marker state shared by Update, UpdateInput and Draw: destination rectangles for the icon
    /// and its ring, a rotation, and visibility and selection flags.
    /// </summary>
    class MapaItem
    {
        /// <summary>
        /// Checked only for boat markers; Draw paints every cannon marker regardless of this flag.
        /// </summary>
        public bool Pintar;
        public int Key;
        public Rectangle Item;
        public Rectangle ItemBase;
        public float RotacionRads;
        public bool Seleccionado;
        public bool PreSeleccionado;
    }

}
