/*
 * Holds shared game state for a game with ships, cannonballs and an island whose health can run
 * out: sound switches and tracked cues, brightness, island health and lives, the current level,
 * gold, score, cannon and boss catalogues, and lists of reusable ships and projectiles. The
 * constructor fills the cannon and boss catalogues, selects the first cannon and sets up wind and
 * fog. Music cues started through Play are kept in cueStreamSongs, so the MusicOn setter can pause
 * or resume all of them. 3D effect cues are tracked so that Update, called once per frame, can
 * dispose them after they stop. The pool getters only search lists that other code fills, and the
 * two collision helpers are static. CannonSetting and BarcoBossSetting are plain property bags
 * used by the catalogues.
 */
using System;
using System.Collections.Generic;
using PiratesAttack.Particle3D;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using PiratesAttackLibs;
using PiratesAttackLibs.Bases;
using PiratesAttack.Sun;
using PiratesAttack.Bloom;
using PiratesAttack.PhysicObjects;

namespace PiratesAttack
{
    public class GameManager
    {                    
        /*******************************************************
        VARIABLES
        *******************************************************/
        #region VARIABLES

        public IEContentManager Content { get; set; }


        /*******************************************************
                                AUDIO
        *******************************************************/
        #region AUDIO

        private bool _MusicOn = true;
        /// <summary>
        /// Turning music off pauses every tracked song rather than stopping it, so turning it back
        /// on resumes from the same point. Play and GetCue also check this flag before creating new
        /// music cues.
        /// </summary>
        public bool MusicOn 
        {
            get { return _MusicOn; }
            set 
            {
                _MusicOn = value;
                if (value)
                    ResumeSongs();
                else
                    PauseSongs();
            }
        }

        private bool _SonidoOn = true;
        /// <summary>
        /// Gates only PlaySound and PlaySound3D. Unlike MusicOn, changing it does not touch cues
        /// that are already playing.
        /// </summary>
        public bool SonidoOn 
        {
            get { return _SonidoOn; }
            set 
            {
                _SonidoOn = value;
            }
        }
        
        private bool _VibracionOn = true;
        public bool VibracionOn 
        {
            get { return _VibracionOn; }
            set
            {
                _VibracionOn = value;
            }
        }

        private SoundBank sound;
        /// <summary>
        /// 3D effect cues created by PlaySound3D. Update disposes them once they report IsStopped.
        /// </summary>
        private List<Cue> cueSounds = new List<Cue>();
        /// <summary>
        /// Scratch list reused by Update each frame to collect stopped cues before removing them
        /// from cueSounds.
        /// </summary>
        private List<Cue> cueSoundsDelete = new List<Cue>();
        /// <summary>
        /// Music cues started by Play. A name appears at most once, because Play refuses a name
        /// that is already in the list.
        /// </summary>
        public List<Cue> cueStreamSongs = new List<Cue>();

        public AudioCategory gearsCategory;

        private bool vibrationactive = false;
        /// <summary>
        /// Milliseconds accumulated by Update while vibrationactive is true. It resets to zero at
        /// 500.
        /// </summary>
        private double tiempovibration = 0;
        #endregion

        /*******************************************************
                                SETTINGS
        *******************************************************/

        public bool StartTiempo = true;

        private float _Brillo = 1f;
        /// <summary>
        /// Values are clamped to the range 0 to 2, so setting 2.5 stores 2 and setting -1 stores 0.
        /// </summary>
        public float Brillo 
        {
            get{ return _Brillo; }
            set 
            {
                _Brillo = value;
                if (_Brillo > 2.0f) 
                    _Brillo = 2.0f;

                if (_Brillo < 0f) 
                    _Brillo = 0f;
            } 
        }

        /// <summary>
        /// Scales the selected cannon's TiempoCarga by 1000. For example, the default cannons have
        /// TiempoCarga 5, which gives 5000.
        /// </summary>
        public float TiempoCannonLoad
        {
            get{ return this.CannonSetBuyiedActual.TiempoCarga * 1000f; }
        }

        #region NIVELES, TIPOS Y CANTIDADES
        /// <summary>
        /// Hours, minutes and seconds constructor, so this is sixty minutes.
        /// </summary>
        public TimeSpan TiempoNivel = new TimeSpan(0, 60, 0); 

