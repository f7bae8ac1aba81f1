/*
 * Runs a single level of play on top of a JigLibX physics world. LoadContent reads the level's
 * settings and builds the terrain and cannons, and it creates or reuses the shared objects held on
 * the game manager: sky, water, sun, map, sprites, the Barco objects and the projectile pools.
 * Each active frame, Update runs the level timer, releases Barco objects from the pool on a timer
 * and steps the physics. It then updates every object and checks in turn for a lost game, a lost
 * life or a won level, pushing the matching screen. HandleInput sends input to whichever cannon or
 * Barco holds the camera, and to the map and terrain. Draw renders the 3D scene inside a bloom
 * pass with sprites on top. UnloadContent puts the pooled objects in their final state and
 * releases the level's assets, while the pools stay on the game manager.
 */
#region Using Statements
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using PiratesAttackLibs;
using PiratesAttackLibs.Bases;
using PiratesAttack.PhysicObjects;
using JigLibX.Collision;
using JigLibX.Geometry;
using JigLibX.Math;
using JigLibX.Physics;

#endregion

namespace PiratesAttack.Screens
{
    /// <summary>
    /// This screen implements the actual game logic.
    /// </summary>
    public class GameplayScreen : GameScreen
    {
        /// <summary>
        /// Set in LoadContent when the current level has a BarcoBossSetting. When true, Update runs
        /// the boss release timer and switches to the boss-based win condition.
        /// </summary>
        private bool NivelconBoss;
        /// <summary>
        /// Set when the boss is placed in its initial state, so the 2-second retry in Update places
        /// it at most once per level. It is cleared again when the level is won.
        /// </summary>
        private bool BossEnAccion;
        #region Fields

        /// <summary>
        /// Paths of the level-specific assets loaded in LoadContent. UnloadContent unloads each one
        /// and then clears the list.
        /// </summary>
        List<string> AssetsAQuitar = new List<string>(10);
        public TerrenoManaguer terreno;      
        public List<Cannon> Cannons;
       
        /// <summary>
        /// Loaded in LoadContent and passed to the map and the screen sprites when they are first
        /// created.
        /// </summary>
        Effect postEffect = null;

        Effect bloomExtractEffect = null;
        Effect bloomCombineEffect = null;
        Effect gaussianBlurEffect = null;
        /// <summary>
        /// Created in the constructor and stepped once per active frame in Update. UnloadContent
        /// drops the reference.
        /// </summary>
        public PhysicsSystem physicSystem;

        float pauseAlpha;
        /// <summary>
        /// Milliseconds accumulated toward the next Barco release. A release is attempted each time
        /// this reaches 5000, and it is then reset to 0.
        /// </summary>
        int tiempocreacionBarcos = 0;
        /// <summary>
        /// Milliseconds accumulated toward the next boss release attempt, checked against 2000 in
        /// Update.
        /// </summary>
        int tiempocreacionBarcoBoss = 0;
        Random randomangle = new Random();
        Random randomdistataque = new Random();
        /// <summary>
        /// Starts true, so the first active frame stops the menu song. Every inactive frame sets it
        /// back to true, so the song is stopped again whenever play resumes.
        /// </summary>
        bool estabainactivo = true;
        RenderTarget2D renderTarget2;
 
        #endregion

        #region Public Fields
        /// <summary>
        /// The cannon that gets the camera back through Continuar. LoadContent sets it to the first
        /// cannon, and DesactivarCamaras sets it to whichever cannon held the camera.
        /// </summary>
        public Cannon CannonSelected;
        bool yashadow = false;
        float tiemposhowMsg = 0f;
        
        #endregion
        #region Initialization

        /// <summary>
        /// Constructor.
        /// </summary>
        public GameplayScreen(GameManager gameM, CameraManager camaraM)
            : base(gameM, camaraM)
        {
            // Zero transition times make the screen appear and leave at once, with no fade.
            TransitionOnTime = TimeSpan.Zero;
            TransitionOffTime = TimeSpan.Zero;
         
            // Each screen gets its own JigLibX world. It uses a sweep-and-prune broad phase with
            // sweep tests, lets resting bodies freeze, and runs a single pass for collisions,
            // contacts and penetration relaxation.
            physicSystem = new PhysicsSystem();
            physicSystem.CollisionSystem = new CollisionSystemSAP();
            physicSystem.EnableFreezing = true;
            physicSystem.SolverType = PhysicsSystem.Solver.Normal;
            physicSystem.CollisionSystem.UseSweepTests = true;


            physicSystem.NumCollisionIterations = 1;
            physicSystem.NumContactIterations = 1;
            physicSystem.NumPenetrationRelaxtionTimesteps = 1;



        }


