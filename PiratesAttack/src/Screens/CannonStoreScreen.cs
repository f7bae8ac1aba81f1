/*
 * Runs a store screen where the player browses nine cannons, buys them with gold and picks one to
 * use. LoadContent loads every texture and lays out three groups: a right-hand column of nine
 * image buttons, a details panel (a preview image over four text lines) and a gold counter. It
 * registers all of them in MenuEntries. HandleInput moves selectedEntry with wraparound, buys or
 * picks the cannon, and swaps between two button-hint pads depending on whether the selected
 * cannon can be bought. Update then rewrites the texts, preview and gold from
 * Game_Manager.CannonsSettings[selectedEntry] and Game_Manager.NivelActual, so selectedEntry is
 * the state both methods share and must stay within the settings list.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using PiratesAttackLibs;


namespace PiratesAttack.Screens
{
    /// <summary>
    /// Menu screen whose first nine MenuEntries are the cannon buttons, followed by decoration,
    /// text and pad entries that only display information.
    /// </summary>
    class CannonStoreScreen : MenuScreen
    {



        //Pads
        PadsInfo padscompra;
        /// <summary>
        /// Hint pads: padscompra (B back, Y buy) is shown when the selected cannon can be bought,
        /// and padsSincompra (A select, B back) is shown when it is bought or unaffordable;
        /// HandleInput adds and removes them so only one is in MenuEntries at a time.
        /// </summary>
        PadsInfo padsSincompra;

        //Textos de informacion del cañon
        Texto txtcannonselLoadTime;
        /// <summary>
        /// The detail texts keep only their label prefix here; Update appends the values for the
        /// selected cannon.
        /// </summary>
        Texto txtcannonselDestruccion;
        Texto txtcannonselPrecio;
        Texto txtcannonselComprado;

        //Imagenes de los cañones
        Texture2D locked;
        /// <summary>
        /// cI through cIX are the previews for selectedEntry 0 to 8, picked by the switch in
        /// Update, and locked replaces them for any entry above NivelActual.
        /// </summary>
        Texture2D cI;
        Texture2D cII;
        Texture2D cIII;
        Texture2D cIV;
        Texture2D cV;
        Texture2D cVI;
        Texture2D cVII;
        Texture2D cVIII;
        Texture2D cIX;
        /// <summary>
        /// Preview whose Imagen Update replaces on every call, so the cI given in LoadContent only
        /// sets its initial size for layout.
        /// </summary>
        Image cannonselImage;

        //Contador de Oro
        Image oroImg;
        /// <summary>
        /// Created with empty text and filled with Game_Manager.Oro by Update.
        /// </summary>
        Texto txtoro;

        public CannonStoreScreen( GameManager gameM, CameraManager camaraM)
            : base( "", gameM, camaraM, true)
        {
        }

        public override void LoadContent() {
            base.LoadContent();
            // Starts at 0 so the purchase check at the end of LoadContent reads the first cannon's
            // settings; it is replaced by the current cannon's index afterward.
            selectedEntry = 0;

            ///Cargamos las texturas para las imagenes de los cañones
            locked = content.Load<Texture2D>(GameAssetsPath.TEXTURES_PATH + "CannonStore/Cannons/locked");
            cI = content.Load<Texture2D>(GameAssetsPath.TEXTURES_PATH + "CannonStore/Cannons/Cannon1");
            cII = content.Load<Texture2D>(GameAssetsPath.TEXTURES_PATH + "CannonStore/Cannons/Cannon2");
            cIII = content.Load<Texture2D>(GameAssetsPath.TEXTURES_PATH + "CannonStore/Cannons/Cannon3");
            cIV = content.Load<Texture2D>(GameAssetsPath.TEXTURES_PATH + "CannonStore/Cannons/Cannon4");
            cV = content.Load<Texture2D>(GameAssetsPath.TEXTURES_PATH + "CannonStore/Cannons/Cannon5");
            cVI = content.Load<Texture2D>(GameAssetsPath.TEXTURES_PATH + "CannonStore/Cannons/Cannon6");
            cVII = content.Load<Texture2D>(GameAssetsPath.TEXTURES_PATH + "CannonStore/Cannons/Cannon7");
            cVIII = content.Load<Texture2D>(GameAssetsPath.TEXTURES_PATH + "CannonStore/Cannons/Cannon8");
            cIX = content.Load<Texture2D>(GameAssetsPath.TEXTURES_PATH + "CannonStore/Cannons/Cannon9");

            //Sprites de la moneda
            Texture2D oroBG = content.Load<Texture2D>(GameAssetsPath.TEXTURES_PATH + "ScreenSprites/r3");

            //Cargamos las texturas de las entrdas 
            Texture2D turretcollStinger, turretcollStingerOFF;
            Texture2D SIbarrage, SIbarrageOFF;
            Texture2D seage, seageOFF;
            Texture2D firewall, firewallOFF;
            Texture2D sphereburner, sphereburnerOFF;
            Texture2D blackjack, blackjackOFF;
            Texture2D bowllightning, bowllightningOFF;
            Texture2D rockettower, rockettowerOFF;
            Texture2D superscanner, superscannerOFF;
            Texture2D boardbg;


            // Each cannon has an ON and OFF texture; the pairs are numbered 1 to 9 in the same
            // order the buttons are added to MenuEntries.
            turretcollStinger = content.Load<Texture2D>(GameAssetsPath.TEXTURES_PATH + "CannonStore/Cannon1ON");
            turretcollStingerOFF = content.Load<Texture2D>(GameAssetsPath.TEXTURES_PATH + "CannonStore/Cannon1OFF");

            seage = content.Load<Texture2D>(GameAssetsPath.TEXTURES_PATH + "CannonStore/Cannon2ON");
            seageOFF = content.Load<Texture2D>(GameAssetsPath.TEXTURES_PATH + "CannonStore/Cannon2OFF");

            SIbarrage = content.Load<Texture2D>(GameAssetsPath.TEXTURES_PATH + "CannonStore/Cannon3ON");
            SIbarrageOFF = content.Load<Texture2D>(GameAssetsPath.TEXTURES_PATH + "CannonStore/Cannon3OFF");

            firewall = content.Load<Texture2D>(GameAssetsPath.TEXTURES_PATH + "CannonStore/Cannon4ON");
            firewallOFF = content.Load<Texture2D>(GameAssetsPath.TEXTURES_PATH + "CannonStore/Cannon4OFF");

            sphereburner = content.Load<Texture2D>(GameAssetsPath.TEXTURES_PATH + "CannonStore/Cannon5ON");
            sphereburnerOFF = content.Load<Texture2D>(GameAssetsPath.TEXTURES_PATH + "CannonStore/Cannon5OFF");

            blackjack = content.Load<Texture2D>(GameAssetsPath.TEXTURES_PATH + "CannonStore/Cannon6ON");
            blackjackOFF = content.Load<Texture2D>(GameAssetsPath.TEXTURES_PATH + "CannonStore/Cannon6OFF");

            bowllightning = content.Load<Texture2D>(GameAssetsPath.TEXTURES_PATH + "CannonStore/Cannon7ON");
            bowllightningOFF = content.Load<Texture2D>(GameAssetsPath.TEXTURES_PATH + "CannonStore/Cannon7OFF");

            rockettower = content.Load<Texture2D>(GameAssetsPath.TEXTURES_PATH + "CannonStore/Cannon8ON");
            rockettowerOFF = content.Load<Texture2D>(GameAssetsPath.TEXTURES_PATH + "CannonStore/Cannon8OFF");

            superscanner = content.Load<Texture2D>(GameAssetsPath.TEXTURES_PATH + "CannonStore/Cannon9ON");
            superscannerOFF = content.Load<Texture2D>(GameAssetsPath.TEXTURES_PATH + "CannonStore/Cannon9OFF");

            boardbg = content.Load<Texture2D>(GameAssetsPath.TEXTURES_PATH + "CannonStore/Board");
            
            // Four textures forming two icon-label pairs (B/Back, Y/Buy), handed to padscompra.
            List<Texture2D> lstcompra = new List<Texture2D>(4);
            lstcompra.Add(content.Load<Texture2D>(GameAssetsPath.TEXTURES_PATH + "GPad/BButtonON"));
            lstcompra.Add(content.Load<Texture2D>(GameAssetsPath.TEXTURES_PATH + "GPad/Back"));
            lstcompra.Add(content.Load<Texture2D>(GameAssetsPath.TEXTURES_PATH + "GPad/YButtonON"));
            lstcompra.Add(content.Load<Texture2D>(GameAssetsPath.TEXTURES_PATH + "GPad/Buy"));

            // Pairs A/Select and B/Back, handed to padsSincompra for cannons that are already
            // bought or cannot be afforded.
            List<Texture2D> lstSincompra = new List<Texture2D>(4);
            lstSincompra.Add(content.Load<Texture2D>(GameAssetsPath.TEXTURES_PATH + "GPad/AButtonON"));
            lstSincompra.Add(content.Load<Texture2D>(GameAssetsPath.TEXTURES_PATH + "GPad/Select"));
            lstSincompra.Add(content.Load<Texture2D>(GameAssetsPath.TEXTURES_PATH + "GPad/BButtonON"));
            lstSincompra.Add(content.Load<Texture2D>(GameAssetsPath.TEXTURES_PATH + "GPad/Back"));

            //Creamos los cañones
            ImageButton turretcollStingerOption = new ImageButton(turretcollStingerOFF, turretcollStinger);
            // ImageButton receives the OFF texture first and the ON texture second, matching the
            // first button.
            ImageButton seageOption = new ImageButton(seageOFF, seage);
            ImageButton SIbarrageOption = new ImageButton(SIbarrageOFF, SIbarrage);
            ImageButton firewallOption = new ImageButton(firewallOFF, firewall);
            ImageButton sphereburnerOption = new ImageButton(sphereburnerOFF, sphereburner);
            ImageButton blackjackOption = new ImageButton(blackjackOFF, blackjack);
            ImageButton bowllightningOption = new ImageButton(bowllightningOFF, bowllightning);
            ImageButton rockettowerOption = new ImageButton(rockettowerOFF, rockettower);
            ImageButton superscannerOption = new ImageButton(superscannerOFF, superscanner);

            //Creamos los textos
            txtcannonselLoadTime = new Texto("LOADING TIME:", Color.Gold, true);
            txtcannonselDestruccion = new Texto("DAMAGE:", Color.Gold, true);
            txtcannonselPrecio = new Texto("PRICE:", Color.Gold, true);
            txtcannonselComprado = new Texto("STATE:", Color.Gold, true);

            //Posicionar las entradas
            Vector2 position = new Vector2(240, 170);
            // The details column stacks downward from (240,170): each element's Y is the previous
            // Y plus the previous element's height, so the preview's height pushes all four texts
            // down.
            cannonselImage = new Image(cI);
            cannonselImage.Position = position;
            position.Y += cannonselImage.GetHeight(this);
            txtcannonselLoadTime.Position = position;
            position.Y += txtcannonselLoadTime.GetHeight(this);
            txtcannonselDestruccion.Position = position;
            position.Y += txtcannonselDestruccion.GetHeight(this);
            txtcannonselPrecio.Position = position;
            position.Y += txtcannonselPrecio.GetHeight(this);
            txtcannonselComprado.Position = position;

            /// Pads del final del screen
            padscompra = new PadsInfo(lstcompra);
            padsSincompra = new PadsInfo(lstSincompra);

            ////Tablero de atras
            Image board = new Image(boardbg);
            // Board backdrop at a fixed spot; it is added to MenuEntries after the buttons so it
            // does not take one of the indices 0 to 8.
            board.Position = new Vector2(150, 50);

            // Posicionamos la lista de los cañones
            position = new Vector2(Screen_Manager.GraphicsDevice.Viewport.Width - turretcollStingerOption.GetWidth(this) - 100, 50);
            // The column is right-aligned 100 pixels from the viewport edge using the first
            // button's width, e.g. width 1280 and a 300-pixel button give X = 880; every button
            // uses that X and is stacked by height from Y = 50.
            turretcollStingerOption.Position = position;
            position.Y += turretcollStingerOption.GetHeight(this);
            seageOption.Position = position;
            position.Y += seageOption.GetHeight(this);
            SIbarrageOption.Position = position;
            position.Y += SIbarrageOption.GetHeight(this);
            firewallOption.Position = position;
            position.Y += firewallOption.GetHeight(this);
            sphereburnerOption.Position = position;
            position.Y += sphereburnerOption.GetHeight(this);
            blackjackOption.Position = position;
            position.Y += blackjackOption.GetHeight(this);
            bowllightningOption.Position = position;
            position.Y += bowllightningOption.GetHeight(this);
            rockettowerOption.Position = position;
            position.Y += rockettowerOption.GetHeight(this);
            superscannerOption.Position = position;
            position.Y += superscannerOption.GetHeight(this);

            //Posiciona los pads del final del screen
            padscompra.Position = position;
            // Both pads share the position just below the ninth button, since position.Y already
            // includes that button's height; swapping one for the other does not move the hint.
            padsSincompra.Position = position;

            //Posiciona la imagen de la moneda
            oroImg = new Image(oroBG);            
            // The coin sits 150 pixels above the viewport bottom and the gold text 120 above it,
            // e.g. a 720-pixel viewport gives Y = 570 and Y = 600.
            oroImg.Position = new Vector2(150, Screen_Manager.GraphicsDevice.Viewport.Height - 150);

            //Texto de Oro
            txtoro = new Texto("", Color.Gold, true);
            txtoro.Position = new Vector2(220, Screen_Manager.GraphicsDevice.Viewport.Height - 120);

            //Aagregamos las entradas a la lista
           
            MenuEntries.Add(turretcollStingerOption);
            // Insertion order matters: the nine buttons take MenuEntries positions 0 to 8, the
            // same values selectedEntry uses to index CannonsSettings.
            MenuEntries.Add(seageOption);
            MenuEntries.Add(SIbarrageOption);
            MenuEntries.Add(firewallOption);
            MenuEntries.Add(sphereburnerOption);
            MenuEntries.Add(blackjackOption);
            MenuEntries.Add(bowllightningOption);
            MenuEntries.Add(rockettowerOption);
            MenuEntries.Add(superscannerOption);
            MenuEntries.Add(board);
            MenuEntries.Add(padscompra);
            MenuEntries.Add(txtcannonselLoadTime);
            MenuEntries.Add(txtcannonselDestruccion);
            MenuEntries.Add(txtcannonselPrecio);
            MenuEntries.Add(txtcannonselComprado);            
            MenuEntries.Add(cannonselImage);
            MenuEntries.Add(oroImg);
            MenuEntries.Add(txtoro);

            //CheckCannonsBuyied                
            if (Game_Manager.CannonsSettings[selectedEntry].Comprado) {
                // Uses the settings of entry 0 because selectedEntry is still 0 here; HandleInput
                // recomputes the pads each time it runs.
                if (!MenuEntries.Contains(padsSincompra)) MenuEntries.Add(padsSincompra);
                if (MenuEntries.Contains(padscompra)) MenuEntries.Remove(padscompra);
            }

            // Opens the store on the cannon currently in use rather than the first one.
            selectedEntry = Game_Manager.CannonSetBuyiedActual.Index;
        }

        public override void HandleInput(InputState input) {
            ///Si aprieta enter en la opcion pulsada
            PlayerIndex playerIndex;

            // Enter or A picks the selected cannon, but only when it is bought; otherwise the
            // press is ignored and the screen stays open.
            if (input.IsNewKeyPress(Keys.Enter, controllingPlayer, out playerIndex) || input.IsNewButtonPress(Buttons.A, controllingPlayer, out playerIndex)) {
                if(Game_Manager.CannonsSettings[selectedEntry].Comprado){
                    Game_Manager.PlaySound("Select Cannon");

                    // When no gameplay screen is returned, the choice is not passed on and the
                    // screen just closes.
                    GameplayScreen gameplayScreen = Screen_Manager.GetPlayScreenifExist();
                    if (gameplayScreen != null)
                        gameplayScreen.UpdateCannonBuyied(selectedEntry);

                    ExitScreen();
                }
            }                        
            else if (input.IsNewKeyPress(Keys.Escape, controllingPlayer, out playerIndex) || input.IsNewButtonPress(Buttons.B, controllingPlayer, out playerIndex)) {
                /// Cuando presiona la tecla de escape o B
                                Game_Manager.PlaySound("BackMenu");
                //Salir del menu del cañon
                ExitScreen();
                
            }else if (input.IsNewKeyPress(Keys.Y, controllingPlayer, out playerIndex) || input.IsNewButtonPress(Buttons.Y, controllingPlayer, out playerIndex)) {
                //Compramos
                if (selectedEntry < Game_Manager.CannonsSettings.Count) {

                    // A purchase needs all three: the cannon is unlocked (index at most
                    // NivelActual), gold covers the cost, and it is not yet bought. E.g. Oro 500
                    // and Costo 300 leaves 200; Oro 250 does nothing.
                    if (selectedEntry <= Game_Manager.NivelActual && Game_Manager.Oro >= Game_Manager.CannonsSettings[selectedEntry].Costo && !Game_Manager.CannonsSettings[selectedEntry].Comprado) {
                        Game_Manager.PlaySound("CannonComprado");
                        Game_Manager.CannonsSettings[selectedEntry].Comprado = true;
                        // Gold is only deducted inside this guarded block, so Oro cannot drop
                        // below zero through a purchase here.
                        Game_Manager.Oro -= Game_Manager.CannonsSettings[selectedEntry].Costo;
                    }

                }
                                
            }

            ///Movemos la posicion del cañon que elegimos arriba or abajo, existe ciclo
            if (input.IsMenuUp(ControllingPlayer)) {
                selectedEntry--;
                // Moving up from 0 wraps to 8, the last of the nine hard-coded cannons.
                if (selectedEntry < 0) selectedEntry = 8;
                Game_Manager.PlaySound("ChangeOptionsMenu");                
            }

            if (input.IsMenuDown(ControllingPlayer)) {
                selectedEntry++;
                // Moving down from 8 wraps back to 0.
                if (selectedEntry >= 9) selectedEntry = 0;
                Game_Manager.PlaySound("ChangeOptionsMenu");
            }
            
            
            // The pads are recomputed after every input pass, so they reflect a purchase or
            // selection change made in the same call.
            if (selectedEntry < Game_Manager.CannonsSettings.Count) {
                //Si no le alcanza el oro seleccionamos el pad de no poder comprar            
                if (Game_Manager.Oro >= Game_Manager.CannonsSettings[selectedEntry].Costo && !Game_Manager.CannonsSettings[selectedEntry].Comprado) { //Cañon no comp.                
                    // Affordable and not bought: show the buy hint and drop the select hint.
                    if (!MenuEntries.Contains(padscompra)) MenuEntries.Add(padscompra);
                    if (MenuEntries.Contains(padsSincompra)) MenuEntries.Remove(padsSincompra);
                } else { //Cañon comprad o no tiene oro.
                    // Bought or too expensive: show the select/back hint instead.
                    if (!MenuEntries.Contains(padsSincompra)) MenuEntries.Add(padsSincompra);
                    if (MenuEntries.Contains(padscompra)) MenuEntries.Remove(padscompra);                    
                }

                //Si el cañon no esta desbloqueado
                if (selectedEntry > Game_Manager.NivelActual) {
                    // For a locked cannon both pads are removed, overriding the choice just made;
                    // e.g. NivelActual 2 and selectedEntry 3 leaves no hint at all.
                    if (MenuEntries.Contains(padsSincompra)) MenuEntries.Remove(padsSincompra);
                    if (MenuEntries.Contains(padscompra)) MenuEntries.Remove(padscompra);
                }
            }

        }

        ///Para actualizar los textos e iconos de la screen
        public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen) {
            // Base update runs first; the rest rewrites display state only and changes no game
            // data.
            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);

            // Load time is shown as stored with a " SEC" suffix.
            txtcannonselLoadTime.Text = "LOADING TIME:" + Game_Manager.CannonsSettings[selectedEntry].TiempoCarga + " SEC";
            // When Doble is set the damage is shown doubled, e.g. Destruccion 15 displays
            // "DAMAGE:30".
            txtcannonselDestruccion.Text = Game_Manager.CannonsSettings[selectedEntry].Doble ? "DAMAGE:" + Game_Manager.CannonsSettings[selectedEntry].Destruccion * 2 : "DAMAGE:" + Game_Manager.CannonsSettings[selectedEntry].Destruccion;
            txtcannonselPrecio.Text = "PRICE:" + Game_Manager.CannonsSettings[selectedEntry].Costo;

            // State shows BOUGHT or AVAILABLE for unlocked cannons, and LOCKED once the index is
            // above NivelActual, regardless of Comprado.
            if (selectedEntry <= Game_Manager.NivelActual) //Cañon desbloqueado
                txtcannonselComprado.Text = "STATE:" + (Game_Manager.CannonsSettings[selectedEntry].Comprado ? "BOUGHT" : "AVAILABLE");
            else
                txtcannonselComprado.Text = "STATE:LOCKED";

            //Cargar imagen segun el nivel de cannon
            if (selectedEntry <= Game_Manager.NivelActual) {
                // Maps indices 0 to 8 to their preview; any other value leaves the previous image
                // in place.
                switch (selectedEntry) {
                    case 0:
                        cannonselImage.Imagen = cI;
                        break;
                    case 1:
                        cannonselImage.Imagen = cII;
                        break;
                    case 2:
                        cannonselImage.Imagen = cIII;
                        break;
                    case 3:
                        cannonselImage.Imagen = cIV;
                        break;
                    case 4:
                        cannonselImage.Imagen = cV;
                        break;
                    case 5:
                        cannonselImage.Imagen = cVI;
                        break;
                    case 6:
                        cannonselImage.Imagen = cVII;
                        break;
                    case 7:
                        cannonselImage.Imagen = cVIII;
                        break;
                    case 8:
                        cannonselImage.Imagen = cIX;
                        break;
                }
            } else {
                // Locked cannons hide their artwork behind the shared locked texture.
                cannonselImage.Imagen = locked;
            }

            // Refreshed every update so a purchase in HandleInput appears immediately.
            txtoro.Text = Game_Manager.Oro.ToString();
        }

        void PlayGameMenuEntrySelected(object sender, PlayerIndexEventArgs e) {
            // Starts a new GameplayScreen through LoadingScreen, passing the player index from the
            // event and the shared game and camera managers.
            LoadingScreen.Load(Screen_Manager, true,
                               e.PlayerIndex, Game_Manager, Camera_Manager, new GameplayScreen(Game_Manager,Camera_Manager));
        }

        void OptionsMenuEntrySelected(object sender, PlayerIndexEventArgs e) {
            // Stacks an OptionsMenuScreen on top of this screen for the player who raised the
            // event.
            Screen_Manager.AddScreen(new OptionsMenuScreen(Game_Manager, Camera_Manager), e.PlayerIndex);
        }

        protected override void OnCancel(PlayerIndex playerIndex) {
            // Cancel asks for confirmation instead of leaving directly; the game only quits if the
            // message box raises Accepted.
            MessageBoxScreen confirmExitMessageBox =
                new MessageBoxScreen("Are you sure you want to exit this sample?", Game_Manager, Camera_Manager);

            // The handler is attached before the box is added to the screen manager so its
            // Accepted event has a listener as soon as it is shown.
            confirmExitMessageBox.Accepted += ConfirmExitMessageBoxAccepted;

            Screen_Manager.AddScreen(confirmExitMessageBox, playerIndex);
        }

        void ConfirmExitMessageBoxAccepted(object sender, PlayerIndexEventArgs e) {
            // Exits the whole game, not just this screen.
            Screen_Manager.Game.Exit();
        }

    }
}