        public uint TipoCannon = 1;
        public uint Niveles = 9;

        private int _VidaIsla = 100;
        /// <summary>
        /// Health values at or below zero cost one life, raise VidaQuitada and refill health to
        /// Vida. For example, with 100 health and 3 lives, setting -5 leaves 2 lives and 100
        /// health.
        /// </summary>
        public int VidaIsla { 
            get { return _VidaIsla; }
            set 
            {
                _VidaIsla = value;

                if (_VidaIsla <= 0)
                {
                    CantidadVidasIsla -= 1;
                    
                    // Nothing in this class clears this flag, so it stays true until other code
                    // resets it.
                    VidaQuitada = true;

                    _VidaIsla = Vida;
                }
            } 
        }

        private ushort _NivelActual = 1;
        public ushort NivelActual { 
            get { return _NivelActual;}
            set 
            {
                _NivelActual = value;
                // Changing level goes through the VidaIsla setter, so health is reset to Vida
                // without costing a life.
                VidaIsla = Vida;
            } 
        }
        /// <summary>
        /// Sums the four per-type ship counts of the current GameLevelSettings, so
        /// GameLevelSettings must be assigned before this is read.
        /// </summary>
        public uint BarcosTotalNivel
        {
            get
            {
                return this.GameLevelSettings.BarcosNivelTipo1
                     + this.GameLevelSettings.BarcosNivelTipo2
                     + this.GameLevelSettings.BarcosNivelTipo3
                     + this.GameLevelSettings.BarcosNivelTipo4;
            }
        }
        #endregion

        #region OTROS
        /// <summary>
        /// Default refill value for VidaIsla after a life is lost or the level changes.
        /// </summary>
        public int Oro = 0;
        public int Vida = 100;

        /// <summary>
        /// Decremented by the VidaIsla setter. Nothing here stops it from going below zero.
        /// </summary>
        public int CantidadVidasIsla = 3;

        /// <summary>
        /// Cannon currently in use. The constructor sets it to catalogue entry 0, and
        /// GetCannonSettingBuyied replaces it.
        /// </summary>
        public CannonSetting CannonSetBuyiedActual;

        public List<CannonSetting> CannonsSettings;
        public List<BarcoBossSetting> BarcosBossSettings;

        public List<BallProjectile> BallBarcosProyectiles;
        public List<BallProjectile> BallCannonsProyectiles;
        public List<Barco> Barcos;

        public Bloom.Bloom bloom;

        public Sun.Sun sun;
        public NieblaParametros niebla;

        public Jugador jugador;
        public Espectador espectador;

        public Water water;
        public SkyBox cielo;
        public Mapa mapa;
        public ScreenSprites screenSprites;

        public Vector3 Target = Vector3.Zero;

        public int Score;
        public bool VidaQuitada = false;

        #region BARCOS
        public int DistBarcosAtaque = 130;
        public int DistBarcosVelocidadLenta = 200;

        public int DistBarcosAtaqueBonus1 = -20;
        public int DistBarcosAtaqueBonus2 = -40;
        public int DistBarcosAtaqueBonus3 = -60;

        public int DistBarcosVelocidadLentaBonus = 180;

        public int BarcosCreados = 0;
        public int BarcosDestruidos = 0;
        #endregion

        public PiratesAttackLibs.LevelSettings GameLevelSettings;
        public NieblaParametros Niebla;
        public WindParametros Viento;

        private PlayerIndex playerindex;

        #region SINCRONIZACION
        public PlayerIndex PlayerIndexActual
        {
            get { return this.playerindex; }
            set { this.playerindex = value; }
        }

        #endregion

        #region VFX
        public ParticleSystem explosionParticles;
        public ParticleSystem explosionSmokeParticles;
        public ParticleSystem projectileTrailParticles;
        public ParticleSystem smokePlumeParticles;
        #endregion

        int countalert = 0;
        public int Countalert
        {
            get { return countalert; }
            set { countalert = value; }
        }

        /// <summary>
        /// Static, so these values are shared by every GameManager instance and can be read without
        /// one.
        /// </summary>
        public static int frameRate = 0;

        public static bool ShadowsActive = false;
        public static bool DistortActive = false;
        
        #endregion
        #endregion


        #region INIT

