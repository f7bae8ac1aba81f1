// Bloom, last pass: the blurred bright parts (the drawn texture, s0) over the original scene
// (BaseTexture, s1), each with its own intensity and saturation.

sampler BloomSampler : register(s0);

texture BaseTexture;
sampler BaseSampler : register(s1) = sampler_state
{
    Texture = <BaseTexture>;
    MinFilter = Linear;
    MagFilter = Linear;
    AddressU = Clamp;
    AddressV = Clamp;
};

float BloomIntensity;
float BaseIntensity;
float BloomSaturation;
float BaseSaturation;

float4 AdjustSaturation(float4 color, float saturation)
{
    float grey = dot(color.rgb, float3(0.3, 0.59, 0.11));
    return lerp(grey, color, saturation);
}

float4 PS(float4 position : POSITION0, float4 color : COLOR0, float2 texCoord : TEXCOORD0) : COLOR0
{
    float4 bloom = AdjustSaturation(tex2D(BloomSampler, texCoord), BloomSaturation) * BloomIntensity;
    float4 base = AdjustSaturation(tex2D(BaseSampler, texCoord), BaseSaturation) * BaseIntensity;
    // Darkens the scene where the bloom is bright, so bright areas don't burn out.
    base *= 1 - saturate(bloom);
    return base + bloom;
}

technique BloomCombine
{
    pass P0
    {
        PixelShader = compile ps_3_0 PS();
    }
}