        /// <summary>
        /// Load graphics content for the game.
        /// </summary>
        public override void LoadContent()
        {
            base.LoadContent();

            NivelconBoss = false;

            // The content manager is created once and kept on the game manager, so later levels
            // load through the same instance.
            if (Game_Manager.Content == null)
                Game_Manager.Content = new IEContentManager(Screen_Manager.Game.Services, "");

            // Only explosionParticles is tested, so the four particle systems are created together
            // on the first level and reused as they are afterwards.
            if (Game_Manager.explosionParticles == null)
            {
                Game_Manager.explosionParticles = new Particle3D.ExplosionParticleSystem(this, Game_Manager.Content);
                Game_Manager.explosionSmokeParticles = new Particle3D.ExplosionSmokeParticleSystem(this, Game_Manager.Content);
                Game_Manager.projectileTrailParticles = new Particle3D.ProjectileTrailParticleSystem(this, Game_Manager.Content);
                Game_Manager.smokePlumeParticles = new Particle3D.SmokePlumeParticleSystem(this, Game_Manager.Content);
            }

            // For example, NivelActual 3 gives SETTINGS_PATH + "LevelSettings_3". The loaded
            // settings drive the landscape, the map, the cannon positions and the Barco counts
            // below.
            string levelsettingsassetpath = GameAssetsPath.SETTINGS_PATH + "LevelSettings_" + Game_Manager.NivelActual;
            
            LevelSettings levelsettings = Game_Manager.Content.Load<LevelSettings>(levelsettingsassetpath);
            
            Cannons = new List<Cannon>(levelsettings.DefensaPositions.Count);


            string ownlandscapePath = GameAssetsPath.MODELS_PATH + "Niveles/" + levelsettings.LandscapeName;


            // All bonus levels share one map texture. Other levels pick theirs by number, so Level
            // 2 gives "maps/maplevel_2".
            string mapaassetpath = levelsettings.Bonus ? GameAssetsPath.TEXTURES_PATH + "maps/maplevel_bonus" : GameAssetsPath.TEXTURES_PATH + "maps/maplevel_" + levelsettings.Level;
            

            // These paths, plus the bonus landscape added below, are the ones UnloadContent
            // releases with UnloadAsset.
            AssetsAQuitar.Add(levelsettingsassetpath);
            AssetsAQuitar.Add(mapaassetpath);
            // Stored on the game manager, because Update and the rest of this method read
            // GameLevelSettings from there rather than from the local variable.
            Game_Manager.GameLevelSettings = levelsettings;
            
            // The landscape of a bonus level is loaded through the plain loader and unloaded with
            // the level's other assets. Other levels use LoadTerreno, whose assets are released by
            // UnloadTerrenoAssets in UnloadContent.
            Model model = levelsettings.Bonus ? Game_Manager.Content.Load<Model>(ownlandscapePath) : Game_Manager.Content.LoadTerreno<Model>(ownlandscapePath);
            if (levelsettings.Bonus) AssetsAQuitar.Add(ownlandscapePath);
           
            Texture2D isla = Game_Manager.Content.Load<Texture2D>(mapaassetpath);


            // Resets the per-level state: the island's life goes back to Vida, there are 3 lives,
            // and the Barco counters start at zero. The timer values set here are overwritten by
            // the bonus and non-bonus branch further down.
            Game_Manager.StartTiempo = false;
            Game_Manager.VidaIsla = Game_Manager.Vida;
            Game_Manager.CantidadVidasIsla = 3;
            Game_Manager.TiempoNivel = new TimeSpan(0, 60, 0);
            Game_Manager.BarcosCreados = 0;
            Game_Manager.BarcosDestruidos = 0;

            Model barcoModel = Game_Manager.Content.Load<Model>(GameAssetsPath.MODELS_PATH + "Barcos/galeon");
            
            
            Model cannonball = Game_Manager.Content.Load<Model>(GameAssetsPath.MODELS_PATH + "CannonsBall/ball");
            Texture2D mapMarco = Game_Manager.Content.Load<Texture2D>(GameAssetsPath.TEXTURES_PATH + "ScreenSprites/mapmarco");
            

            Texture2D spcannon = Game_Manager.Content.Load<Texture2D>(GameAssetsPath.TEXTURES_PATH + "maps/sprits/spcannon");
            Texture2D spcannonB = Game_Manager.Content.Load<Texture2D>(GameAssetsPath.TEXTURES_PATH + "maps/sprits/spcannonB");
            Texture2D spcSel = Game_Manager.Content.Load<Texture2D>(GameAssetsPath.TEXTURES_PATH + "maps/sprits/spcSel");
            Texture2D spcpreSel = Game_Manager.Content.Load<Texture2D>(GameAssetsPath.TEXTURES_PATH + "maps/sprits/spcpreSel");
            Texture2D jugador = Game_Manager.Content.Load<Texture2D>(GameAssetsPath.TEXTURES_PATH + "maps/sprits/jugador");
            Texture2D piratas = Game_Manager.Content.Load<Texture2D>(GameAssetsPath.TEXTURES_PATH + "maps/sprits/calavera_pirata");
            Texture2D lifeBar = Game_Manager.Content.Load<Texture2D>(GameAssetsPath.TEXTURES_PATH + "ScreenSprites/LifeBar");

            Texture2D life = Game_Manager.Content.Load<Texture2D>(GameAssetsPath.TEXTURES_PATH + "ScreenSprites/Life");
            Texture2D r3 = Game_Manager.Content.Load<Texture2D>(GameAssetsPath.TEXTURES_PATH + "ScreenSprites/r3");
            Texture2D r1 = Game_Manager.Content.Load<Texture2D>(GameAssetsPath.TEXTURES_PATH + "ScreenSprites/R1");
            Texture2D texttime = Game_Manager.Content.Load<Texture2D>(GameAssetsPath.TEXTURES_PATH + "ScreenSprites/time");
            Texture2D texstartalert = Game_Manager.Content.Load<Texture2D>(GameAssetsPath.TEXTURES_PATH + "ScreenSprites/piratesalert");
            Texture2D r1b = Game_Manager.Content.Load<Texture2D>(GameAssetsPath.TEXTURES_PATH + "ScreenSprites/R1b");
            Texture2D rlight = Game_Manager.Content.Load<Texture2D>(GameAssetsPath.TEXTURES_PATH + "ScreenSprites/readylight");
            Texture2D cofre = Game_Manager.Content.Load<Texture2D>(GameAssetsPath.TEXTURES_PATH + "ScreenSprites/cofre");

            

            Effect billboardeffect = Game_Manager.Content.Load<Effect>(GameAssetsPath.EFFECTS_PATH + "Billboard");
            Effect standardeffect = Game_Manager.Content.Load<Effect>(GameAssetsPath.EFFECTS_PATH + "Effects");
            Model skyboxmodel = Game_Manager.Content.Load<Model>(GameAssetsPath.MODELS_PATH + "skybox");
            Effect skyboxeffect = Game_Manager.Content.Load<Effect>(GameAssetsPath.EFFECTS_PATH + "skybox");
            TextureCube skyboxtexture = Game_Manager.Content.Load<TextureCube>(GameAssetsPath.TEXTURES_PATH + "EnvMaps/SkyCubeMap");

     
            postEffect = Game_Manager.Content.Load<Effect>(GameAssetsPath.EFFECTS_PATH + "PostProcessing");


            bloomExtractEffect = Game_Manager.Content.Load<Effect>(GameAssetsPath.EFFECTS_PATH + "Bloom/BloomExtract");
            bloomCombineEffect = Game_Manager.Content.Load<Effect>(GameAssetsPath.EFFECTS_PATH + "Bloom/BloomCombine");
            gaussianBlurEffect = Game_Manager.Content.Load<Effect>(GameAssetsPath.EFFECTS_PATH + "Bloom/GaussianBlur");

            Effect sunEffect = Game_Manager.Content.Load<Effect>(GameAssetsPath.EFFECTS_PATH + "sun");

            // Each shared scene object follows the same pattern. It is built on the first level,
            // and on later levels it is rebound to this screen through its Iniciar...Level method,
            // so it is never rebuilt.
            if(Game_Manager.cielo==null)
             Game_Manager.cielo = new SkyBox(this, skyboxmodel, skyboxeffect, skyboxtexture);
            else
            Game_Manager.cielo.IniciarSkyBoxLevel(this);
                
            if(Game_Manager.water == null)
            { 
            // The water gets its SkyBox reference only when it is created. That is why the sky is
            // set up before it.
            Game_Manager.water = new Water(Game_Manager.Content,this, 0,new Vector2(10000,10000));
            Game_Manager.water.SkyBox = Game_Manager.cielo;
            }
            else
            Game_Manager.water.IniciarWaterLevel(this);



            // Collects the names of meshes whose names start with T_, P_, D_ or isla_, and passes
            // them to TerrenoManaguer as SinColisiones. All other meshes are left out of that
            // list.
            List<string> SinColisiones = new List<string>(50);
            
            
            foreach (ModelMesh Mesh in model.Meshes)
            {
                if(Mesh.Name.StartsWith("T_")|| Mesh.Name.StartsWith("P_") || Mesh.Name.StartsWith("D_") || Mesh.Name.StartsWith("isla_"))
                {
                    SinColisiones.Add(Mesh.Name);
                }
            }

            terreno = new TerrenoManaguer(this, model, Matrix.Identity, Vector3.Zero,SinColisiones);


            if (Game_Manager.sun == null)
                Game_Manager.sun = new Sun.Sun(this, sunEffect, 342, -150);
            else
                Game_Manager.sun.IniciarSunLevel(this);
            

            if (terreno != null)
            { 
                // The map is sized from the terrain's octree bounds on the X/Z plane.
                // MathHelper.Distance is the absolute difference, so bounds from -500 to 500 on X
                // give varX 1000 and posx -500.
                float varX = MathHelper.Distance(terreno.triangleMesh.Octree.BoundingBox.MaxPos.X, terreno.triangleMesh.Octree.BoundingBox.MinPos.X);
                float varY = MathHelper.Distance(terreno.triangleMesh.Octree.BoundingBox.MaxPos.Z, terreno.triangleMesh.Octree.BoundingBox.MinPos.Z);
                float posx = terreno.triangleMesh.Octree.BoundingBox.MinPos.X;
                float posy = terreno.triangleMesh.Octree.BoundingBox.MinPos.Z;


                if (Game_Manager.mapa == null)
                    Game_Manager.mapa = new Mapa(this, mapMarco, isla, piratas, spcSel, spcpreSel, jugador, spcannon, spcannonB, postEffect, varX, varY, posx, posy);
                else
                    Game_Manager.mapa.IniciarMapLevel(this,isla, varX, varY, posx, posy);

                if (Game_Manager.screenSprites == null)
                    Game_Manager.screenSprites = new ScreenSprites(this, lifeBar, r3, life, cofre,r1b,rlight, r1, texttime, texstartalert, postEffect);
                else
                    Game_Manager.screenSprites.IniciarScreenSpritesLevel(this);

                // The countdown textures are loaded only on bonus levels. UnloadContent sets them
                // back to null.
                if(levelsettings.Bonus)
                {

                    Game_Manager.screenSprites.bonustextGo = Game_Manager.Content.Load<Texture2D>(GameAssetsPath.TEXTURES_PATH + "ScreenSprites/NumBonus/go");
                    Game_Manager.screenSprites.bonustext3 = Game_Manager.Content.Load<Texture2D>(GameAssetsPath.TEXTURES_PATH + "ScreenSprites/NumBonus/3");
                    Game_Manager.screenSprites.bonustext2 = Game_Manager.Content.Load<Texture2D>(GameAssetsPath.TEXTURES_PATH + "ScreenSprites/NumBonus/2");
                    Game_Manager.screenSprites.bonustext1 = Game_Manager.Content.Load<Texture2D>(GameAssetsPath.TEXTURES_PATH + "ScreenSprites/NumBonus/1");
                }
                // The terrain ignores the water's physics body.
                terreno.DesactivarBodyCollisionsCon(Game_Manager.water.PhysicsBody);
            }



            // The cannon model goes through LoadCannon, so UpdateCannonBuyied can release it with
            // UnloadCannonAssets when another cannon set is bought.
            Model cannon = Game_Manager.Content.LoadCannon<Model>(GameAssetsPath.MODELS_PATH + "Cannons/"+ Game_Manager.CannonSetBuyiedActual.NombreModel);
            
                
            // DefensaPositions and DefensaOrientations are read with the same index, so the
            // orientations list must be at least as long. With no positions, no cannon is built
            // and CannonSelected stays as it was.
            for (int i = 0; i < levelsettings.DefensaPositions.Count; i++)
            {
                Cannon c = new Cannon(this, cannon, cannonball, levelsettings.DefensaOrientations[i], levelsettings.DefensaPositions[i]);
                Cannons.Add(c);

                if (i == 0)
                {
                    CannonSelected = Cannons[0];
                    CannonSelected.SetCamara();
                }
            }

            if (Game_Manager.espectador == null)
                Game_Manager.espectador = new Espectador(this);
            else
                Game_Manager.espectador.IniciarEspectLevel(this);


            if (Game_Manager.jugador == null)
                Game_Manager.jugador = new Jugador(this);
            else
                Game_Manager.jugador.IniciarJugadorLevel(this);

            if (Game_Manager.bloom == null)
                Game_Manager.bloom = new Bloom.Bloom(this, bloomExtractEffect, bloomCombineEffect, gaussianBlurEffect);
            else
                Game_Manager.bloom.IniciarBloomLevel(this);


            
            // On non-bonus levels the terrain takes the camera after the first cannon has.
            // Continuar later hands it back to CannonSelected.
            if(!Game_Manager.GameLevelSettings.Bonus)
            { 
              terreno.SetCamara();
            }



            // Pool size is the smaller of the level's total Barco count and the per-session limit.
            // Only the shortfall is created: with a total of 12, a session limit of 4 and 2 pooled
            // Barco objects, 2 more are built.
            uint cantbarcosapar = Game_Manager.BarcosTotalNivel < Game_Manager.GameLevelSettings.BarcosSession ? Game_Manager.BarcosTotalNivel : Game_Manager.GameLevelSettings.BarcosSession;

            if (Game_Manager.Barcos.Count == 0 || Game_Manager.Barcos.Count < cantbarcosapar)
            {
                long barcosacrear = cantbarcosapar-Game_Manager.Barcos.Count;
                for (int i = 0; i < barcosacrear; i++)
                {
                    // Rotating UnitX about Y by the angle gives (cos, 0, -sin). Scaled by 350,
                    // this places the Barco on a circle around the origin, so 90 degrees gives (0,
                    // y, -350), where y is the water body's height.
                    int angulo = randomangle.Next(0, 360);
                    Vector3 posicion = Vector3.Transform(Vector3.UnitX, Matrix.CreateRotationY(MathHelper.ToRadians(angulo)));
                    posicion *= 350;
                   
                    Barco b = new Barco(this, barcoModel, cannonball, new Vector3(posicion.X, Game_Manager.water.PhysicsBody.Position.Y, posicion.Z), 1, Game_Manager.DistBarcosAtaque,Game_Manager.Content);
                    Game_Manager.Barcos.Add(b);
                }
            }

            // There are three cases. A boss setting with no inactive boss object builds a new boss
            // at radius 300. A boss setting with an inactive boss reuses that object by giving it
            // the new setting and putting it in its final state. No setting means the level has no
            // boss.
            BarcoBossSetting barcobosssetting = Game_Manager.GetBarcoBossSettingNivelActual();
            Barco barcoboss = Game_Manager.GetInactiveBarcoBossObject();
            

            if (barcobosssetting!=null && barcoboss==null)
            {
                Model barcoBossModel = Game_Manager.Content.Load<Model>(GameAssetsPath.MODELS_PATH + "Barcos/galeonboss");
               
                int angulo = randomangle.Next(-180, 180);
                Vector3 posicion = Vector3.Transform(Vector3.UnitX, Matrix.CreateRotationY(MathHelper.ToRadians(angulo)));
                posicion *= 300;
 
                barcoboss = new Barco(this, barcoBossModel, cannonball, new Vector3(posicion.X, Game_Manager.water.PhysicsBody.Position.Y, posicion.Z), Game_Manager.DistBarcosAtaque, barcobosssetting, Game_Manager.Content);
                Game_Manager.Barcos.Add(barcoboss);
                NivelconBoss = true;
            }
            else if(barcobosssetting!=null)
            {
                barcoboss.BossSetting = barcobosssetting;
                barcoboss.PonerenEstadoFinal();
                NivelconBoss = true;
            }
            else
            {
                NivelconBoss = false;
            }

            // Bonus levels get an 80-second timer that does not start yet, and Target (15, 0, 0).
            // Other levels get a running 60-minute timer and Target at the origin.
            if (Game_Manager.GameLevelSettings.Bonus)
            {
                Game_Manager.StartTiempo = false;
                Game_Manager.TiempoNivel = new TimeSpan(0, 0, 80);
                Game_Manager.Target = new Vector3(15, 0, 0);
                for (int i = 0; i < Game_Manager.Barcos.Count; i++)
                {
                    // Next(0, 3) returns 0, 1 or 2, which picks DistBarcosAtaqueBonus1, 2 or 3
                    // with equal chance for each Barco.
                    int randall = randomdistataque.Next(0, 3);
                    int dist = Game_Manager.DistBarcosAtaqueBonus1;
                    if (randall == 1)
                        dist = Game_Manager.DistBarcosAtaqueBonus2;
                    if (randall == 2)
                        dist = Game_Manager.DistBarcosAtaqueBonus3;
                    
                    Game_Manager.Barcos[i].IniciarBarcoLevel(this, dist);
                }

            }
            else
            {
                Game_Manager.StartTiempo = true;
                Game_Manager.TiempoNivel = new TimeSpan(0, 60, 0);
                Game_Manager.Target = Vector3.Zero;
                for (int i = 0; i < Game_Manager.Barcos.Count; i++)
                {
                    Game_Manager.Barcos[i].IniciarBarcoLevel(this, Game_Manager.DistBarcosAtaque);
                }
            }
            

            // The Barco projectile pool is filled once, with two balls per Barco present at that
            // time. Later loads only reinitialize the existing balls, so the pool keeps its first
            // size.
            if (Game_Manager.BallBarcosProyectiles.Count == 0)
                for (int i = 0; i < Game_Manager.Barcos.Count * 2; i++)
                {
                    BallProjectile a = new BallProjectile(this, cannonball, 0.1f, Matrix.Identity, Vector3.Zero);
                    Game_Manager.BallBarcosProyectiles.Add(a);
                }
            else
                for (int i = 0; i < Game_Manager.BallBarcosProyectiles.Count; i++)
                {
                    Game_Manager.BallBarcosProyectiles[i].IniciarBallLevel(this);
                }
            
            

            // The cannons share a pool of ten balls, built on the first load. Each new ball is
            // told to ignore the terrain; later loads only reinitialize them.
            if (Game_Manager.BallCannonsProyectiles.Count == 0)
            {
                BallProjectile a = new BallProjectile(this, cannonball, 0.1f, Matrix.Identity, Vector3.Zero);
                BallProjectile b = new BallProjectile(this, cannonball, 0.1f, Matrix.Identity, Vector3.Zero);
                BallProjectile c = new BallProjectile(this, cannonball, 0.1f, Matrix.Identity, Vector3.Zero);
                BallProjectile d = new BallProjectile(this, cannonball, 0.1f, Matrix.Identity, Vector3.Zero);
                BallProjectile e = new BallProjectile(this, cannonball, 0.1f, Matrix.Identity, Vector3.Zero);
                BallProjectile f = new BallProjectile(this, cannonball, 0.1f, Matrix.Identity, Vector3.Zero);
                BallProjectile g = new BallProjectile(this, cannonball, 0.1f, Matrix.Identity, Vector3.Zero);
                BallProjectile h = new BallProjectile(this, cannonball, 0.1f, Matrix.Identity, Vector3.Zero);
                BallProjectile i = new BallProjectile(this, cannonball, 0.1f, Matrix.Identity, Vector3.Zero);
                BallProjectile j = new BallProjectile(this, cannonball, 0.1f, Matrix.Identity, Vector3.Zero);

                Game_Manager.BallCannonsProyectiles.Add(a);
                Game_Manager.BallCannonsProyectiles.Add(b);
                Game_Manager.BallCannonsProyectiles.Add(c);
                Game_Manager.BallCannonsProyectiles.Add(d);
                Game_Manager.BallCannonsProyectiles.Add(e);
                Game_Manager.BallCannonsProyectiles.Add(f);
                Game_Manager.BallCannonsProyectiles.Add(g);
                Game_Manager.BallCannonsProyectiles.Add(h);
                Game_Manager.BallCannonsProyectiles.Add(i);
                Game_Manager.BallCannonsProyectiles.Add(j);
                
                
                terreno.DesactivarBodyCollisionsCon(a.PhysicsBody);
                terreno.DesactivarBodyCollisionsCon(b.PhysicsBody);
                terreno.DesactivarBodyCollisionsCon(c.PhysicsBody);
                terreno.DesactivarBodyCollisionsCon(d.PhysicsBody);
                terreno.DesactivarBodyCollisionsCon(e.PhysicsBody);
                terreno.DesactivarBodyCollisionsCon(f.PhysicsBody);
                terreno.DesactivarBodyCollisionsCon(g.PhysicsBody);
                terreno.DesactivarBodyCollisionsCon(h.PhysicsBody);
                terreno.DesactivarBodyCollisionsCon(i.PhysicsBody);
                terreno.DesactivarBodyCollisionsCon(j.PhysicsBody);
            }
            else
            {
                for (int i = 0; i < Game_Manager.BallCannonsProyectiles.Count; i++)
                {
                    Game_Manager.BallCannonsProyectiles[i].IniciarBallLevel(this);
                }
            }
            // Clears the alert flag, which Update reads to hold back the gameplay song.
            Game_Manager.screenSprites.PiratesAlert = false;
        }