        /// <summary>
        /// The sound bank can be null. PlaySound checks for that, but the other audio methods call
        /// it directly.
        /// </summary>
        public GameManager(SoundBank soundBank, AudioCategory gearsCategory)
        {
            sound = soundBank;
            this.gearsCategory = gearsCategory;

            #region VIENTO
            // Wind parameters are written field by field on the Viento member.
            Viento.WindDirection = new Vector3(1, 0, 1);
            Viento.WindWaveSize = 5;
            Viento.WindRandomness = 10;
            Viento.WindSpeed = 2;
            Viento.WindAmount = 0.02f;
            #endregion

            #region CONFIG CANNONES
            // Each Index equals the entry's position in the list, and GetCannonSettingBuyied
            // relies on that because it indexes the list directly. Only entry 0 starts bought, at
            // cost 0. The Doble entries (2, 5 and 8) have lower Destruccion than their neighbours.
            CannonsSettings = new List<CannonSetting>();
            CannonsSettings.Add(
                new CannonSetting()
                {
                    Index = 0,
                    NombreModel = "cannonI",
                    TiempoCarga = 5,
                    Destruccion = 10,
                    Costo = 0,
                    Comprado = true,
                    Doble = false
                });
            
            CannonsSettings.Add(
                new CannonSetting()
                {
                    Index = 1,
                    NombreModel = "cannonII",
                    TiempoCarga = 5,
                    Destruccion = 11,
                    Costo = 50,
                    Comprado = false,
                    Doble = false
                });

            CannonsSettings.Add(
                new CannonSetting()
                {
                    Index =2,
                    NombreModel = "cannonIII",
                    TiempoCarga = 5,
                    Destruccion = 6,
                    Costo = 50,
                    Comprado = false,
                    Doble = true
                });

            CannonsSettings.Add(
                new CannonSetting()
                {
                    Index = 3,
                    NombreModel = "cannonIV",
                    TiempoCarga = 5,
                    Destruccion = 13,
                    Costo = 50,
                    Comprado = false,
                    Doble = false
                });
            
            CannonsSettings.Add(
                new CannonSetting()
                {
                    Index = 4,
                    NombreModel = "cannonV",
                    TiempoCarga = 5,
                    Destruccion = 14,
                    Costo = 50,
                    Comprado = false,
                    Doble = false
                });

            CannonsSettings.Add(
                new CannonSetting()
                {
                    Index = 5,
                    NombreModel = "cannonVI",
                    TiempoCarga = 5,
                    Destruccion = 8,
                    Costo = 50,
                    Comprado = false,
                    Doble = true
                });
            
            CannonsSettings.Add(
                new CannonSetting()
                {
                    Index = 6,
                    NombreModel = "cannonVII",
                    TiempoCarga = 5,
                    Destruccion = 18,
                    Costo = 90,
                    Comprado = false,
                    Doble = false
                });
            
            CannonsSettings.Add(
                new CannonSetting()
                {
                    Index = 7,
                    NombreModel = "cannonVIII",
                    TiempoCarga = 5,
                    Destruccion = 20,
                    Costo = 110,
                    Comprado = false,
                    Doble = false
                });

            CannonsSettings.Add(
                new CannonSetting()
                {
                    Index = 8,
                    NombreModel = "cannonIX",
                    TiempoCarga = 5,
                    Destruccion = 12,
                    Costo = 120,
                    Comprado = false,
                    Doble = true
                });
            #endregion

            #region CONFIG BARCOS BOSS
            // Entries are matched to levels by SalidaNivel value, not by list order, so levels 2,
            // 5, 7 and 9 have a boss and every other level gets null from
            // GetBarcoBossSettingNivelActual.
            BarcosBossSettings = new List<BarcoBossSetting>();

            BarcosBossSettings.Add(
                new BarcoBossSetting()
                {
                    NombreCapitan = "Lieutenant Smith-Brown",
                    SalidaNivel = 2,
                    Textura = "T_Ship Boss",
                    Bandera = "Boss1",
                    Vida = 200
                });

            BarcosBossSettings.Add(
                new BarcoBossSetting()
                {
                    NombreCapitan = "Commander Lee-Wilson",
                    SalidaNivel = 7,
                    Textura = "T_Ship Boss",
                    Bandera = "Boss2",
                    Vida = 800
                });

            BarcosBossSettings.Add(
                new BarcoBossSetting()
                {
                    NombreCapitan = "Captain Martin-Patel",
                    SalidaNivel = 5,
                    Textura = "T_Ship Boss",
                    Bandera = "Boss3",
                    Vida = 1000
                });

            BarcosBossSettings.Add(
                new BarcoBossSetting()
                {
                    NombreCapitan = "Commodore Taylor-Wong",
                    SalidaNivel = 9,
                    Textura = "T_Ship Boss",
                    Bandera = "Boss4",
                    Vida = 1200
                });
            #endregion

            CannonSetBuyiedActual = CannonsSettings[0];

            // The numbers are only initial capacities. All three lists start empty, and the
            // getters below return null until other code adds objects.
            BallBarcosProyectiles = new List<BallProjectile>(8);

            BallCannonsProyectiles = new List<BallProjectile>(14);

            Barcos = new List<Barco>(4);
            
            // Only the lowercase niebla is filled here. The Niebla field keeps its default value.
            // Fog runs from distance 200 to 800.
            niebla.FogColor = Color.WhiteSmoke;
            niebla.FogStart = 200.0f;
            niebla.FogEnd = 800.0f;
            niebla.FogEnabled = true;
        }


