/*
 * Holds one level's configuration as plain settable properties and one public field: landscape
 * name, defence placements, level number and bonus flag, ship counts and hit points per type,
 * per-session ship counts and intervals, and the cannon route graph. It runs no logic of its own
 * beyond what the setters do and the name derived from the level number. Other code fills these
 * values and reads them back. The constructor only prepares the two defence lists; everything else
 * keeps its default.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;

namespace PiratesAttackLibs
{
    public class LevelSettings
    {
        /// <summary>
        /// Stored as ushort, so level numbers range from 0 to 65535.
        /// </summary>
        private ushort _Level;
        private bool _Bonus;

        /*Landscape*/
        private string _landscapeName;
        public string LandscapeName
        {
            get { return _landscapeName; }
            set { _landscapeName = value; }
        }

        /// <summary>
        /// The constructor starts this as an empty list; the setter stores whatever reference it is
        /// given, so after a set the list is shared with the caller or may be null.
        /// </summary>
        private List<Vector3> _defensaPositions;
        public List<Vector3> DefensaPositions
        {
            get { return _defensaPositions; }
            set { _defensaPositions = value; }
        }

        /// <summary>
        /// Kept in its own list apart from the positions; nothing in this class keeps the two lists
        /// the same length.
        /// </summary>
        private List<Matrix> _defensaOrientations;
        public List<Matrix> DefensaOrientations
        {
            get { return _defensaOrientations; }
            set { _defensaOrientations = value; }
        }


        /*LEVEL*/
        public ushort Level
        {
            get { return _Level; }
            set { _Level = value; }
        }
        public bool Bonus
        {
            get { return _Bonus; }
            set { _Bonus = value; }
        }
        /// <summary>
        /// Built from Level on every read, with no backing field, so it cannot be set; for example,
        /// Level 3 gives "maplevel_3.jpg".
        /// </summary>
        public string MaplevelName
        {
            get { return "maplevel_" + Level + ".jpg"; }
        }

        private uint _BarcosNivelTipo1;
        public uint BarcosNivelTipo1
        {
            get { return _BarcosNivelTipo1; }
            set 
            {
                if (value < _BarcosSession) _BarcosNivelTipo1 = _BarcosSession;
                _BarcosNivelTipo1 = value;  
            }
        }
        private uint _BarcosNivelTipo2;
        public uint BarcosNivelTipo2
        {
            get { return _BarcosNivelTipo2; }
            set
            {
                if (value < _BarcosSession) _BarcosNivelTipo2 = 0;
                _BarcosNivelTipo2 = value;
            }
        }
        private uint _BarcosNivelTipo3;
        public uint BarcosNivelTipo3
        {
            get { return _BarcosNivelTipo3; }
            set
            {
                if (value < _BarcosSession) _BarcosNivelTipo3 = 0;
                _BarcosNivelTipo3 = value;
            }
        }
        private uint _BarcosNivelTipo4;
        public uint BarcosNivelTipo4
        {
            get { return _BarcosNivelTipo4; }
            set
            {
                if (value < _BarcosSession) _BarcosNivelTipo4 = 0;
                _BarcosNivelTipo4 = value; 
            }
        }

        /// <summary>
        /// Each ship type's hit points default to 100 until set, while the ship counts above
        /// default to 0.
        /// </summary>
        private uint _VidaBarcosNivelTipo1 = 100; //inicializar
        public uint VidaBarcosNivelTipo1
        {
            get { return _VidaBarcosNivelTipo1; }
            set { _VidaBarcosNivelTipo1 = value; }
        }
        private uint _VidaBarcosNivelTipo2 = 100;//inicializar
        public uint VidaBarcosNivelTipo2
        {
            get { return _VidaBarcosNivelTipo2; }
            set { _VidaBarcosNivelTipo2 = value; }
        }
        private uint _VidaBarcosNivelTipo3 = 100;//inicializar
        public uint VidaBarcosNivelTipo3
        {
            get { return _VidaBarcosNivelTipo3; }
            set { _VidaBarcosNivelTipo3 = value; }
        }
        private uint _VidaBarcosNivelTipo4 = 100;//inicializar
        public uint VidaBarcosNivelTipo4
        {
            get { return _VidaBarcosNivelTipo4; }
            set { _VidaBarcosNivelTipo4 = value; }
        }

        private uint _BarcosSession;
        public uint BarcosSession
        {
            get { return _BarcosSession; }
            set { _BarcosSession = value; }
        }
        private uint _IntervaloSession;
        public uint IntervaloSession
        {
            get { return _IntervaloSession; }
            set { _IntervaloSession = value; }
        }

        private uint _BarcosMercantesSession;
        public uint BarcosMercantesSession
        {
            get { return _BarcosMercantesSession; }
            set { _BarcosMercantesSession = value; }
        }
        private uint _IntervaloMercantesSession;
        public uint IntervaloMercantesSession
        {
            get { return _IntervaloMercantesSession; }
            set { _IntervaloMercantesSession = value; }
        }

        /// <summary>
        /// Public field with no initializer that the constructor does not set, so it stays null
        /// until a caller assigns a GrafoCannons.
        /// </summary>
        public GrafoCannons GrafoCaminosXcannons;

        /// <summary>
        /// Creates empty defence lists so callers can add to them right away; the numeric settings
        /// keep their defaults, and the landscape name stays null.
        /// </summary>
        public LevelSettings()
        {
            _defensaPositions = new List<Vector3>();
            _defensaOrientations = new List<Matrix>();
        }
    }
}
