// The sky (SkyBox.cs): a cube around the scene that shows the cube map surfaceTexture in the
// direction from the eye.

float4x4 World;
float4x4 View;
float4x4 Projection;
float3 EyePosition;

texture surfaceTexture;
sampler SkySampler : register(s1) = sampler_state
{
    Texture = <surfaceTexture>;
};

struct VSOutput
{
    float4 Position : POSITION0;
    float3 Direction : TEXCOORD0;
};

VSOutput VS(float4 position : POSITION0)
{
    VSOutput output;
    float4 worldPos = mul(position, World);
    output.Position = mul(mul(worldPos, View), Projection);
    output.Direction = worldPos.xyz - EyePosition;
    return output;
}

float4 PS(VSOutput input) : COLOR0
{
    return texCUBE(SkySampler, normalize(input.Direction));
}

technique Skybox
{
    pass P0
    {
        VertexShader = compile vs_3_0 VS();
        PixelShader = compile ps_3_0 PS();
    }
}