        #endregion



        #region AUDIO

        /// <summary>
        /// Fire-and-forget: the cue is played through the sound bank and not tracked, so nothing
        /// here needs to dispose it. Does nothing when sound is off or no sound bank was supplied.
        /// </summary>
        public void PlaySound(string soundName)
        {
            if (SonidoOn)
            {
                if (sound != null)
                    sound.PlayCue(soundName); 
            }
        }

        /// <summary>
        /// Returns null in three cases: music is off, a cue with this name is already tracked, or
        /// the sound bank gives no cue. Otherwise the cue is tracked, so StopSongs, StopSong,
        /// PauseSongs and ResumeSongs can reach it, and then it is started.
        /// </summary>
        public Cue Play(string soundName)
        {
            if (MusicOn)
            {
                if (!ContainMusicName(soundName))
                {
                    Cue cue = sound.GetCue(soundName);
                    if (cue != null)
                    {
                        cueStreamSongs.Add(cue);
                        cue.Play();
                        return cue;
                    }
                    else
                        return null;
                }
                else return null;
            }
            else
                return null;
        }

        /// <summary>
        /// Checks only whether a cue with this name is tracked, whatever its playback state. A
        /// paused song still counts, so Play will not start a second copy.
        /// </summary>
        public bool ContainMusicName(string soundName)
        {
            bool encontrado = false;

            foreach (var item in cueStreamSongs)
            {
                if (item.Name == soundName)
                {
                    encontrado = true;
                    break;
                }
            }

            return encontrado;
        }

        /// <summary>
        /// Only the first tracked cue with the name is examined. A tracked but paused or stopped
        /// cue gives false, as does a name that is not tracked.
        /// </summary>
        public bool IsPlayingMusic(string soundName)
        {
            bool encontrado = false;

            foreach (var item in cueStreamSongs)
            {
                if (item.Name == soundName)
                {
                    if (item.IsPlaying)                     
                        encontrado = true;
                    break;
                }
            }

            return encontrado;
        }

        /// <summary>
        /// Recupera un sonido y lo retorna
        /// </summary>
        /// <param name="soundName"></param>
        public Cue GetCue(string soundName)
        {
            // Gated by MusicOn even though the cue may be any sound. The returned cue is not
            // tracked, so the caller owns it and must stop and dispose it.
            if (MusicOn)
            {
                return sound.GetCue(soundName);
            }
            else
                return null;
        }

        /// <summary>
        /// Detiene un sonido
        /// </summary>
        /// <param name="cue"></param>
        public void StopSound(Cue cue) 
        {
            // A null cue, or one that is neither playing nor paused, is ignored. Otherwise the cue
            // stops at once without its release phase.
            if (cue != null)
                if (cue.IsPlaying || cue.IsPaused) 
                    cue.Stop(AudioStopOptions.Immediate); 
        }

        /// <summary>
        /// Pausa un sonido
        /// </summary>
        /// <param name="cue"></param>
        public void PauseSound(Cue cue) 
        {
            // Only a cue that is currently playing is paused, so calling this twice is harmless.
            if (cue != null)
                if (cue.IsPlaying) 
                    cue.Pause(); 
        }

