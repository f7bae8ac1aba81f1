// The sun: a quad (VertexPositionTexture, texture coordinates 0..1) drawn as a round glow of
// SunColor that fades to transparent at the quad's edge, premultiplied: draw it with
// BlendState.AlphaBlend or Additive.

float4x4 World;
float4x4 View;
float4x4 Projection;
float4 SunColor;

struct VSOutput
{
    float4 Position : POSITION0;
    float2 TexCoord : TEXCOORD0;
};

VSOutput VS(float4 position : POSITION0, float2 texCoord : TEXCOORD0)
{
    VSOutput output;
    output.Position = mul(mul(mul(position, World), View), Projection);
    output.TexCoord = texCoord;
    return output;
}

float4 PS(VSOutput input) : COLOR0
{
    float glow = saturate(1 - length(input.TexCoord * 2 - 1));
    return SunColor * (glow * glow);
}

technique Sun
{
    pass P0
    {
        VertexShader = compile vs_3_0 VS();
        PixelShader = compile ps_3_0 PS();
    }
}
