/*
 * Builds the active terrain's splat layers from a list of layer settings and fills the whole
 * alphamap. Every alphamap cell takes its height and steepness from the terrain, and each layer in
 * order gets a weight from its height curve or angle curve. Each new weight also scales down the
 * layers before it. Then per-layer tint and bump textures are published as global shader values,
 * and the finished map is written to the terrain in one call.
 */
using UnityEngine;
using System.Collections.Generic;

public class TerrainTexturing
{

    public static void GenerateTexture(List<TTexture> textures)
    {
        Terrain terrain = Terrain.activeTerrain;
        TerrainData terrainData = terrain.terrainData;

        // One splat prototype per list entry, in list order, so list position i becomes alphamap
        // layer i.
        SplatPrototype[] prototypes = new SplatPrototype[textures.Count];
        for (int i = 0; i < textures.Count; i++)
        {
            prototypes[i] = new SplatPrototype();
            prototypes[i].texture = textures[i].texture;
            prototypes[i].tileSize = textures[i].tilesize;
        }        
        terrainData.splatPrototypes = prototypes;

        // Weights are indexed [x, y, layer] and start at zero, so a layer whose index is neither 0
        // nor 1 keeps zero weight.
        float[,,] splatmapData = new float[terrainData.alphamapWidth, terrainData.alphamapHeight, terrainData.alphamapLayers];

        float terrainheight = terrainData.size.y;
        for (float y = 0.0f; y < terrainData.alphamapHeight; y++)
        {
            for (float x = 0.0f; x < terrainData.alphamapWidth; x++)
            {
                // The alphamap position as a share of the terrain, for the heightmap samples there.
                float xx = y / (terrainData.alphamapHeight - 1);
                float yy = x / (terrainData.alphamapWidth - 1);
                float height = terrainData.GetHeight((int)(xx * (terrainData.heightmapWidth - 1) + 0.5f), (int)(yy * (terrainData.heightmapHeight - 1) + 0.5f));        

                // Height becomes a 0..1 share of the terrain's vertical size, the input range of
                // heightCurve.
                float normalizedheight = height / terrainheight;        

                float steepness = terrainData.GetSteepness(xx, yy);       
                // Steepness comes in degrees, so dividing by 90 maps flat to 0 and vertical to 1
                // for angleCurve.
                float normalizedsteepness = steepness / 90.0f;

                // Layers run in order, and textures is indexed by layer here, so the list needs at
                // least as many entries as the terrain has alphamap layers.
                for (int texturecount = 0; texturecount < terrainData.alphamapLayers; texturecount++)
                {
                    // index picks the weight source: 0 means height curve, 1 means angle curve,
                    // any other value leaves the weight at zero.
                    switch (textures[texturecount].index)
                    {
                            case 0:
                                {
                                    if (texturecount != 0)
                                    {
                                        // A later layer with weight w multiplies every earlier
                                        // layer by (1 - w). For example, layer 0 at 0.8 followed
                                        // by layer 1 at 0.5 leaves layer 0 at 0.4 and layer 1 at
                                        // 0.5.
                                        splatmapData[(int)x, (int)y, texturecount] = textures[texturecount].heightCurve.Evaluate(normalizedheight);

                                        for (int i = 0; i < texturecount; i++)
                                        {
                                            splatmapData[(int)x, (int)y, i] *= -(splatmapData[(int)x, (int)y, texturecount] - 1.0f);                                   
                                        }
                                    }
                                    else // When texturecount = 0
                                    {
                                        // The first layer has nothing before it to scale, so it
                                        // just takes its height-curve value.
                                        splatmapData[(int)x, (int)y, texturecount] = textures[texturecount].heightCurve.Evaluate(normalizedheight);
                                    }
                                    break;
                                }
                        
                            case 1:
                                {
                                    // The same cover-the-earlier-layers step as the height case,
                                    // but driven by the slope. Here it runs even for layer 0,
                                    // where the inner loop does nothing.
                                    splatmapData[(int)x, (int)y, texturecount] = textures[texturecount].angleCurve.Evaluate(normalizedsteepness);

                                    for (int i = 0; i < texturecount; i++)
                                    {
                                        splatmapData[(int)x, (int)y, i] *= -(splatmapData[(int)x, (int)y, texturecount] - 1.0f);
                                    }   
                                    break;
                                }

                            default:
                                break;
                    }

                    // Only values above 1 are cut back; lower values stay as the curve returned
                    // them.
                    if (splatmapData[(int)x, (int)y, texturecount] > 1.0f)
                    {
                        splatmapData[(int)x, (int)y, texturecount] = 1.0f;
                    }                    
                }                
            }
        }       

        for (int i = 0; i < terrainData.alphamapLayers; i++)
        {
            // Shader properties are named by layer number, for example _Color0 and _Bump0 for the
            // first layer.
            Shader.SetGlobalColor("_Color" + i, textures[i].color);

            if (textures[i].useBump)
            {
                if (textures[i].bumpmap != null)
                {                    
                    Shader.SetGlobalTexture("_Bump" + i, textures[i].bumpmap);
                }
                else // When use bumpmap but has no texture 
                {
                    // With no bump texture supplied, a new texture the size of the alphamap is
                    // bound so that _Bump i is still set.
                    Texture2D tempnormalmap = new Texture2D(terrainData.alphamapWidth, terrainData.alphamapHeight);       
                    Shader.SetGlobalTexture("_Bump" + i, tempnormalmap);
                }        
            }
            else // When don't use bumpmap
            {
                Texture2D tempnormalmap = new Texture2D(terrainData.alphamapWidth, terrainData.alphamapHeight);
                Shader.SetGlobalTexture("_Bump" + i, tempnormalmap); 
            }               
        }

        // All weights are written from the corner (0, 0) at once, after every cell is done.
        terrainData.SetAlphamaps(0, 0, splatmapData);
    }    
}