        /// <summary>
        /// Resume un sonido
        /// </summary>
        /// <param name="cue"></param>
        public void ResumeSound(Cue cue) 
        {
            // No state check is made here. ResumeSongs checks IsPaused before calling this.
            cue.Resume(); 
        }

        /// <summary>
        /// Reproduce un sonido en 3D, toma en cuenta la distancia
        /// </summary>
        /// <param name="soundName"></param>
        /// <param name="distance"></param>
        public void PlaySound3D(string soundName, float distance)
        {
            if (SonidoOn)
            {
                // A new cue is created on every call, so overlapping plays of the same effect are
                // independent. Each cue is added to cueSounds so Update can dispose it after it
                // ends.
                Cue cue = sound.GetCue(soundName);

                cueSounds.Add(cue);                

                // The Distance variable is set before Play so the cue starts with that value.
                cue.SetVariable("Distance", distance);
                cue.Play();
            }
        }

        public void StopSongs()
        {
            // Each cue is stopped before it is disposed. The list is cleared only after the loop,
            // because removing entries inside the loop would shift the indexes being walked.
            for (int i = 0; i < cueStreamSongs.Count; i++)
            {
                this.StopSound(cueStreamSongs[i]);
                cueStreamSongs[i].Dispose();
            }
            cueStreamSongs.Clear();
        }

        /// <summary>
        /// Removes only the first tracked cue with this name. The break also stops the loop from
        /// reading the index that RemoveAt has just shifted.
        /// </summary>
        public void StopSong(string name)
        {
            int index = 0;
            while (index < cueStreamSongs.Count)
            {
                if (cueStreamSongs[index].Name == name)
                {
                    this.StopSound(cueStreamSongs[index]);
                    cueStreamSongs[index].Dispose();
                    cueStreamSongs.RemoveAt(index);
                    break;
                }
                index++;
            }
        }

        /// <summary>
        /// Called by the MusicOn setter when music is turned off.
        /// </summary>
        public void PauseSongs()
        {
            for (int i = 0; i < cueStreamSongs.Count; i++)
                PauseSound(cueStreamSongs[i]);
        }

        /// <summary>
        /// Only paused cues are resumed, so songs that were stopped or never paused are left alone.
        /// </summary>
        public void ResumeSongs()
        {
            for (int i = 0; i < cueStreamSongs.Count; i++)
                if (cueStreamSongs[i].IsPaused)
                    ResumeSound(cueStreamSongs[i]);
        }

        #endregion
        #region GamePAD

        public void SetGamePadVibration(bool on)
        {
        }
        #endregion
        /*******************************************************
                                UPDATE
        *******************************************************/
        #region UPDATES

        /// <summary>
        /// Refresca estado de sonidos(reproducciones)
        /// Refresca estado de vibraciones de los gamepad
        /// </summary>
        /// <param name="gametime"></param>
        public void Update(GameTime gametime)
        {
            // Stopped cues are collected first and removed in a second pass, because removing from
            // cueSounds while looping over it would skip entries.
            cueSoundsDelete.Clear();
            
            for (int i = 0; i < cueSounds.Count; i++)
                if (cueSounds[i].IsStopped)
                    cueSoundsDelete.Add(cueSounds[i]);
            
            for (int i = 0; i < cueSoundsDelete.Count; i++)
            {
                cueSounds.Remove(cueSoundsDelete[i]);
                cueSoundsDelete[i].Dispose();
            }

            // After at least 500 ms of accumulated frame time, the timer resets and vibration is
            // switched off. For example, frames of 16 ms reach 512 on the 32nd frame.
            if (vibrationactive)
            {
                tiempovibration += gametime.ElapsedGameTime.TotalMilliseconds;
                if (tiempovibration >= 500)
                {
                    tiempovibration = 0;
                    SetGamePadVibration(false);
                }
            }
        }
        #endregion
        #region PHYSIC

