/*
 * Loads assets through the base ContentManager and records each name in either a terrain list or a
 * cannon list. The matching Unload method then calls UnloadAsset on just those names and empties
 * that list. Assets loaded with plain Load are not recorded here.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework.Content;

namespace PiratesAttack
{
    /// <summary>
    /// ContentManager que recuerda los recursos del terreno y de los cannons, para descargar
    /// solo esos al cambiar de nivel o de cannon.
    /// </summary>
    public class IEContentManager : ContentManager
    {
        List<string> terrenoAssets = new List<string>();
        List<string> cannonAssets = new List<string>();

        public IEContentManager(IServiceProvider serviceProvider, string rootDirectory)
            : base(serviceProvider, rootDirectory)
        { }

        public T LoadTerreno<T>(string assetName)
        {
            return LoadTracked<T>(assetName, terrenoAssets);
        }

        public T LoadCannon<T>(string assetName)
        {
            return LoadTracked<T>(assetName, cannonAssets);
        }

        public void UnloadTerrenoAssets()
        {
            UnloadTracked(terrenoAssets);
        }

        public void UnloadCannonAssets()
        {
            UnloadTracked(cannonAssets);
        }

        T LoadTracked<T>(string assetName, List<string> assets)
        {
            // The Contains check stores each name once, so loading the same asset again adds no
            // duplicate.
            if (!assets.Contains(assetName))
                assets.Add(assetName);
            return Load<T>(assetName);
        }

        void UnloadTracked(List<string> assets)
        {
            foreach (string asset in assets)
                UnloadAsset(asset);
            // Clearing the list lets the next level or cannon build a fresh list.
            assets.Clear();
        }
    }
}
