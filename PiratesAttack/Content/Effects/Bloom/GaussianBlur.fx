// Bloom, blur pass: a weighted sum of 15 samples along one direction (SampleOffsets in texture
// coordinates, SampleWeights summing to 1).

sampler TextureSampler : register(s0);

#define SAMPLE_COUNT 15

float2 SampleOffsets[SAMPLE_COUNT];
float SampleWeights[SAMPLE_COUNT];

float4 PS(float4 position : POSITION0, float4 color : COLOR0, float2 texCoord : TEXCOORD0) : COLOR0
{
    float4 c = 0;
    for (int i = 0; i < SAMPLE_COUNT; i++)
        c += tex2D(TextureSampler, texCoord + SampleOffsets[i]) * SampleWeights[i];
    return c;
}

technique GaussianBlur
{
    pass P0
    {
        PixelShader = compile ps_3_0 PS();
    }
}