        /// <summary>
        /// Unload graphics content used by the game.
        /// </summary>
        public override void UnloadContent()
        {

            
                // Turns off vertical sync between levels, except after the last one. Any exception
                // from the cast or from ApplyChanges is swallowed, so unloading carries on.
                if (Game_Manager.NivelActual < Game_Manager.Niveles)
                {
                    try
                    {
                        (Screen_Manager.Game as PiratesAttackGame).graphics.SynchronizeWithVerticalRetrace = false;
                        (Screen_Manager.Game as PiratesAttackGame).graphics.ApplyChanges();
                    }
                    catch 
                    {
                    }
                }

                terreno.UnLoad();
                Game_Manager.StopSong("GamePlay Five Armie");
                Game_Manager.StopSong("BonusLevel Silly Fun");

                // Every pooled projectile and Barco is put in its final state, but stays in the
                // game manager's lists so the next LoadContent can reuse it.
                foreach(BallProjectile o in Game_Manager.BallBarcosProyectiles)
                {
                  o.PonerenEstadoFinal();
                }

                foreach(BallProjectile o in Game_Manager.BallCannonsProyectiles)
                {
                  o.PonerenEstadoFinal();
                }

                foreach(Barco o in Game_Manager.Barcos)
                {
                   o.PonerenEstadoFinal();
                }

                // Terrain assets are released first, and then the per-level paths collected in
                // AssetsAQuitar.
                Game_Manager.Content.UnloadTerrenoAssets();

                foreach (string s in AssetsAQuitar)
                {
                    Game_Manager.Content.UnloadAsset(s);
                }
                
                // The list is cleared so that the next LoadContent starts with only its own paths.
                AssetsAQuitar.Clear();
                terreno = null;
                Cannons.Clear();


            if(Game_Manager.GameLevelSettings.Bonus)
            {
                Game_Manager.screenSprites.bonustextGo =
                 Game_Manager.screenSprites.bonustext3 =
                 Game_Manager.screenSprites.bonustext2 =
                 Game_Manager.screenSprites.bonustext1 = null;
            }
            // Dropping the physics world means this screen cannot run again until a new instance
            // is constructed.
            physicSystem = null;

        }

