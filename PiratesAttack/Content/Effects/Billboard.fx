// Grass and tree impostors (GrassManager.cs, TreesManager.cs): quads already in world space
// (VertexPositionNormalTexture) whose tops sway in the wind, textured with Texture and alpha
// tested. BillboardsWithShadow draws the same way, as no shadow map exists.

float4x4 View;
float4x4 Projection;
float3 EyePosition;
float4 ambientColor;

float3 WindDirection;
float WindWaveSize;
float WindRandomness;
float WindSpeed;
float WindAmount;
float WindTime;

bool AlphaTest;
bool AlphaTestGreater;

texture Texture;
sampler TextureSampler = sampler_state
{
    Texture = <Texture>;
    MinFilter = Linear;
    MagFilter = Linear;
    MipFilter = Linear;
    AddressU = Clamp;
    AddressV = Clamp;
};

struct VSOutput
{
    float4 Position : POSITION0;
    float2 TexCoord : TEXCOORD0;
    float Light : TEXCOORD1;
};

VSOutput VS(float4 position : POSITION0, float3 normal : NORMAL0, float2 texCoord : TEXCOORD0)
{
    VSOutput output;
    float phase = dot(position.xz, float2(1, 1)) / max(WindWaveSize, 0.001) * (1 + WindRandomness * 0.01);
    float sway = sin(WindTime * WindSpeed + phase) * WindAmount * (1 - texCoord.y);
    position.xyz += WindDirection * sway * 10;
    output.Position = mul(mul(position, View), Projection);
    output.TexCoord = texCoord;
    output.Light = 0.6 + 0.4 * abs(dot(normalize(normal), normalize(EyePosition - position.xyz)));
    return output;
}

float4 PS(VSOutput input) : COLOR0
{
    float4 color = tex2D(TextureSampler, input.TexCoord);
    clip(AlphaTest ? (AlphaTestGreater ? color.a - 0.5 : 0.5 - color.a) : 1);
    return float4(color.rgb * ambientColor.rgb * 0.5 * input.Light, color.a);
}

technique Billboards
{
    pass P0
    {
        VertexShader = compile vs_3_0 VS();
        PixelShader = compile ps_3_0 PS();
    }
}

technique BillboardsWithShadow
{
    pass P0
    {
        VertexShader = compile vs_3_0 VS();
        PixelShader = compile ps_3_0 PS();
    }
}
