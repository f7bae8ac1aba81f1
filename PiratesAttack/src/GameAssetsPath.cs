namespace PiratesAttack
{
    /// <summary>
    /// Carpetas de los recursos; el IEContentManager se crea con raiz vacia, asi que parten de la
    /// carpeta del contenido.
    /// </summary>
    public static class GameAssetsPath
    {
        public const string TEXTURES_PATH = "Content/Textures/";
        public const string MODELS_PATH = "Content/Models/";
        public const string EFFECTS_PATH = "Content/Effects/";
        public const string SOUNDS_PATH = "Content/Sounds/";
        public const string SETTINGS_PATH = "Content/Settings/";
        public const string VIDEOS_PATH = "Content/Videos/";
    }
}
