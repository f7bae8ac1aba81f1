// The sea (Water.cs): a flat grid whose normals come from a scrolling normal map. It mixes a
// deep sea colour with the reflection render target (seen through ReflectedView), adds the sun's
// highlight and fades into the fog.

float4x4 World;
float4x4 View;
float4x4 Projection;
float4x4 ReflectedView;

float viewportWidth;
float viewportHeight;
float Time;
float3 LightPos;
float3 EyePosition;

float FogEnabled;
float FogStart;
float FogEnd;
float3 FogColor;

texture WaterNormalMap;
sampler NormalSampler = sampler_state
{
    Texture = <WaterNormalMap>;
    MinFilter = Linear;
    MagFilter = Linear;
    MipFilter = Linear;
    AddressU = Wrap;
    AddressV = Wrap;
};

texture ReflectionMap;
sampler ReflectionSampler = sampler_state
{
    Texture = <ReflectionMap>;
    MinFilter = Linear;
    MagFilter = Linear;
    MipFilter = Point;
    AddressU = Clamp;
    AddressV = Clamp;
};

struct VSOutput
{
    float4 Position : POSITION0;
    float2 TexCoord : TEXCOORD0;
    float3 WorldPos : TEXCOORD1;
    float4 ReflectionPos : TEXCOORD2;
};

VSOutput VS(float4 position : POSITION0, float3 normal : NORMAL0, float2 texCoord : TEXCOORD0)
{
    VSOutput output;
    float4 worldPos = mul(position, World);
    output.Position = mul(mul(worldPos, View), Projection);
    output.TexCoord = texCoord;
    output.WorldPos = worldPos.xyz;
    output.ReflectionPos = mul(mul(worldPos, ReflectedView), Projection);
    return output;
}

float4 PS(VSOutput input) : COLOR0
{
    float2 uv = input.TexCoord * 200;
    float3 bump = tex2D(NormalSampler, uv + Time * float2(0.02, 0.01)).rgb
                + tex2D(NormalSampler, uv * 0.7 - Time * float2(0.01, 0.02)).rgb - 1;
    float3 normal = normalize(float3(bump.x, 2, bump.y));

    float2 reflectionUV = input.ReflectionPos.xy / input.ReflectionPos.w * float2(0.5, -0.5) + 0.5;
    reflectionUV += 0.5 / float2(viewportWidth, viewportHeight) + normal.xz * 0.02;
    float3 reflection = tex2D(ReflectionSampler, reflectionUV).rgb;

    float3 toEye = normalize(EyePosition - input.WorldPos);
    float fresnel = 0.3 + 0.5 * pow(1 - saturate(dot(toEye, normal)), 2);
    float3 rgb = lerp(float3(0.05, 0.2, 0.35), reflection, fresnel);

    float3 toLight = normalize(LightPos - input.WorldPos);
    rgb += pow(saturate(dot(reflect(-toLight, normal), toEye)), 64) * 0.6;

    float fog = FogEnabled * saturate((distance(input.WorldPos, EyePosition) - FogStart) / max(FogEnd - FogStart, 0.001));
    return float4(lerp(rgb, FogColor, fog), 1);
}

technique Water
{
    pass P0
    {
        VertexShader = compile vs_3_0 VS();
        PixelShader = compile ps_3_0 PS();
    }
}
