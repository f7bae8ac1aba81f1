/*
 * A screen with zero-length transitions that draws nothing and stops its cue when unloaded.
 */
using System;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

namespace PiratesAttack.Screens
{
    class BackgroundScreen : GameScreen
    {

        Cue cuebackSong;
        IEContentManager content;

        Texture2D Logo;


         public BackgroundScreen(GameManager gameM, CameraManager camaraM)
            : base(gameM,camaraM)
        {
            TransitionOnTime = TimeSpan.Zero;
            TransitionOffTime = TimeSpan.Zero;
        }


        void StopBackSong()
        {
            Game_Manager.StopSound(cuebackSong);
        }

        

        public override void UnloadContent()
        {
            // Called when the screen manager unloads this screen; stops the cue through the game
            // manager.
            StopBackSong();
        }


        public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            // Always passes false for coveredByOtherScreen, so the base update never treats this
            // screen as covered, even under other screens.
            base.Update(gameTime, otherScreenHasFocus, false);
        }


        public override void Draw(GameTime gameTime)
        {
            
        }



    }
}
