// The game's own effect for the island, ships, cannons and balls (set on their meshes by the
// ContentPipeline's model processor). Two point lights scaled by ambientColor, linear fog, alpha
// test and the water's clip plane. DiffuseColor and TextureEnabled come from each mesh's material.

float4x4 World;
float4x4 View;
float4x4 Projection;
float4x4 WorldView;

float3 LightPos1;
float3 LightPos2;
float4 ambientColor;
float3 EyePosition;

float FogEnabled;
float FogStart;
float FogEnd;
float3 FogColor;

bool AlphaTest;
bool AlphaTestGreater;
bool ClipPlaneEnabled;
float4 ClipPlane;

float3 DiffuseColor;
bool TextureEnabled;
texture Texture;
sampler TextureSampler = sampler_state
{
    Texture = <Texture>;
    MinFilter = Linear;
    MagFilter = Linear;
    MipFilter = Linear;
    AddressU = Wrap;
    AddressV = Wrap;
};

struct VSOutput
{
    float4 Position : POSITION0;
    float2 TexCoord : TEXCOORD0;
    float3 WorldPos : TEXCOORD1;
    float3 Normal : TEXCOORD2;
};

VSOutput VS(float4 position : POSITION0, float3 normal : NORMAL0, float2 texCoord : TEXCOORD0)
{
    VSOutput output;
    float4 worldPos = mul(position, World);
    output.Position = mul(mul(worldPos, View), Projection);
    output.TexCoord = texCoord;
    output.WorldPos = worldPos.xyz;
    output.Normal = mul(normal, (float3x3)World);
    return output;
}

float4 Shade(VSOutput input, float4 color)
{
    clip(ClipPlaneEnabled ? dot(float4(input.WorldPos, 1), ClipPlane) : 1);
    clip(AlphaTest ? (AlphaTestGreater ? color.a - 0.5 : 0.5 - color.a) : 1);

    float3 normal = normalize(input.Normal);
    float light = 0.4 + 0.4 * saturate(dot(normal, normalize(LightPos1 - input.WorldPos)))
                      + 0.2 * saturate(dot(normal, normalize(LightPos2 - input.WorldPos)));
    float3 rgb = color.rgb * ambientColor.rgb * light;

    float fog = FogEnabled * saturate((distance(input.WorldPos, EyePosition) - FogStart) / max(FogEnd - FogStart, 0.001));
    return float4(lerp(rgb, FogColor, fog), color.a);
}

float4 DiffusePS(VSOutput input) : COLOR0
{
    float4 texColor = tex2D(TextureSampler, input.TexCoord);
    return Shade(input, float4(DiffuseColor, 1) * (TextureEnabled ? texColor : 1));
}

float4 DiffuseTextPS(VSOutput input) : COLOR0
{
    return Shade(input, float4(DiffuseColor, 1) * tex2D(TextureSampler, input.TexCoord));
}

float4 MaskMapVS(float4 position : POSITION0) : POSITION0
{
    return mul(mul(position, WorldView), Projection);
}

float4 MaskMapPS() : COLOR0
{
    return 1;
}

technique Diffuse
{
    pass P0
    {
        VertexShader = compile vs_3_0 VS();
        PixelShader = compile ps_3_0 DiffusePS();
    }
}

technique DiffuseText
{
    pass P0
    {
        VertexShader = compile vs_3_0 VS();
        PixelShader = compile ps_3_0 DiffuseTextPS();
    }
}

technique MaskMap
{
    pass P0
    {
        VertexShader = compile vs_3_0 MaskMapVS();
        PixelShader = compile ps_3_0 MaskMapPS();
    }
}
