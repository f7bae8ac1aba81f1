// Sprite effects. DrawMap (Mapa.cs, through SpriteBatch.Begin) draws the minimap and its cannon
// sprites slightly see-through.

texture SpriteTexture;
sampler SpriteSampler : register(s0) = sampler_state
{
    Texture = <SpriteTexture>;
};

float4 DrawMapPS(float4 position : POSITION0, float4 color : COLOR0, float2 texCoord : TEXCOORD0) : COLOR0
{
    return tex2D(SpriteSampler, texCoord) * color * 0.85;
}

technique DrawMap
{
    pass P0
    {
        PixelShader = compile ps_3_0 DrawMapPS();
    }
}