        /// <summary>
        /// Marks the two bodies as not colliding with each other by adding each skin to the other's
        /// NonCollidables. The relation is kept symmetric, and the Contains checks keep repeated
        /// calls from adding duplicates. Null bodies or skins make this a no-op.
        /// </summary>
        public static void DisableCollisions(JigLibX.Physics.Body rb0, JigLibX.Physics.Body rb1)
        {
            if (rb0 != null && rb1 != null)
            {
                if (rb0.CollisionSkin == null || rb1.CollisionSkin == null)
                    return;

                if (!rb0.CollisionSkin.NonCollidables.Contains(rb1.CollisionSkin))
                    rb0.CollisionSkin.NonCollidables.Add(rb1.CollisionSkin);

                if (!rb1.CollisionSkin.NonCollidables.Contains(rb0.CollisionSkin))
                    rb1.CollisionSkin.NonCollidables.Add(rb0.CollisionSkin);                       
            }
        }

        /// <summary>
        /// Undoes DisableCollisions for the pair, removing each skin from the other's list when it
        /// is present. Null bodies or skins make this a no-op.
        /// </summary>
        public static void EnabledCollisions(JigLibX.Physics.Body rb0, JigLibX.Physics.Body rb1)
        {
            if (rb0 != null && rb1 != null)
            {
                if (rb0.CollisionSkin == null || rb1.CollisionSkin == null)
                    return;

                if (rb0.CollisionSkin.NonCollidables.Contains(rb1.CollisionSkin))
                    rb0.CollisionSkin.NonCollidables.Remove(rb1.CollisionSkin);

                if (rb1.CollisionSkin.NonCollidables.Contains(rb0.CollisionSkin))
                    rb1.CollisionSkin.NonCollidables.Remove(rb0.CollisionSkin);
            }
        }
        #endregion

        /*******************************************************
                    RESULT: BOLA DE CANON OBJETO INACTIVO
        *******************************************************/
        #region GET REUSEBLE OBJECTS

        public BallProjectile GetInactiveBallBarcosProyectilObject()
        {
            // Stays -1 when no free object is found, and that case returns null.
            int i = -1;

            for (int k = 0; k < BallBarcosProyectiles.Count; k++)
            {
                // The Inactivo state marks an object as free to reuse. This returns the first free
                // one, or null when every object in the pool is busy.
                if (this.BallBarcosProyectiles[k].State == ReusableObjectStates.Inactivo)
                {
                    i = k;
                    break;
                }
            }

            if (i > -1)
                return BallBarcosProyectiles[i];
            else
                return null;
        }

        /// <summary>
        /// Same first-free search as above, over the cannon projectile list.
        /// </summary>
        public BallProjectile GetInactiveBallCannonsProyectilObject()
        {
            int i = -1;

            for (int k = 0; k < BallCannonsProyectiles.Count; k++)
            {
                if (this.BallCannonsProyectiles[k].State == ReusableObjectStates.Inactivo)
                {
                    i = k;
                    break;
                }
            }

            if (i > -1)
                return BallCannonsProyectiles[i];
            else
                return null;
        }

        /// <summary>
        /// Skips boss ships, so a free boss is never handed out as an ordinary ship.
        /// GetInactiveBarcoBossObject does the opposite.
        /// </summary>
        public Barco GetInactiveBarcoObject()
        {
            int i = -1;

            for (int k = 0; k < Barcos.Count; k++)
            {
                if (this.Barcos[k].State == ReusableObjectStates.Inactivo && !this.Barcos[k].IsBoss)
                {
                    i = k;
                    break;
                }
            }

            if (i > -1)
                return Barcos[i];
            else
                return null;
        }

        /// <summary>
        /// Returns 0 for an empty list.
        /// </summary>
        public int GetCountActiveBarcosObjects()
        {
            int cuantos = 0;

            for (int k = 0; k < Barcos.Count; k++)
            {
                // Only ordinary ships in the Activo state are counted. Bosses are left out.
                if (this.Barcos[k].State == ReusableObjectStates.Activo && !this.Barcos[k].IsBoss)
                {
                    cuantos++;
                }
            }
            return cuantos;
        }

        /// <summary>
        /// Returns the first boss ship in the Inactivo state, or null.
        /// </summary>
        public Barco GetInactiveBarcoBossObject()
        {
            int i = -1;

            for (int k = 0; k < Barcos.Count; k++)
            {
                if (this.Barcos[k].State == ReusableObjectStates.Inactivo && this.Barcos[k].IsBoss)
                {
                    i = k;
                    break;
                }
            }

            if (i > -1)
                return Barcos[i];
            else
                return null;
        }

