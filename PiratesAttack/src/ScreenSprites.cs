/*
 * Draws the gameplay HUD and drives its sprite-sheet animations: island life bar, lives, gold,
 * score, cannon reload gauge, pirate alert, reward chest and, on bonus levels, the countdown and
 * level timer. Game events call EntrarOro, EntrarScore, SetAlertaPiratas, ActualizarVistaCannon
 * and QuitarVidaIsla, which set flags, targets and frame counters. Update advances those counters
 * in steps of just over 40 ms and feeds gold and score into Game_Manager. Draw turns the counters
 * into source rectangles. IniciarScreenSpritesLevel resets the state between levels, and Draw
 * calls SpriteBatch.Draw without Begin or End, so it must run inside a batch the caller has begun.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using PiratesAttack.Screens;

namespace PiratesAttack
{
    public class ScreenSprites
    {
        GameScreen screen;
        Texture2D cofresp, coinsp, vidabarsp, vidasp, pantallascoresp, cannonloadsp,cannonReadysp, pantallatimesp, piratesalertsp;

        /// <summary>
        /// Countdown images for bonus levels. The constructor does not set them, so they must be
        /// assigned before Draw runs on a bonus level whose timer has not started.
        /// </summary>
        public Texture2D bonustextGo;
        public Texture2D bonustext3;
        public Texture2D bonustext2;
        public Texture2D bonustext1;

        /// <summary>
        /// Bonus countdown: milliseconds since the last step, and the step number from 0 to 4. Each
        /// step lasts just over 2 seconds.
        /// </summary>
        double tiempoforStartBonus;
        int CountPasosStartBonus;
 
        Effect posteffect;

        private double tiempopas;

        /// <summary>
        /// Gold of the current chest and the share paid at each payout. oldoro, below, holds Oro
        /// from before the chest so that Update can snap to the exact total.
        /// </summary>
        private int orovalortotalanimada;
        private int orovalorincanimada;

        private int scorevalortotalanimada;
        private int scorevalorincanimada;

        private int vidavalorinc;

        /// <summary>
        /// Reload milliseconds per gauge frame, fixed at construction as TiempoCannonLoad / 40,
        /// which matches the 8 × 5 frames of the sheet. It is not recomputed when a level starts.
        /// </summary>
        private float intervaloCannonLoad;
        private int columnsiCLoad = 8;
        private int filasiCLoad = 5;
        private int oldoro = 0;
        private int oldscore = 0;

        Random randomPAlert = new Random();

        float tiemposcore = 0;

        float tiempocofre = 0;
        /// <summary>
        /// Chest frame column 0–5 and row 0–7 on a 300 × 100 grid, 48 frames in all.
        /// </summary>
        int saltospcofrex = 0;
        int saltospcofrey = 0;
        /// <summary>
        /// Counts chest frames, and every fifth frame pays out one share of gold. It is not reset
        /// when a chest ends or a level starts, so the count carries over to the next chest.
        /// </summary>
        float tiempocofreoro = 0;
        Rectangle rectanglecofre;
    
        public bool PlayAnimCofre { get;set; }

        float tiempopalert = 0;
        /// <summary>
        /// Alert frame column 0–5 and row 0–7 on the same 300 × 100 grid as the chest.
        /// </summary>
        int saltosppalertx = 0;
        int saltosppalerty = 0;
        Rectangle rectanglepalert;

        float tiempoData = 0;
        /// <summary>
        /// Score panel row 0–9 on frames 192 pixels tall. It loops for as long as Update runs.
        /// </summary>
        int saltospDatay = 0;

        private bool PlayAnimPiratesAlert { get; set; }

        float tiempovidasIsl = 0;
        /// <summary>
        /// Life bar column 0–3 and row 0–4 on 483 × 114 frames: 20 frames, advanced by one per
        /// QuitarVidaIsla call.
        /// </summary>
        int saltosvidasIslx = 0;
        int saltosvidasIsly = 0;
        Rectangle rectanglevibar;
        Rectangle rectanglevida;
        Rectangle rectanglecoin;
        Rectangle rectangleptimer;
        Rectangle rectanglepscore;

        private bool PlayAnimVidaIsl { get; set; }

        float tiempocannonload = 0;
        /// <summary>
        /// Gauge column and row. Column 5, row 4 is the loaded frame, and the gauge starts there so
        /// the cannon shows ready before any reload.
        /// </summary>
        int saltoscannonloadxc = 5;
        int saltoscannonloadyf = 4;
        private bool PlayAnimCannonLoadIsl { get; set; }
        Rectangle rectanglecannonload;


        /// <summary>
        /// Margins in pixels from the screen edges, used by every HUD element.
        /// </summary>
        int marcox = 50;
        int marcoy = 10;
      
        /// <summary>
        /// Set by both SetAlertaPiratas overloads; nothing in this class clears it.
        /// </summary>
        public bool PiratesAlert;

        private float salto;
        private Texture2D BanderaCapitan;
        

        public ScreenSprites(GameplayScreen gameplayScreen, Texture2D vidabarsp, Texture2D coinsp, Texture2D vidasp, Texture2D cofresp
            ,Texture2D cannonloadsp, Texture2D cannonReadysp, Texture2D pantallascoresp, Texture2D pantallatimesp ,Texture2D piratesalertsp, Effect postEffect)
        {
            this.screen = gameplayScreen;
            intervaloCannonLoad = screen.Game_Manager.TiempoCannonLoad / 40f;
            this.cofresp = cofresp;
            posteffect = postEffect;
            this.vidabarsp = vidabarsp;
            this.coinsp = coinsp;
            this.vidasp = vidasp;
            this.pantallascoresp = pantallascoresp;
            this.pantallatimesp = pantallatimesp;
            this.cannonloadsp = cannonloadsp;
            this.cannonReadysp = cannonReadysp;
            this.piratesalertsp = piratesalertsp;
            rectanglecofre = new Rectangle(saltospcofrex * 300, saltospcofrey * 100, 300, 100);

            rectanglepalert = new Rectangle(saltosppalertx * 300, saltosppalerty * 100, 300, 100);

            rectanglevibar = new Rectangle(saltosvidasIslx * 483, saltosvidasIsly * 114, 483, 114);
            rectanglevida = new Rectangle(0, 0, 68, 51);
            rectanglecoin = new Rectangle(0, 0, 76, 54);
            rectangleptimer = new Rectangle(0, 0, pantallatimesp.Width, pantallatimesp.Height);
            rectanglepscore = new Rectangle(0, saltospDatay * 192, pantallascoresp.Width, 192);
            rectanglecannonload = new Rectangle(saltoscannonloadxc * 243, saltoscannonloadyf * 236, 243, 236);
        }

        /// <summary>
        /// Swaps in the level's screen and clears counters, flags and frames, putting the cannon
        /// gauge back on its loaded frame. tiempocofreoro, PiratesAlert, BanderaCapitan and
        /// PlayAnimCannonLoadIsl keep their values.
        /// </summary>
        public void IniciarScreenSpritesLevel(GameScreen screen)
        {
            this.screen = screen;
         
            tiempoforStartBonus = 0;
            CountPasosStartBonus = 0;
                
            tiempopas = 0;

           
            orovalortotalanimada = 0;
            orovalorincanimada = 0;

            scorevalortotalanimada = 0;
            scorevalorincanimada = 0;

            vidavalorinc = 0;

            PlayAnimCofre = false;
            PlayAnimPiratesAlert = false;
            PlayAnimVidaIsl = false;

           

            tiemposcore = 0;

            tiempocofre = 0;
            saltospcofrex = 0;
            saltospcofrey = 0;

            tiempopalert = 0;
            saltosppalertx = 0;
            saltosppalerty = 0;

            tiempoData = 0;
            saltospDatay = 0;

            tiempovidasIsl = 0;
            saltosvidasIslx = 0;
            saltosvidasIsly = 0;

            tiempocannonload = 0;
            saltoscannonloadxc = 5;
            saltoscannonloadyf = 4;
            oldoro = 0;
            oldscore = 0;

            salto = 0;
           
        }

        /// <summary>
        /// Gold is paid out in tenths while the chest plays. When the animation ends, Update sets
        /// Oro to oldoro + cantidadoro, so any rounding from the division is corrected. For
        /// example, 95 gold adds 9 per payout and then snaps to the exact total. Gold that comes
        /// while a chest still pays out is added to that chest's total.
        /// </summary>
        public void EntrarOro(int cantidadoro)
        {
            screen.Game_Manager.PlaySound("Coins Added");
            // Reading Oro while a chest still plays would drop the part of that chest not yet
            // paid. Example: Oro 100 and a 50 chest that has paid 10 give Oro 110. A new 30 chest
            // sets oldoro to 150 and ends at 180, not 140.
            oldoro = PlayAnimCofre ? oldoro + orovalortotalanimada : screen.Game_Manager.Oro;
            PlayAnimCofre = true;
            // The frame counters are not reset, so a second chest plays on from the current frame
            // and may get fewer payouts before the final snap.
            orovalortotalanimada = cantidadoro;
            orovalorincanimada = cantidadoro / 10;
        }

        /// <summary>
        /// Score climbs by 1 every 40 ms until it reaches oldscore + score. A score of 0 still runs
        /// one tick, because the check only happens after the first increment. A score that comes
        /// while one still counts up is added to that one's total.
        /// </summary>
        internal void EntrarScore(int score)
        {
            // Example: Score 100 and a 50 award counted up to 120. A new 30 award sets oldscore to
            // 150, and the count goes on to 180.
            oldscore = scorevalorincanimada > 0 ? oldscore + scorevalortotalanimada : screen.Game_Manager.Score;
            scorevalortotalanimada = score;
            scorevalorincanimada = 1;
        }

        public void SetAlertaPiratas()
        {
            // Every tenth alert plays one of two voice lines instead of a bell, and the count
            // restarts at 0. Random.Next(1, 3) returns 1 or 2, so each choice has even odds and
            // the bell is PiratesAlertBell1 or PiratesAlertBell2.
            screen.Game_Manager.Countalert += 1;

                if (screen.Game_Manager.Countalert >= 10)
                {
                    screen.Game_Manager.Countalert = 0;
                    if (randomPAlert.Next(1, 3) == 1)
                        screen.Game_Manager.PlaySound("MaleVoice01");
                    else
                        screen.Game_Manager.PlaySound("MaleVoice03");
                }
                else
                    screen.Game_Manager.PlaySound("PiratesAlertBell" + randomPAlert.Next(1, 3));
                // A null flag makes Draw use piratesalertsp. The frame counters are not reset, so
                // an alert raised during one that is playing continues from the current frame.
                BanderaCapitan = null;
                PlayAnimPiratesAlert = true;
                PiratesAlert = true;
                // Only this overload passes this name to Game_Manager.Play.
                screen.Game_Manager.Play("GamePlay Five Armie");

        }

        public void SetAlertaPiratas(Texture2D BanderaCapitan)
        {
            screen.Game_Manager.Countalert += 1;

            if (screen.Game_Manager.Countalert >= 10)
            {
                screen.Game_Manager.Countalert = 0;
                if (randomPAlert.Next(1, 3) == 1)
                    screen.Game_Manager.PlaySound("MaleVoice01");
                else
                    screen.Game_Manager.PlaySound("MaleVoice03");
            }
            else
                screen.Game_Manager.PlaySound("PiratesAlertBell" + randomPAlert.Next(1, 3));
            PiratesAlert = true;
            // Draw cuts frames from this texture with the same 300 × 100 grid used for
            // piratesalertsp.
            this.BanderaCapitan = BanderaCapitan;
            PlayAnimPiratesAlert = true;
        }

        /// <summary>
        /// Maps elapsed reload time to a frame on an 8-column grid. For example, with 40 per frame,
        /// time 200 gives frame 5 and filas 0.625, so row 0 and column 5. From the reload time on,
        /// the gauge shows the loaded frame.
        /// </summary>
        public void ActualizarVistaCannon(float tiempocannonActual)
        {
            salto = tiempocannonActual;

          

            // At or past the reload time, the gauge holds the loaded frame and clears the loading
            // flag, which lets Draw show the ready sign.
            if (salto >= screen.Game_Manager.TiempoCannonLoad)
            {
                saltoscannonloadxc = 5;
                saltoscannonloadyf = 4;
                PlayAnimCannonLoadIsl = false;
            }
            else
            {
                PlayAnimCannonLoadIsl = true;
                tiempocannonload = salto;
                float frame = tiempocannonload / intervaloCannonLoad;
                float filas = frame / columnsiCLoad;
                int filasCompletas = (int)filas;

                saltoscannonloadyf = filasCompletas;

                // The whole rows done give the 0-based row, the part of a row the column.
                saltoscannonloadxc = (int)((filas - filasCompletas) / (1f / columnsiCLoad));

                // Row 4, columns 6 and 7 are clamped to column 5. Example: frame 39 gives row 4,
                // column 7, which shows as column 5.
                if (saltoscannonloadyf > 3 && saltoscannonloadxc>4)
                    saltoscannonloadxc = 5;
            }
        }

        public void QuitarVidaIsla(int valorvidaaquitar)
        {
            // Each call moves the life bar one frame, whatever the amount taken. Example: column
            // 3, row 0 becomes column 0, row 1, and column 3, row 4 wraps back to frame 0.
            screen.Game_Manager.VidaIsla -= valorvidaaquitar;
      
                saltosvidasIslx ++;

            
                if (saltosvidasIslx > 3)
                {
                    saltosvidasIslx = 0;
                    saltosvidasIsly++;
                }
                if (saltosvidasIsly > 4)
                {
                    saltosvidasIslx = 0;
                    saltosvidasIsly = 0;
                }
          
        }
      
        public void Update(GameTime gameTime)
        {
            // The countdown runs until StartTiempo is set. Steps 1–3 play the count sound, step 4
            // plays go, and the step after that resets the count and sets StartTiempo, about 10
            // seconds in all. Draw shows nothing during step 0.
            if (screen.Game_Manager.GameLevelSettings.Bonus && !screen.Game_Manager.StartTiempo)
            {
                tiempoforStartBonus += gameTime.ElapsedGameTime.Milliseconds;
                
                if (tiempoforStartBonus > 2000)
                {
                    tiempoforStartBonus = 0;
                    CountPasosStartBonus += 1;
                    
                    if (CountPasosStartBonus > 4)
                    {
                        CountPasosStartBonus = 0;
                        screen.Game_Manager.StartTiempo = true;
                    }
                    else if(CountPasosStartBonus <= 3)
                        screen.Game_Manager.PlaySound("1-2-3");
                    else if(CountPasosStartBonus == 4)
                        screen.Game_Manager.PlaySound("go");
                }

            }

            //cofre recompensa
            if (PlayAnimCofre)
            {
                // Whole elapsed milliseconds are added, and the sum resets to 0 once it passes 40,
                // which drops any excess. At 16 ms per tick, a frame therefore lasts three ticks,
                // or 48 ms.
                tiempocofre += gameTime.ElapsedGameTime.Milliseconds;
                if (tiempocofre > 40)
                {
                   
                    tiempocofre = 0;
                    saltospcofrex += 1;
                    if (saltospcofrex > 5)
                    {
                        saltospcofrex = 0;
                        saltospcofrey += 1;
                    }
                    // After row 7, all 48 frames are done. The flag is cleared before the payout
                    // below so that the snap can run in this same step.
                    if (saltospcofrey > 7)
                    {
                        saltospcofrex = 0;
                        saltospcofrey = 0;
                        PlayAnimCofre = false;
                    }

                    tiempocofreoro += 1;
                    if (tiempocofreoro > 4)
                    {
                        tiempocofreoro = 0;
                        screen.Game_Manager.Oro += orovalorincanimada;
                    }
                    // This runs after the last payout, so the exact total replaces the rounded
                    // sum. Example: 9 payouts of 9 give 81, and then Oro is set to oldoro + 95.
                    if (!PlayAnimCofre)
                    {
                        screen.Game_Manager.Oro =(oldoro+ orovalortotalanimada);
                    }
                }
            }

            if (scorevalorincanimada > 0)
            {
                tiemposcore += gameTime.ElapsedGameTime.Milliseconds;
                if (tiemposcore > 40)
                {
                    tiemposcore = 0;
                    // Score rises by 1 per step, so 500 points take 500 steps, about 24 seconds at
                    // 48 ms a step. The >= check also stops the count if Score was raised past the
                    // target elsewhere.
                    screen.Game_Manager.Score += scorevalorincanimada;
                    if (screen.Game_Manager.Score >= (oldscore + scorevalortotalanimada))
                        scorevalorincanimada= 0;
                }
            }

            // Same timing as the chest: 48 frames, after which the alert stops drawing.
            if (PlayAnimPiratesAlert)
            {
              
                tiempopalert += gameTime.ElapsedGameTime.Milliseconds;
                if (tiempopalert > 40)
                {

                    tiempopalert = 0;
                    saltosppalertx += 1;
                    if (saltosppalertx > 5)
                    {
                        saltosppalertx = 0;
                        saltosppalerty += 1;
                    }
                    if (saltosppalerty > 7)
                    {
                        saltosppalertx = 0;
                        saltosppalerty = 0;
                        PlayAnimPiratesAlert = false;
                    }
                }
            }

            // The score panel loops its 10 frames at all times, whatever else is playing.
            tiempoData += gameTime.ElapsedGameTime.Milliseconds;
            if (tiempoData > 40)
            {
                tiempoData = 0;
                saltospDatay += 1;
                if (saltospDatay > 9)
                    saltospDatay = 0;
            }
        }
        
        public void Draw(GameTime gameTime)
        {
            // Source rectangles are rebuilt from the counters here, so Update only has to move the
            // counters.
            rectanglecofre.X = saltospcofrex * 300;
            rectanglecofre.Y = saltospcofrey * 100;
            rectanglepalert.X = saltosppalertx * 300;
            rectanglepalert.Y = saltosppalerty * 100;
            rectanglevibar.X = saltosvidasIslx * 483;
            rectanglevibar.Y = saltosvidasIsly * 114;
            rectanglepscore.Y = saltospDatay * 192;

            rectanglecannonload.X = saltoscannonloadxc * 243;
            rectanglecannonload.Y = saltoscannonloadyf * 236;


            // DRAW Ready Bonus
            if (screen.Game_Manager.GameLevelSettings.Bonus && !screen.Game_Manager.StartTiempo)
            {

                // Every countdown image is centred using bonustext1's size.
                if (CountPasosStartBonus == 1)
                    screen.Screen_Manager.SpriteBatch.Draw(bonustext1, new Vector2(screen.Screen_Manager.GraphicsDevice.Viewport.Width / 2 - bonustext1.Width / 2, screen.Screen_Manager.GraphicsDevice.Viewport.Height / 2 - bonustext1.Height / 2), Color.White);
                if (CountPasosStartBonus == 2)
                    screen.Screen_Manager.SpriteBatch.Draw(bonustext2, new Vector2(screen.Screen_Manager.GraphicsDevice.Viewport.Width / 2 - bonustext1.Width / 2, screen.Screen_Manager.GraphicsDevice.Viewport.Height / 2 - bonustext1.Height / 2), Color.White);
                if (CountPasosStartBonus == 3)
                    screen.Screen_Manager.SpriteBatch.Draw(bonustext3, new Vector2(screen.Screen_Manager.GraphicsDevice.Viewport.Width / 2 - bonustext1.Width / 2, screen.Screen_Manager.GraphicsDevice.Viewport.Height / 2 - bonustext1.Height / 2), Color.White);
                if (CountPasosStartBonus == 4)
                    screen.Screen_Manager.SpriteBatch.Draw(bonustextGo, new Vector2(screen.Screen_Manager.GraphicsDevice.Viewport.Width / 2 - bonustext1.Width / 2, screen.Screen_Manager.GraphicsDevice.Viewport.Height / 2 - bonustext1.Height / 2), Color.White);

            }

            if (screen.Game_Manager.GameLevelSettings.Bonus)
            {
                screen.Screen_Manager.SpriteBatch.Draw(pantallatimesp, new Vector2(screen.Screen_Manager.GraphicsDevice.Viewport.Width/2-pantallatimesp.Width/2, marcoy), rectangleptimer, Color.White);
                // Shows only the Minutes and Seconds parts, each padded to two digits: 3 and 7
                // give 03:07. The violet copy is drawn first, one pixel right of and below the
                // black copy drawn over it, so it shows as an edge.
                screen.Screen_Manager.SpriteBatch.DrawString(screen.Screen_Manager.Font, screen.Game_Manager.TiempoNivel.Minutes.ToString().PadLeft(2, '0') + ":" + screen.Game_Manager.TiempoNivel.Seconds.ToString().PadLeft(2, '0')
                    , new Vector2(screen.Screen_Manager.GraphicsDevice.Viewport.Width / 2 - pantallatimesp.Width / 2 + 60, marcoy + 15), Color.BlueViolet);
                screen.Screen_Manager.SpriteBatch.DrawString(screen.Screen_Manager.Font, screen.Game_Manager.TiempoNivel.Minutes.ToString().PadLeft(2, '0')+":"+screen.Game_Manager.TiempoNivel.Seconds.ToString().PadLeft(2, '0')
                    , new Vector2(screen.Screen_Manager.GraphicsDevice.Viewport.Width / 2 - pantallatimesp.Width / 2+59, marcoy+14), Color.Black);
            }
            
            screen.Screen_Manager.SpriteBatch.Draw(pantallascoresp, new Vector2(marcox, marcoy), rectanglepscore, Color.White);

            if (PlayAnimPiratesAlert)
            {
                // A flag texture passed to SetAlertaPiratas replaces the default alert sheet, cut
                // with the same rectangle.
                if (BanderaCapitan == null)
                    screen.Screen_Manager.SpriteBatch.Draw(piratesalertsp, new Vector2(marcox, marcoy + 200), rectanglepalert, Color.White);
                else
                    screen.Screen_Manager.SpriteBatch.Draw(BanderaCapitan, new Vector2(marcox, marcoy + 200), rectanglepalert, Color.White);
            }

            if (PlayAnimCofre)
                screen.Screen_Manager.SpriteBatch.Draw(cofresp, new Vector2(marcox, marcoy + 300), rectanglecofre, Color.White);

            // The ready sign sits just above the gauge. It appears only on the loaded frame and
            // only while no reload is running.
            if (saltoscannonloadxc == 5 && saltoscannonloadyf == 4 && !PlayAnimCannonLoadIsl)
                screen.Screen_Manager.SpriteBatch.Draw(cannonReadysp, new Vector2(marcox, screen.Screen_Manager.GraphicsDevice.Viewport.Height - rectanglecannonload.Height - cannonReadysp.Height - marcoy), Color.White);

            // The gauge sits at the bottom left: y is the viewport height minus 236 minus 10.
            screen.Screen_Manager.SpriteBatch.Draw(cannonloadsp, new Vector2(marcox, screen.Screen_Manager.GraphicsDevice.Viewport.Height - rectanglecannonload.Height-marcoy), rectanglecannonload, Color.White);
          


            // The gold row sits below the lives row. The amount is read live from Oro, so chest
            // payouts show as they land.
            screen.Screen_Manager.SpriteBatch.Draw(coinsp, new Vector2(marcox + 22, vidasp.Height + 8 + marcoy), rectanglecoin, Color.White);
            screen.Screen_Manager.SpriteBatch.DrawString(screen.Screen_Manager.Font, screen.Game_Manager.Oro.ToString(), new Vector2(rectanglecoin.Width + 6 + marcox, rectanglevida.Height + 15 + marcoy), Color.Black);
            screen.Screen_Manager.SpriteBatch.DrawString(screen.Screen_Manager.Font, "SCORE:", new Vector2(35 + marcox, rectanglevida.Height + rectanglecoin.Height + marcoy), Color.Black);
            screen.Screen_Manager.SpriteBatch.DrawString(screen.Screen_Manager.Font, screen.Game_Manager.Score.ToString(), new Vector2(125 + marcox, rectanglevida.Height + rectanglecoin.Height + marcoy), Color.Black);

            // The life bar is right-aligned: x is the viewport width minus 483 minus 50.
            screen.Screen_Manager.SpriteBatch.Draw(vidabarsp, new Vector2(screen.Screen_Manager.GraphicsDevice.Viewport.Width-rectanglevibar.Width-marcox, marcoy), rectanglevibar, Color.White);

            // One icon per CantidadVidasIsla, 68 pixels apart, starting at x = 75.
            for (int i = 0; i <  screen.Game_Manager.CantidadVidasIsla; i++)
                screen.Screen_Manager.SpriteBatch.Draw(vidasp, new Vector2(i * rectanglevida.Width + 25 + marcox, 15 + marcoy), rectanglevida, Color.White);
                 
        }

     
    }
  
}