        /// <summary>
        /// Takes the camera away from the spectator and from the first cannon that holds it, and
        /// remembers that cannon in CannonSelected. Only the first such cannon is changed because
        /// of the break.
        /// </summary>
        public void DesactivarCamaras()
        {
            if (Game_Manager.espectador != null)
            {
                Game_Manager.espectador.HasCamera = false;
               
            }

            
            
            foreach (Cannon can in Cannons)
            {
                if (can.HasCamera)
                {
                    CannonSelected = can;
                    can.HasCamera = false;
                    break;
                }
            }
        }

        /// <summary>
        /// Releases the current cannon assets, loads the model named by the bought setting at
        /// index, and puts that model on every cannon.
        /// </summary>
        public void UpdateCannonBuyied(int index)
        {
            Game_Manager.Content.UnloadCannonAssets();
            CannonSetting cannonsetting = Game_Manager.GetCannonSettingBuyied(index);
            Model model = Game_Manager.Content.LoadCannon<Model>(GameAssetsPath.MODELS_PATH + "Cannons/" + cannonsetting.NombreModel);
            foreach (Cannon c in Cannons)
            {
                c.SetNewCannonModel(model);
            }
        }
        #endregion

        #region Update and Draw

        /// <summary>
        /// Updates the state of the game. This method checks the GameScreen.IsActive
        /// property, so the game will stop updating when the pause menu is active,
        /// or if you tab away to a different application.
        /// </summary>
        public override void Update(GameTime gameTime, bool otherScreenHasFocus,
                                                       bool coveredByOtherScreen)
        {
            // Passes false instead of coveredByOtherScreen, so the base class is never told the
            // screen is covered.
            base.Update(gameTime, otherScreenHasFocus, false);


            if (IsActive)
            {
                // The level timer counts down only while StartTiempo is set. A bonus level starts
                // with it off.
                if (Game_Manager.StartTiempo)
                    Game_Manager.TiempoNivel = Game_Manager.TiempoNivel - gameTime.ElapsedGameTime;
                if (!Game_Manager.GameLevelSettings.Bonus)
                {

                    // Once every regular Barco has been destroyed on a boss level, a boss release
                    // is tried every 2000 ms. Milliseconds is only the millisecond part of the
                    // frame time, so a 1.2 s frame adds 200, not 1200.
                    if(Game_Manager.BarcosDestruidos >= Game_Manager.BarcosTotalNivel && NivelconBoss)
                    {
                        tiempocreacionBarcoBoss += gameTime.ElapsedGameTime.Milliseconds;
                         if (tiempocreacionBarcoBoss >= 2000 && NivelconBoss)
                         {
                             tiempocreacionBarcoBoss = 0;
                             Barco barcoboss = Game_Manager.GetInactiveBarcoBossObject();
                             // BossEnAccion keeps the boss from being placed again once it has
                             // started, even if it becomes inactive later. The boss is placed at
                             // radius 350, at an angle between -180 and 179 degrees.
                             if (barcoboss != null && !BossEnAccion)
                             {
                                 BossEnAccion = true;
                                 int angulo = randomangle.Next(-180, 180);
                                 Vector3 posicion = Vector3.Transform(Vector3.UnitX, Matrix.CreateRotationY(MathHelper.ToRadians(angulo)));
                                 posicion *= 350;
                                 barcoboss.PonerenEstadoInicial(posicion);
 
                             }

                         }

                    }

                    

                    // Background is requested every frame on regular levels. The gameplay song
                    // starts only when it is not already playing and the pirates alert is not
                    // showing.
                    Game_Manager.Play("Background");
                    
                    if (!Game_Manager.ContainMusicName("GamePlay Five Armie") && !Game_Manager.screenSprites.PiratesAlert)
                    {
                        
                        Game_Manager.Play("GamePlay Five Armie");
                    }
                }
                // The bonus song starts only once the bonus timer is running.
                if (Game_Manager.StartTiempo)
                {
                    if (Game_Manager.GameLevelSettings.Bonus)
                    {
                        Game_Manager.Play("BonusLevel Silly Fun");
                        
                    }
                   
                }

                if (estabainactivo)
                {
                    estabainactivo = false;
                    Game_Manager.StopSong("GameMenus Failing Defense");
                }

          
                // Releases Barco objects until BarcosCreados reaches the level total. The 5000 ms
                // timer resets even when no inactive Barco is free, so the next try waits another
                // 5 seconds.
                if (Game_Manager.BarcosCreados < Game_Manager.BarcosTotalNivel)
                {
                    tiempocreacionBarcos += gameTime.ElapsedGameTime.Milliseconds;

                    if (tiempocreacionBarcos >= 5000)
                    {
                        tiempocreacionBarcos = 0;
                        Barco barco = Game_Manager.GetInactiveBarcoObject();
                        if (barco != null)
                        {
                            // A Barco is placed only while fewer than BarcosSession are active,
                            // and BarcosCreados counts only Barco objects actually placed.
                            if (Game_Manager.GetCountActiveBarcosObjects() < Game_Manager.GameLevelSettings.BarcosSession)
                            {

                                Vector3 posicion = Vector3.Zero;

                                if (!Game_Manager.GameLevelSettings.Bonus)
                                {
                                    // Regular levels use an angle from -120 to 179 degrees on a
                                    // circle of radius 350. The bonus branch places each Barco at
                                    // x = its own DistBarcosAtaque and z = -200.
                                    int angulo = randomangle.Next(-120, 180);
                                    
                                    posicion = Vector3.Transform(Vector3.UnitX, Matrix.CreateRotationY(MathHelper.ToRadians(angulo)));
                                    posicion *= 350;
                                    barco.PonerenEstadoInicial(posicion);
                                }
                                else
                                {
                                    posicion = new Vector3(barco.DistBarcosAtaque, 0, -200);
                                    barco.PonerenEstadoInicial(posicion);
                                }


                                // A newly placed Barco ignores every Barco projectile, so its own
                                // shots do not hit it.
                                foreach (BallProjectile proyectil in Game_Manager.BallBarcosProyectiles)
                                {
                                    GameManager.DisableCollisions(barco.PhysicsBody, proyectil.PhysicsBody);
                                }

                                Game_Manager.BarcosCreados++;

                            }
                        }

                    }

                }


                // Converts ticks to seconds. The physics step is
                // capped at 1/60 s, so a 50 ms frame still advances the simulation by only 0.0167
                // s. Long frames slow the simulation down rather than letting bodies jump through
                // each other.
                float fElapsedTime = gameTime.ElapsedGameTime.Ticks / (float)TimeSpan.TicksPerSecond;

                if (fElapsedTime < 1f / 60f)
                    physicSystem.Integrate(fElapsedTime);
                else
                    physicSystem.Integrate(1f / 60f);

                if (Game_Manager.cielo != null)
                    Game_Manager.cielo.Update(gameTime);


                // Objects are updated in this order: cannons, then active projectiles, then player
                // and spectator, then Barco objects, then map, sprites, sun and particles.
                foreach (Cannon Can in Cannons)
                {
                    Can.Update(gameTime);
                }


                // Only active balls are updated. A ball that finds any collision goes straight to
                // its final state.
                foreach (BallProjectile bball in Game_Manager.BallBarcosProyectiles)
                {

                    if (bball.State == ReusableObjectStates.Activo)
                    {
                        bball.Update(gameTime);
                        if (bball.FindCollision() != null)
                            bball.PonerenEstadoFinal();
                    }
                }

                foreach (BallProjectile bball in Game_Manager.BallCannonsProyectiles)
                {

                    if (bball.State == ReusableObjectStates.Activo)
                    {
                        bball.Update(gameTime);
                        if (bball.FindCollision() != null)
                            bball.PonerenEstadoFinal();
                    }
                }



                if (Game_Manager.jugador != null)
                    Game_Manager.jugador.Update(gameTime);
                if (Game_Manager.espectador != null)
                    Game_Manager.espectador.Update(gameTime);

                bool hizocomprobacion = false;

                foreach (Barco b in Game_Manager.Barcos)
                {

                    if (b.State == ReusableObjectStates.Activo)
                        b.Update(gameTime);

                    // The boss check runs whatever the Barco's state is. A boss whose
                    // DestruccionCompleta is set is put in its final state, and the frame is
                    // marked so the win check below can use it.
                    if(b.IsBoss)
                    {
                        if(b.DestruccionCompleta)
                        {
                            hizocomprobacion = true;
                            b.PonerenEstadoFinal();
                        }
                    }
                }


                    if (Game_Manager.mapa != null)
                        Game_Manager.mapa.Update(gameTime, Cannons, Game_Manager.Barcos);

                    if (Game_Manager.screenSprites != null)
                        Game_Manager.screenSprites.Update(gameTime);

                    if (Game_Manager.sun != null)
                        Game_Manager.sun.Update(gameTime);

              
                


               
                    if (Game_Manager.explosionParticles != null)
                        Game_Manager.explosionParticles.Update(gameTime);

                    if (Game_Manager.explosionSmokeParticles != null)
                        Game_Manager.explosionSmokeParticles.Update(gameTime);

                    if (Game_Manager.projectileTrailParticles != null)
                        Game_Manager.projectileTrailParticles.Update(gameTime);

                    if (Game_Manager.smokePlumeParticles != null)
                        Game_Manager.smokePlumeParticles.Update(gameTime);

                    // && binds tighter than ||, so the game is lost either when no lives are left
                    // and a life was just taken, or when a regular level's timer reaches zero.
                    // Progress resets to level 1 with no gold or score, and the first cannon set.
                    if (Game_Manager.CantidadVidasIsla == 0 && Game_Manager.VidaQuitada || (!Game_Manager.GameLevelSettings.Bonus && Game_Manager.TiempoNivel.TotalSeconds <= 0))
                    {

                        Game_Manager.VidaQuitada = false;
                        Game_Manager.Oro = 0;
                        Game_Manager.Score = 0;
                        Game_Manager.TipoCannon = 1;
                        Game_Manager.CannonSetBuyiedActual = Game_Manager.CannonsSettings[0];
                        Game_Manager.BarcosCreados = 0;
                        Game_Manager.BarcosDestruidos = 0;
                        Game_Manager.NivelActual = 1;
                        this.ExitScreen();
                        Game_Manager.StopSong("BonusLevel Silly Fun");
                        Game_Manager.StopSong("GamePlay Five Armie");
                        Game_Manager.StopSong("Background");

                        Screen_Manager.AddScreen(new GameLostScreen(Game_Manager, Camera_Manager), ControllingPlayer);
                    }
                    else if (Game_Manager.VidaQuitada)
                    {
                        Game_Manager.VidaQuitada = false;
                        if (!Game_Manager.jugador.HasCamera)
                            terreno.SetCamara();

                        Game_Manager.StopSong("BonusLevel Silly Fun");
                        Game_Manager.StopSong("GamePlay Five Armie");
                        Game_Manager.StopSong("Background");

                        Screen_Manager.AddScreen(new LifeLostScreen(Game_Manager, Camera_Manager), ControllingPlayer);
                    }
                    else if ((Game_Manager.BarcosDestruidos >= Game_Manager.BarcosTotalNivel && !Game_Manager.screenSprites.PlayAnimCofre && !NivelconBoss) || (NivelconBoss && hizocomprobacion) || (Game_Manager.GameLevelSettings.Bonus && Game_Manager.BarcosTotalNivel <= Game_Manager.BarcosCreados && Game_Manager.TiempoNivel.TotalSeconds <= 0))
                    {
                        
                       
                        
                        Game_Manager.StopSong("BonusLevel Silly Fun");
                        Game_Manager.StopSong("GamePlay Five Armie");
                        Game_Manager.StopSong("Background");
                        BossEnAccion = false;

                        // Clears the boss's destroyed flag so the reused object does not end the
                        // next boss level at once.
                        if (NivelconBoss)
                        {
                            Barco barcoboss = Game_Manager.GetBarcoBossObject();
                            barcoboss.DestruccionCompleta = false;
                        }
                        Game_Manager.BarcosCreados = 0;
                        Game_Manager.BarcosDestruidos = 0;

                        if (!Game_Manager.GameLevelSettings.Bonus)
                            terreno.SetCamara();
                        // The cast drops the fraction, so 125.7 remaining seconds score as 125.
                        Game_Manager.screenSprites.EntrarScore((int)Game_Manager.TiempoNivel.TotalSeconds);
                        // After the last level, WonGameScreen is pushed on top of this screen.
                        // Otherwise this screen exits, the level number goes up, and
                        // LevelResumeScreen follows.
                        if (Game_Manager.NivelActual == Game_Manager.Niveles)
                        {
                            Screen_Manager.AddScreen(new WonGameScreen(Game_Manager, Camera_Manager), ControllingPlayer);
                        }
                        else
                        {
                            this.ExitScreen();

                            Game_Manager.VidaQuitada = false;

                            Game_Manager.BarcosCreados = 0;
                            Game_Manager.BarcosDestruidos = 0;

                            Game_Manager.NivelActual++;

                            Screen_Manager.AddScreen(new LevelResumeScreen(Game_Manager, Camera_Manager), ControllingPlayer);
                        }
                    }
                

            }
            else
                estabainactivo = true;


            // The terrain keeps updating even while the screen is inactive. The null check covers
            // the time after UnloadContent clears it.
            if (terreno != null)
                terreno.Update(gameTime);
        }