        /// <summary>
        /// Returns the first ship flagged as a boss whatever its state, so an active boss is also
        /// found. Returns null when the list holds no boss.
        /// </summary>
        public Barco GetBarcoBossObject()
        {
            int i = -1;

            for (int k = 0; k < Barcos.Count; k++)
            {
                if (this.Barcos[k].IsBoss)
                {
                    i = k;
                    break;
                }
            }

            if (i > -1)
                return Barcos[i];
            else
                return null;
        }

        /// <summary>
        /// Linear search for the first catalogue entry whose SalidaNivel equals NivelActual. For
        /// example, level 5 finds the third entry and level 3 finds nothing, so the result is null.
        /// </summary>
        public BarcoBossSetting GetBarcoBossSettingNivelActual()
        {
            BarcoBossSetting bs = null;
            for (int i = 0; i < this.BarcosBossSettings.Count; i++)
            {
                if (this.BarcosBossSettings[i].SalidaNivel == this.NivelActual)
                {
                    bs = this.BarcosBossSettings[i];
                    break;
                }
            }

            return bs;
        }

        #endregion

        #region CONFIGURATION

        /// <summary>
        /// Selects the catalogue entry at this position as the current cannon as a side effect,
        /// which also changes TiempoCannonLoad. Comprado is not consulted. An index outside 0 to 8
        /// throws, because the list indexer is used directly.
        /// </summary>
        public CannonSetting GetCannonSettingBuyied(int index)
        {
            this.CannonSetBuyiedActual = CannonsSettings[index];
            return CannonSetBuyiedActual;
        }
        #endregion

        #region CONE
        /// <summary>
        /// Both directions are normalized, so their dot product is the cosine of the angle between
        /// the point and the cone axis. The test compares it with the cosine of coneAngle in
        /// degrees, measured from the axis. With coneAngle 30 the limit is about 0.866, so a point
        /// 45 degrees off the axis, with a dot product of about 0.707, is outside.
        /// </summary>
        public bool IsInsideCone(Vector3 point, Vector3 coneOrigin, Vector3 coneTarget, float coneAngle)
        {
            Vector3 pointInCone = Vector3.Normalize(point - coneOrigin);
            Vector3 coneDir = Vector3.Normalize(coneTarget - coneOrigin);

            return Vector3.Dot(pointInCone, coneDir) >= Math.Cos(MathHelper.ToRadians(coneAngle));
        }
        #endregion
    }

    /// <summary>
    /// One entry of the cannon catalogue built in the GameManager constructor. TiempoCarga feeds
    /// TiempoCannonLoad, and Index matches the list position.
    /// </summary>
    public class CannonSetting
    {
        int index;
        public int Index
        {
            get { return index; }
            set { index = value; }
        }
        string nombre;
        public string NombreModel
        {
            get { return nombre; }
            set { nombre = value; }
        }
        bool comprado = false;
        public bool Comprado
        {
            get { return comprado; }
            set { comprado = value; }
        }

        int tiempocarga;
        public int TiempoCarga
        {
            get { return tiempocarga; }
            set { tiempocarga = value; }
        }
        int destruccion;
        public int Destruccion
        {
            get { return destruccion; }
            set { destruccion = value; }
        }

        int costo;
        public int Costo
        {
            get { return costo; }
            set { costo = value; }
        }

        bool doble;
        public bool Doble
        {
            get { return doble; }
            set { doble = value; }
        }
    }

    /// <summary>
    /// One boss ship entry. SalidaNivel has the same ushort type as NivelActual and is compared
    /// with it to choose the boss for a level.
    /// </summary>
    public class BarcoBossSetting
    {
        private string nombrecapitan;
        public string NombreCapitan
        {
            get { return nombrecapitan; }
            set { nombrecapitan = value; }
        }

        private ushort salida;
        public ushort SalidaNivel
        {
            get { return salida; }
            set { salida = value; }
        }

        private string textura;
        public string Textura
        {
            get { return textura; }
            set { textura = value; }
        }

        private string bandera;
        public string Bandera
        {
            get { return bandera; }
            set { bandera = value; }
        }

        private int vida;
        public int Vida
        {
            get { return vida; }
            set { vida = value; }
        }
    }
}
