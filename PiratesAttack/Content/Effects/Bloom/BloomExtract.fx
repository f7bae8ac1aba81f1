// Bloom, first pass: keeps only the parts of the scene brighter than BloomThreshold.

sampler TextureSampler : register(s0);

float BloomThreshold;

float4 PS(float4 position : POSITION0, float4 color : COLOR0, float2 texCoord : TEXCOORD0) : COLOR0
{
    float4 c = tex2D(TextureSampler, texCoord);
    return saturate((c - BloomThreshold) / (1 - BloomThreshold));
}

technique BloomExtract
{
    pass P0
    {
        PixelShader = compile ps_3_0 PS();
    }
}