        /// <summary>
        /// Lets the game respond to player input. Unlike the Update method,
        /// this will only be called when the gameplay screen is active.
        /// </summary>
        public override void HandleInput(InputState input)
        {
            
            base.HandleInput(input);
            // ControllingPlayer must be set, because .Value on an empty nullable throws.
            int playerIndex = (int)ControllingPlayer.Value;

            KeyboardState keyboardState = input.CurrentKeyboardStates[playerIndex];

            GamePadState gamePadState = input.CurrentGamePadStates[playerIndex];


            // A gamepad counts as disconnected only if it was connected before, so keyboard-only
            // play never pauses by itself.
            bool gamePadDisconnected = !gamePadState.IsConnected &&
                                       input.GamePadWasConnected[playerIndex];

            // The game pauses either if the user presses the pause button, or if
            // they unplug the active gamepad. This requires us to keep track of
            // whether a gamepad was ever plugged in, because we don't want to pause
            // on PC if they are playing with a keyboard and have no gamepad at all!
            if (input.IsPauseGame(ControllingPlayer) || gamePadDisconnected)
            {
                Screen_Manager.AddScreen(new PauseMenuScreen(Game_Manager, Camera_Manager), ControllingPlayer);

                // With music on, only the three gameplay songs stop. With music off, all songs
                // stop.
                if (Game_Manager.MusicOn)
                {
                    Game_Manager.StopSong("BonusLevel Silly Fun");
                    Game_Manager.StopSong("GamePlay Five Armie");
                    Game_Manager.StopSong("Background");
                }
                else
                    Game_Manager.StopSongs();
            }
            else
            {
                // ResumeSongs is called on every frame that is not pausing, as long as music is
                // on.
                if (Game_Manager.MusicOn)
                    Game_Manager.ResumeSongs();


                // C switches to the first-person camera and gives it to the spectator. V switches
                // back to the follow camera and takes it away.
                if (input.IsNewKeyPress(Keys.C, ControllingPlayer.Value, out _))
                {
                    Camera_Manager.SetActiveCamera("fpCamera");
                    Game_Manager.espectador.HasCamera = true;

                        
                }

                if (input.IsNewKeyPress(Keys.V, ControllingPlayer.Value, out _))
                {
                    Camera_Manager.SetActiveCamera("followCamera");
                    Game_Manager.espectador.HasCamera = false;
                }


            }
            // Only the first cannon, and then only the first Barco, that holds the camera receives
            // input. The map and the terrain always get it.
            foreach (Cannon can in Cannons)
            {
                if (can.HasCamera)
                {
                    can.UpdateInput(input, ControllingPlayer.Value);
                    break;
                }
            }

            foreach (Barco b in Game_Manager.Barcos)
            {
                if (b.HasCamera)
                {
                    b.UpdateInput(input, ControllingPlayer.Value);
                    break;
                }
            }

            if (Game_Manager.mapa != null)
                Game_Manager.mapa.UpdateInput(input, ControllingPlayer.Value, Cannons);

           
            if (terreno != null)
                terreno.UpdateInput(input, ControllingPlayer.Value);

            // Stores the controlling player's index on the game manager.
            Game_Manager.PlayerIndexActual = (PlayerIndex)playerIndex;



        }


