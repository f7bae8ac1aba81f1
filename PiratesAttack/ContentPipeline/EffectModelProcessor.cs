using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content.Pipeline;
using Microsoft.Xna.Framework.Content.Pipeline.Graphics;
using Microsoft.Xna.Framework.Content.Pipeline.Processors;

namespace PiratesAttackPipeline
{
    /// <summary>
    /// Model processor that gives every geometry the game's own effect, Effects.fx, in place of
    /// BasicEffect. The imported material's diffuse colour becomes the effect's DiffuseColor, and its
    /// texture, if any, the effect's Texture with TextureEnabled set.
    /// </summary>
    [ContentProcessor(DisplayName = "Model - PiratesAttack Effects")]
    public class EffectModelProcessor : ModelProcessor
    {
        /// <summary>
        /// Path of the effect, relative to the model's source file.
        /// </summary>
        public string EffectFile { get; set; } = "../../Effects/Effects.fx";

        protected override MaterialContent ConvertMaterial(MaterialContent material, ContentProcessorContext context)
        {
            EffectMaterialContent effectMaterial = new EffectMaterialContent();
            effectMaterial.Name = material.Name;
            effectMaterial.Identity = material.Identity;
            effectMaterial.Effect = new ExternalReference<EffectContent>(EffectFile, material.Identity);

            BasicMaterialContent basic = material as BasicMaterialContent;
            effectMaterial.OpaqueData.Add("DiffuseColor", (basic != null && basic.DiffuseColor.HasValue) ? basic.DiffuseColor.Value : Vector3.One);
            effectMaterial.OpaqueData.Add("TextureEnabled", material.Textures.ContainsKey(BasicMaterialContent.TextureKey));
            foreach (var texture in material.Textures)
                effectMaterial.Textures.Add(texture.Key, texture.Value);

            return base.ConvertMaterial(effectMaterial, context);
        }
    }
}
