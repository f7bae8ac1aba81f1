/*
 * Plays a named video full screen in a loop. LoadContent loads the video through the shared game
 * content manager and creates the player. Update starts playback whenever the player is stopped.
 * Draw stretches the current frame over the viewport rectangle captured at construction.
 * UnloadContent stops and disposes the player.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Media;
using PiratesAttackLibs;

namespace PiratesAttack.Screens
{
    class VideoScreen : GameScreen
    {
        string videoname;
        Video video;
        VideoPlayer player;
        Texture2D videoTexture;
        Rectangle screen;
        public VideoScreen(GameManager gameM, CameraManager camaraM, string videoname)
            : base(gameM,camaraM)
        {
            this.videoname = videoname;
            // The viewport is read once here, so later viewport changes do not resize the video.
            screen = new Rectangle(Screen_Manager.GraphicsDevice.Viewport.X,
                Screen_Manager.GraphicsDevice.Viewport.Y, Screen_Manager.GraphicsDevice.Viewport.Width, Screen_Manager.GraphicsDevice.Viewport.Height);
        }
                     
        public override void LoadContent()
        {
            base.LoadContent();
            // The content manager is shared through Game_Manager and created on first need.
            if (Game_Manager.Content == null)
                Game_Manager.Content = new IEContentManager(Screen_Manager.Game.Services, "");
            video = Game_Manager.Content.Load<Video>(GameAssetsPath.VIDEOS_PATH+videoname);
            if (player == null)
                player = new VideoPlayer();
        }

        public override void UnloadContent()
        {
            // The player stops with the screen.
            player.Stop();
            player.Dispose();
            base.UnloadContent();
        }
        
        public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {

            // This starts playback on the first update and restarts it after each end, so the
            // video repeats until the screen exits.
            if (player.State == MediaState.Stopped)
            {
                
                player.Play(video);
            }
            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);
  
        }
 
        public override void Draw(GameTime gameTime)
        {

            // When stopped, the last frame stays in videoTexture; nothing is drawn before the
            // first frame arrives.
            if (player.State != MediaState.Stopped)
                videoTexture = player.GetTexture();

            if (videoTexture != null)
            {
               
                Screen_Manager.SpriteBatch.Begin(SpriteSortMode.Immediate, BlendState.AlphaBlend);
 	            Screen_Manager.SpriteBatch.Draw(videoTexture,screen, Color.White);
 	            Screen_Manager.SpriteBatch.End();
             }
            base.Draw(gameTime);
        }
        
 
    }
}