        /// <summary>
        /// Draws the gameplay screen.
        /// </summary>
        public override void Draw(GameTime gameTime)
        {
            // Shadows are turned off before anything is drawn in this pass.
            GameManager.ShadowsActive = false;


            // The water's pre-pass runs before bloom starts capturing the scene.
            if (Game_Manager.water != null)
            {
                Game_Manager.water.PreDraw(gameTime);
            }

            if (Game_Manager.bloom != null)
                Game_Manager.bloom.BeginDraw();

            if (Game_Manager.cielo != null)
            {
                Game_Manager.cielo.Draw(gameTime);
            }





            // Opaque scene objects are drawn first: sky, cannons, active Barco objects, active
            // balls, terrain and then water.
            foreach (Cannon c in Cannons)
            {
                c.Draw(gameTime);
            }

            foreach (Barco b in Game_Manager.Barcos)
            {
                if(b.State == ReusableObjectStates.Activo)
                   b.Draw(gameTime);
            }

            foreach (BallProjectile bb in Game_Manager.BallBarcosProyectiles)
            {
                if(bb.State == ReusableObjectStates.Activo)
                    bb.Draw(gameTime);
            }

            foreach (BallProjectile bb in Game_Manager.BallCannonsProyectiles)
            {
                if (bb.State == ReusableObjectStates.Activo)
                    bb.Draw(gameTime);
            }

          
          


            if (terreno != null)
            { 
                    terreno.Draw(gameTime);
            }

            if (Game_Manager.water != null)
            {
                Game_Manager.water.Draw(gameTime);
            }


            //Draw the translucent explosion and smoke particles on top.
         
                    Game_Manager.explosionParticles.SetCamera();
                    Game_Manager.explosionSmokeParticles.SetCamera();
                    Game_Manager.projectileTrailParticles.SetCamera();
                    Game_Manager.smokePlumeParticles.SetCamera();
                   
                

                    // The particle SetCamera calls above have no null checks, so they rely on
                    // LoadContent having created all four systems. The particles are drawn last in
                    // the 3D pass so they appear over the scene.
                    if (Game_Manager.explosionParticles != null)
                        Game_Manager.explosionParticles.Draw(gameTime);

                    if (Game_Manager.explosionSmokeParticles != null)
                        Game_Manager.explosionSmokeParticles.Draw(gameTime);

                    if (Game_Manager.projectileTrailParticles != null)
                        Game_Manager.projectileTrailParticles.Draw(gameTime);

                    if (Game_Manager.smokePlumeParticles != null)
                        Game_Manager.smokePlumeParticles.Draw(gameTime);


            // Sprites, the HUD and the map are drawn only while the screen is active. Barco
            // sprites and the screen sprites share one SpriteBatch, and the map is drawn after
            // End.
            if (IsActive)
            {
                Screen_Manager.SpriteBatch.Begin();

                foreach (Barco b in Game_Manager.Barcos)
                {
                    if (b.State == ReusableObjectStates.Activo)
                    {
                        b.DrawSprites(gameTime);
                    }
                }





                if (Game_Manager.screenSprites != null)
                    Game_Manager.screenSprites.Draw(gameTime);
               
               
                Screen_Manager.SpriteBatch.End();

                if (Game_Manager.mapa != null)
                    Game_Manager.mapa.Draw(gameTime);
            }
          

            // Bloom closes its capture and draws the processed scene, and then the base class
            // draws.
            if (Game_Manager.bloom != null)
            {
                Game_Manager.bloom.EndDraw();
                Game_Manager.bloom.Draw(gameTime);
            }
            
          
            
              base.Draw(gameTime);
        }


        #endregion

        /// <summary>
        /// If the terrain holds the camera, it is taken back and given to CannonSelected.
        /// </summary>
        public void Continuar()
        {
            if (terreno.HasCamera)
            {
                terreno.HasCamera = false;
                CannonSelected.SetCamara();
            }
        }
    }
}
